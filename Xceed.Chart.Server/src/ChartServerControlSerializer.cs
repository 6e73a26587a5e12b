/*
 * Customizes designer code generation for the chart server control. It first delegates to the
 * serializer registered for the control's base type, then appends data-binding statements to that
 * output. Deserialization is passed straight through to the same base serializer. When
 * serialization yields a statement collection, it can add two statements: an assignment that turns
 * DataBindingManager.EnableDataBinding off, and an AddDataSources call naming the DataSet and
 * DbDataAdapter components found on the design surface.
 */
using System.CodeDom;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections.Generic;

namespace Xceed.Chart.Server
{
	#region ChartServerControlSerializer

	internal class ChartServerControlSerializer : CodeDomSerializer
	{
		public override object Deserialize( IDesignerSerializationManager manager, object codeDomObject )
		{
			// Both directions ask the manager for the base type's serializer, so the standard
			// control code is produced before anything specific to the chart is added.
			CodeDomSerializer		baseSerializer = (CodeDomSerializer)manager.GetSerializer( typeof( ChartServerControl ).BaseType,
				typeof( CodeDomSerializer ) );			
			return baseSerializer.Deserialize( manager, codeDomObject );
		}

		public override object Serialize( IDesignerSerializationManager manager, object value )
		{
			CodeDomSerializer baseSerializer = (CodeDomSerializer)manager.GetSerializer( typeof( ChartServerControl ).BaseType,
				typeof( CodeDomSerializer ) );

			object codeObject = baseSerializer.Serialize( manager, value );

			// Extra statements are only added when the base result is a statement collection; any
			// other result is returned as it came.
			if ( codeObject is CodeStatementCollection )
			{
				CodeStatementCollection	statements	= (CodeStatementCollection) codeObject;

				CodeExpression			expression	= SerializeToExpression( manager, value );
				if ( expression != null )
				{
					CodePropertyReferenceExpression expression2 = new CodePropertyReferenceExpression(expression, "DataBindingManager");
					if ( expression2 != null )
					{
						bool EnableDataBinding = (value as ChartServerControl).DataBindingManager.EnableDataBinding;
						// Only the false case is written; a true value emits no assignment.
						if ( EnableDataBinding == false )
						{
							CodePropertyReferenceExpression expression3 = new CodePropertyReferenceExpression( expression2, "EnableDataBinding" );
							CodeAssignStatement expression4 = new CodeAssignStatement( expression3, new CodePrimitiveExpression( false ) );
							statements.Add( expression4 );
						}
						// For example, components named dataSet1 and adapter1 produce
						// AddDataSources(new object[] { dataSet1, adapter1 }); if none are found,
						// no call is added.
						CodeExpression[] sources = GetDataSources( value as Control );
						if (sources.Length > 0)
						{
							CodeExpression[] parameters = new CodeExpression[] { new CodeArrayCreateExpression(typeof(object), sources) };
							CodeMethodInvokeExpression expression5 = new CodeMethodInvokeExpression(expression2, "AddDataSources", parameters);
							statements.Add( expression5 );
						}
					}
				}
			}
			return codeObject;
		}

		private CodeExpression[] GetDataSources( Control control )
		{
			List<CodeExpression> list = new List<CodeExpression>();
			
			// Needs the control to be sited in a container, and each matching component is
			// referenced as a variable by its site name.
			foreach ( IComponent component in control.Site.Container.Components )
			{
				if ( ( component is DataSet ) || 
					( component is System.Data.Common.DbDataAdapter ) )
				{
					list.Add( new CodeVariableReferenceExpression( component.Site.Name ) );
				}
			}
			return list.ToArray();
		}
	}
	#endregion
}

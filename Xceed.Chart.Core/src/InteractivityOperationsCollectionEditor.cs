using System;
using System.ComponentModel ;
using System.Drawing.Design ;

namespace Xceed.Chart.Core
{
  /// <summary>
  /// Lets a property grid edit an InteractivityOperationsCollection in a modal form. The current
  /// collection is handed to the form, and unless the dialog is cancelled, the form's output
  /// collection replaces it.
  /// </summary>
  internal class InteractivityOperationsCollectionEditor: System.Drawing.Design.UITypeEditor
	{
		public InteractivityOperationsCollectionEditor()
		{
		}
		
		public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal ;
		}
		
		public override object EditValue( System.ComponentModel.ITypeDescriptorContext context, System.IServiceProvider provider, object inObj )
		{	
			InteractivityOperationsCollectionForm form = new InteractivityOperationsCollectionForm( true );
			form.m_CollectionIn = (InteractivityOperationsCollection)inObj;
			// Only Cancel keeps the input; any other dialog result returns m_CollectionOut, which
			// may be a different object.
			if ( form.ShowDialog() == System.Windows.Forms.DialogResult.Cancel )
			{
				return inObj;
			}
			return form.m_CollectionOut;
		}
	}
}

/*
 * Holds the settings for a series' data labels: when a label is shown, its vertical alignment,
 * format string, text style, and the arrow joining label and point. MustDrawAtIndex turns the
 * mode, DrawEvery and Subset into a yes or no for each data point index. GetSeries reaches the
 * owning series through the parent back pointer. That parent field is not serialized, so after
 * deserialization it has to be restored through UpdateBackpointers or SetParent. Clone does this
 * itself by binding the copy to the original's parent.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing.Design;
using System.Runtime.InteropServices;

using Xceed.Chart.Utilities;
using Xceed.Chart.Standard;
using Xceed.Chart.GraphicsCore;

namespace Xceed.Chart.Core
{
	/// <summary>
	/// Properties defining data label rendering.
	/// </summary>
	
	[ Serializable, ClassInterface( ClassInterfaceType.AutoDual ) ]
	[ TypeConverter( typeof(ExpandableObjectConverter) ) ]
	public class DataLabels : ICloneable, IRebindable
	{
		/// <summary>
		/// Because these fields are internal, they can be assigned inside the assembly without
		/// going through the clamp in DrawEvery or the null check in Subset.
		/// </summary>
		internal	DataLabelsMode			m_Mode;
		internal	float						m_fArrowLength;
		internal	float						m_fArrowPointerLength;
		internal	string					m_sFormat;
		internal	VertAlign				m_VertAlign;
		internal	ChartText				m_Text;
		internal	LineProperties			m_ArrowLine;
		internal	int						m_nDrawEvery;
		internal	DataSeriesSubset		m_Subset;

		/// <summary>
		/// Not serialized, so it is null after deserialization until a parent is set again;
		/// GetSeries depends on it.
		/// </summary>
		[ NonSerialized ]			internal IRebindableParent m_Parent;

		/// <include file='doc_include.xml' path='Xceed/Keyword[@name="ConstructorNoParameters"]/summary/*'/>
		[ EditorBrowsable( EditorBrowsableState.Never ) ]			
		public DataLabels()
		{
			m_VertAlign					= VertAlign.Above;
			m_Text						= new ChartText();
			// Labels show a backplane behind their text by default.
			m_Text.Backplane.Visible	= true;
			m_ArrowLine					= new LineProperties();
			m_fArrowLength 			= 4;
			m_fArrowPointerLength	= 0;
			m_Mode						= DataLabelsMode.Every;
			m_Subset					   = new DataSeriesSubset();
	      m_nDrawEvery            = 1;

			// Called last, once every field has its default value.
			CreateNonSerializedObjects();
		}
		
		/// <include file='doc_include.xml' path='Xceed/Keyword[@name="Clone"]/summary/*'/>
		public object Clone()
		{
			ReflectorReplicator	replicator	= new ReflectorReplicator();
			// The replicator produces the copy, and its back pointer is then set to this object's
			// parent, so the clone and the original share an owner.
			DataLabels clone = ( DataLabels )replicator.Replicate( this );

			clone.UpdateBackpointers( m_Parent );

			return clone;
		}

		#region IRebindable Members

		/// <include file='doc_include.xml' path='Xceed/Keyword[@name="UpdateBackpointers"]/summary/*'/>
		[ EditorBrowsable( EditorBrowsableState.Never ) ]					
		public virtual void UpdateBackpointers( IRebindableParent parent )
		{
			m_Parent	= parent;
		
			ReflectorReplicator replicator = new ReflectorReplicator();	
			replicator.UpdateBackpointers( this, parent );
		}
		
		/// <include file='doc_include.xml' path='Xceed/Keyword[@name="ClearBackpointers"]/summary/*'/>
		[ EditorBrowsable( EditorBrowsableState.Never ) ]					
		public virtual void ClearBackpointers()
		{
			ReflectorReplicator	replicator	= new ReflectorReplicator();

			replicator.ClearBackpointers( this );
		}
		
		/// <include file='doc_include.xml' path='Xceed/Keyword[@name="CreateNonSerializedObjects"]/summary/*'/>
      [ EditorBrowsable( EditorBrowsableState.Never ) ]           
		public virtual void CreateNonSerializedObjects()
		{
			ReflectorReplicator	replicator	= new ReflectorReplicator();

			replicator.CreateNonSerializedObjects( this );
		}

		/// <include file='doc_include.xml' path='Xceed/Keyword[@name="GetParent"]/summary/*'/>
		[ EditorBrowsable( EditorBrowsableState.Never ) ]					
		public virtual IRebindableParent GetParent()
		{
			return m_Parent;
		}
		
		/// <include file='doc_include.xml' path='Xceed/Keyword[@name="SetParent"]/summary/*'/>
		[ EditorBrowsable( EditorBrowsableState.Never ) ]
		public virtual void SetParent( IRebindableParent parent )
		{
			m_Parent = parent;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Only the Every and Subset modes can make MustDrawAtIndex return true; None and any other
		/// value return false.
		/// </summary>
		[	DefaultValue( DataLabelsMode.Every ),
			Description( "Controls the mode of the data labels." ),
			Category( "General" ),
		]
		public DataLabelsMode Mode
		{
			get
			{
				return m_Mode;
			}
			set
			{
				m_Mode = value;
			}
		}

		/// <include file='doc_include.xml' path='Xceed/Keyword[@name="VertAlign"]/summary/*'/>
		[	DefaultValue( VertAlign.Above ),
			Category( "Alignment" ),
			Description( "Controls the vertical data label alignment relative to the data point bound." )
		]
		public VertAlign VertAlign
		{
			get
			{
				return m_VertAlign;
			}
			set
			{
				m_VertAlign = value;
			}
		}

		/// <include file='doc_include.xml' path='Xceed/Keyword[@name="ArrowLength"]/summary/*'/>
		[ 	DefaultValue( 4f ),
			Category( "Arrow" ),
			Description( "Controls the length of the arrow connecting the data point and the text label." )
		]
		public float ArrowLength
		{
			get
			{
				return m_fArrowLength;
			}
			set
			{
				m_fArrowLength = value;
			}
		}

		/// <include file='doc_include.xml' path='Xceed/Keyword[@name="ArrowPointerLength"]/summary/*'/>
		[ 	Category( "Arrow" ),
			DefaultValue( 0f ),
			Description( "Controls the length of the arrow pointer pointing to the data labal text." )
		]
		public float ArrowPointerLength
		{
			get
			{
				return m_fArrowPointerLength;
			}
			set
			{
				m_fArrowPointerLength = value;
			}
		}

		/// <include file='doc_include.xml' path='Xceed/Keyword[@name="Format"]/summary/*'/>
		[ 	Category( "Text" ),
			Description( "Data label format string." )
		]
		public string Format
		{
			// The constructor assigns no format, so it starts out null.
			get
			{
				return m_sFormat;
			}
			set
			{
				m_sFormat = value;
			}
		}

		/// <include file='doc_include.xml' path='Xceed/Keyword[@name="Text"]/summary/*'/>
		[ 	Category( "Text" ),
			Description( "Data label text properties." )
		]
		public ChartText Text
		{
			get
			{
				return m_Text;
			}
			set
			{
				m_Text = value;
			}
		}

		/// <include file='doc_include.xml' path='Xceed/Keyword[@name="ArrowLine"]/summary/*'/>
		[ 	Category( "Arrow" ),
			Description( "Appearance of the arrow." )
		]
		public LineProperties ArrowLine
		{
			get
			{
				return m_ArrowLine;
			}
			set
			{
				m_ArrowLine = value;
			}
		}

		/// <summary>
		/// Used in Every mode: a label is drawn at each index divisible by this value, so 3 gives
		/// labels at 0, 3, 6 and so on.
		/// </summary>
		[ 	DefaultValue( 1 ),
			Category( "General" ),
         Description( "Specifies between how many data points data labels should be rendered.." )
		]
		public int DrawEvery
		{
			get
			{
				return m_nDrawEvery;
			}
			set
			{
            // Values below 1 are stored as 1. This keeps the modulo in MustDrawAtIndex from
            // dividing by zero and makes 0 or a negative value mean every point.
            if( value < 1 )
            {
               m_nDrawEvery = 1;
               return;
            }

				m_nDrawEvery = value;
			}
		}

		[ 	
         Category( "General" ),
			Description( "The subset containing the indexes on which data labels must be displayed." )
		]
      public DataSeriesSubset Subset
      {
         get
         {
            return m_Subset;
         }
         set
         {
            // Rejecting null here means Subset mode can call Contains on the stored subset without
            // its own null check, as long as the field is only set through this property.
            if( value == null )
            {
               throw new Exception( "The specified subset parameter cannot be null" );
            }

            m_Subset = value;
         }
      }

		#endregion

		#region Internal Methods

		/// <summary>
		/// Decides whether the label at a data point index should be drawn, picking the rule from
		/// the current mode.
		/// </summary>
		internal bool MustDrawAtIndex( int index )
		{
			switch( m_Mode )
			{
				case DataLabelsMode.None:
					return false;
				case DataLabelsMode.Every:
					// With DrawEvery 4, index 8 gives 8 % 4 == 0 and is drawn, while index 9 is
					// not. A negative index gives a non-positive remainder in C#, so it is drawn
					// only when divisible.
					return ( index%m_nDrawEvery == 0 );
				case DataLabelsMode.Subset:
					return ( m_Subset.Contains( index ) );
				default:
					return false;
			}
		}

		/// <include file='doc_include.xml' path='Xceed/Keyword[@name="GetSeries" and contains(@name,"DataLabels")]/summary/*'/>
		internal SeriesBase GetSeries()
		{
			// Throws a NullReferenceException when no parent has been set, and an
			// InvalidCastException if the parent converts to something that is not a SeriesBase.
			SeriesBase series = ( SeriesBase )m_Parent.ConvertTo( typeof( SeriesBase ) );
			return series;
		}
		#endregion
	}
}

/*
 * Holds the charts of a control as a typed list built on RebindableArrayList with element type
 * Chart, plus an ActiveChart index. The collection only stores that index and never checks it
 * against its count. The indexer casts elements to Chart and refuses null on assignment.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Xceed.Chart.Utilities;

namespace Xceed.Chart.Core
{
	[Serializable]
	[ClassInterface( ClassInterfaceType.AutoDual )]
	[Editor(typeof(ChartCollectionEditor), typeof(System.Drawing.Design.UITypeEditor))]
	public class ChartCollection : RebindableArrayList
	{
		#region Constructors

		[EditorBrowsable(EditorBrowsableState.Never)]
		public ChartCollection():base( typeof(Chart) )
		{
			// The active chart starts at index 0, even while the collection is still empty.
			m_nActiveChart = 0;
		}
		#endregion // Construction

		#region Properties
		public int ActiveChart
		{
			get
			{
				return m_nActiveChart;
			}
			set
			{
				m_nActiveChart = value;
			}
		}
		#endregion // Properties

		#region Functions

		public Chart Add()
		{
			Chart newobject =  new Chart();

			base.Add( newobject );

			// The predefined style is applied only after base.Add, so the new chart is already in
			// the list when its style is set.
			newobject.PredefinedChartStyle = PredefinedChartStyle.Vertical;
			return newobject;
		}

		public Chart GetAt( int index ) 
		{
			return ( Chart )this[ index ];
		}
		#endregion // Functions

		#region Overrides
		public new Chart this[ int index ] 
		{
			get
			{
				return ( Chart )base[ index ];
			}
			set
			{
				// Null is refused before storing, so the UpdateBackpointers call below never runs
				// on a null chart.
				if( value == null )
				{
					throw new System.Exception( "Cannot assign null values" );
				}
				base[ index ] = value;
				value.UpdateBackpointers(this);
			}
		}
		#endregion // Overrides
		
		#region Data Members
		private int m_nActiveChart;
		#endregion // Data Members
	}
}

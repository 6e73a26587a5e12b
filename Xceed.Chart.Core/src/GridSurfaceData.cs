/*
 * Stores a surface elevation grid as a list of double data series, one per Z row, each holding
 * GridSizeX values indexed by X. SetGridSize pads or trims rows and cells, filling new cells with
 * 0, while SetDataSeries adopts an outside collection after aligning it. GetMinY and GetMaxY scan
 * each row's extremes, skip rows that report DBNull, and return 0 when no row has a value.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Xceed.Chart.Utilities;
using Xceed.Chart.GraphicsCore;

namespace Xceed.Chart.Core
{
	[Serializable]
	[ClassInterface( ClassInterfaceType.AutoDual )]
	public class GridSurfaceData : ICloneable
	{
		#region Construction

		/// <summary>
		/// Initializes a new GridSurfaceData.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public GridSurfaceData()
		{
			m_nSizeX = 0;
			m_arrSeries = new DataSeriesCollection();
		}
		
		#endregion // Construction

		#region ICloneable Implementation
		
		/// <summary>
		/// Clones the current GridSurfaceData.
		/// </summary>
		/// <returns>Cloned GridSurfaceData.</returns>
		public object Clone()
		{
			ReflectorReplicator replicatorObj = new ReflectorReplicator();
			GridSurfaceData clonedInstance = (GridSurfaceData) replicatorObj.Replicate(this);
			
			return clonedInstance;
		}
		
		#endregion // ICloneable Implementation
		
		#region Methods
		
		/// <summary>
		/// Sets an elevation in the grid.
		/// </summary>
		public void SetValue( int indexX, int indexZ, object elevation )
		{
			// indexZ picks the row series and indexX the cell within it.
			DataSeries newDs = (DataSeries)m_arrSeries[indexZ];
			newDs[indexX] = elevation;
		}

		/// <summary>
		/// Gets an elevation in the grid.
		/// </summary>
		public object GetValue( int indexX, int indexZ )
		{
			DataSeries ds = (DataSeries)m_arrSeries[indexZ];
			return ds[indexX];
		}

		/// <summary>
		/// Adjust grid size.
		/// </summary>
		public void SetGridSize( int sizeX, int sizeZ )
		{
			// Negative sizes are clamped to 0; for example, SetGridSize(-3, 2) gives two rows of
			// width 0.
			sizeX = Math.Max( 0, sizeX );
			sizeZ = Math.Max( 0, sizeZ );

			m_nSizeX = sizeX;
			if ( sizeZ < this.m_arrSeries.Count )
			{
				// Remove extraneous elements and apply x size.
				m_arrSeries.RemoveRange( sizeZ, m_arrSeries.Count - sizeZ );
				foreach ( DataSeries ds in this.m_arrSeries )
				{
					this.SetDataSeriesSize( ds, sizeX );
				}
			}
			else
			{
				// The string passed for each new row is its index, continuing from the current
				// count; growing from 2 to 4 rows passes "2" and "3".
				int nextName = m_arrSeries.Count;

				// Insert extra elements or adjust x size.
				while ( sizeZ > m_arrSeries.Count )
				{
					m_arrSeries.Add( new DataSeries( DataSeriesType.Double, nextName.ToString(), DataSeriesMask.Values ) );
					nextName ++;
				}

				foreach ( DataSeries ds in this.m_arrSeries )
				{
					this.SetDataSeriesSize( ds, sizeX );
				}
			}
		}

		#endregion // Methods

		#region Properties

		/// <summary>
		/// Gets the grid's size in the horizontal direction (in data points).
		/// </summary>
		public int GridSizeX
		{
			get
			{
				return this.m_nSizeX;
			}
		}
		
		/// <summary>
		/// Gets the grid's size in the "depth" direction (in data points).
		/// </summary>
		public int GridSizeZ
		{
			get
			{
				return m_arrSeries.Count;
			}
		}

		#endregion // Properties
		
		#region Public methods
		
		/// <summary>
		/// Clears the collection of data.
		/// </summary>
		public void Clear()
		{
			this.m_nSizeX = 0;
			this.m_arrSeries.Clear();
		}
		
		#endregion // Public methods
		
		#region Private code
		
		internal bool HasNoSegments()
		{
			// With one point or fewer in either direction, no two neighbouring points exist to
			// join.
			return ( GridSizeX <= 1 || GridSizeZ <= 1 );
		}
		
		internal double GetMinY()
		{
			double minY = 0;
			double currentValue;
			object val;
			// bFirst stays true until some row reports a value, so an all-DBNull or empty grid
			// returns 0 rather than the initial minY.
			bool bFirst = true;

			foreach ( DataSeries ds in this.m_arrSeries )
			{
				val = ds.GetMinValueDbl();
				if ( val != System.DBNull.Value )
				{
					currentValue = CommonFunctions.ToDouble( val );
					if ( bFirst )
					{
						minY = currentValue;
						bFirst = false;
					}
					else if ( currentValue < minY )
					{
						minY = currentValue;
					}
				}
			}

			return ( bFirst ) ? 0 : minY;
		}

		internal double GetMaxY()
		{
			double maxY = 0;
			double currentValue;
			object val;
			bool bFirst = true;

			foreach ( DataSeries ds in this.m_arrSeries )
			{
				val = ds.GetMaxValueDbl();
				if ( val != System.DBNull.Value )
				{
					currentValue = CommonFunctions.ToDouble( val );
					if ( bFirst )
					{
						maxY = currentValue;
						bFirst = false;
					}
					else if ( currentValue > maxY )
					{
						maxY = currentValue;
					}
				}
			}

			return ( bFirst )? 0 : maxY;
		}

		internal void SetDataSeries( DataSeriesCollection dataSeriesCollection )
		{
			// An empty input resets the grid to 0 by 0 and leaves the input untouched.
			if (dataSeriesCollection.Count == 0)
			{
				this.SetGridSize(0,0);
				return;
			}
			if (!dataSeriesCollection.IsAligned())
				dataSeriesCollection.Align();

			// The width is taken from the first series after alignment, before any series is
			// filtered out.
			m_nSizeX = ( (DataSeries) dataSeriesCollection[0]).Count;
			this.m_arrSeries.Clear();
			foreach ( DataSeries ds in dataSeriesCollection )
			{
				// Only series whose mask is exactly Values become rows, so GridSizeZ can be
				// smaller than the input count.
				if (ds.m_DataSeriesMask == DataSeriesMask.Values )
				{
					this.m_arrSeries.Add(ds);
				}
			}
		}

		private void SetDataSeriesSize( DataSeries ds, int nSize )
		{
			if ( nSize == ds.Count )
				return;

			// Growing appends 0.0 cells one at a time and shrinking removes cells from the end;
			// for example, count 3 with size 5 adds two zeros.
			if ( nSize > ds.Count )
			{
				do
				{
					ds.Add( (double) 0 );
				}
				while( nSize > ds.Count );
			}
			else
			{
				ds.RemoveRange( nSize, ds.Count - nSize );
			}
		}

		#endregion
		
		#region Data members

		/// <summary>
		/// The width is kept apart from the rows because GridSizeZ comes from the row count itself.
		/// </summary>
		private int m_nSizeX;
		internal DataSeriesCollection m_arrSeries;
		#endregion // Data members
	}
}

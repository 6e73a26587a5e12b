/*
 * Computes the geometry and appearance of one point of a high-low series, where each point spans
 * from the series' main value to a low value kept in the series' separate low-value list at the
 * same index. UpdateBackpointers caches the owning series as a HighLowSeries, and every later
 * method reads through that cached reference, so it must run before Calculate or the appearance
 * methods. Calculate reads both values, sets an up or down orientation from their order, then
 * fills in the X, Y and Z extents. When the series uses solid fill or line mode, that orientation
 * picks between the series' high and low fill effects and borders.
 */
namespace Xceed.Chart.Core
{
	using System;
	using System.ComponentModel;
	using Xceed.Chart.GraphicsCore;
	using Xceed.Chart.Standard;
	using Xceed.Chart.Utilities;

	[EditorBrowsable( EditorBrowsableState.Never )]
	[System.Runtime.InteropServices.ClassInterface( System.Runtime.InteropServices.ClassInterfaceType.AutoDual )]
	internal class HighLowDataPoint : XYScatterDataPoint
	{
		#region Constructors
		public HighLowDataPoint()
		{
		}
		#endregion

		#region Protected variables
		protected HighLowSeries m_HighLowSeries;
		protected double m_dEndValue;
		#endregion

		#region IRebindable Members

		[EditorBrowsable( EditorBrowsableState.Never )]
		public override void UpdateBackpointers( IRebindableParent parent )
		{
			base.UpdateBackpointers( parent );

			// The cast throws if the parent series is not a HighLowSeries; the cached reference is
			// used by every value lookup below.
			m_HighLowSeries = (HighLowSeries)m_Series;
		}
		#endregion

		public override void Calculate()
		{
			m_dCurValue = CommonFunctions.ToDouble( m_HighLowSeries.m_Values.GetValueForIndex( m_nIndex ) );
			m_dEndValue = CommonFunctions.ToDouble( m_HighLowSeries.m_LowValues.GetValueForIndex( m_nIndex ) );

			DetermineVertOrientation();
			CalculateXDimCoordinates();
			CalculateYDimCoordinates();
			CalculateZDimCoordinates();
		}

		public override void CalculateYDimCoordinates()
		{
			// The main value always maps to m_fYEnd and the low value to m_fYBegin, whatever the
			// orientation, so for main 3 and low 7 the end coordinate stands for the smaller
			// value.
			m_fYEnd = m_Series.m_VerticalAxis.GetValueCoordinate( CommonFunctions.ToDouble( m_Values.GetValueForIndex( m_nIndex ) ) );
			m_fYBegin = m_Series.m_VerticalAxis.GetValueCoordinate( CommonFunctions.ToDouble( m_HighLowSeries.m_LowValues.GetValueForIndex( m_nIndex ) ) );
		}

		public override void CalculateZDimCoordinates()
		{
			m_Series.m_DepthAxis.GetSeriesBeginEnd( m_Series.GetSeriesIndex(), ref m_fZBegin, ref m_fZEnd );
			// For example, with an absolute Z size of 20 and a depth percent of 60, adjust is 20 *
			// 40 / 100 = 8, so begin drops by 4 and end rises by 4.
			float adjust = ( ( GetAbsZSize() * ( 100 - m_HighLowSeries.m_nDepthPercent ) ) / 100 );
			m_fZBegin -= ( adjust / 2 );
			m_fZEnd += (adjust / 2);
		}

		/// <summary>
		/// Reads the same two values as Calculate and sets the orientation, without computing any
		/// coordinates.
		/// </summary>
		public override void CalculateForAppearance()
		{
			m_dCurValue = CommonFunctions.ToDouble( m_HighLowSeries.m_Values.GetValueForIndex( m_nIndex ) );
			m_dEndValue = CommonFunctions.ToDouble( m_HighLowSeries.m_LowValues.GetValueForIndex( m_nIndex ) );
			DetermineVertOrientation();
		}

		public override void DetermineFillAppearance()
		{
			if( m_Series.m_Appearance.m_FillMode == FillMode.Solid )
			{
				if( m_VertOrientation == VerticalOrientation.Up )
				{
					m_FillEffect = m_HighLowSeries.m_HighFillEffect;
				}
				else
				{
					m_FillEffect = m_HighLowSeries.m_LowFillEffect;
				}
			}
			else
			{
				base.DetermineFillAppearance();
			}
		}

		public override void DetermineLineAppearance()
		{
			if( m_Series.m_Appearance.m_LineMode == LineMode.Solid )
			{
				if( m_VertOrientation == VerticalOrientation.Up )
				{
					m_LineProps = m_HighLowSeries.m_HighBorder;
				}
				else
				{
					m_LineProps = m_HighLowSeries.m_LowBorder;
				}
			}
			else
			{
				base.DetermineLineAppearance();
			}
		}

		/// <summary>
		/// Equal values count as Up: main 5 and low 5 give Up, while main 3 and low 7 give Down.
		/// </summary>
		public override void DetermineVertOrientation()
		{
			if( m_dCurValue < m_dEndValue )
			{
				m_VertOrientation = VerticalOrientation.Down;
			}
			else
			{
				m_VertOrientation = VerticalOrientation.Up;
			}
		}

		public override Vector GetLabelBeginVector()
		{
			Vector vect;
			vect = new Vector();
			vect.x = GetXCenter();
			vect.z = GetZCenter();
			switch( m_Series.m_DataLabels.m_VertAlign )
			{
				case VertAlign.Center:
					vect.y = GetYCenter();
					break;
				case VertAlign.Top:
					vect.y = m_fYEnd;
					break;
				// Any alignment other than Center or Top anchors the label at the low value's
				// coordinate.
				default:
					vect.y = m_fYBegin;
					break;
			}
			return vect;
		}

		internal override void CheckForEmptyDP()
		{
			// A point is empty when its main or low value is DBNull, or when X values are in use
			// and its X value is DBNull.
			m_bIsEmptyDP = ( m_Values[ m_nIndex ] == DBNull.Value || m_HighLowSeries.m_LowValues[ m_nIndex ] == DBNull.Value
				  || ( ( m_XYScatterSeries.m_bUseXValues == true ) && m_XValues[ m_nIndex ] == DBNull.Value ) );
		}

		internal override bool CanProduceValidValues()
		{
			if( base.CanProduceValidValues() == false )
			{
				return false;
			}

			// Only reached when the base checks pass; the low value must also be present.
			object low = m_HighLowSeries.m_LowValues.GetValueForIndex( m_nIndex );

			return ( low != DBNull.Value );
		}
	}
}

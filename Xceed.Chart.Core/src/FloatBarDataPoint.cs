/*
 * Computes the box of one floating bar data point, whose vertical extent runs from its value to
 * its end value. UpdateBackpointers caches the owning series as a FloatBarSeries. The coordinate,
 * appearance and validity overrides then read width and depth percents, end values, axes and
 * custom styles from it, so it must run before any of them.
 */
using System;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using Xceed.Chart.GraphicsCore;
using Xceed.Chart.GraphicsGL;
using Xceed.Chart.Graphics2D;
using Xceed.Chart.Utilities;

namespace Xceed.Chart.Core
{
	[ClassInterface( ClassInterfaceType.AutoDual )]
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal class FloatBarDataPoint : DataPoint
	{
		public FloatBarDataPoint()
		{
		}

		#region Methods
        
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void  UpdateBackpointers(IRebindableParent parent)
		{
			base.UpdateBackpointers (parent);
			
			this.m_FloatBarSeries	= (FloatBarSeries)m_Series;
		}
		
		public override void CalculateXDimCoordinates()
		{
			base.CalculateXDimCoordinates();

			// Apply width percent.
			float width = this.GetAbsXSize() * ( 100 -  this.m_FloatBarSeries.m_nWidthPercent ) / 100;
			m_fXBegin += width / 2.0f;
			m_fXEnd -= width / 2.0f;
		}
		
		public override void CalculateYDimCoordinates()
		{
			// Both ends come from the series at this point's index. The doubles stay in data units
			// for DetermineVertOrientation, while the float fields hold axis coordinates.
			m_dYBegin = CommonFunctions.ToDouble( this.m_FloatBarSeries.m_Values.GetValueForIndex(this.m_nIndex) );
			m_dYEnd   = CommonFunctions.ToDouble( this.m_FloatBarSeries.m_EndValues.GetValueForIndex(this.m_nIndex) );
			
			m_fYBegin = this.m_FloatBarSeries.m_VerticalAxis.GetValueCoordinate(m_dYBegin);
			m_fYEnd = this.m_FloatBarSeries.m_VerticalAxis.GetValueCoordinate( m_dYEnd );
			
		}
		
		public override void CalculateZDimCoordinates()
		{
			// The Z extent comes from the depth axis slot for this series' index instead of from
			// the base class.
			this.m_FloatBarSeries.m_DepthAxis.GetSeriesBeginEnd(m_Series.GetSeriesIndex(), ref m_fZBegin, ref m_fZEnd);

			// Apply depth percent.
			float depth = this.GetAbsZSize() * (100 -  this.m_FloatBarSeries.m_nDepthPercent) / 100;
			m_fZBegin -= depth / 2.0f;
			m_fZEnd += depth / 2.0f;

		}

		public override void DetermineFillAppearance()
		{
			if(m_Series.m_Appearance.m_FillMode == AppearanceMode.UseCustomModelStyle)
			{
				m_FillEffect = this.m_FloatBarSeries.m_FloatBarFillEffect;
			}
			else
			{
				base.DetermineFillAppearance();
			}
		}

		public override void DetermineLineAppearance()
		{
			if(m_Series.m_Appearance.m_LineMode == AppearanceMode.UseCustomModelStyle)
			{
				m_LineProps = this.m_FloatBarSeries.m_FloatBarBorder;
			}
			else
			{
				base.DetermineLineAppearance();
			}
		}
		
		public override void DetermineVertOrientation()
		{
			// Equal begin and end values count as Down.
			m_VertOrientation = (this.m_dYEnd > this.m_dYBegin)?  VerticalOrientation.Up : VerticalOrientation.Down;
		}

		internal override bool CanProduceValidValues()
		{
			if (base.CanProduceValidValues() == false)
				return false;
			// A point also lacks valid values when its end value is DBNull, even if the base
			// checks pass.
			if (this.m_FloatBarSeries.EndValues.GetValueForIndex(this.m_nIndex) == System.DBNull.Value)
				return false;
			return true;
		}

		internal override void  CheckForEmptyDP()
		{
			// Indexes Values and EndValues directly, whereas CanProduceValidValues goes through
			// GetValueForIndex.
			this.m_bIsEmptyDP = (this.m_Values[this.m_nIndex] == System.DBNull.Value) ||
                                (this.m_FloatBarSeries.EndValues[this.m_nIndex] == System.DBNull.Value);
		}

		#endregion // Methods

        [NonSerialized]
		protected double m_dYBegin;

        [NonSerialized]
	    protected double m_dYEnd;

	    /// <summary>
	    /// The same object as m_Series, cast once in UpdateBackpointers. It is not serialized, so
	    /// it stays null until UpdateBackpointers runs again.
	    /// </summary>
	    [NonSerialized]
		protected FloatBarSeries m_FloatBarSeries;
	}
}

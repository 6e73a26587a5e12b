/*
 * A data point for polar series whose position comes from a radius in the series values and an
 * angle in the series angle values, both at the same index. UpdateBackpointers caches the polar
 * series and its angle values, which Calculate then reads to place the point through the chart's
 * angle axis. The point is empty, and produces no valid values, when either the radius or the
 * angle is missing.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Xceed.Chart.Standard;
using Xceed.Chart.GraphicsCore;
using Xceed.Chart.Utilities;

namespace Xceed.Chart.Core
{
  /// @exclude
  [ EditorBrowsable( EditorBrowsableState.Never ) ]
  internal class PolarDataPoint : DataPoint
  {
    internal double m_dCurAngle;

    /// <summary>
    /// These are not serialized; UpdateBackpointers sets them, and it must run before Calculate or
    /// the other overrides read them.
    /// </summary>
    [ NonSerialized ]
    protected PolarSeries m_PolarSeries = null;
    [ NonSerialized ]
    protected DataSeries m_Angles = null;

    // standard constructor
    public PolarDataPoint( )
    {
    }

    /// @exclude
    [ EditorBrowsable( EditorBrowsableState.Never ) ]
    public override void UpdateBackpointers( IRebindableParent parent )
    {
      base.UpdateBackpointers( parent );

      m_PolarSeries = (PolarSeries)m_Series;
      m_Angles = m_PolarSeries.m_Angles;
    }

    public override void Calculate( )
    {
      m_dCurValue = CommonFunctions.ToDouble( m_Values.GetValueForIndex( m_nIndex ) );
      m_dCurAngle = CommonFunctions.ToDouble( m_Angles.GetValueForIndex( m_nIndex ) );

      PolarAxis axis = (PolarAxis) m_PolarSeries.m_Chart.Axes.GetAxis( AxisID.Angle );

      // The axis begin angle is added to the data angle, so a data angle of 30 on an axis that
      // begins at 90 is placed at 120.
      Vector scenePoint = axis.GetValueVector( m_dCurValue, m_dCurAngle + axis.m_fBeginAngle );
      // The begin and end coordinates are all set to the same scene point.
      m_fXBegin = scenePoint.x;
      m_fXEnd = scenePoint.x;
      m_fYBegin = scenePoint.y;
      m_fYEnd = scenePoint.y;

      // With visible markers, the point is raised: first to half the fixed marker depth when
      // AutoDepth is off, then by one more unit. For example, a depth of 2.5 gives z = 1.25 + 1 =
      // 2.25.
      if( m_PolarSeries.Markers.Visible )
      {
        if ( ! m_PolarSeries.Markers.m_bAutoDepth )
        {
          scenePoint.z = ( m_PolarSeries.Markers.Depth / 2.0f );
        };
        scenePoint.z += 1.0f;
      };

      float fOffset = m_PolarSeries.GetPolarSeriesZOffset ( );
      m_fZBegin = scenePoint.z + fOffset;
      m_fZEnd = scenePoint.z + fOffset;


      //set points interactivity
      DetermineInteractivity();
    }

    public override void DetermineLineAppearance( )
    {
      // In Default line mode, the series-wide polar border replaces the line choice that the base
      // class would make; the fill override below does the same with the polar fill effect.
      if( m_Series.m_Appearance.m_LineMode == LineMode.Default )
      {
        m_LineProps = m_PolarSeries.m_PolarBorder;
      }
      else
      {
        base.DetermineLineAppearance( );
      }
    }

    public override void DetermineFillAppearance( )
    {
      if( m_Series.m_Appearance.m_FillMode == FillMode.Default )
      {
        m_FillEffect = m_PolarSeries.m_PolarFillEffect;
      }
      else
      {
        base.DetermineFillAppearance( );
      }
    }

    internal override bool CanRenderDataLabel( )
    {
      // If any component of the DataPoint is missing we don't want to render this data point
      // as opposed to the DataRenderer.CanRenderDataLabel method. In the DataPolar use case the
      // data point is empty if any component is missing, the Radius, the Angle, or both.
      return true;
    }

    internal override bool CanProduceValidValues( )
    {
      if( ! base.CanProduceValidValues( ) )
        return false;

      // Check for angle missing value
      if( m_Angles.GetValueForIndex( m_nIndex ) == System.DBNull.Value )
        return false;

      return true;
    }

    internal override void CheckForEmptyDP( )
    {
      // A missing radius or a missing angle on its own is enough to make the point empty.
      m_bIsEmptyDP = ( m_Values[ m_nIndex ] == DBNull.Value || m_Angles[ m_nIndex ] == DBNull.Value );
    }
  }
}

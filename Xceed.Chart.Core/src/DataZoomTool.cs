/*
 * Lets the user zoom a chart by dragging a rectangle with the mouse, and turns that rectangle into
 * fixed-size pages on the horizontal and vertical axes. OnBeginDrag stores the pressed point on
 * the model plane in m_StartPoint. OnDoDrag keeps m_CurrentPoint up to date and asks for a
 * repaint, and Render draws a translucent rectangle between the two points while a drag is active.
 * On release, OnEndDrag converts both points to axis values, and IsZoomIn decides from the drag
 * direction whether to zoom in with ZoomIn or to zoom out, either by dropping paging or by scaling
 * the pages with ZoomOut. The axes, the device and the drag state are fields inherited from the
 * base tool and shared by all these calls.
 */
using System;
using System.Runtime.InteropServices;
using Xceed.Chart.GraphicsCore;
using Xceed.Chart.Graphics2D;
using Xceed.Chart.Standard;
using System.ComponentModel;
using System.Drawing;

namespace Xceed.Chart.Core
{
  /// <summary>
  /// This tool can be used interactively to zoom over your charts. The tool listens to the chart's mouse events. The user can select an area
  /// by examining the Horizontal or Vertical axis values at the position of the mouse. The tool will change the mode of the Axes
  /// to paged mode and set the page size to the area selected. If the user zooms out instead of in and ZoomOutResetsAxes is true
  /// the tool will revert back to non-paged mode.
  /// </summary>
  [ClassInterface( ClassInterfaceType.AutoDual )]
  [Serializable]
  public class DataZoomTool : ChartMouseTool
  {
    /// <summary>
    /// Fill and border pairs: Render draws the zoom-in pair while the drag would zoom in and the
    /// zoom-out pair otherwise, using IsZoomIn to choose.
    /// </summary>
    protected FillEffect m_ZoomInFillEffect;
    protected LineProperties m_ZoomInBorder;
    protected FillEffect m_ZoomOutFillEffect;
    protected LineProperties m_ZoomOutBorder;
    /// <summary>
    /// Lower limits, in axis value units, for the page size that ZoomIn assigns and the page size
    /// that ZoomOut computes; a selection narrower than the limit still zooms, but only down to
    /// this width.
    /// </summary>
    protected float m_fMinHorzPageSize;
    protected float m_fMinVertPageSize;
    /// <summary>
    /// Chooses the zoom-out action in OnEndDrag: true takes both axes out of paging, false scales
    /// the current pages with ZoomOut.
    /// </summary>
    protected bool m_bZoomOutResetsAxes;

    /// <summary>
    /// Constructs a new DataZoomTool with a light blue zoom in fill effect and a light red zoom out fill effect.
    /// </summary>
    public DataZoomTool( )
    {
      // An alpha of 32 out of 255 keeps the selection mostly transparent so the data under it
      // stays visible; blue marks a zoom in and red a zoom out.
      m_ZoomInFillEffect = new FillEffect( Color.FromArgb( 32, 0, 0, 255 ) );
      m_ZoomInBorder = new LineProperties( );

      m_ZoomOutFillEffect = new FillEffect( Color.FromArgb( 32, 255, 0, 0 ) );
      m_ZoomOutBorder = new LineProperties( );

      m_bZoomOutResetsAxes = true;

      // With a limit of 1, dragging across horizontal values 2 to 2.4 still gives a page size of
      // 1, not 0.4.
      m_fMinHorzPageSize = 1;
      m_fMinVertPageSize = 1;
    }

    /// <summary>
    /// Gets or sets the fill effect to use when the tool is zooming in.
    /// </summary>
    [Category( "Appearance" )]
    [Description( "The fill effect used to paint the selected area in the chart when the tool will zoom in." )]
    public FillEffect ZoomInFillEffect
    {
      get
      {
        return m_ZoomInFillEffect;
      }
      set
      {
        m_ZoomInFillEffect = value;
      }
    }

    /// <summary>
    /// Gets or sets the border to use when the tool is zooming in.
    /// </summary>
    [Category( "Appearance" )]
    [Description( "The border used to paint the selected area in the chart when the tool will zoom in." )]
    public LineProperties ZoomInBorder
    {
      get
      {
        return m_ZoomInBorder;
      }
      set
      {
        m_ZoomInBorder = value;
      }
    }

    /// <summary>
    /// Gets or sets the fill effect to use when the tool is zooming out.
    /// </summary>
    [Category( "Appearance" )]
    [Description( "The fill effect used to paint the selected area in the chart when the tool will zoom out." )]
    public FillEffect ZoomOutFillEffect
    {
      get
      {
        return m_ZoomOutFillEffect;
      }
      set
      {
        m_ZoomOutFillEffect = value;
      }
    }

    /// <summary>
    /// Gets or sets the border to use when the tool is zooming out.
    /// </summary>
    [Category( "Appearance" )]
    [Description( "The border used to paint the selected area in the chart when the tool will zoom out." )]
    public LineProperties ZoomOutBorder
    {
      get
      {
        return m_ZoomOutBorder;
      }
      set
      {
        m_ZoomOutBorder = value;
      }
    }

    /// <summary>
    /// Gets or sets if the tool will reset the paging back to the default when it is zooming out.
    /// </summary>
    [Category( "Axis Configuration" )]
    [DefaultValue( true )]
    [Description( "When the user selects a zoom out rect and this property is true the axes will zoom out as much as possible." )]
    public bool ZoomOutResetsAxes
    {
      get
      {
        return m_bZoomOutResetsAxes;
      }
      set
      {
        m_bZoomOutResetsAxes = value;
      }
    }

    /// <summary>
    /// Gets or sets the minimum horizontal pagesize that the tool will assign when it is zooming in.
    /// </summary>
    [Category( "Axis Configuration" )]
    [DefaultValue( 1 )]
    [Description( "The minimum page size that the user can select for the horizontal axis." )]
    public float MinHorzPageSize
    {
      get
      {
        return m_fMinHorzPageSize;
      }
      set
      {
        m_fMinHorzPageSize = value;
      }
    }

    /// <summary>
    /// Gets or sets the minimum vertical pagesize that the tool will assign when it is zooming in.
    /// </summary>
    [Category( "Axis Configuration" )]
    [DefaultValue( 1 )]
    [Description( "The minimum page size that the user can select for the vertical axis." )]
    public float MinVertPageSize
    {
      get
      {
        return m_fMinVertPageSize;
      }
      set
      {
        m_fMinVertPageSize = value;
      }
    }

    ///<exclude/>
    public override void CancelOperation( )
    {
      // There is nothing to cancel unless a drag is in progress and a device exists, so otherwise
      // the call is ignored.
      GraphicsDeviceBase device = GetDevice( );
      if( !m_bProcessing || device == null )
        return;
      base.CancelOperation( );
      // Refreshing repaints the chart without the overlay rectangle left by the cancelled drag.
      device.Refresh( );
    }

    ///<exclude/>
    [EditorBrowsable( EditorBrowsableState.Never )]
    public override void OnBeginDrag( ref EventDescription eventDescription )
    {
      // Init comes from the base tool; if it refuses the event, the drag does not start and
      // m_StartPoint keeps its old value.
      if (!Init(ref eventDescription))
        return;

      // A press that cannot be mapped onto the model plane is ignored, and the base drag handling
      // is not entered.
      if( !MapViewPointToModelPlane(ref eventDescription, ref m_StartPoint ))
      {
        return;
      }
      base.OnBeginDrag( ref eventDescription );

      // The overlay drawing flags stay on for the whole drag; OnEndDrag switches back to the
      // normal flags before changing the axes.
      m_Device.m_RenderSurface.SetControlFlagsForOverlayDrawing( );
    }

    ///<exclude/>
    [EditorBrowsable( EditorBrowsableState.Never )]
    public override void OnDoDrag( ref EventDescription eventDescription )
    {
      // If the pointer cannot be mapped onto the model plane, the last mapped corner is kept, so
      // the rectangle stays where it was instead of jumping.
      if( !MapViewPointToModelPlane( ref eventDescription, ref m_CurrentPoint ) )
        return;

      // Invalidating asks the device to repaint with the updated corner, so the rectangle follows
      // the pointer.
      eventDescription.m_Device.Invalidate( );
    }

    ///<exclude/>
    [EditorBrowsable( EditorBrowsableState.Never )]
    public override void OnEndDrag( ref EventDescription eventDescription )
    {
      double horzStart = 0;
      double vertStart = 0;
      double horzEnd = 0;
      double vertEnd = 0;

      // The normal flags are restored first so that the refresh below paints the re-paged chart
      // rather than an overlay.
      m_Device.m_RenderSurface.SetNormalControlFlags();

      // Both corners are converted to axis values once; these same values drive the direction test
      // and the new page bounds.
      MapPointToAxisValues( ref m_StartPoint, ref horzStart, ref vertStart );
      MapPointToAxisValues( ref m_CurrentPoint, ref horzEnd, ref vertEnd );

      // IsZoomIn returns false for a selection whose start and end values are equal on either
      // axis, so such a selection takes the zoom-out branch.
      if( IsZoomIn( horzStart, vertStart, horzEnd, vertEnd ) )
      {
        ZoomIn( horzStart, vertStart, horzEnd, vertEnd );
      }
      else
      {
        if( m_bZoomOutResetsAxes )
        {
          // Paging mode None lets each axis show its full range again, whatever page size was set
          // before.
          m_HorzAxis.Ruler.PagingMode = RulerPagingMode.None;
          m_VertAxis.Ruler.PagingMode = RulerPagingMode.None;
        }
        else
        {
          ZoomOut( horzStart, vertStart, horzEnd, vertEnd );
        }
      }

      // The chart is refreshed with the new pages before the base class finishes the drag.
      eventDescription.m_Device.Refresh( );
      
      base.OnEndDrag( ref eventDescription );
    }

    ///<exclude/>
    [EditorBrowsable( EditorBrowsableState.Never )]
    public override void Render( GraphicsDeviceBase device )
    {
      // Drawing happens only while a drag is in progress, because m_StartPoint and m_CurrentPoint
      // are not being updated otherwise.
      if( !m_bProcessing )
        return;

      Vector rulerStartPoint = new Vector( );
      Vector rulerCurrentPoint = new Vector( );

      // The rectangle is built in axis ruler space, so that its sides run along the two axis
      // directions before projection.
      MapPointToAxisRuler( ref m_StartPoint, ref rulerStartPoint );
      MapPointToAxisRuler( ref m_CurrentPoint, ref rulerCurrentPoint );

      Vector vecHorz = new Vector( );
      Vector vecVert = new Vector( );

      // vecHorz holds the full drag vector from the start point to the current point; below it is
      // split into its parts along each axis.
      vecHorz.Subtract( ref rulerCurrentPoint, ref rulerStartPoint );

      float fProjectedOdometer;

      Vector[] renderPoints = new Vector[ 4 ];
      double horzStartValue = 0;
      double vertStartValue = 0;
      double horzEndValue = 0;
      double vertEndValue = 0;

      m_Device.Project( m_Chart.View, ref rulerStartPoint, ref renderPoints[ 0 ] );
      // The dot product with the horizontal axis direction gives the drag distance along that
      // axis; for a direction of (1,0,0) and a drag of (4,3,0) it is 4, so corner 1 becomes start
      // + (4,0,0).
      fProjectedOdometer = m_vecHorzAxis.DotProduct( ref vecHorz );
      vecVert.Multiply( ref m_vecHorzAxis, fProjectedOdometer );
      renderPoints[ 1 ] = rulerStartPoint;
      renderPoints[ 1 ].Add( ref rulerStartPoint, ref vecVert );
      m_Device.Project( m_Chart.View, ref renderPoints[ 1 ], ref renderPoints[ 1 ] );

      m_Device.Project( m_Chart.View, ref rulerCurrentPoint, ref renderPoints[ 2 ] );
      // Corner 3 is built the same way from the vertical axis direction, so the four points run
      // start, along horizontal, current, along vertical, tracing the outline in order.
      fProjectedOdometer = m_vecVertAxis.DotProduct( ref vecHorz );
      vecVert.Multiply( ref m_vecVertAxis, fProjectedOdometer );
      renderPoints[ 3 ] = rulerStartPoint;
      renderPoints[ 3 ].Add( ref rulerStartPoint, ref vecVert );
      m_Device.Project( m_Chart.View, ref renderPoints[ 3 ], ref renderPoints[ 3 ] );

      MapPointToAxisValues( ref m_StartPoint, ref horzStartValue, ref vertStartValue );
      MapPointToAxisValues( ref m_CurrentPoint, ref horzEndValue, ref vertEndValue );

      // The same direction test used by OnEndDrag picks the colors, so the preview shows which
      // action releasing the mouse will take.
      if( IsZoomIn( horzStartValue, vertStartValue, horzEndValue, vertEndValue ) )
        device.SelectionRenderer.Render( m_ZoomInFillEffect, m_ZoomInBorder, renderPoints );
      else
        device.SelectionRenderer.Render( m_ZoomOutFillEffect, m_ZoomOutBorder, renderPoints );
    }

    /// <summary>
    /// Widens both pages by the ratio of the current page to the selected span. For example, with a
    /// page of 10 and a selection from 4 to 9 (a span of 5), the new page is 10 * 10 / 5 = 20 and
    /// the offset is (20 - 5) / 2 = 7.5. On a non-inverted axis the page then begins at 4 - 7.5 =
    /// -3.5 and ends at 16.5, centered on the selection midpoint 6.5.
    /// </summary>
    protected void ZoomOut( double dHorzStartValue, double dVertStartValue, double dHorzEndValue, double dVertEndValue )
    {
      double horzPageSizeSelected = Math.Abs( dHorzStartValue - dHorzEndValue );
      double vertPageSizeSelected = Math.Abs( dVertStartValue - dVertEndValue );

      // A selection with no extent on either axis changes nothing.
      if( horzPageSizeSelected == 0 && vertPageSizeSelected == 0 )
        return;

      // Without a fixed page on both axes, or when the selection or the page size is zero on
      // either axis, there is no ratio to scale by, so both axes leave paging instead; this also
      // keeps the division below from using a zero divisor.
      if( horzPageSizeSelected == 0 || vertPageSizeSelected == 0 ||
        m_HorzAxis.Ruler.PagingMode != RulerPagingMode.FixedPageSize || m_VertAxis.Ruler.PagingMode != RulerPagingMode.FixedPageSize || 
        m_HorzAxis.Ruler.PageSize == 0 || m_VertAxis.Ruler.PageSize == 0 )
      {
        m_HorzAxis.Ruler.PagingMode = RulerPagingMode.None;
        m_VertAxis.Ruler.PagingMode = RulerPagingMode.None;
        return;
      }

      // The ratio grows as the selection shrinks, so a smaller selection gives a larger new page;
      // the minimum page size bounds the result from below.
      double newHorzPageSize = Math.Max( m_HorzAxis.Ruler.PageSize * ( m_HorzAxis.Ruler.PageSize / horzPageSizeSelected ), m_fMinHorzPageSize );
      double newVertPageSize = Math.Max( m_VertAxis.Ruler.PageSize * ( m_VertAxis.Ruler.PageSize / vertPageSizeSelected ), m_fMinVertPageSize );
      double horzOffset = Math.Abs( newHorzPageSize - horzPageSizeSelected ) / 2;
      double vertOffset = Math.Abs( newVertPageSize - vertPageSizeSelected ) / 2;

      double newHorzBeginValue = m_HorzAxis.m_AxisRuler.m_bInverted ? Math.Max( dHorzStartValue, dHorzEndValue ) : Math.Min( dHorzStartValue, dHorzEndValue ) - horzOffset;
      double newVertBeginValue = m_VertAxis.m_AxisRuler.m_bInverted ? Math.Max( dVertStartValue, dVertEndValue ) : Math.Min( dVertStartValue, dVertEndValue ) - vertOffset;

      m_HorzAxis.Ruler.PagingMode = RulerPagingMode.FixedPageSize;
      m_HorzAxis.Ruler.PageSize = newHorzPageSize;
      m_HorzAxis.Ruler.CurrentPageBeginValue = newHorzBeginValue;
      m_HorzAxis.Ruler.CurrentPageMode = RulerCurrentPageMode.BeginValue;

      m_VertAxis.Ruler.PagingMode = RulerPagingMode.FixedPageSize;
      m_VertAxis.Ruler.PageSize = newVertPageSize;
      m_VertAxis.Ruler.CurrentPageBeginValue = newVertBeginValue;
      m_VertAxis.Ruler.CurrentPageMode = RulerCurrentPageMode.BeginValue;
    }

    /// <summary>
    /// Makes the selected span the new page on both axes. For example, dragging horizontal values 2
    /// to 6 with a limit of 1 gives a page of 4 that begins at 2, or at 6 when the axis is
    /// inverted.
    /// </summary>
    protected void ZoomIn( double dHorzStartValue, double dVertStartValue, double dHorzEndValue, double dVertEndValue )
    {
      double horzPageSize = Math.Max( Math.Abs( dHorzStartValue - dHorzEndValue ), m_fMinHorzPageSize );
      double vertPageSize = Math.Max( Math.Abs( dVertStartValue - dVertEndValue ), m_fMinVertPageSize );

      // Because of the Max above, this return is only reached when a minimum page size is zero or
      // negative and the selection has no width on that axis; neither axis is changed in that
      // case.
      if( horzPageSize <= 0 || vertPageSize <= 0 )
        return;

      double horzBeginValue = m_HorzAxis.m_AxisRuler.m_bInverted ? Math.Max( dHorzStartValue, dHorzEndValue ) : Math.Min( dHorzStartValue, dHorzEndValue );
      double vertBeginValue = m_VertAxis.m_AxisRuler.m_bInverted ? Math.Max( dVertStartValue, dVertEndValue ) : Math.Min( dVertStartValue, dVertEndValue );

      // Both axes are switched to fixed paging together, so a zoom in changes the horizontal and
      // vertical ranges at once.
      m_HorzAxis.Ruler.PagingMode = RulerPagingMode.FixedPageSize;
      m_HorzAxis.Ruler.PageSize = horzPageSize;
      m_HorzAxis.Ruler.CurrentPageBeginValue = horzBeginValue;
      m_HorzAxis.Ruler.CurrentPageMode = RulerCurrentPageMode.BeginValue;

      m_VertAxis.Ruler.PagingMode = RulerPagingMode.FixedPageSize;
      m_VertAxis.Ruler.PageSize = vertPageSize;
      m_VertAxis.Ruler.CurrentPageBeginValue = vertBeginValue;
      m_VertAxis.Ruler.CurrentPageMode = RulerCurrentPageMode.BeginValue;
    }

    /// <summary>
    /// A drag counts as a zoom in only when it moves up the horizontal values and down the vertical
    /// values, with each test reversed for an inverted axis. On normal axes, a drag from (h 2, v 8)
    /// to (h 6, v 3) is a zoom in, while a drag from (h 6, v 3) to (h 2, v 8), or any drag with an
    /// equal value on either axis, is a zoom out.
    /// </summary>
    protected bool IsZoomIn( double dHorzStartValue, double dVertStartValue, double dHorzEndValue, double dVertEndValue )
    {
      bool bResult = true;
      if( m_HorzAxis.m_AxisRuler.m_bInverted )
        bResult = bResult && ( dHorzStartValue > dHorzEndValue );
      else
        bResult = bResult && ( dHorzStartValue < dHorzEndValue );

      if( m_VertAxis.m_AxisRuler.m_bInverted )
        bResult = bResult && ( dVertStartValue < dVertEndValue );
      else
        bResult = bResult && ( dVertEndValue < dVertStartValue );

      return bResult;
    }
  }
}

/*
 * Holds the display settings for data point markers (visibility, style, size, vertical alignment,
 * fill and border) and translates the style into a shape from either a 3D GL scene or a 2D GDI
 * scene. Instances are copied with ReflectorReplicator. The links to the parent and the chart are
 * not serialized, so after a clone they are set again with UpdateBackpointers before the chart
 * link is used.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Xceed.Chart.Standard;
using Xceed.Chart.GraphicsCore;
using Xceed.Chart.Graphics2D;
using Xceed.Chart.Graphics2D.Shapes;
using Xceed.Chart.Utilities;

namespace Xceed.Chart.Core
{
  /// <summary>
  /// The Markers class holds common attributes of point markers
  /// </summary>

  [ ClassInterface( ClassInterfaceType.AutoDual ) ]
  [ Serializable ]
  [ TypeConverter( typeof( ExpandableObjectConverter ) )]
  public class Markers : ICloneable, IRebindable
  {
    // general
    internal bool m_bVisible;
    /// <summary>
    /// Marker size in model units. In the 3D shapes, width goes to x, height to y and depth to z,
    /// except for the cylinder, which puts depth on y and height on z.
    /// </summary>
    internal float m_fWidth;
    internal float m_fHeight;
    internal float m_fDepth;
    internal VertAlign m_VertAlign;
    /// <summary>
    /// When true, GetMarkerPrimitive uses the depth passed in by the caller and ignores m_fDepth.
    /// </summary>
    internal bool m_bAutoDepth;

    // appearance
    internal PointStyle m_Style;
    internal FillEffect m_FillEffect;
    internal LineProperties m_Border;

    /// <summary>
    /// The parent and chart links are skipped by serialization and set by UpdateBackpointers;
    /// ClearBackpointers sets them to null.
    /// </summary>
    [ NonSerialized ]
    internal IRebindableParent m_Parent;
    [ NonSerialized ]
    internal Chart m_Chart;

    /// @exclude
    [ EditorBrowsable( EditorBrowsableState.Never ) ]
    public Markers( )
    {
      // These defaults match the DefaultValue attributes on the properties: hidden bar markers of
      // 2.5 units on each side, with automatic depth.
      m_bVisible = false;
      m_Style = PointStyle.Bar;
      m_fWidth = 2.5f;
      m_fDepth = 2.5f;
      m_fHeight = 2.5f;
      m_bAutoDepth = true;
      m_VertAlign = VertAlign.BottomAbove;

      m_Border = new LineProperties( );
      m_FillEffect = new FillEffect( );
      // The fill starts as a solid color; unlike most of the other settings, it carries no
      // DefaultValue attribute.
      m_FillEffect.SetSolidColor( Color.FromArgb( 128, 128, 255 ) );
      CreateNonSerializedObjects( );
    }

    #region ICloneable Members

    public object Clone( )
    {
      // The replicator builds the copy; its links are then set from this marker's parent, so the
      // clone belongs to the same parent until it is rebound.
      ReflectorReplicator rr = new ReflectorReplicator( );

      Markers clone = (Markers) rr.Replicate( this );

      clone.UpdateBackpointers( m_Parent );

      return clone;
    }

    #endregion

    #region IRebindable Members

    /// @exclude
    [ EditorBrowsable( EditorBrowsableState.Never ) ]
    public virtual void UpdateBackpointers( IRebindableParent parent )
    {
      m_Parent = parent;
      // The parent is asked for its Chart, so the parent must not be null, or this line throws.
      m_Chart = (Chart) m_Parent.ConvertTo( typeof( Chart ) );

      ReflectorReplicator rr = new ReflectorReplicator( );
      rr.UpdateBackpointers( this, parent );
    }

    /// @exclude
    [ EditorBrowsable( EditorBrowsableState.Never ) ]
    public virtual void ClearBackpointers( )
    {
      m_Parent = null;
      m_Chart = null;

      ReflectorReplicator rr = new ReflectorReplicator( );
      rr.ClearBackpointers( this );
    }

    /// @exclude
    [ EditorBrowsable( EditorBrowsableState.Never ) ]
    public virtual void CreateNonSerializedObjects( )
    {
      ReflectorReplicator rr = new ReflectorReplicator( );
      rr.CreateNonSerializedObjects( this );
    }

    /// @exclude
    [ EditorBrowsable( EditorBrowsableState.Never ) ]
    public virtual IRebindableParent GetParent( )
    {
      return m_Parent;
    }

    /// @exclude
    [ EditorBrowsable( EditorBrowsableState.Never ) ]
    public virtual void SetParent( IRebindableParent parent )
    {
      this.m_Parent = parent;
    }
    #endregion

    internal GraphicsGL.GLPrimitive GetMarkerPrimitive( SceneGL scene, Vector vecCenter, float fAutoDepth )
    {
      // Each case takes the shape from the scene, and its dimensions and center are then set from
      // this marker's settings.
      GraphicsGL.GLAxisParallelPrimitive marker = null;

      switch( m_Style )
      {
        case PointStyle.Bar:
          marker = scene.Bar;
          break;

        // The cylinder is sized here with depth on y and height on z, placed at the origin instead
        // of vecCenter, and returned directly, so it skips the sizing code after the switch.
        case PointStyle.Cylinder:
          marker = scene.Cylinder;
          marker.Dimensions.x = m_fWidth;
          marker.Dimensions.y = ( m_bAutoDepth ? fAutoDepth : m_fDepth );
          marker.Dimensions.z = m_fHeight;
          marker.Center.SetXYZ( 0.0f, 0.0f, 0.0f );
          return marker;

        case PointStyle.Cone:
          marker = scene.Cone;
          break;

        case PointStyle.InvertedCone:
          marker = scene.InvertedCone;
          break;

        case PointStyle.Pyramid:
          marker = scene.Pyramid;
          break;

        case PointStyle.InvertedPyramid:
          marker = scene.InvertedPyramid;
          break;

        case PointStyle.Sphere:
          marker = scene.Sphere;
          break;

        case PointStyle.Ellipse:
          marker = scene.Ellipse;
          break;

        case PointStyle.Cross:
          marker = scene.Cross;
          break;

        case PointStyle.DiagonalCross:
          marker = scene.DiagonalCross;
          break;

        case PointStyle.Star:
          marker = scene.Star;
          break;
      }

      // Example: with width 2.5, height 2.5, AutoDepth true and fAutoDepth 4, the marker becomes
      // 2.5 by 2.5 by 4, centered at vecCenter.
      marker.Dimensions.x = m_fWidth;
      marker.Dimensions.y = m_fHeight;
      marker.Dimensions.z = ( m_bAutoDepth ? fAutoDepth : m_fDepth );
      marker.Center = vecCenter;

      return marker;
    }

    internal ShapeBase GetMarkerPrimitive2D( SceneGDI scene )
    {
      // Several 3D styles share a flat outline: cylinder, sphere and ellipse are drawn as an
      // ellipse, cone and pyramid as a triangle, their inverted forms as an inverted triangle, and
      // the star as a pentagram.
      switch( this.m_Style )
      {
        case PointStyle.Bar:
          return scene.Rectangle;

        case PointStyle.Cylinder:
        case PointStyle.Sphere:
        case PointStyle.Ellipse:
          return scene.Ellipse;

        case PointStyle.Cone:
        case PointStyle.Pyramid:
          return scene.Triangle;

        case PointStyle.InvertedCone:
        case PointStyle.InvertedPyramid:
          return scene.InvertedTriangle;

        case PointStyle.Cross:
          return scene.Cross;

        case PointStyle.DiagonalCross:
          return scene.DiagonalCross;

        case PointStyle.Star:
          return scene.Pentagram;
      }

      // Any style not listed above falls back to a rectangle, the same as Bar.
      return scene.Rectangle;
    }

    [ Category( "General" ),
    DefaultValue( false ),
    Description( "Controls the visibility of the data point markers" ) ]
    public bool Visible
    {
      get
      {
        return m_bVisible;
      }

      set
      {
        m_bVisible = value;
      }
    }

    [ Category( "General" ),
    DefaultValue( PointStyle.Bar ),
    Description( "Defines the style of the data point markers" ) ]
    public PointStyle Style
    {
      get
      {
        return m_Style;
      }
      set
      {
        m_Style = value;
      }
    }

    [ Category( "Size" ),
    DefaultValue( 2.5f ),
    Description( "Controls the width of the data point marker in model units" ) ]
    public float Width
    {
      get
      {
        return m_fWidth;
      }
      set
      {
        m_fWidth = value;
      }
    }

    [ Category( "Size" ),
    DefaultValue( 2.5f ),
    Description( "Controls the height of the data point marker in model units" ) ]
    public float Height
    {
      get
      {
        return m_fHeight;
      }
      set
      {
        m_fHeight = value;
      }
    }

    [ Category( "Size" ),
    DefaultValue( 2.5f ),
    Description( "Controls the depth of the data point marker in model units if AutoDepth is set to false" ) ]
    public float Depth
    {
      get
      {
        return m_fDepth;
      }
      set
      {
        m_fDepth = value;
      }
    }

    [ Category( "Size" ),
    DefaultValue( true ),
    Description( "When set to true the component automatically determines the marker depth" ) ]
    public bool AutoDepth
    {
      get
      {
        return m_bAutoDepth;
      }
      set
      {
        m_bAutoDepth = value;
      }
    }

    [ Category( "Alignment" ),
    DefaultValue( VertAlign.BottomAbove ),
    Description( "Controls the vertical alignment of the data point markers" ) ]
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

    [ Category( "Appearance" ),
    Description( "Gives you access to the fill effect applied on the data point markers" ) ]
    public FillEffect FillEffect
    {
      get
      {
        return m_FillEffect;
      }
      set
      {
        m_FillEffect = value;
      }
    }

    [ Category( "Appearance" ),
    Description( "Gives you access to teh LineProperties object controlling the appearance of the data point markers" ) ]
    public LineProperties Border
    {
      get
      {
        return m_Border;
      }
      set
      {
        m_Border = value;
      }
    }
  }
}

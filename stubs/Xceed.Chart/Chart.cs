// Stand-in for Xceed Chart for .NET (Xceed.Chart.Core): the chart model that TCS's GraphHandler
// and XceedChartControl set up: view, axes, walls and the mesh surface series with its palette
// and grid of values.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using Xceed.Chart.Standard;

namespace Xceed.Chart.Core
{
    public enum RenderDevice { GDIPlus, OpenGL }
    public enum ProjectionType { Perspective }
    public enum MarginMode { FixedMargin }
    public enum StandardAxis { YLeft, XBottom, ZLeftFront }
    public enum ChartWallType { Front, Bottom, Left }
    public enum AxisScaleMode { LocalExtremum }
    public enum SeriesType { MeshSurface }
    public enum SeriesLegendMode { None }
    public enum SurfaceFillStyle { Zone }
    public enum SurfaceFrameStyle { MeshContour }

    public class Settings
    {
        public RenderDevice RenderDevice { get; set; } = RenderDevice.GDIPlus;
        public bool EnableAntialiasing { get; set; }
    }

    /// <summary>A control's charts; a new control has one.</summary>
    public class ChartCollection : Collection<Chart>
    {
        public ChartCollection() { Add(new Chart()); }
    }

    public abstract class InteractivityOperation { }

    /// <summary>Rotating the chart by dragging; recorded, not acted on by the flat painter.</summary>
    public class TrackballDragOperation : InteractivityOperation { }

    public class InteractivityOperationCollection : Collection<InteractivityOperation> { }

    public class ChartLabelCollection : Collection<object> { }

    public class ChartView
    {
        public ProjectionType Projection { get; set; }
        public float Rotation { get; set; }
        public float Elevation { get; set; }
    }

    public class AxisScaleValue
    {
        public bool RoundToTickMax { get; set; } = true;
        public bool RoundToTickMin { get; set; } = true;
    }

    public class Axis
    {
        private readonly HashSet<ChartWallType> _hiddenMajorWalls = new HashSet<ChartWallType>();

        public AxisScaleValue NumericScale { get; } = new AxisScaleValue();
        public bool Visible { get; set; } = true;
        public AxisScaleMode ScaleMode { get; set; }

        public void SetMajorShowAtWall(ChartWallType wall, bool show)
        {
            if (show) _hiddenMajorWalls.Remove(wall); else _hiddenMajorWalls.Add(wall);
        }
    }

    public class ChartWall
    {
        public LineProperties Border { get; } = new LineProperties();
        public bool Visible { get; set; } = true;
    }

    public class Chart
    {
        private readonly Dictionary<StandardAxis, Axis> _axes = new Dictionary<StandardAxis, Axis>();
        private readonly Dictionary<ChartWallType, ChartWall> _walls = new Dictionary<ChartWallType, ChartWall>();

        public float Width { get; set; } = 50;
        public float Height { get; set; } = 50;
        public float Depth { get; set; } = 50;
        public MarginMode MarginMode { get; set; }
        public ChartView View { get; } = new ChartView();
        public SeriesCollection Series { get; } = new SeriesCollection();

        public Axis Axis(StandardAxis axis)
        {
            if (!_axes.TryGetValue(axis, out var a)) _axes[axis] = a = new Axis();
            return a;
        }

        public ChartWall Wall(ChartWallType wall)
        {
            if (!_walls.TryGetValue(wall, out var w)) _walls[wall] = w = new ChartWall();
            return w;
        }
    }

    public class SeriesLegend
    {
        public SeriesLegendMode Mode { get; set; }
    }

    public abstract class SeriesBase
    {
        public SeriesLegend Legend { get; } = new SeriesLegend();
    }

    public class SeriesCollection : Collection<SeriesBase>
    {
        /// <summary>Creates a series of the type, adds it and returns it.</summary>
        public SeriesBase Add(SeriesType type)
        {
            // The type argument is ignored and every series made here is a MeshSurfaceSeries,
            // whereas Xceed Chart creates a series of the type asked for.
            var series = new MeshSurfaceSeries();
            Add(series);
            return series;
        }
    }

    /// <summary>Colour stops: a value takes the colour of the highest stop at or below it.</summary>
    public class SurfacePalette
    {
        private readonly SortedList<double, Color> _stops = new SortedList<double, Color>();

        public void Clear() { _stops.Clear(); }
        public void Add(double value, Color color) { _stops[value] = color; }

        internal Color ColorOf(double value)
        {
            if (_stops.Count == 0 || double.IsNaN(value)) return Color.Transparent;
            var color = _stops.Values[0];
            foreach (var stop in _stops.Where(s => s.Key <= value)) color = stop.Value;
            return color;
        }
    }

    /// <summary>Elevation values on a grid of CountX by CountZ cells, with each cell's x and z.</summary>
    public class GridSurfaceData
    {
        private double[,] _y = new double[0, 0], _x = new double[0, 0], _z = new double[0, 0];

        public int CountX => _y.GetLength(0);
        public int CountZ => _y.GetLength(1);

        public void SetGridSize(int countX, int countZ)
        {
            _y = new double[countX, countZ];
            _x = new double[countX, countZ];
            _z = new double[countX, countZ];
        }

        public void SetValue(int indexX, int indexZ, double y, double x, double z)
        {
            _y[indexX, indexZ] = y;
            _x[indexX, indexZ] = x;
            _z[indexX, indexZ] = z;
        }

        public double GetValue(int indexX, int indexZ) => _y[indexX, indexZ];
    }

    public class MeshSurfaceSeries : SeriesBase
    {
        public SurfaceFillStyle FillStyle { get; set; }
        public SurfaceFrameStyle FrameStyle { get; set; }
        public bool PaletteFrame { get; set; }
        public bool AutomaticPalette { get; set; } = true;
        public FillEffect FillEffect { get; } = new FillEffect();
        public SurfacePalette Palette { get; } = new SurfacePalette();
        public GridSurfaceData Data { get; } = new GridSurfaceData();
    }
}

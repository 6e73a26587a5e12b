/*
 * Builds a 3D mesh-surface chart from a flat sensor buffer and fills it with values scaled to
 * percentages of the buffer's maximum. The caller sets chartControl, scaleMode,
 * currentChartPalette, buffer, maxbuffer, left, right and portion. It then calls
 * InitializeChartControl, which configures the chart, picks a palette, and derives the grid window
 * and Maximum. Only after that should it call CreateMeshSurface, which samples buffer into that
 * grid. Both methods share chart, meshSurface, the nStart/nCount fields and Maximum, so calling
 * CreateMeshSurface first finds zero-sized counts and writes nothing.
 */
using welvario.logger;
using Data;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Media;
using Xceed.Chart.Core;
using Xceed.Chart.GraphicsCore;
using Xceed.Chart.Standard;

namespace OBDAVIO
{
    public class GraphHandler
    {
        private Chart chart;
        private MeshSurfaceSeries meshSurface;

        /// <summary>
        /// Divisor used by CreateMeshSurface: the buffer maximum, or log10(1 + maximum) in
        /// logarithmic mode, forced to 1 when zero.
        /// </summary>
        private float Maximum;
        /// <summary>
        /// Grid window in sampled cells: the Start fields are the first sampled column and row, the
        /// Count fields the exclusive end, so the grid is Count minus Start cells on each side.
        /// </summary>
        private int nCountX;
        private int nCountZ;
        private int nStartX;
        private int nStartZ;
        public ChartPalette currentChartPalette;
        public Data.Enum.ScaleMode scaleMode;
        public Xceed.Chart.ChartControl chartControl;
        /// <summary>
        /// left, right and portion come from the caller, and portion must be nonzero or the
        /// divisions in InitializeChartControl throw; top and bottom are overwritten there from
        /// maxbuffer.
        /// </summary>
        public int top, left, bottom, right, portion;
        public List<float> maxbuffer, buffer;

        public GraphHandler()
        {

        }


        /// <summary>
        /// Each member is null-checked and then nulled, so a second call does nothing; Clear
        /// empties the lists for any other code still holding the same references.
        /// </summary>
        public void Dispose()
        {
            if (chartControl != null)
            {
                chartControl.Dispose();
                chartControl = null;
            }
            if (buffer != null)
            {
                buffer.Clear();
                buffer = null;
            }
            if (maxbuffer != null)
            {
                maxbuffer.Clear();
                maxbuffer = null;
            }

            this.meshSurface = null;
            this.chart = null;
        }
        public void InitializeChartControl()
        {
            chartControl.Settings.RenderDevice = RenderDevice.OpenGL;
            chartControl.Enabled = false;
            chart = chartControl.Charts[0];
            if (scaleMode == Data.Enum.ScaleMode.Linear)
                chart.Height = 25;
            else if (scaleMode == Data.Enum.ScaleMode.Logarithm)
                chart.Height = 10;
            else
                chart.Height = 10;
            chartControl.InteractivityOperations.Add(new TrackballDragOperation());

            chartControl.Settings.EnableAntialiasing = true;

            chart.Axis(StandardAxis.XBottom).SetMajorShowAtWall(ChartWallType.Bottom, false);
            chart.Axis(StandardAxis.XBottom).SetMajorShowAtWall(ChartWallType.Front, false);
            chart.Axis(StandardAxis.ZLeftFront).SetMajorShowAtWall(ChartWallType.Left, false);

            (chart.Axis(StandardAxis.ZLeftFront).NumericScale as AxisScaleValue).RoundToTickMax = false;
            (chart.Axis(StandardAxis.ZLeftFront).NumericScale as AxisScaleValue).RoundToTickMin = false;

            (chart.Axis(StandardAxis.YLeft).NumericScale as AxisScaleValue).RoundToTickMax = false;
            (chart.Axis(StandardAxis.YLeft).NumericScale as AxisScaleValue).RoundToTickMin = false;

            chart.Axis(StandardAxis.ZLeftFront).Visible = false;
            chart.Axis(StandardAxis.YLeft).Visible = false;

            chart.Axis(StandardAxis.ZLeftFront).ScaleMode = AxisScaleMode.LocalExtremum;
            chart.Axis(StandardAxis.YLeft).ScaleMode = AxisScaleMode.LocalExtremum;

            chart.Wall(ChartWallType.Front).Border.Width = 0;
            chart.Wall(ChartWallType.Bottom).Border.Width = 0;
            chart.Wall(ChartWallType.Left).Border.Width = 0;

            chart.Axis(StandardAxis.XBottom).Visible = false;
            chart.Wall(ChartWallType.Front).Visible = false;
            chart.Wall(ChartWallType.Bottom).Visible = false;
            chart.Wall(ChartWallType.Left).Visible = false;

            // The chart background takes a System.Drawing color, so the WPF color is copied
            // channel by channel, alpha included.
            System.Windows.Media.Color clr = Helper.GetTCSStandardBackgroundColor();
            FillEffect feback = new FillEffect();
            feback.Type = FillEffectType.Solid;
            System.Drawing.Color Pcolor = System.Drawing.Color.FromArgb(clr.A, clr.R, clr.G, clr.B);

            feback.Color = Pcolor;
            Background bg = chartControl.Background;
            bg.FillEffect = feback;

            // The one mesh series colours cells by zone from a fixed palette whose thresholds run
            // from 0 to 100, matching the percentage values CreateMeshSurface writes.
            meshSurface = chart.Series.Add(SeriesType.MeshSurface) as MeshSurfaceSeries;
            meshSurface.Legend.Mode = SeriesLegendMode.None;
            meshSurface.FillStyle = SurfaceFillStyle.Zone;
            meshSurface.FrameStyle = SurfaceFrameStyle.MeshContour;
            meshSurface.PaletteFrame = true;
            meshSurface.FillEffect.SetTransparencyPercent(50);

            if (currentChartPalette == ChartPalette.Modern)
            {
                SetModernColorPalette();
            }
            else
            {
                SetOldColorPalette();
            }

            // The results of GetMinimumRow and GetMaximumRow on maxbuffer are divided by
            // NUMBER_OF_SENSORS and widened by two rows on each side; top can go negative here,
            // and only nStartZ is clamped later.
            top = Data.DataHandler.GetMinimumRow(maxbuffer.ToArray()) / TcsConstants.NUMBER_OF_SENSORS - 2;
            bottom = Data.DataHandler.GetMaximumRow(maxbuffer.ToArray()) / TcsConstants.NUMBER_OF_SENSORS + 2;
            // Worked example with right 50, left 9 and portion 4: 50 / 4 is 12 in integer
            // division, so nCountX = 14, and 9 / 4 = 2 gives nStartX = 0. Starts are padded by two
            // and clamped at zero; counts are not clamped to the buffer, and CreateMeshSurface
            // handles that by clamping positions.
            nCountX = (int)(Math.Ceiling((double)(right / portion)) + 2);
            nCountZ = (int)(Math.Ceiling((double)(bottom / portion)) + 2);
            nStartX = (int)(Math.Floor((double)(left / portion))) - 2;
            nStartZ = (int)(Math.Floor((double)(top / portion))) - 2;
            if (nStartX < 0)
            {
                nStartX = 0;
            }
            if (nStartZ < 0)
            {
                nStartZ = 0;
            }
            meshSurface.Data.SetGridSize(nCountX - nStartX, nCountZ - nStartZ);
            // In a mode other than Linear or Logarithm, Maximum keeps its earlier value; the zero
            // check stops CreateMeshSurface from dividing by zero, so an all-zero buffer plots 0
            // everywhere.
            if (scaleMode == Data.Enum.ScaleMode.Linear)
                Maximum = DataHandler.FindMaximum(buffer);
            if (scaleMode == Data.Enum.ScaleMode.Logarithm)
                Maximum = (float)Math.Log10(1 + Data.DataHandler.FindMaximum(buffer));
            if (Maximum == 0) Maximum = 1;
        }

        /// <summary>
        /// Modern palette: after the 5 percent band, colour steps are spaced evenly every 10
        /// percent.
        /// </summary>
        private void SetModernColorPalette()
        {
            meshSurface.AutomaticPalette = false;
            meshSurface.Palette.Clear();
            meshSurface.Palette.Add(0, System.Drawing.Color.LightGray);
            meshSurface.Palette.Add(5, System.Drawing.Color.Blue);
            meshSurface.Palette.Add(10, System.Drawing.Color.Cyan);
            meshSurface.Palette.Add(20, System.Drawing.Color.FromArgb(99, 254, 197));
            meshSurface.Palette.Add(30, System.Drawing.Color.LimeGreen);
            meshSurface.Palette.Add(40, System.Drawing.Color.LightGreen);
            meshSurface.Palette.Add(50, System.Drawing.Color.FromArgb(205, 254, 99));
            meshSurface.Palette.Add(60, System.Drawing.Color.Yellow);
            meshSurface.Palette.Add(70, System.Drawing.Color.FromArgb(255, 175, 0));
            meshSurface.Palette.Add(80, System.Drawing.Color.FromArgb(255, 0, 0));
            meshSurface.Palette.Add(90, System.Drawing.Color.FromArgb(170, 0, 0));
            meshSurface.Palette.Add(100, System.Drawing.Color.FromArgb(128, 0, 0));
        }

        /// <summary>
        /// Older palette: steps every 10 percent up to 60, then 75, 85, 94 and 98, giving finer
        /// bands at the top end.
        /// </summary>
        private void SetOldColorPalette()
        {
            meshSurface.AutomaticPalette = false;
            meshSurface.Palette.Clear();
            meshSurface.Palette.Add(0, System.Drawing.Color.LightGray);
            meshSurface.Palette.Add(10, System.Drawing.Color.Blue);
            meshSurface.Palette.Add(20, System.Drawing.Color.Cyan);
            meshSurface.Palette.Add(30, System.Drawing.Color.FromArgb(99, 254, 197));
            meshSurface.Palette.Add(40, System.Drawing.Color.LimeGreen);
            meshSurface.Palette.Add(50, System.Drawing.Color.LightGreen);
            meshSurface.Palette.Add(60, System.Drawing.Color.FromArgb(205, 254, 99));
            meshSurface.Palette.Add(75, System.Drawing.Color.Yellow);
            meshSurface.Palette.Add(85, System.Drawing.Color.FromArgb(255, 175, 0));
            meshSurface.Palette.Add(94, System.Drawing.Color.FromArgb(255, 0, 0));
            meshSurface.Palette.Add(98, System.Drawing.Color.FromArgb(170, 0, 0));
            meshSurface.Palette.Add(100, System.Drawing.Color.FromArgb(128, 0, 0));
        }

        /// <summary>
        /// Walks the grid row by row, with i over Z and j over X. The x and z coordinates start at
        /// 0 for the first cell of the window, whatever nStartX and nStartZ are.
        /// </summary>
        public void CreateMeshSurface()
        {
            double value = 0;
            double x, z;
            for (int i = 0; i < nCountZ - nStartZ; i++)
            {
                z = portion * i;
                for (int j = 0; j < nCountX - nStartX; j++)
                {
                    try
                    {
                        x = portion * j;
                        // The buffer is row-major with NUMBER_OF_SENSORS values per row, and each
                        // grid step skips portion rows and columns. For example, portion 2,
                        // nStartZ 3, nStartX 1, i 1 and j 2 give 4·N·2 + 3·2 = 8N + 6 for N
                        // sensors. Positions past the end fall back to the last element.
                        int position = (i + nStartZ) * TcsConstants.NUMBER_OF_SENSORS * portion + ((j + nStartX) * portion);
                        if (!(position < buffer.Count))
                            position = buffer.Count - 1;
                        // value is not reset per cell, so a scale mode outside these two cases
                        // repeats the previous cell's value, which is 0 for the first cell.
                        switch (scaleMode)
                        {
                            case Data.Enum.ScaleMode.Linear:
                                value = buffer[position] / Maximum * 100.0f;
                                break;
                            case Data.Enum.ScaleMode.Logarithm:
                                // Uses the same log10(1 + v) transform as Maximum, so the largest
                                // reading still maps to 100.
                                value = Math.Log10(1 + buffer[position]) / Maximum * 100.0f;
                                break;
                        }
                        meshSurface.Data.SetValue(j, i, value, x, z);
                    }
                    catch (Exception ex)
                    {
                        // An exception, such as indexing an empty buffer where position becomes
                        // -1, is logged and ends only the current row; the outer loop continues
                        // with the next row.
                        LoggerAsync.Current.LogError(ex);
                        break;
                    }
                }

            }
        }
    }
}

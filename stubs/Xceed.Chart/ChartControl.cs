// Stand-in for Xceed Chart for .NET: the WinForms chart control that TCS hosts for its 3D pressure
// mesh. It keeps the charts, series and values it is given; the OpenGL 3D renderer is not there,
// so the control paints each mesh surface flat, seen from above, in its palette colours.
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xceed.Chart.Core;
using Xceed.Chart.GraphicsCore;

namespace Xceed.Chart
{
    public class ChartControl : Control
    {
        public ChartControl()
        {
            DoubleBuffered = true;
        }

        public Settings Settings { get; } = new Settings();
        public ChartCollection Charts { get; } = new ChartCollection();
        public InteractivityOperationCollection InteractivityOperations { get; } = new InteractivityOperationCollection();
        public Background Background { get; } = new Background();
        public ChartLabelCollection Labels { get; } = new ChartLabelCollection();

        protected override void OnPaint(PaintEventArgs e)
        {
            var back = Background.FillEffect;
            e.Graphics.Clear(back != null ? back.Color : Color.White);
            foreach (var mesh in Charts.SelectMany(c => c.Series).OfType<MeshSurfaceSeries>())
            {
                var data = mesh.Data;
                if (data.CountX == 0 || data.CountZ == 0) continue;
                float w = (float)ClientSize.Width / data.CountX, h = (float)ClientSize.Height / data.CountZ;
                int alpha = 255 - (int)(mesh.FillEffect.TransparencyPercent * 255 / 100);
                for (int x = 0; x < data.CountX; x++)
                    for (int z = 0; z < data.CountZ; z++)
                        using (var brush = new SolidBrush(Color.FromArgb(alpha, mesh.Palette.ColorOf(data.GetValue(x, z)))))
                            e.Graphics.FillRectangle(brush, (int)(x * w), (int)(z * h), (int)((x + 1) * w) - (int)(x * w), (int)((z + 1) * h) - (int)(z * h));
            }
        }
    }
}

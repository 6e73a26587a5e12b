// Stand-in for Xceed Chart for .NET (Xceed.Chart.Standard, Xceed.Chart.GraphicsCore): fill,
// line and background settings of the chart elements that TCS sets.
using System.Drawing;
using Xceed.Chart.Standard;

namespace Xceed.Chart.Standard
{
    public enum FillEffectType { Solid }

    public class FillEffect
    {
        public FillEffectType Type { get; set; }
        public Color Color { get; set; } = Color.White;
        public float TransparencyPercent { get; private set; }

        public void SetTransparencyPercent(float percent)
        {
            TransparencyPercent = percent < 0 ? 0 : percent > 100 ? 100 : percent;
        }
    }

    public class LineProperties
    {
        public int Width { get; set; } = 1;
    }
}

namespace Xceed.Chart.GraphicsCore
{
    public enum FrameType { None }

    public class Background
    {
        public FillEffect FillEffect { get; set; } = new FillEffect();
        public FrameType FrameType { get; set; }
    }
}

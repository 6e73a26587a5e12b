// Stand-in for the WPF Toolkit DataVisualization library: the Chart element that TCS's settings
// dialog places; the code gives it no series, so it is a plain control.
namespace System.Windows.Controls.DataVisualization
{
    /// <summary>TCS imports this namespace, which holds no public type that its code calls.</summary>
    internal static class NamespaceMarker
    {
    }
}

namespace System.Windows.Controls.DataVisualization.Charting
{
    public class Chart : Control
    {
    }
}

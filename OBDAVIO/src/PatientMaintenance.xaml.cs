using System.Windows;
using System.Windows.Media;

namespace OBDAVIO
{
    /// <summary>
    /// The patient window: its ribbon, the patient form and, below, the patient's scans and orders.
    /// </summary>
    public partial class PatientMaintenance : Window
    {
        private const double Window__DefaultWidth = 900;
        private const double Window__DefaultHeight = 700;

        public PatientMaintenance()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Scales the content down (never up) when the screen is smaller than the default size.
        /// </summary>
        public void ChangeWindowSize()
        {
            double scale = WindowScaling.ScaleRatio(SystemParameters.WorkArea.Width, SystemParameters.WorkArea.Height, Window__DefaultWidth, Window__DefaultHeight);
            LayoutRoot.LayoutTransform = new ScaleTransform(scale, scale, 0, 0);
            Width = Window__DefaultWidth * scale;
            Height = Window__DefaultHeight * scale;
        }
    }

    /// <summary>
    /// The scale the maintenance windows use: the smaller of width and height ratio, at most 1.
    /// </summary>
    public static class WindowScaling
    {
        public static double ScaleRatio(double width, double height, double defaultWidth, double defaultHeight)
        {
            double widthRatio = defaultWidth > width ? width / defaultWidth : 1;
            double heightRatio = defaultHeight > height ? height / defaultHeight : 1;
            return widthRatio > heightRatio ? heightRatio : widthRatio;
        }
    }
}

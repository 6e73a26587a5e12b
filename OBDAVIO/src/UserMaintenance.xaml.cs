using System.Windows;
using System.Windows.Media;

namespace OBDAVIO
{
    /// <summary>
    /// The account window: its ribbon (save, delete, cancel) and the account form.
    /// </summary>
    public partial class UserMaintenance : Window
    {
        private const double Window__DefaultWidth = 600;
        private const double Window__DefaultHeight = 520;

        public UserMaintenance()
        {
            InitializeComponent();
        }

        public void ChangeWindowSize()
        {
            // The layout and the window scale by the same ratio; at 1.5 the window becomes 900 ×
            // 780.
            double scale = WindowScaling.ScaleRatio(SystemParameters.WorkArea.Width, SystemParameters.WorkArea.Height, Window__DefaultWidth, Window__DefaultHeight);
            LayoutRoot.LayoutTransform = new ScaleTransform(scale, scale, 0, 0);
            Width = Window__DefaultWidth * scale;
            Height = Window__DefaultHeight * scale;
        }
    }
}

/*
 * Fits the new-order window to the primary screen once it has loaded. A fixed 1049 by 700 design
 * size is scaled by one ratio for both axes, and the content grid gets the same scale as a layout
 * transform so its contents shrink with the window.
 */
using System.Windows;
using System.Windows.Media;

namespace OrderingSystem.Views.Dialogs
{
    /// <summary>
    /// Interaction logic for NewOrderDialog.xaml
    /// </summary>
    public partial class NewOrderDialog : Window
    {

        public NewOrderDialog()
        {
            this.InitializeComponent();
            // Insert code required on object creation below this point.
        }

        public void ChangeWindowSize()
        {
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // TransformToDevice maps device-independent units to pixels, so its inverse is 1.0 at
            // 96 DPI and 0.8 at 120 DPI; M22 gives the vertical factor and M11 the horizontal one.
            double dpiFactor = 1.0 / PresentationSource.FromVisual(this).CompositionTarget.TransformToDevice.M22;
            double dpiFactorX = 1.0 / PresentationSource.FromVisual(this).CompositionTarget.TransformToDevice.M11;
            // Only 20 / dpiFactor is subtracted, so 20 units are reserved at 1.0 and 25 at 0.8.
            double screenHeight = System.Windows.SystemParameters.PrimaryScreenHeight - 20 / dpiFactor;//screen height - windows start height
            double screenWidth = System.Windows.SystemParameters.PrimaryScreenWidth;
            double windowWidth = 589 +460;
            double widowHeight = 700;
            double widthRatio = dpiFactorX;
            double heightRatio = dpiFactor;
            double widthHeightRatio = dpiFactorX;

            // extreme high screen resolution don't need scale
            if (dpiFactorX < 1)
            {
                widthRatio = 1;
                heightRatio = 1;
                widthHeightRatio = 1;
            }

            if (windowWidth > screenWidth)
            {
                widthRatio = (double)screenWidth / windowWidth;
            }

            if (widowHeight > screenHeight)
            {
                heightRatio = (double)screenHeight / widowHeight;
            }
            // The smaller ratio scales both axes so the shape is kept; e.g. a tall 1024-wide
            // screen at 96 DPI gives widthRatio 1024 / 1049 ≈ 0.976 and a window of about 1024 by
            // 683.
            if (widthRatio > heightRatio)
            {
                widthHeightRatio = heightRatio;
            }
            else
            {
                widthHeightRatio = widthRatio;
            }

            Width = windowWidth * widthHeightRatio;
            Height = widowHeight * widthHeightRatio;

            ContentGrid.LayoutTransform = new ScaleTransform(widthHeightRatio, widthHeightRatio, 0, 0);
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
        }
    }

}

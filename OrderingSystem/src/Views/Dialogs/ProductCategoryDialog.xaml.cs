/*
 * Shrinks a small category popup so it fits between a given anchor point and the right and bottom
 * edges of the primary screen. Closing it also closes an optional background window and hands
 * focus back to the main window.
 */
using System.Windows;
using System.Windows.Media;

namespace OrderingSystem.Views.Dialogs
{
    /// <summary>
    /// Interaction logic for ProductCategoryDialog.xaml
    /// </summary>
    public partial class ProductCategoryDialog : Window
    {
        /// <summary>
        /// Optional window shown behind this dialog; CloseWindow closes it as well.
        /// </summary>
        public Window BackGroundLayer { get; set; }

        /// <summary>
        /// Constructor for ProductCategoryDialog,
        /// </summary>
        public ProductCategoryDialog()
        {
            this.InitializeComponent();
            // Insert code required on object creation below this point.
        }

        /// <summary>
        /// leftPoint and topPoint are the popup's position; the room left to the screen's right and
        /// bottom edges, measured against a 282 by 140 design size, sets the scale. E.g. leftPoint
        /// 1800 on a 1920-wide screen gives 120 / 282 ≈ 0.43. Ratios never exceed 1, so the popup
        /// is never enlarged.
        /// </summary>
        public void ChangeWindowSize(double leftPoint, double topPoint)
        {
            double screenHeight = System.Windows.SystemParameters.PrimaryScreenHeight;
            double screenWidth = System.Windows.SystemParameters.PrimaryScreenWidth;
            double windowWidth = 282;
            double windowHeight = 140;
            double widthRatio = 1, heightRatio = 1;
            double widthHeightRatio = 1;

            if (windowWidth > screenWidth - leftPoint)
            {
                widthRatio = (screenWidth - leftPoint)/ windowWidth;
            }

            if (windowHeight > screenHeight - topPoint)
            {
                heightRatio = (screenHeight - topPoint)/ windowHeight;
            }

            if (widthRatio > heightRatio)
            {
                widthHeightRatio = heightRatio;
            }
            else
            {
                widthHeightRatio = widthRatio;
            }
            stackPanel.LayoutTransform = new ScaleTransform(widthHeightRatio, widthHeightRatio, 0, 0);
            // The current Width and Height are scaled, not the design size, so each call shrinks
            // the window further.
            this.Width = this.Width * widthHeightRatio;
            this.Height = this.Height * widthHeightRatio;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.CloseWindow();
        }
        public void CloseWindow()
        {
            if (BackGroundLayer != null)
            {
                this.BackGroundLayer.Close();
            }
            // Reactivates the main window so focus returns there after the popup and its
            // background layer close.
            Application.Current.MainWindow.Activate();
            Close();

        }
    }
}

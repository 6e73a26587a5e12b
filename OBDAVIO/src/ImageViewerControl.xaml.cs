/*
 * Shows a single image preview. PreviewImage builds an image from the given file name through
 * Facade.Helper.CreateImage and places it in imgPreview, replacing whatever was shown before.
 * Dispose holds nothing to release; it runs when the control unloads.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Media3D;
using DataAccess;
using System.Windows.Forms.Integration;
using System.Windows.Media.Animation;

namespace OBDAVIO
{
    /// <summary>
    /// Interaction logic for ImageViewerControl.xaml
    /// </summary>
    public partial class ImageViewerControl : UserControl, IDisposable
    {
        #region Constructor
        public ImageViewerControl()
        {
            InitializeComponent();
        }
        #endregion
        #region Dispose

        public void Dispose()
        {
        }
        #endregion

        private void myImageViewerControl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        #region Public

        #region PreviewImage
        public void PreviewImage(string fileName)
        {
            imgPreview.Source = Facade.Helper.CreateImage(fileName);
        }
        #endregion
        #endregion

        private void myImageViewerControl_Unloaded(object sender, RoutedEventArgs e)
        {
            Dispose();
        }
    }
}

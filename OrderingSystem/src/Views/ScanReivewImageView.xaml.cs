using System.Windows.Controls;

namespace OrderingSystem.Views
{
	/// <summary>
	/// Interaction logic for ScanReivewImageView.xaml
	/// </summary>
	public partial class ScanReivewImageView : UserControl
    {
        /// <summary>
        /// Builds the scan review image view from its XAML.
        /// </summary>
        public ScanReivewImageView()
        {
            // Required to initialize variables
            InitializeComponent();
        }
    }
}

using System.Windows.Controls;

namespace OrderingSystem.Views
{
	/// <summary>
	/// Interaction logic for ScanReviewCommentView.xaml
	/// </summary>
	public partial class ScanReviewCommentView : UserControl
    {
        public ScanReviewCommentView()
        {
            // Builds the scan review comment view from its XAML.
            InitializeComponent();            
        }
    }
}

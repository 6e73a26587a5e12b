using System.Windows.Controls;

namespace OrderingSystem.Views
{
	/// <summary>
	/// Interaction logic for OtherProductListView.xaml
	/// </summary>
	public partial class OtherProductListView : UserControl
    {
        /// <summary>
        /// Builds the other product list view from its XAML.
        /// </summary>
        public OtherProductListView()
        {
            // Required to initialize variables
            InitializeComponent();
        }
    }
}

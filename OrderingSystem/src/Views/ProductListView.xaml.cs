using System.Windows.Controls;

namespace OrderingSystem.Views
{
	/// <summary>
	/// Interaction logic for ProductListView.xaml
	/// </summary>
	public partial class ProductListView : UserControl
    {
        /// <summary>
        /// Builds the product list view from its XAML.
        /// </summary>
        public ProductListView()
        {
            // Required to initialize variables
            InitializeComponent();
        }
    }
}

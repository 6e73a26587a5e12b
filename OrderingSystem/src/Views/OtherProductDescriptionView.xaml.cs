using System.Windows.Controls;

namespace OrderingSystem.Views
{
	/// <summary>
	/// Interaction logic for OtherProductDescriptionView.xaml
	/// </summary>
	public partial class OtherProductDescriptionView : UserControl
    {
        /// <summary>
        /// Builds the other product description view from its XAML.
        /// </summary>
        public OtherProductDescriptionView()
        {
            // Required to initialize variables
            InitializeComponent();
        }
    }
}

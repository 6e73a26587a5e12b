using System.Windows.Controls;

namespace OrderingSystem.Views
{
	/// <summary>
	/// Interaction logic for OtherProductView.xaml
	/// </summary>
	public partial class OtherProductView : UserControl
    {
        /// <summary>
        /// Builds the other product view from its XAML.
        /// </summary>
        public OtherProductView()
        {
            // Required to initialize variables
            InitializeComponent();
        }
    }
}

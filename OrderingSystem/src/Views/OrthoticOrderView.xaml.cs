using System.Windows.Controls;

namespace OrderingSystem.Views
{
	/// <summary>
	/// Interaction logic for OrthoticOrderView.xaml
	/// </summary>
	public partial class OrthoticOrderView : UserControl
    {
        /// <summary>
        /// Builds the orthotic order view from its XAML.
        /// </summary>
        public OrthoticOrderView()
        {
            // Required to initialize variables
            InitializeComponent();
        }
    }
}

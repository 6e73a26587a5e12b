using System.Windows.Controls;

namespace OrderingSystem.Views
{
	/// <summary>
	/// Interaction logic for OrthoticDescriptionView.xaml
	/// </summary>
	public partial class OrthoticDescriptionView : UserControl
    {
        /// <summary>
        /// Builds the orthotic description view from its XAML.
        /// </summary>
        public OrthoticDescriptionView()
        {
            // Required to initialize variables
            InitializeComponent();
        }
    }
}

using System.Windows.Controls;

namespace OrderingSystem.Views
{
	/// <summary>
	/// Interaction logic for OrthoticAddModDetail.xaml
	/// </summary>
	public partial class OrthoticAddModDetail : UserControl
    {
        /// <summary>
        /// Builds the add-on detail view from its XAML.
        /// </summary>
        public OrthoticAddModDetail()
        {
            // Required to initialize variables
            InitializeComponent();
        }
    }
}

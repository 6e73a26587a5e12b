using System.Windows.Controls;

namespace OrderingSystem.Views
{
	/// <summary>
	/// Interaction logic for TorsaliaDescriptionView.xaml
	/// </summary>
	public partial class TorsaliaDescriptionView : UserControl
    {
        /// <summary>
        /// Builds the Torsalia description view from its XAML.
        /// </summary>
        public TorsaliaDescriptionView()
        {
            // Required to initialize variables
            InitializeComponent();
        }
    }
}

using System.Windows.Controls;

namespace OrderingSystem.Views
{
	/// <summary>
	/// Interaction logic for TorsaliaOrderView.xaml
	/// </summary>
	public partial class TorsaliaOrderView : UserControl
    {
        /// <summary>
        /// Builds the Torsalia order view from its XAML.
        /// </summary>
        public TorsaliaOrderView()
        {
            // Required to initialize variables
            InitializeComponent();
        }
    }
}

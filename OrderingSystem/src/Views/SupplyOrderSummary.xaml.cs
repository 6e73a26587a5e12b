using System.Windows.Controls;

namespace OrderingSystem.Views
{
	/// <summary>
	/// Interaction logic for SupplyOrderSummary.xaml
	/// </summary>
	public partial class SupplyOrderSummary : UserControl
    {
        /// <summary>
        /// Builds the supply order summary from its XAML.
        /// </summary>
        public SupplyOrderSummary()
        {
            // Required to initialize variables
            InitializeComponent();
        }
    }
}

using System.Windows.Controls;

namespace OrderingSystem.Views
{
    /// <summary>
    /// Interaction logic for OrderingSystemView.xaml
    /// </summary>
    public partial class OrderingSystemView : UserControl
    {
        /// <summary>
        /// Only loads the markup; the view has an empty grid.
        /// </summary>
        public OrderingSystemView()
        {
            InitializeComponent();
        }
    }
}

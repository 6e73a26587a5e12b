using System.Windows;
using System.Windows.Controls;

namespace OrderingSystem.Views
{
	/// <summary>
	/// Interaction logic for WildSearch.xaml
	/// </summary>
	public partial class WildSearch : UserControl
    {
        public WildSearch()
        {
            // Required to initialize variables
            InitializeComponent();           
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Puts the cursor in the search combo box on load so typing can start at once.
            cboSearch.Focus();
        }
    }
}

using System.Windows;

namespace OrderingSystem.Views.Dialogs
{
    /// <summary>
    /// Interaction logic for TopCoverListDialog.xaml
    /// </summary>
    public partial class TopCoverListDialog : Window
    {

        /// <summary>
        /// Only the XAML list is set up here; items come from elsewhere.
        /// </summary>
        public TopCoverListDialog()
        {
            this.InitializeComponent();
            // Insert code required on object creation below this point.
        }
    }
}

/*
 * Code-behind for the wizard progress bar control; it only loads the control's XAML layout.
 */
using System.Windows.Controls;


namespace OrderingSystem.Views
{
    /// <summary>
    /// Interaction logic for WizardProgressBarView.xaml
    /// </summary>
    public partial class WizardProgressBarView : UserControl
    {
       public WizardProgressBarView()
        {
            this.InitializeComponent();
        }

    }
}

/*
 * Handles the save and cancel buttons of a ribbon inside a RequiredFieldMaintenance window: cancel
 * closes the window, and save calls the hosted control's Save and then closes it.
 */
using System.Windows;
using System.Windows.Controls;

namespace OBDAVIO
{
	public partial class RequiredFieldMaintenanceRibbonControl : UserControl
	{
		public RequiredFieldMaintenanceRibbonControl()
		{
			InitializeComponent();
		}

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void btnCancelRequiredField_Click(object sender, RoutedEventArgs e)
        {
            DependencyObject dp = Window.GetWindow(this.Parent);
            // Acts only when the ribbon's window is a RequiredFieldMaintenance; hosted in any
            // other window, the button does nothing.
            if (dp.GetType() == typeof(RequiredFieldMaintenance))
            {
                RequiredFieldMaintenance RequiredFieldMaintenance = (RequiredFieldMaintenance) dp;

                RequiredFieldMaintenance.Close();
            }
        }

        private void btnSaveRequiredField_Click(object sender, RoutedEventArgs e)
        {
            DependencyObject dp = Window.GetWindow(this.Parent);
            if (dp.GetType() == typeof(RequiredFieldMaintenance))
            {
                RequiredFieldMaintenance RequiredFieldMaintenance = (RequiredFieldMaintenance) dp;
                RequiredFieldMaintenance.myRequiredFieldMaintenanceControl.Save();
                RequiredFieldMaintenance.Close();
            }
        }
	}
}

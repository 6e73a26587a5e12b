/*
 * Ribbon of save, cancel and delete buttons for the `UserMaintenance` window that hosts it. Each
 * handler looks up its window and acts only when that window is a `UserMaintenance`. Save and
 * delete close the window only when their call reports success.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using Fluent;

namespace OBDAVIO
{
    /// <summary>
    /// Interaction logic for UserMaintenanceRibbonControl.xaml
    /// </summary>
    public partial class UserMaintenanceRibbonControl : UserControl
    {

        #region Constructors

        public UserMaintenanceRibbonControl()
        {
            InitializeComponent();
        }
        #endregion

        #region EventHandling

        void UserControl_Loaded(object sender, RoutedEventArgs e)
        {

            // In design mode the access check is skipped.
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                InitializeComponent();
            }
            else
            {
                 // Only access type "A", matched without regard to case, keeps the delete button
                 // visible.
                 if(Data.Globals.User.AccessType.ToUpper() != "A")
                {
                    btnDeleteAccount.Visibility = Visibility.Collapsed;
                }
            }
        }

        private void btnDeleteAccount_Click(object sender, RoutedEventArgs e)
        {

            // The window is found through the parent element, so this only works once the control
            // sits inside a window.
            DependencyObject selectedControl = Window.GetWindow(this.Parent); ;
            if (selectedControl.GetType() == typeof(UserMaintenance))
            {
                UserMaintenance myPage = (UserMaintenance)selectedControl;
                if (OBDAVIO.Functions.SystemFunctions.Delete())
                {
                    myPage.Close();
                }
            }
        }

        private void btnCancelAccount_Click(object sender, RoutedEventArgs e)
        {
            DependencyObject selectedControl = Window.GetWindow(this.Parent); ;
            if (selectedControl.GetType() == typeof(UserMaintenance))
            {
                UserMaintenance myPage = (UserMaintenance)selectedControl;
                myPage.Close();
            }
        }

        private void btnSaveAccount_Click(object sender, RoutedEventArgs e)
         
        {
            DependencyObject selectedControl = Window.GetWindow(this.Parent); ;
            if (selectedControl.GetType() == typeof(UserMaintenance))
            {
                UserMaintenance myPage = (UserMaintenance)selectedControl;
                // A failed save leaves the window open.
                if (myPage.myUserMaintenanceControl.Save()) 
                {
                    myPage.Close();
                }
            }
        }

        #endregion

    }
}

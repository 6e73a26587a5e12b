using System;
using System.Windows;
using System.Windows.Controls;
using TeltaTec.Resources;

namespace OBDAVIO
{
    /// <summary>
    /// The account form. Editing (IsUpdating) loads objUser by its UserId and saves with Modify;
    /// a new account joins the signed-in user's account number and clinic and is saved with Add.
    /// </summary>
    public partial class UserMaintenanceControl : UserControl
    {
        /// <summary>
        /// When IsUpdating is set, the caller must set objUser's UserId before the control loads.
        /// </summary>
        public Facade.User objUser = new Facade.User();
        public bool IsUpdating;

        public UserMaintenanceControl()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // New accounts, or a failed load, leave the form empty.
            if (!IsUpdating || !objUser.Load())
                return;
            tbFirstName.Text = objUser.FirstName;
            tbLastName.Text = objUser.LastName;
            tbClinic.Text = objUser.Clinic;
            tbEmail1.Text = objUser.EmailAddress1;
            tbPhone1.Text = objUser.Phone1;
            tbUserName.Text = objUser.UserName;
            // The user name cannot be changed here when editing.
            tbUserName.IsEnabled = false;
            tbPassword.Password = tbRetypedPassword.Password = objUser.Password;
        }

        public bool Save()
        {
            // Mismatched passwords and a blank user name show the same message as a failed save.
            if (tbPassword.Password != tbRetypedPassword.Password || string.IsNullOrWhiteSpace(tbUserName.Text))
            {
                MessageBox.Show(Strings.TCS_UserMaintenanceControl_AddUserMessageUnableSave, Strings.TCS_MessageBox_Title, MessageBoxButton.OK, MessageBoxImage.Warning);
                return false;
            }

            objUser.FirstName = tbFirstName.Text.Trim();
            objUser.LastName = tbLastName.Text.Trim();
            // Trim covers a missing part: "Ann" and "" give "Ann".
            objUser.FullName = (objUser.FirstName + " " + objUser.LastName).Trim();
            objUser.Clinic = tbClinic.Text.Trim();
            objUser.EmailAddress1 = tbEmail1.Text.Trim();
            objUser.Phone1 = tbPhone1.Text.Trim();
            objUser.UserName = tbUserName.Text.Trim();
            objUser.Password = tbPassword.Password;

            bool saved;
            if (IsUpdating)
            {
                saved = objUser.Modify();
            }
            else
            {
                // A new account takes the account number and language of the signed-in user, with
                // access type "U".
                objUser.AccountNumber = Data.Globals.User.AccountNumber;
                objUser.AccessType = "U";
                objUser.ActiveLanguage = Data.Globals.User.ActiveLanguage;
                objUser.CreatedDate = DateTime.Now;
                // Add reports success only through this exact string.
                saved = objUser.Add() == "Saved Successfully";
            }

            if (!saved)
            {
                MessageBox.Show(Strings.TCS_UserMaintenanceControl_AddUserMessageUnableSave, Strings.TCS_MessageBox_Title, MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            // Editing one's own account copies the saved values into the session user.
            if (objUser.UserId == Data.Globals.User.UserId)
                Data.Globals.User.Clone(objUser);
            MyApp.AppMainWindow.myUsersListExpanderControl.SetTreeView();
            MessageBox.Show(Strings.TCS_UserMaintenanceControl_MessageBox_SaveSuccess, Strings.TCS_MessageBox_Title, MessageBoxButton.OK, MessageBoxImage.Information);
            return true;
        }
    }
}

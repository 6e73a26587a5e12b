/*
 * Static handlers, called from the main window, that open account, settings, license and import
 * dialogs, start the backup tool, and move user preferences between the stored Settings record and
 * the static AppSettings. LoadSettings copies a user's stored row into AppSettings. SaveSettings
 * writes AppSettings back under the signed-in user's id, so option setters such as
 * PatientInfoOption only change memory until it runs. The account, settings and license dialogs
 * open modally with the main window as owner, so the caller resumes after they close; ConvertGS26
 * opens its dialog modelessly. User edit and delete read the selected node of the practitioner
 * tree, and access type "A" marks an administrator.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using welvario.logger;
using Data;
using Facade;
using Model;
using OBDAVIO.Classes.Common;
using OBDAVIO.Dialogs;
using OBDAVIO.Dialogs.GsImport;
using Resources = TeltaTec.Resources;

namespace OBDAVIO.Functions
{
    public static class SystemFunctions
    {
        public static void ChangeUserName()
        {
            UserNameMaintenance d = new UserNameMaintenance();
            d.Owner = MyApp.AppMainWindow as Window;
            d.ShowDialog();
        }

        public static void ChangePassword()
        {
            PasswordMaintenance d = new PasswordMaintenance();
            d.Owner = MyApp.AppMainWindow as Window;
            d.ShowDialog();
        }

        /// <summary>
        /// Returns at once with no selection. An administrator, whose access type trims and
        /// upper-cases to "A", edits the selected user; anyone else edits their own account
        /// whatever is selected.
        /// </summary>
        public static void Edit()
        {
            User objUser = new User();

            if (MyApp.AppMainWindow.myUsersListExpanderControl.myPractitionerTreeView.SelectedItem == null)
            {
                return;
            }

            // The selected node must be a TreeViewUserData, because the direct cast throws
            // otherwise.
            TreeViewUserData selectedUser = (TreeViewUserData)MyApp.AppMainWindow.myUsersListExpanderControl.myPractitionerTreeView.SelectedItem;

            UserMaintenance dlg = new UserMaintenance();
            dlg.myUserMaintenanceControl.IsUpdating = true;

            if (Data.Globals.User.AccessType.ToUpper().Trim() == "A")
            {
                dlg.myUserMaintenanceControl.objUser.UserId = selectedUser.UserId;
            }
            else
            {
                dlg.myUserMaintenanceControl.objUser.UserId = Data.Globals.User.UserId;
            }

            DependencyObject scope = FocusManager.GetFocusScope(dlg.myUserMaintenanceControl);
            FocusManager.SetFocusedElement(scope, dlg.myUserMaintenanceControl.tbFirstName);

            // The dialog's delete-account button is enabled for editing.
            dlg.ribbon.btnDeleteAccount.IsEnabled = true;
            dlg.Owner = MyApp.AppMainWindow as Window;
            dlg.ChangeWindowSize();
            dlg.ShowDialog();

            // After the modal dialog closes, the title is rebuilt from the global user as clinic,
            // " - ", the greeting resource, a space and the user name, so changes to the signed-in
            // account show at once.
            MyApp.AppMainWindow.Title = Data.Globals.User.Clinic + " - " + Resources.Strings.TCS_SystemFunctions_Hello + " " + Data.Globals.User.UserName;
        }

        /// <summary>
        /// Returns false when nothing is selected, when the user can't be loaded, when the user
        /// cancels or when the removal fails.
        /// </summary>
        public static bool Delete()
        {
            if (MyApp.AppMainWindow.myUsersListExpanderControl.myPractitionerTreeView.SelectedItem == null)
            {
                MessageBox.Show(Resources.Strings.TCS_SystemFunctions_selectPractitionerMsg, Resources.Strings.TCS_MessageBox_Title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return false;
            }

            TreeViewUserData selectedUser = (TreeViewUserData)MyApp.AppMainWindow.myUsersListExpanderControl.myPractitionerTreeView.SelectedItem;
            User objUser = new User();
            objUser.UserId = selectedUser.UserId;

            // A failed load returns false with no message.
            if (!objUser.Load())
            {
                return false;
            }

            // Confirmation is asked before the administrator check below, so an administrator is
            // only refused after OK.
            MessageBoxResult result = MessageBox.Show(Resources.Strings.TCS_SystemFunctions_deleteConfirmationMsg + objUser.FullName + "?", Resources.Strings.TCS_MessageBox_Title, MessageBoxButton.OKCancel, MessageBoxImage.Question);

            if (result == MessageBoxResult.Cancel)
            {
                return false;
            }
            else
            {
                // Accounts with access type "A" are not removed, and a message is shown instead.
                if (objUser.AccessType.ToUpper().Trim() == "A")
                {
                    MessageBox.Show(Resources.Strings.TCS_SystemFunctions_notAllowDeleteAdminMsg, Resources.Strings.TCS_MessageBox_Title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }
                else
                {
                    if (objUser.Remove())
                    {
                        // The practitioner cache is refreshed for the signed-in user, then the
                        // node is taken out of the tree.
                        DataCache.RefreshPractitionerTable(Data.Globals.User);
                        MyApp.AppMainWindow.myUsersListExpanderControl.RemoveUser(objUser.UserId);
                    }
                    else
                    {
                        return false;
                    }
                }
                // The three account buttons are disabled after either branch, whether the user was
                // removed or refused.
                MyApp.AppMainWindow.ribbon.btnEditAccount.IsEnabled = false;
                MyApp.AppMainWindow.ribbon.btnNewAccount.IsEnabled = false;
                MyApp.AppMainWindow.ribbon.btnDeleteAccount.IsEnabled = false;

                return true;
            }
        }

        /// <summary>
        /// IsUpdating false opens the user dialog for a new account rather than an existing one.
        /// </summary>
        public static void New()
        {
            UserMaintenance dlg = new UserMaintenance();

            dlg.myUserMaintenanceControl.IsUpdating = false;
            dlg.Owner = MyApp.AppMainWindow as Window;
            dlg.ChangeWindowSize();
            dlg.ShowDialog();
        }


        public static void RequiredFields()
        {
            RequiredFieldMaintenance dlg = new RequiredFieldMaintenance();
            dlg.Owner = MyApp.AppMainWindow as Window;
            dlg.ShowDialog();

        }

        /// <summary>
        /// selectedTab is the tab index the dialog opens on, 0 by default.
        /// </summary>
        public static void OpenSettings(int selectedTab = 0)
        {
            OBDAVIO.Dialogs.SettingsDialog dlg = new SettingsDialog();
            dlg.SelectedTab = selectedTab;
            dlg.Owner = MyApp.AppMainWindow as Window;
            dlg.ShowDialog();

            // After the dialog closes, the toggle is unchecked when the navigation pane is shown
            // and checked when it is hidden.
            MyApp.AppMainWindow.myMainGridToggleButton.IsChecked = !AppSettings.ShowNavigationPane;
        }

        /// <summary>
        /// Does nothing while the main window or its scan list control is null.
        /// </summary>
        public static void SetSortOption()
        {
            if (MyApp.AppMainWindow != null)
            {
                if (MyApp.AppMainWindow.myPatientsScanListExpanderControl != null)
                {
                    MyApp.AppMainWindow.myPatientsScanListExpanderControl.SetSortOption();
                }
            }
        }

        /// <summary>
        /// The backup tool is started from the application's base directory with "/b", and
        /// Process.Start returns without waiting for it.
        /// </summary>
        public static void BackupDatabase()
        {
            Process.Start(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SQL Backup Tool.exe"), "/b");
        }

        public static void RestoreDatabase()
        {
            // The user must agree to close the software; No leaves everything as it was.
            MessageBoxResult result = MessageBox.Show($"{Resources.Strings.TCS_SystemFunctions_closeSoftwareMsg1}{Environment.NewLine}{Resources.Strings.TCS_SystemFunctions_closeSoftwareMsg2}",
                Resources.Strings.TCS_MessageBox_Title, MessageBoxButton.YesNo, MessageBoxImage.Question);

            if (result == MessageBoxResult.No)
            {
                return;
            }
            // The tool is started with the arguments as given, and the app then shuts itself down.
            Process.Start(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SQL Backup Tool.exe"), "/r 12");

            // The exit prompt setting is turned off before the shutdown below.
            AppSettings.PromptOnExit = false;

            // Blocks the UI thread for 2 seconds between starting the tool and shutting down.
            Thread.Sleep(2000);

            Application.Current.Shutdown();
        }

        public static void UpdateLicense()
        {
            UpdateLicenseDialog dlg = new UpdateLicenseDialog();
            dlg.Owner = MyApp.AppMainWindow as Window;
            dlg.ShowDialog();
        }

        public static void CheckForUpdate()
        {
            bool boolResult;
            // The no-update message is shown only when the call sets boolResult to false.
            BelleRo.CheckForUpdate(Resources.Strings.TCS_SystemFunctions_UpdatePackage, out boolResult);
            if (boolResult == false)
            {
                MessageBox.Show(Resources.Strings.TCS_SystemFunctions_noUpdateMsg, "Example Client", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
        }

        /// <summary>
        /// Sets the display option in memory only, and only while the main window and its scan list
        /// control exist. A value other than these four leaves the setting unchanged, and
        /// SaveSettings stores it.
        /// </summary>
        public static void PatientInfoOption(PatientInfoOption patientInfoOption)
        {
            if (MyApp.AppMainWindow != null)
            {
                if (MyApp.AppMainWindow.myPatientsScanListExpanderControl != null)
                {
                    if (patientInfoOption == Model.PatientInfoOption.FirstNameLastName)
                    {
                        AppSettings.CurrentPatientInfoOption = Model.PatientInfoOption.FirstNameLastName;
                    }
                    else if (patientInfoOption == Model.PatientInfoOption.LastNameInitials)
                    {
                        AppSettings.CurrentPatientInfoOption = Model.PatientInfoOption.LastNameInitials;
                    }
                    else if (patientInfoOption == Model.PatientInfoOption.LastNameFistName)
                    {
                        AppSettings.CurrentPatientInfoOption = Model.PatientInfoOption.LastNameFistName;
                    }
                    else if (patientInfoOption == Model.PatientInfoOption.LastNameDot)
                    {
                        AppSettings.CurrentPatientInfoOption = Model.PatientInfoOption.LastNameDot;
                    }
                }
            }
        }

        /// <summary>
        /// Like PatientInfoOption: changes the in-memory unit only when the main window and its
        /// scan list control exist, and only for the four listed units.
        /// </summary>
        public static void ShoeSizeOption(ShoeSizeUnit shoeSizeUnit)
        {
            if (MyApp.AppMainWindow != null)
            {
                if (MyApp.AppMainWindow.myPatientsScanListExpanderControl != null)
                {
                    if (shoeSizeUnit == ShoeSizeUnit.Euro)
                    {
                        AppSettings.CurrentShoeSizeUnitMode = ShoeSizeUnit.Euro;
                    }
                    else if (shoeSizeUnit == ShoeSizeUnit.Aus)
                    {
                        AppSettings.CurrentShoeSizeUnitMode = ShoeSizeUnit.Aus;
                    }
                    else if (shoeSizeUnit == ShoeSizeUnit.UK)
                    {
                        AppSettings.CurrentShoeSizeUnitMode = ShoeSizeUnit.UK;
                    }
                    else if (shoeSizeUnit == ShoeSizeUnit.US)
                    {
                        AppSettings.CurrentShoeSizeUnitMode = ShoeSizeUnit.US;
                    }

                }
            }
        }

        public static void ConvertGS26()
        {
            GsDataBaseImportDialog dlg = new GsDataBaseImportDialog();
            dlg.Owner = MyApp.AppMainWindow as Window;
            dlg.ChangeWindowSize();
            // Show is modeless, so the import dialog stays open while the main window remains
            // usable.
            dlg.Show();
        }

        /// <summary>
        /// Loads the signed-in user's saved settings (as SystemFunctions.SaveSettings stores them)
        /// into Model.AppSettings. Without a saved row the current values stay; without a saved
        /// resource order the categories' own display order is used.
        /// </summary>
        public static void LoadSettings(User user)
        {
            // IsAdmin and the language are set before the stored row is read, so they hold even
            // when no row exists; "a" also matches because the comparison ignores case.
            AppSettings.IsAdmin = string.Equals(user.AccessType, "A", StringComparison.OrdinalIgnoreCase);
            if (!string.IsNullOrEmpty(user.ActiveLanguage))
                AppSettings.ActiveLanguage = user.ActiveLanguage;
            // The default order is the trimmed OriginalName of each category row. If LoadAll
            // returns null, the null-conditional chain leaves the order null.
            AppSettings.ResourceDisplayOrders = new ResourceCagegory().LoadAll()?.Tables[0].Rows.Cast<System.Data.DataRow>().Select(r => r["OriginalName"].ToString().Trim()).ToArray();

            // Settings rows are keyed by the user id stored in DoctorId.
            var settings = new Settings { DoctorId = user.UserId };
            if (!settings.Load())
                return;

            AppSettings.UserHasGaitScanAccess = settings.HasGaitScan;
            AppSettings.UserHasArchitectAccess = settings.HasArchitech;
            AppSettings.HasVoice = settings.HasVoice;
            AppSettings.DoStatic = settings.DoStatic;
            AppSettings.DoPostural = settings.DoPostural;
            AppSettings.ShowNavigationPane = settings.ShowNavigationPane;
            AppSettings.ScanAutoSave = settings.ScanAutoSave;
            // Stored shorts are cast straight to the enums, the reverse of the Convert.ToInt16
            // calls in SaveSettings.
            AppSettings.CurrentArchitechDefaultView = (ArchitechDefaultView)settings.ArchitechDefaultView;
            AppSettings.CurrentPatientInfoOption = (PatientInfoOption)settings.PatientInfoOption;
            AppSettings.CurrentPatientSortMode = (PatientSortMode)settings.PatientSortMode;
            AppSettings.RTSpeed = settings.RTSpeed;
            AppSettings.CurrentShoeSizeUnitMode = (ShoeSizeUnit)settings.ShoeSizeUnit;
            AppSettings.CurrentWeightUnitMode = (WeightUnit)settings.WeightUnit;
            AppSettings.CurrentLengthUnitMode = (LengthUnit)settings.LengthUnit;
            // A stored order replaces the default by splitting on ';', for example "X;Y;Z" gives
            // three entries.
            if (!string.IsNullOrEmpty(settings.ResourceDisplayOrder))
                AppSettings.ResourceDisplayOrders = settings.ResourceDisplayOrder.Split(';');
            AppSettings.IsShowAddModsInOneView = settings.IsShowAddModsInOneView;
            AppSettings.PromptOnExit = settings.PromptOnExit;
        }

        /// <summary>
        /// Changes user's password: the old one must match, the new one must be typed twice alike
        /// and differ from the old. Returns null when changed, else the message that says why not.
        /// </summary>
        public static string ChangePassword(User user, string oldPassword, string newPassword, string retypedPassword)
        {
            // Checks run in order: the old password first, then the new one. String comparison is
            // ordinal and case-sensitive, so "Abc" and "abc" differ.
            if (user.Password != oldPassword)
                return Resources.Strings.TCS_PasswordMaintenanceControl_MessageBox_OldPasswordInCorrect;
            // An empty new password, a mismatched retype or a reuse of the old password is
            // rejected before anything is stored.
            if (string.IsNullOrEmpty(newPassword) || newPassword != retypedPassword || newPassword == oldPassword)
                return Resources.Strings.TCS_PasswordMaintenanceControl_MessageBox_PasswordCannotChanged;

            // A User built from the user name and the new password performs the update.
            if (!new User(user.UserName, newPassword).ModifyPassword())
                return Resources.Strings.TCS_PasswordMaintenanceControl_MessageBox_PasswordChangeFailed;
            // The in-memory password changes only after the store succeeded, so a failed update
            // keeps the old one.
            user.Password = newPassword;
            return null;
        }

        /// <summary>
        /// Writes AppSettings under the signed-in user's id and returns the result of Add. A
        /// non-empty ResourceCategory also replaces the in-memory resource order.
        /// </summary>
        public static bool SaveSettings(ObservableCollectionEx<string> ResourceCategory = null)
        {
            Settings objSettings = new Settings();

            objSettings.DoctorId = Data.Globals.User.UserId;
            // Both access flags are stored as true whatever AppSettings holds.
            objSettings.HasGaitScan = true;
            objSettings.HasArchitech = true;
            objSettings.HasVoice = AppSettings.HasVoice;

            objSettings.DoStatic = AppSettings.DoStatic;
            objSettings.DoPostural = AppSettings.DoPostural;
            objSettings.ShowNavigationPane = AppSettings.ShowNavigationPane;
            objSettings.ScanAutoSave = AppSettings.ScanAutoSave;

            // Enums are stored as shorts, which LoadSettings casts back.
            objSettings.ArchitechDefaultView = Convert.ToInt16(AppSettings.CurrentArchitechDefaultView);
            objSettings.PatientInfoOption = Convert.ToInt16(AppSettings.CurrentPatientInfoOption);
            objSettings.PatientSortMode = Convert.ToInt16(AppSettings.CurrentPatientSortMode);
            objSettings.RTSpeed = AppSettings.RTSpeed;

            objSettings.ShoeSizeUnit = Convert.ToInt16(AppSettings.CurrentShoeSizeUnitMode);
            objSettings.WeightUnit = Convert.ToInt16(AppSettings.CurrentWeightUnitMode);
            objSettings.LengthUnit = Convert.ToInt16(AppSettings.CurrentLengthUnitMode);

            // The order stays empty when ResourceCategory is null or empty, and
            // AppSettings.ResourceDisplayOrders is then left unchanged.
            objSettings.ResourceDisplayOrder = "";
            objSettings.IsShowAddModsInOneView = AppSettings.IsShowAddModsInOneView;
            objSettings.PromptOnExit = AppSettings.PromptOnExit;

            if (ResourceCategory != null)
            {
                if (ResourceCategory.Count > 0)
                {
                    // The in-memory array is rebuilt in collection order, and the stored string
                    // joins the items with ';'. For example, items "X" and "Y" give "X;Y".
                    AppSettings.ResourceDisplayOrders = new string[ResourceCategory.Count];

                    for (int i = 0; i < ResourceCategory.Count; ++i)
                    {
                        AppSettings.ResourceDisplayOrders[i] = ResourceCategory[i];

                        // The first item is appended without a separator; each later item is
                        // prefixed with ';'.
                        if (string.IsNullOrEmpty(objSettings.ResourceDisplayOrder))
                        {
                            objSettings.ResourceDisplayOrder += ResourceCategory[i];
                        }
                        else
                        {
                            objSettings.ResourceDisplayOrder = objSettings.ResourceDisplayOrder + ";" + ResourceCategory[i];
                        }
                    }

                }
            }

            return objSettings.Add();
        }
    }
}

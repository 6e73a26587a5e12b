/*
 * Static handlers, called from the main window, that open the patient maintenance window to create
 * or edit a patient, and that delete a patient. New and Edit share one static maintenance window
 * field. Each call closes the window it still holds and creates a fresh one, so only the latest
 * window is kept. Edit takes the patient id from the tree of whichever list control called it and
 * loads that patient's scans and orders into the new window. Delete() takes the selection of the
 * scan list tree and passes its id to Delete(string). That overload asks for confirmation, removes
 * the patient, refreshes the cached patient table, updates both patient trees and closes open
 * scans that belong to the patient.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Input;
using Data;
using Facade;
using Model;
using Resources = TeltaTec.Resources;

namespace OBDAVIO.Functions
{
    public static class PatientFunctions
    {
        /// <summary>
        /// Holds the last maintenance window opened by New or Edit; it is null until the first call
        /// and is replaced on every later one.
        /// </summary>
        static PatientMaintenance _objPatientMaintenance = null;
        public static void New()
        {
            DateTime? expiry;
            // The license of the signed-in user's account is verified first. On failure, an expiry
            // with no value is reported as not registered and an expiry with a value as expired.
            if (OBDAVIO.Classes.Common.ServiceFactory.GetLicenseManager(((UserInfo)Data.Globals.User).AccountNumber).VerifyLicense(((UserInfo)Data.Globals.User).UserId, out expiry))
            {
                if (_objPatientMaintenance == null)
                {
                    _objPatientMaintenance = new PatientMaintenance();
                }
                else
                {
                    // The previous window is closed before a new one takes its place, so repeated
                    // calls don't stack windows.
                    _objPatientMaintenance.Close();
                    _objPatientMaintenance = new PatientMaintenance();
                }

                // A new record gets today's date in short date form; IsUpdating is false here and
                // true in Edit.
                _objPatientMaintenance.myPatientMaintenanceControl.tbRecordedOn.Text = DateTime.Today.ToShortDateString();
                _objPatientMaintenance.myPatientMaintenanceControl.IsUpdating = false;
                _objPatientMaintenance.Owner = MyApp.AppMainWindow as Window;
                _objPatientMaintenance.ChangeWindowSize();
                // Show is modeless, so New returns at once while the window stays open.
                _objPatientMaintenance.Show();
            }
            else
            {
                if (!expiry.HasValue)
                {
                    MessageBoxResult r = MessageBox.Show(Resources.Strings.TCS_PatientFunctions_MessageBox_NotRegistered, Resources.Strings.TCS_MessageBox_Title, MessageBoxButton.OKCancel, MessageBoxImage.Error);
                }
                else
                {
                    MessageBoxResult r = MessageBox.Show(Resources.Strings.TCS_PatientFunctions_MessageBox_LicenseExpired, Resources.Strings.TCS_MessageBox_Title, MessageBoxButton.OKCancel, MessageBoxImage.Error);
                }
            }
        }
        public static void Edit(Object sender)
        {
            object obj;
            string patientId = null;

            // The sender's exact type is compared, so only these two list controls lead anywhere;
            // any other sender returns without opening a window.
            if (sender.GetType() == typeof(PatientsScanListExpanderControl))
            {
                // In the scan tree the selected node can be a scan, a review comment or a patient.
                // A comment's id is taken from its parent scan, and any other node type returns.
                obj = MyApp.AppMainWindow.myPatientsScanListExpanderControl.myPatientTreeView.SelectedItem;
                if (obj == null)
                    return;
                else if (obj is TreeViewScanData)
                {
                    patientId = (obj as TreeViewScanData).PatientId;
                }
                else if (obj is TreeViewReviewCommentData)
                {
                    patientId = (obj as TreeViewReviewCommentData).ParentScanData.PatientId;
                }
                else if (obj is TreeViewPatientData)
                {
                    patientId = (obj as TreeViewPatientData).PatientId;
                }
                else
                {
                    return;
                }
            }
            else if (sender.GetType() == typeof(PatientsOrderListExpanderControl))
            {
                obj = MyApp.AppMainWindow.myPatientsOrderListExpanderControl.myPatientTreeView.SelectedItem;
                // The order tree yields an id only when a patient node is selected.
                if ((obj as TreeViewPatientData) == null)
                    return;
                else
                    patientId = (obj as TreeViewPatientData).PatientId;
            }
            else
            {
                return;
            }

            // An id that is null, empty or only whitespace opens nothing.
            if (string.IsNullOrWhiteSpace(patientId))
            {
                return;
            }

            if (_objPatientMaintenance == null)
            {
                _objPatientMaintenance = new PatientMaintenance();
            }
            else
            {
                _objPatientMaintenance.Close();
                _objPatientMaintenance = new PatientMaintenance();
            }

            _objPatientMaintenance.myPatientMaintenanceControl.IsUpdating = true;
            // Only the id is set on the control's patient object here.
            _objPatientMaintenance.myPatientMaintenanceControl.objPatient.PatientId = patientId;

            Scan objScan = new Scan();
            Order objOrder = new Order();

            // Scan and Order are used only to query records by this patient id.
            objScan.PatientId = objOrder.PatientId = patientId;
            // Logical focus is put on the first-name box inside the control's focus scope before
            // the window is shown.
            DependencyObject scope = FocusManager.GetFocusScope(_objPatientMaintenance.myPatientMaintenanceControl);
            FocusManager.SetFocusedElement(scope, _objPatientMaintenance.myPatientMaintenanceControl.tbFirstName);
            _objPatientMaintenance.Owner = MyApp.AppMainWindow as Window;

            // Each load's first table feeds its list, and both loads run before the window is
            // shown.
            DataTable dtScans = objScan.LoadAllByPatient().Tables[0];
            DataTable dtOrders = objOrder.LoadAllByPatient().Tables[0];

            _objPatientMaintenance.myPatientScansListControl.SetScanListView(dtScans);
            _objPatientMaintenance.myPatientOrdersListControl.SetOrderListView(dtOrders);

            // The expander opens only when the patient has at least one scan; orders don't count.
            // For example, 0 scans and 3 orders leaves it collapsed.
            if (dtScans.Rows.Count > 0)
                _objPatientMaintenance.myExpander.IsExpanded = true;
            else
                _objPatientMaintenance.myExpander.IsExpanded = false;

            _objPatientMaintenance.ChangeWindowSize();
            _objPatientMaintenance.Show();
        }

        /// <summary>
        /// Works only on the selection in the scan list tree, not the order list.
        /// </summary>
        public static void Delete()
        {
            PatientsScanListExpanderControl p = MyApp.AppMainWindow.myPatientsScanListExpanderControl;

            if (p.myPatientTreeView.SelectedItem == null)
            {
                MessageBox.Show(Resources.Strings.TCS_PatientFunctions_MessageBox_SelectAPatient, Resources.Strings.TCS_MessageBox_Title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
            else
            {
                // A scan or comment node is not a patient, so the user is asked to select one.
                TreeViewPatientData selectedPatient = p.myPatientTreeView.SelectedItem as TreeViewPatientData;
                if (selectedPatient == null)
                {
                    MessageBox.Show(Resources.Strings.TCS_PatientFunctions_MessageBox_SelectAPatient, Resources.Strings.TCS_MessageBox_Title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }
                Delete(selectedPatient.PatientId);
            }
        }

        /// <summary>
        /// Returns true only when the patient was removed; returns false when deletion is refused,
        /// cancelled or fails.
        /// </summary>
        public static bool Delete(string PatientId)
        {
            Patient objPatient = new Patient();
            objPatient.PatientId = PatientId;
            // Loading fills FullName, which the confirmation text needs.
            objPatient.Load();

            // When the scan list control refuses the deletion, a message is shown and nothing is
            // removed.
            bool canDelete = MyApp.AppMainWindow.myPatientsScanListExpanderControl.CanDeletePatient(objPatient.PatientId);

            if (!canDelete)
            {
                MessageBox.Show(Resources.Strings.TCS_PatientFunctions_MessageBox_AtLeastOnePatient, Resources.Strings.TCS_MessageBox_Title, MessageBoxButton.OK, MessageBoxImage.Hand);
                return false;
            }

            // The text is a prefix, the patient's full name and a suffix about associated scans;
            // any answer other than Cancel goes on to removal.
            MessageBoxResult result = MessageBox.Show(Resources.Strings.TCS_PatientFunctions_MessageBox_AreYouDelete + objPatient.FullName + Resources.Strings.TCS_PatientFunctions_MessageBox_AssociatedScans, Resources.Strings.TCS_MessageBox_Title, MessageBoxButton.OKCancel, MessageBoxImage.Question);

            if (result == MessageBoxResult.Cancel)
            {
                return false;
            }
            else
            {
                if (objPatient.Remove())
                {
                    // The cache is refreshed before the counter reads its row count, so the
                    // counter shows the count after removal.
                    DataCache.RefreshPatientTable();
                    MyApp.AppMainWindow.myPatientSearchControl.UpdateCounter(DataCache.PatientTable.Rows.Count);
                    MyApp.AppMainWindow.myPatientsScanListExpanderControl.RemovePatient(objPatient.PatientId);
                    MyApp.AppMainWindow.myPatientsOrderListExpanderControl.RemovePatient(objPatient.PatientId);

                    // If the open gait scan or the open flatbed scan belongs to the deleted
                    // patient, the scans are closed. Each check can call CloseScans on its own.
                    if (Data.Globals.GaitScan != null)
                    {
                        if (Data.Globals.GaitScan.PatientId == PatientId)
                        {
                            MyApp.AppMainWindow.CloseScans();
                        }
                    }

                    if (Data.Globals.Flatbed != null)
                    {
                        if (Data.Globals.Flatbed.PatientId == PatientId)
                        {
                            MyApp.AppMainWindow.CloseScans();
                        }
                    }
                }
                else
                {
                    // On a failed removal the ribbon buttons are left as they were.
                    return false;
                }

                // With the patient gone, Edit and Delete are disabled until a new selection
                // enables them.
                MyApp.AppMainWindow.ribbon.btnEditPatient.IsEnabled = false;
                MyApp.AppMainWindow.ribbon.btnDeletePatient.IsEnabled = false;

                return true;
            }
        }
    }

}

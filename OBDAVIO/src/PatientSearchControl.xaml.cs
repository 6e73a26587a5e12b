/*
 * Filters the main window's patient trees by a name typed into a search combo box. Each key other
 * than Escape, Tab or Return runs Search, which matches FirstNameLastName case-insensitively
 * against the filter and shows the matches in both the scan tree and the order tree; an empty
 * filter restores their full lists. Escape or the reset button calls Reset. Tab or Return moves
 * focus to the first matching patient in the tree of the selected ribbon tab. btnReset is captured
 * in its Loaded handler and must be loaded before any search runs.
 */
using welvario.logger;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace OBDAVIO
{
    public partial class PatientSearchControl : UserControl
    {
        /// <summary>
        /// Set from the sender in btnReset_Loaded; null until then.
        /// </summary>
        private Button btnReset;

        public PatientSearchControl()
        {
            InitializeComponent();
        }

        private void Search()
        {
            if (myPatientsSearchComboBox.currentFilter != "")
            {
                try
                {
                    // Substring match on both lowered strings: filter ann matches Ann Lee and
                    // Joanne Fox. Both trees get this same query, built from the scan tree's
                    // patients.
                    IEnumerable<TreeViewPatientData> returnSearch = from p in MyApp.AppMainWindow.myPatientsScanListExpanderControl.tvPatient where p.FirstNameLastName.ToLower().Contains(myPatientsSearchComboBox.currentFilter.ToLower()) select p;

                    MyApp.AppMainWindow.myPatientsScanListExpanderControl.myPatientTreeView.ItemsSource = returnSearch;
                    MyApp.AppMainWindow.myPatientsOrderListExpanderControl.myPatientTreeView.ItemsSource = returnSearch;
                }
                catch (Exception ex)
                {
                    // On failure the error is logged and the trees keep their previous source, but
                    // the reset button is still shown.
                    LoggerAsync.Current.LogError(ex);
                }
                btnReset.Visibility = Visibility.Visible;
            }
            else
            {
                MyApp.AppMainWindow.myPatientsScanListExpanderControl.myPatientTreeView.ItemsSource = MyApp.AppMainWindow.myPatientsScanListExpanderControl.tvPatient;
                MyApp.AppMainWindow.myPatientsOrderListExpanderControl.myPatientTreeView.ItemsSource = MyApp.AppMainWindow.myPatientsOrderListExpanderControl.tvPatient;
                btnReset.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Clears the filter and the text, restores both full lists, hides the reset button and
        /// returns focus to the text box for a new search.
        /// </summary>
        private void Reset()
        {
            myPatientsSearchComboBox.currentFilter = "";
            myPatientsSearchComboBox.Text = "";

            MyApp.AppMainWindow.myPatientsScanListExpanderControl.myPatientTreeView.ItemsSource = MyApp.AppMainWindow.myPatientsScanListExpanderControl.tvPatient;
            MyApp.AppMainWindow.myPatientsOrderListExpanderControl.myPatientTreeView.ItemsSource = MyApp.AppMainWindow.myPatientsOrderListExpanderControl.tvPatient;

            btnReset.Visibility = Visibility.Collapsed;
            SetFocus();
        }

        private void btnReset_Click(object sender, RoutedEventArgs e)
        {
            Reset();
        }
        private void btnReset_Loaded(object sender,RoutedEventArgs e)
        {
            btnReset = sender as Button;
        }

        /// <summary>
        /// Focuses each level down to the combo box's editable text box so typing goes straight
        /// into the filter.
        /// </summary>
        private void SetFocus()
        {
            myPatientSearch.Focus();
            myPatientSearch.myPatientsSearchComboBox.Focus();
            myPatientSearch.myPatientsSearchComboBox.EditableTextBox.Focus();
        }

        private void myPatientSearch_Loaded(object sender, RoutedEventArgs e)
        {
            SetFocus();
        }

        private void myPatientsSearchComboBox_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                Reset();
            }
            else if (e.Key == Key.Tab || e.Key == Key.Return)
            {
                // Focuses the first tree item whose patient name contains the filter, in the tree
                // of whichever ribbon tab is selected; the filter itself is not changed.
                if (myPatientsSearchComboBox.currentFilter != "")
                {
                    if (MyApp.AppMainWindow.ribbon.tabScan.IsSelected)
                    {
                        for (int i = 0; i < MyApp.AppMainWindow.myPatientsScanListExpanderControl.myPatientTreeView.Items.Count; i++)
                        {
                            TreeViewItem tv = (TreeViewItem) MyApp.AppMainWindow.myPatientsScanListExpanderControl.myPatientTreeView.ItemContainerGenerator.ContainerFromItem(MyApp.AppMainWindow.myPatientsScanListExpanderControl.myPatientTreeView.Items[i]);
                            TreeViewPatientData p = (TreeViewPatientData)tv.Header;
                            if (p.FirstNameLastName.ToLower().Contains(myPatientsSearchComboBox.currentFilter.ToLower()))
                            {
                                tv.Focus();
                                break;
                            }
                        }
                    }
                    else if (MyApp.AppMainWindow.ribbon.tabOrder.IsSelected)
                    {
                        for (int i = 0; i < MyApp.AppMainWindow.myPatientsOrderListExpanderControl.myPatientTreeView.Items.Count; i++)
                        {
                            TreeViewItem tv = (TreeViewItem) MyApp.AppMainWindow.myPatientsOrderListExpanderControl.myPatientTreeView.ItemContainerGenerator.ContainerFromItem(MyApp.AppMainWindow.myPatientsOrderListExpanderControl.myPatientTreeView.Items[i]);
                            TreeViewPatientData p = (TreeViewPatientData)tv.Header;
                            if (p.FirstNameLastName.ToLower().Contains(myPatientsSearchComboBox.currentFilter.ToLower()))
                            {
                                tv.Focus();
                                break;
                            }
                        }
                    }
                }
                btnReset.Visibility = Visibility.Visible;
            }
            else
            {
                Search();
            }
        }

        /// <summary>
        /// Shows the patient count in the combo box; with the invariant culture the count is
        /// formatted the same in every locale, so 1234 stays 1234.
        /// </summary>
        public void UpdateCounter(int count)
        {
            if (myPatientsSearchComboBox != null)
            {
                myPatientsSearchComboBox.recordCount = count.ToString(System.Globalization.CultureInfo.InvariantCulture);
                myPatientsSearchComboBox.UpdateText();
            }
        }
    }
}

/*
 * Keeps twelve required-field flags in step between the check boxes on this control and string
 * values under one registry key. SetCheckBoxes copies the stored values into the boxes. It runs
 * when the control loads and again on Cancel, so any ticks that were not saved are dropped by
 * reading the registry again. Save writes the boxes back by first calling Reset to delete every
 * value, then writing "True" only for the ticked ones. The registry is the only shared state, and
 * an unticked field is stored as a missing value, never as "False".
 */
using welvario.system;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;

namespace OBDAVIO
{
    /// <summary>
    /// Interaction logic for RequiredFieldMaintenanceControl.xaml
    /// </summary>
    public partial class RequiredFieldMaintenanceControl : UserControl
    {
        /// <summary>
        /// InitializeComponent creates the check boxes declared in the XAML, and the ckb fields are
        /// null until it has run, so SetCheckBoxes cannot be called before construction finishes.
        /// </summary>
        public RequiredFieldMaintenanceControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Loaded can fire again each time the control is put back into a visual tree, and every
        /// time it does, the boxes are re-synced with whatever the registry currently holds.
        /// </summary>
        private void MyRequiredFieldMaintenanceControl_Loaded(object sender, RoutedEventArgs e)
        {
            SetCheckBoxes();
        }

        /// <summary>
        /// The comparison with == is ordinal and case sensitive, so only the exact text "True"
        /// ticks a box; "true", "False", an empty string or whatever ReadRegistryKey yields for a
        /// missing value all untick it. Each box is set explicitly both ways so that a tick left
        /// over from an earlier read is always overwritten. The escaped and verbatim path literals
        /// used across this class name the same key, so a change to the path must be made in every
        /// call.
        /// </summary>
        public void SetCheckBoxes()
        {
            if (RegistryMaintenance.ReadRegistryKey("SOFTWARE\\TCS\\Preferences\\RequiredFields", "Salutation") == "True")
            {
                ckbSalutation.IsChecked = true;
            }
            else
            {
                ckbSalutation.IsChecked = false;
            }

            if (RegistryMaintenance.ReadRegistryKey("SOFTWARE\\TCS\\Preferences\\RequiredFields", "Phone") == "True")
            {
                ckbPhone.IsChecked = true;
            }
            else
            {
                ckbPhone.IsChecked = false;
            }

            if (RegistryMaintenance.ReadRegistryKey("SOFTWARE\\TCS\\Preferences\\RequiredFields", "Cell") == "True")
            {
                ckbCell.IsChecked = true;
            }
            else
            {
                ckbCell.IsChecked = false;
            }

            if (RegistryMaintenance.ReadRegistryKey("SOFTWARE\\TCS\\Preferences\\RequiredFields", "Email") == "True")
            {
                ckbEmail.IsChecked = true;
            }
            else
            {
                ckbEmail.IsChecked = false;
            }

            if (RegistryMaintenance.ReadRegistryKey("SOFTWARE\\TCS\\Preferences\\RequiredFields", "Fax") == "True")
            {
                ckbFax.IsChecked = true;
            }
            else
            {
                ckbFax.IsChecked = false;
            }

            if (RegistryMaintenance.ReadRegistryKey("SOFTWARE\\TCS\\Preferences\\RequiredFields", "Note") == "True")
            {
                ckbNote.IsChecked = true;
            }
            else
            {
                ckbNote.IsChecked = false;
            }

            if (RegistryMaintenance.ReadRegistryKey("SOFTWARE\\TCS\\Preferences\\RequiredFields", "Address") == "True")
            {
                ckbAddress.IsChecked = true;
            }
            else
            {
                ckbAddress.IsChecked = false;
            }

            if (RegistryMaintenance.ReadRegistryKey("SOFTWARE\\TCS\\Preferences\\RequiredFields", "City") == "True")
            {
                ckbCity.IsChecked = true;
            }
            else
            {
                ckbCity.IsChecked = false;
            }

            if (RegistryMaintenance.ReadRegistryKey("SOFTWARE\\TCS\\Preferences\\RequiredFields", "Country") == "True")
            {
                ckbCountry.IsChecked = true;
            }
            else
            {
                ckbCountry.IsChecked = false;
            }

            if (RegistryMaintenance.ReadRegistryKey("SOFTWARE\\TCS\\Preferences\\RequiredFields", "StateProvince") == "True")
            {
                ckbStateProvince.IsChecked = true;
            }
            else
            {
                ckbStateProvince.IsChecked = false;
            }

            if (RegistryMaintenance.ReadRegistryKey("SOFTWARE\\TCS\\Preferences\\RequiredFields", "ZipPostalCode") == "True")
            {
                ckbZipPostalCode.IsChecked = true;
            }
            else
            {
                ckbZipPostalCode.IsChecked = false;
            }

            if (RegistryMaintenance.ReadRegistryKey("SOFTWARE\\TCS\\Preferences\\RequiredFields", "Insurance") == "True")
            {
                ckbInsurance.IsChecked = true;
            }
            else
            {
                ckbInsurance.IsChecked = false;
            }

        }

        /// <summary>
        /// Reset has to run first because the writes below can only add "True" values. Without the
        /// delete, a field unticked since the last save would keep its old "True" and be read back
        /// as ticked. For example: Phone was saved ticked and the user unticks it. Save deletes
        /// Phone and writes nothing for it, so the next SetCheckBoxes finds no "True" and leaves
        /// ckbPhone unticked.
        /// </summary>
        public void Save()
        {
            Reset();

            // Only a ticked box writes anything; unticked fields stay deleted by Reset, and
            // SetCheckBoxes reads that as not required. The order of these writes does not matter
            // because each value is independent.
            if (ckbSalutation.IsChecked.Value == true)
            {
                RegistryMaintenance.WriteRegistryKey(@"SOFTWARE\TCS\Preferences\RequiredFields", "Salutation", "True");
            }

            if (ckbAddress.IsChecked.Value == true)
            {
                RegistryMaintenance.WriteRegistryKey(@"SOFTWARE\TCS\Preferences\RequiredFields", "Address", "True");
            }

            if (ckbCity.IsChecked.Value == true)
            {
                RegistryMaintenance.WriteRegistryKey(@"SOFTWARE\TCS\Preferences\RequiredFields", "City", "True");
            }

            if (ckbStateProvince.IsChecked.Value == true)
            {
                RegistryMaintenance.WriteRegistryKey(@"SOFTWARE\TCS\Preferences\RequiredFields", "StateProvince", "True");
            }

            if (ckbZipPostalCode.IsChecked.Value == true)
            {
                RegistryMaintenance.WriteRegistryKey(@"SOFTWARE\TCS\Preferences\RequiredFields", "ZipPostalCode", "True");
            }

            if (ckbCountry.IsChecked.Value == true)
            {
                RegistryMaintenance.WriteRegistryKey(@"SOFTWARE\TCS\Preferences\RequiredFields", "Country", "True");
            }

            if (ckbPhone.IsChecked.Value == true)
            {
                RegistryMaintenance.WriteRegistryKey(@"SOFTWARE\TCS\Preferences\RequiredFields", "Phone", "True");
            }

            if (ckbCell.IsChecked.Value == true)
            {
                RegistryMaintenance.WriteRegistryKey(@"SOFTWARE\TCS\Preferences\RequiredFields", "Cell", "True");
            }

            if (ckbFax.IsChecked.Value == true)
            {
                RegistryMaintenance.WriteRegistryKey(@"SOFTWARE\TCS\Preferences\RequiredFields", "Fax", "True");
            }
            
            if (ckbEmail.IsChecked.Value == true)
            {
                RegistryMaintenance.WriteRegistryKey(@"SOFTWARE\TCS\Preferences\RequiredFields", "Email", "True");
            }

            if (ckbNote.IsChecked.Value == true)
            {
                RegistryMaintenance.WriteRegistryKey(@"SOFTWARE\TCS\Preferences\RequiredFields", "Note", "True");
            }            

            if (ckbInsurance.IsChecked.Value == true)
            {
                RegistryMaintenance.WriteRegistryKey(@"SOFTWARE\TCS\Preferences\RequiredFields", "Insurance", "True");
            }
        }

        /// <summary>
        /// Deletes each of the twelve values by the same names that Save writes and SetCheckBoxes
        /// reads. A field added to one of these three methods must be added to all three, or its
        /// value would never be cleared, written or read. Reset does not touch the check boxes, so
        /// when called on its own the screen keeps showing the old ticks until SetCheckBoxes runs.
        /// </summary>
        public void Reset()
        {
            RegistryMaintenance.DeleteKey(@"SOFTWARE\TCS\Preferences\RequiredFields", "Salutation");
            RegistryMaintenance.DeleteKey(@"SOFTWARE\TCS\Preferences\RequiredFields", "Address");
            RegistryMaintenance.DeleteKey(@"SOFTWARE\TCS\Preferences\RequiredFields", "City");
            RegistryMaintenance.DeleteKey(@"SOFTWARE\TCS\Preferences\RequiredFields", "StateProvince");
            RegistryMaintenance.DeleteKey(@"SOFTWARE\TCS\Preferences\RequiredFields", "ZipPostalCode");
            RegistryMaintenance.DeleteKey(@"SOFTWARE\TCS\Preferences\RequiredFields", "Country");
            RegistryMaintenance.DeleteKey(@"SOFTWARE\TCS\Preferences\RequiredFields", "Phone");
            RegistryMaintenance.DeleteKey(@"SOFTWARE\TCS\Preferences\RequiredFields", "Cell");
            RegistryMaintenance.DeleteKey(@"SOFTWARE\TCS\Preferences\RequiredFields", "Fax");
            RegistryMaintenance.DeleteKey(@"SOFTWARE\TCS\Preferences\RequiredFields", "Email");
            RegistryMaintenance.DeleteKey(@"SOFTWARE\TCS\Preferences\RequiredFields", "Note");            
            RegistryMaintenance.DeleteKey(@"SOFTWARE\TCS\Preferences\RequiredFields", "Insurance");
        }

        /// <summary>
        /// Re-reads the registry and writes nothing, so any ticks changed since the last load or
        /// Save are replaced by the stored values.
        /// </summary>
        public void Cancel()
        {
            SetCheckBoxes();
        }
    }
}

/*
 * Backs a WPF form that enters a new patient or edits an existing one, checks the input, and
 * writes it through the Patient object. IsUpdating must be set before the Loaded event. That
 * handler fills the gender, country and shoe-size lists from DataCache. It then either copies the
 * stored patient into the controls through SetData or preselects the logged-in user's country and
 * state. SavePatient runs every check, flags each failing field with its icon and one combined
 * message, and only then calls Save, which maps display values back to stored codes and adds or
 * modifies the record. Selection handlers keep gender, shoe size and the state input consistent
 * with each other, and the date-picker handlers show the culture's date pattern as a gray
 * placeholder.
 */
using System.Windows.Controls.Primitives;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using OBDAVIO.Classes.Common;
using Facade;
using Data;
using TeltaTec.Resources;
using OBDAVIO.Classes.Converter;
using welvario.system;

namespace OBDAVIO
{
    public partial class PatientMaintenanceControl : UserControl
    {
        /// <summary>
        /// The record being shown or edited. SetData loads it when IsUpdating is true, and Save
        /// fills it from the controls; Save recreates it if it is null.
        /// </summary>
        public Patient objPatient;
        /// <summary>
        /// The gender choices bound to cbGender: a blank entry first, then Male and Female.
        /// SavePatient and cbGender_SelectionChanged depend on these index positions.
        /// </summary>
        IEnumerable<GenderWrapper> Genderslist;

        /// <summary>
        /// Chooses the mode. When true, Loaded calls SetData and Save calls Modify; when false,
        /// Loaded prepares a blank form and Save calls Add. It is read at Loaded, so it must be set
        /// before the control loads.
        /// </summary>
        public Boolean IsUpdating = false;

        private static RoutedCommand SavePatientCommand = new RoutedCommand();

        // check the date format from current Windows settings 
        private static string _currentDateFormat = string.Empty;

        /// <summary>
        /// The last real shoe-size item chosen in cbShoeSize. cbGender_SelectionChanged uses it to
        /// reselect the same size after it rebuilds the size list for a new gender.
        /// </summary>
        private Classes.Common.TcsShoeSizes selectedSizeItem= null;

        /// <summary>
        /// Reads the short date pattern once and upper-cases it so the date-picker handlers can
        /// find and strip the placeholder text. For example, "M/d/yyyy" becomes "M/D/YYYY". Because
        /// the field is static, each new instance overwrites it for all instances.
        /// </summary>
        public PatientMaintenanceControl()
        {
            InitializeComponent();

            objPatient = new Patient();

            if (Thread.CurrentThread.CurrentCulture == null)
            {
                _currentDateFormat = ("M/d/yyyy").ToUpperInvariant();
            }                
            else
            {
                _currentDateFormat = Thread.CurrentThread.CurrentCulture.DateTimeFormat.ShortDatePattern.ToUpperInvariant();
            }
            // The icons for the six always-required fields start visible. The TextChanged and
            // SelectionChanged handlers hide each one as its field gets a value.
            imgFirstName.Visibility = Visibility.Visible;
            imgLastName.Visibility = Visibility.Visible;
            imgDOB.Visibility = Visibility.Visible;
            imgWeight.Visibility = Visibility.Visible;
            imgShoeSize.Visibility = Visibility.Visible;
            imgGender.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Builds shoe-size combo items from shoe-size table rows. A row with Gender "F" becomes
        /// Female, "M" becomes Male, and any other value, such as "Y", becomes Youth. The size text
        /// comes from the column for the current unit mode.
        /// </summary>
        public List<Classes.Common.TcsShoeSizes> ShoeSizeList(DataTable dt)
        {
            List<Classes.Common.TcsShoeSizes> shoeList = new List<Classes.Common.TcsShoeSizes>();
            if (dt != null)
            {
                shoeList = dt.AsEnumerable().Select(
                    sh => new Classes.Common.TcsShoeSizes
                    {
                        ShoeGender = sh["Gender"].ToString().Trim() == "F" ? Gender.Female :
                                                     sh["Gender"].ToString().Trim() == "M" ? Gender.Male : Gender.Youth,
                        ShoeSize = ShoeSize(sh)

                    }).ToList();
            }

            // A blank entry is placed at index 0 even when dt is null. SelectedIndex 0 therefore
            // means no size chosen, which SavePatient rejects and cbShoeSize_SelectionChanged
            // flags.
            var option = new Classes.Common.TcsShoeSizes()
            {
                ShoeGender = Gender.Unknow,
                ShoeSize = ""
            };
            shoeList.Insert(0, option);
            return shoeList;
        }

        /// <summary>
        /// Returns the trimmed size from the column that matches the current shoe-size unit mode:
        /// USSizes, EURSizes, UKSizes or AUSSizes. Any other mode leaves the result empty.
        /// </summary>
        private string ShoeSize(DataRow row)
        {
            string ShoeSize = string.Empty;
            switch (Model.AppSettings.CurrentShoeSizeUnitMode)
            {
                case Model.ShoeSizeUnit.US:
                    ShoeSize = row["USSizes"].ToString().Trim();
                    break;
                case Model.ShoeSizeUnit.Euro:
                    ShoeSize = row["EURSizes"].ToString().Trim();
                    break;
                case Model.ShoeSizeUnit.UK:
                    ShoeSize = row["UKSizes"].ToString().Trim();
                    break;
                case Model.ShoeSizeUnit.Aus:
                    ShoeSize = row["AUSSizes"].ToString().Trim();
                    break;
                default:
                    break;
            }
            return ShoeSize;
        }

        /// <summary>
        /// Does nothing until DataCache.CountryTable is loaded. It fills all lists first, because
        /// SetData and the new-patient branch both select items by searching those lists.
        /// </summary>
        private void MyPatientMaintenanceControl_Loaded(object sender, RoutedEventArgs e)
        {
            if ((DataCache.CountryTable != null))
            {
                SetScreen();
                Genderslist = GetGenderList();
                cbGender.ItemsSource = Genderslist;
                cbGender.DisplayMemberPath = "DisplayValue";
                cbGender.SelectedValuePath = "Value";
                // Index 0 is the blank gender entry, so a new form starts with gender unset and
                // its icon visible.
                cbGender.SelectedIndex = 0;

                cbCountry.ItemsSource = SetCountryList();
                cbShoeSize.ItemsSource = ShoeSizeList(DataCache.ShoeSizeTable);

                if (IsUpdating)
                {
                    SetData();
                }
                else
                {
                    // Clears the global current patient so a new form is not tied to a previously
                    // selected one. SetData sets it again in edit mode.
                    Globals.Patient = null;

                    if (Globals.User.Country != null)
                    {
                        if (Globals.User.Country.Trim() != "")
                        {
                            // Maps the user's stored country name to its display name. The single
                            // quotes are doubled because the value is placed inside a
                            // DataTable.Select filter string.
                            DataRow[] drCA = DataCache.CountryTable.Select("OrginalCountryName = '" + Globals.User.Country.ToUpper().Trim().Replace("'", "''") + "'");
                            string displayName = "";

                            if (drCA.Count() > 0)
                                displayName = drCA[0]["CountryName"].ToString();

                            // Matches by substring. If no row was found, displayName stays "" and
                            // every string contains "", so the first item, the unknown-country
                            // entry, is selected.
                            for (int i = 0; i < cbCountry.Items.Count; i++)
                                if (cbCountry.Items.GetItemAt(i).ToString().Contains(displayName.ToString()))
                                {
                                    cbCountry.SelectedItem = cbCountry.Items.GetItemAt(i);
                                    break;
                                }
                        }
                    }
                    else
                    {
                        cbCountry.SelectedIndex = 0;
                    }

                    //only need for Canada and USA...
                    if ((Globals.User.Country != null) &&
                        ((Globals.User.Country.ToUpper().Contains("CANADA")) ||
                        (Globals.User.Country.ToUpper().Contains("UNITED STATES"))))
                    {
                        if ((Globals.User.Country.ToUpper().Contains("CANADA")))
                        {
                            DataTable tempTable = Facade.Helper.FilteredParentTable(DataCache.StateProvinceTable, "CountryName = 'CANADA'", "");
                            cbState.ItemsSource = SetStateList(tempTable, "State");
                        }

                        if ((Globals.User.Country.ToUpper().Contains("UNITED STATES")))
                        {
                            DataTable tempTable = Facade.Helper.FilteredParentTable(DataCache.StateProvinceTable, "CountryName = 'UNITED STATES'", "");
                            cbState.ItemsSource = SetStateList(tempTable, "State");
                        }

                        tbState.Visibility = Visibility.Hidden;
                        cbState.Visibility = Visibility.Visible;

                        // Maps the stored state code to its display name and selects it the same
                        // way as the country. With no match, strState is "" and the first entry,
                        // the unknown-state item, is selected.
                        DataRow[] drST = DataCache.StateProvinceTable.Select("OrginalState = '" + Globals.User.StateOrProvince.ToUpper().Trim().Replace("'", "''") + "'");
                        string strState = "";

                        if (drST.Count() > 0)
                            strState = drST[0]["State"].ToString();

                        for (int i = 0; i < cbState.Items.Count; i++)
                            if (cbState.Items.GetItemAt(i).ToString().Contains(strState.ToString()))
                            {
                                cbState.SelectedItem = cbState.Items.GetItemAt(i);
                                break;
                            }
                    }
                    else
                    {
                        tbState.Visibility = Visibility.Visible;
                        cbState.Visibility = Visibility.Hidden;
                        tbState.Text = Globals.User.StateOrProvince;
                    }

                    cbShoeSize.SelectedIndex = 0;

                    // The calendar hook is added only for new patients, so an edit opens the
                    // calendar at the existing date.
                    this.dpDOB.CalendarOpened += new RoutedEventHandler(dpDOB_CalendarOpened);
                }

                // Only the unit label changes here. The value in tbWeight is filled or converted
                // by SetData and Save.
                if (Model.AppSettings.CurrentWeightUnitMode == Model.WeightUnit.Lbs)
                {
                    lblWeightUnit.Content = "Lbs";
                }
                else
                {
                    lblWeightUnit.Content = "Kg";
                }
            }
        }

        /// <summary>
        /// Scales the content grid and the control's size by the same factor. For example, scale
        /// 1.5 turns 800×600 into 1200×900. The font size is multiplied by 0.9 on every call
        /// whatever the scale, so repeated calls shrink it further each time.
        /// </summary>
        public void ChangeWindowSize(double scale = 1)
        {
            this.ContentGrid.LayoutTransform = new ScaleTransform(scale, scale);
            this.Width *= scale;
            this.Height *= scale;
            this.FontSize *= 0.9;
        }

        /// <summary>
        /// The order is fixed at blank, Male, Female. cbGender_SelectionChanged maps index 1 to "M"
        /// and index 2 to "F", and cbShoeSize_SelectionChanged sets these same indices.
        /// </summary>
        private List<GenderWrapper> GetGenderList()
        {
            return new List<GenderWrapper>
                {
                    new GenderWrapper
                        {
                            // The blank entry carries Gender.Unknow. Save stores its first letter
                            // if it is ever saved, but SavePatient rejects index 0 before Save
                            // runs.
                            DisplayValue = "",
                            Value = Gender.Unknow
                        },
                    new GenderWrapper
                        {
                            DisplayValue = Helper.GetDescription<Gender>(Gender.Male),
                            Value = Gender.Male
                        },
                    new GenderWrapper
                        {
                            DisplayValue = Helper.GetDescription<Gender>(Gender.Female),
                            Value = Gender.Female
                        }
                };
        }

        /// <summary>
        /// Opens the picker's calendar in decade view at a fixed starting date, so a birth year can
        /// be picked without paging month by month. It reaches the Calendar through the template
        /// part "PART_Popup".
        /// </summary>
        private void dpDOB_CalendarOpened(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.Primitives.Popup popup = (System.Windows.Controls.Primitives.Popup)dpDOB.Template.FindName("PART_Popup", dpDOB);
            System.Windows.Controls.Calendar cal = (System.Windows.Controls.Calendar)popup.Child;
            cal.DisplayDate = new DateTime(1973, 1, 1);
            cal.DisplayMode = System.Windows.Controls.CalendarMode.Decade;
        }

        /// <summary>
        /// Copies a stored patient into the controls. Nothing happens unless objPatient.Load()
        /// returns true. Display values are found by searching the list contents, so Loaded must
        /// fill the lists before calling this.
        /// </summary>
        private void SetData()
        {
            if (objPatient.Load())
            {
                tbFirstName.Text = objPatient.FirstName;
                tbLastName.Text = objPatient.LastName;

                tbAddress1.Text = objPatient.Line1;
                tbAddress2.Text = objPatient.Line2;
                tbAddress3.Text = objPatient.Line3;
                tbPhone.Text = objPatient.Phone;
                tbZipCode.Text = objPatient.PostalCode;
                tbCity.Text = objPatient.City;
                tbEmail.Text = objPatient.Email;
                tbCell.Text = objPatient.Cell;
                tbFax.Text = objPatient.Fax;
                tbNote.Text = objPatient.Note;
                // Shown with ToShortDateString in the current culture. Save later parses this text
                // back into CreatedDate with Convert.ToDateTime.
                tbRecordedOn.Text = objPatient.CreatedDate.ToShortDateString();

                // A last-scan date whose year is before the creation year is shown as blank and
                // treated as never scanned. A default DateTime, year 1, is one example.
                if (objPatient.LastScannedDate.Year < objPatient.CreatedDate.Year)
                {
                    tbLastScanDate.Text = "";
                }
                else
                {
                    tbLastScanDate.Text = objPatient.LastScannedDate.ToString(CultureInfo.InvariantCulture);
                }

                dpDOB.SelectedDate = objPatient.DOB;
                tbInsurance.Text = objPatient.Insurance;                

                // Save stores weight in pounds. In Lbs mode the stored value is shown as is; in
                // the other mode it goes through FormPoundToKg first. Both are shown with one
                // decimal, e.g. 154.3.
                if (Model.AppSettings.CurrentWeightUnitMode == Model.WeightUnit.Lbs)
                {
                    tbWeight.Text = string.Format("{0:0.0}", objPatient.Weight);
                }
                else
                {
                    tbWeight.Text = string.Format("{0:0.0}", objPatient.Weight.FormPoundToKg());
                }

                #region Select boxes...
                //cbSalutation
                for (int i = 0; i < cbSalutation.Items.Count; i++)
                {
                    // Each item is cast to ComboBoxItem, so the salutation list must hold
                    // ComboBoxItem entries. The match is a substring test, so an empty stored
                    // salutation matches the first item.
                    ComboBoxItem cboxi = (ComboBoxItem)cbSalutation.Items.GetItemAt(i);
                    if (cboxi.Content.ToString().Contains(objPatient.Salutation.Trim()))
                    {
                        cbSalutation.SelectedItem = cbSalutation.Items.GetItemAt(i);
                        break;
                    }
                }

                //cbCountry
                DataRow[] dr = DataCache.CountryTable.Select("OrginalCountryName = '" + objPatient.Country.ToUpper().Trim().Replace("'", "''") + "'");
                // Same mapping as for a new patient: the stored upper-case country name is looked
                // up to find its display name, and the first list item whose text contains it is
                // selected.
                string strCountry = "";

                if (dr.Count() > 0)
                    strCountry = dr[0]["CountryName"].ToString();

                for (int i = 0; i < cbCountry.Items.Count; i++)
                    if (cbCountry.Items.GetItemAt(i).ToString().Contains(strCountry.ToString()))
                    {
                        cbCountry.SelectedItem = cbCountry.Items.GetItemAt(i);
                        break;
                    }

                //cbState
                if (objPatient.Country.ToUpper().Contains("CANADA"))
                {
                    DataTable tempTable = Facade.Helper.FilteredParentTable(DataCache.StateProvinceTable, "CountryName = 'CANADA'", "");
                    cbState.ItemsSource = SetStateList(tempTable, "State");
                }

                if (objPatient.Country.ToUpper().Contains("UNITED STATES"))
                {
                    DataTable tempTable = Facade.Helper.FilteredParentTable(DataCache.StateProvinceTable, "CountryName = 'UNITED STATES'", "");
                    cbState.ItemsSource = SetStateList(tempTable, "State");
                }

                if ((objPatient.Country.ToUpper().Contains("CANADA")) ||
                    (objPatient.Country.ToUpper().Contains("UNITED STATES")))
                {
                    tbState.Visibility = Visibility.Hidden;
                    cbState.Visibility = Visibility.Visible;

                    // Translates the stored state code to its display name. An unknown code leaves
                    // strState empty and selects the first item.
                    DataRow[] drST = DataCache.StateProvinceTable.Select("OrginalState = '" + objPatient.StateOrProvince.ToUpper().Trim().Replace("'", "''") + "'");
                    string strState = "";

                    if (drST.Count() > 0)
                        strState = drST[0]["State"].ToString();

                    for (int i = 0; i < cbState.Items.Count; i++)
                        if (cbState.Items.GetItemAt(i).ToString().Contains(strState.ToString()))
                        {
                            cbState.SelectedItem = cbState.Items.GetItemAt(i);
                            break;
                        }
                }
                else
                {
                    tbState.Visibility = Visibility.Visible;
                    cbState.Visibility = Visibility.Hidden;
                    tbState.Text = objPatient.StateOrProvince;
                }

                //cbGender
                foreach (GenderWrapper dr2 in cbGender.ItemsSource)
                {
                    // A case-sensitive substring test of the enum name against the stored letter.
                    // "M" finds "Male" and "F" finds "Female", because "Female" holds only a
                    // lower-case m. An empty stored gender matches "Unknow", the first entry.
                    if (dr2.Value.ToString().Contains(objPatient.Gender.Trim()))
                    {
                        cbGender.SelectedItem = dr2;
                        break;
                    }
                }

                string tmpGenderStr = "";
                // Turns the stored shoe-size gender letter into the description used in the item
                // text. Anything other than "F" or "M" is treated as Youth, the same as in
                // ShoeSizeList.
                if (objPatient.ShoeSizeGender.Trim() == "F")
                {
                    tmpGenderStr = Helper.GetDescription<Gender>(Gender.Female);
                }
               else if (objPatient.ShoeSizeGender.Trim() == "M")
                {
                    tmpGenderStr= Helper.GetDescription<Gender>(Gender.Male);
                }
                else
                {
                    tmpGenderStr = Helper.GetDescription<Gender>(Gender.Youth);
                }

                // Searches for an item whose text contains "<gender description> - <size>" in the
                // current unit's column. The match assumes each item's ToString has that form.
                for (int i = 0; i < cbShoeSize.Items.Count; i++)
                {
                    if (Model.AppSettings.CurrentShoeSizeUnitMode == Model.ShoeSizeUnit.US)
                    {
                        if (cbShoeSize.Items.GetItemAt(i).ToString().Contains(tmpGenderStr + " - " + objPatient.USSizes.Trim()))
                        {
                            cbShoeSize.SelectedItem = cbShoeSize.Items.GetItemAt(i);
                            break;
                        }
                    }
                    else if (Model.AppSettings.CurrentShoeSizeUnitMode == Model.ShoeSizeUnit.Euro)
                    {
                        if (cbShoeSize.Items.GetItemAt(i).ToString().Contains(tmpGenderStr + " - " + objPatient.EURSizes.Trim()))
                        {
                            cbShoeSize.SelectedItem = cbShoeSize.Items.GetItemAt(i);
                            break;
                        }
                    }
                    else if (Model.AppSettings.CurrentShoeSizeUnitMode == Model.ShoeSizeUnit.UK)
                    {
                        if (cbShoeSize.Items.GetItemAt(i).ToString().Contains(tmpGenderStr + " - " + objPatient.UKSizes.Trim()))
                        {
                            cbShoeSize.SelectedItem = cbShoeSize.Items.GetItemAt(i);
                            break;
                        }
                    }
                    else if (Model.AppSettings.CurrentShoeSizeUnitMode == Model.ShoeSizeUnit.Aus)
                    {
                        if (cbShoeSize.Items.GetItemAt(i).ToString().Contains(tmpGenderStr + " - " + objPatient.AUSSizes.Trim()))
                        {
                            cbShoeSize.SelectedItem = cbShoeSize.Items.GetItemAt(i);
                            break;
                        }
                    }

                }

                // Once a date is loaded, the picker text is set to black so it does not keep the
                // gray placeholder color set by OnRender or the key handlers.
                DatePickerTextBox textBox = (DatePickerTextBox)dpDOB.Template.FindName("PART_TextBox", dpDOB);
                if (textBox != null)
                {
                    DateTime dt;

                    if (DateTime.TryParse(dpDOB.SelectedDate.ToString(), out dt))
                    {
                        textBox.Foreground = Brushes.Black;
                    }
                }

                #endregion

                // Publishes the loaded patient as the current global patient only after every
                // control is filled.
                Globals.Patient = objPatient;
            }
        }

        /// <summary>
        /// These three helpers style a label, text box or combo. SetScreen uses them to mark a
        /// field as required with a bold label and an orange border.
        /// </summary>
        private void SetLabelFontStyle(Label lbl, Brush brush, FontWeight fontWeight)
        {
            lbl.Foreground = brush;
            lbl.FontWeight = fontWeight;
        }

        private void SetTextBoxStyle(TextBox tb, Brush brush, double thickness)
        {
            tb.BorderBrush = brush;
            tb.BorderThickness = new Thickness(thickness);
        }

        private void SetComboBoxStyle(ComboBox cb, Brush brush, double thickness)
        {
            cb.BorderBrush = brush;
            cb.BorderThickness = new Thickness(thickness);
        }

        /// <summary>
        /// The first and last name, shoe size, gender, date of birth and weight are always marked
        /// as required. Each other field is marked only when its value under the RequiredFields
        /// registry key is exactly the string "True". SavePatient reads the same keys, so the marks
        /// and the checks stay in step.
        /// </summary>
        public void SetScreen()
        {
            SetLabelFontStyle(lblFirstName, Brushes.Black, FontWeights.Bold);
            SetLabelFontStyle(lblLastName, Brushes.Black, FontWeights.Bold);
            SetLabelFontStyle(lblShoeSize, Brushes.Black, FontWeights.Bold);
            SetLabelFontStyle(lblGender, Brushes.Black, FontWeights.Bold);


            SetLabelFontStyle(lblDOB, Brushes.Black, FontWeights.Bold);
            SetLabelFontStyle(lblWeight, Brushes.Black, FontWeights.Bold);

            SetTextBoxStyle(tbFirstName, Brushes.DarkOrange, 1);
            SetTextBoxStyle(tbLastName, Brushes.DarkOrange, 1);
            SetComboBoxStyle(cbShoeSize, Brushes.DarkOrange, 1);
            SetComboBoxStyle(cbGender, Brushes.DarkOrange, 1);

            dpDOB.BorderBrush = Brushes.DarkOrange;
            dpDOB.BorderThickness = new Thickness(1);
            // The picker will not show dates before 1900. SavePatient still checks its own range
            // on the typed text.
            dpDOB.DisplayDateStart = new DateTime(1900, 01, 01);
            SetTextBoxStyle(tbWeight, Brushes.DarkOrange, 1);

            if (RegistryMaintenance.ReadRegistryKey(@"SOFTWARE\TCS\Preferences\RequiredFields", "Salutation") == "True")
            {
                SetLabelFontStyle(lblSalutation, Brushes.Black, FontWeights.Bold);
                SetComboBoxStyle(cbSalutation, Brushes.DarkOrange, 1);
            }
            if (RegistryMaintenance.ReadRegistryKey(@"SOFTWARE\TCS\Preferences\RequiredFields", "Phone") == "True")
            {
                SetLabelFontStyle(lblPhone, Brushes.Black, FontWeights.Bold);
                SetTextBoxStyle(tbPhone, Brushes.DarkOrange, 1);
            }
            if (RegistryMaintenance.ReadRegistryKey(@"SOFTWARE\TCS\Preferences\RequiredFields", "Cell") == "True")
            {
                SetLabelFontStyle(lblCell, Brushes.Black, FontWeights.Bold);
                SetTextBoxStyle(tbCell, Brushes.DarkOrange, 1);
            }
            if (RegistryMaintenance.ReadRegistryKey(@"SOFTWARE\TCS\Preferences\RequiredFields", "Email") == "True")
            {
                SetLabelFontStyle(lblEmail, Brushes.Black, FontWeights.Bold);
                SetTextBoxStyle(tbEmail, Brushes.DarkOrange, 1);
            }
            if (RegistryMaintenance.ReadRegistryKey(@"SOFTWARE\TCS\Preferences\RequiredFields", "Fax") == "True")
            {
                SetLabelFontStyle(lblFax, Brushes.Black, FontWeights.Bold);
                SetTextBoxStyle(tbFax, Brushes.DarkOrange, 1);
            }
            if (RegistryMaintenance.ReadRegistryKey(@"SOFTWARE\TCS\Preferences\RequiredFields", "Note") == "True")
            {
                SetLabelFontStyle(lblNote, Brushes.Black, FontWeights.Bold);
                SetTextBoxStyle(tbNote, Brushes.DarkOrange, 1);
            }
            if (RegistryMaintenance.ReadRegistryKey(@"SOFTWARE\TCS\Preferences\RequiredFields", "Address") == "True")
            {
                SetLabelFontStyle(lblAddress1, Brushes.Black, FontWeights.Bold);
                SetTextBoxStyle(tbAddress1, Brushes.DarkOrange, 1);
            }
            if (RegistryMaintenance.ReadRegistryKey(@"SOFTWARE\TCS\Preferences\RequiredFields", "City") == "True")
            {
                SetLabelFontStyle(lblCity, Brushes.Black, FontWeights.Bold);
                SetTextBoxStyle(tbCity, Brushes.DarkOrange, 1);
            }
            if (RegistryMaintenance.ReadRegistryKey(@"SOFTWARE\TCS\Preferences\RequiredFields", "Country") == "True")
            {
                SetLabelFontStyle(lblCountry, Brushes.Black, FontWeights.Bold);
                SetComboBoxStyle(cbCountry, Brushes.DarkOrange, 1);
            }
            if (RegistryMaintenance.ReadRegistryKey(@"SOFTWARE\TCS\Preferences\RequiredFields", "StateProvince") == "True")
            {
                SetLabelFontStyle(lblStateProvince, Brushes.Black, FontWeights.Bold);

                SetComboBoxStyle(cbState, Brushes.DarkOrange, 1);
                // Both state inputs are styled, because only one of them is visible at a time,
                // depending on the country.
                SetTextBoxStyle(tbState, Brushes.DarkOrange, 1);
            }
            if (RegistryMaintenance.ReadRegistryKey(@"SOFTWARE\TCS\Preferences\RequiredFields", "ZipPostalCode") == "True")
            {
                SetLabelFontStyle(lblZipPostalCode, Brushes.Black, FontWeights.Bold);
                SetTextBoxStyle(tbZipCode, Brushes.DarkOrange, 1);
            }
            if (RegistryMaintenance.ReadRegistryKey(@"SOFTWARE\TCS\Preferences\RequiredFields", "Insurance") == "True")
            {
                SetLabelFontStyle(lblInsurance, Brushes.Black, FontWeights.Bold);
                SetTextBoxStyle(tbInsurance, Brushes.DarkOrange, 1);
            }
        }

        /// <summary>
        /// Hides every error icon. SavePatient calls it only after all checks pass, just before
        /// Save.
        /// </summary>
        private void HideImages()
        {
            imgFirstName.Visibility = Visibility.Hidden;
            imgLastName.Visibility = Visibility.Hidden;
            imgShoeSize.Visibility = Visibility.Hidden;

            imgSalutation.Visibility = Visibility.Hidden;
            imgDOB.Visibility = Visibility.Hidden;
            imgWeight.Visibility = Visibility.Hidden;
            imgShoeSize.Visibility = Visibility.Hidden;
            imgPhone.Visibility = Visibility.Hidden;
            imgCell.Visibility = Visibility.Hidden;
            imgEmail.Visibility = Visibility.Hidden;
            imgFax.Visibility = Visibility.Hidden;
            imgNote.Visibility = Visibility.Hidden;
            imgAddress.Visibility = Visibility.Hidden;
            imgCity.Visibility = Visibility.Hidden;
            imgState.Visibility = Visibility.Hidden;
            imgZipCode.Visibility = Visibility.Hidden;
            imgGender.Visibility = Visibility.Hidden;
            imgInsurance.Visibility = Visibility.Hidden;
        }


        /// <summary>
        /// Runs every check, rather than stopping at the first failure, so each bad field gets its
        /// icon and its own line in one message box. It calls Save only if all checks pass. It
        /// returns true only when Save produced a non-empty PatientId, which is also returned
        /// through the out parameter.
        /// </summary>
        public Boolean SavePatient(out string PatientId)
        {
            string msg = "";
            PatientId = "";

            Boolean success = true;

            //NAME
            if (tbFirstName.Text.Trim().Length < 1)
            {
                // Each failure appends its localized text to msg and clears success. The message
                // box is shown once at the end.
                imgFirstName.Visibility = Visibility.Visible;
                msg += Strings.TCS_PatientMaintenanceControl_MessageBox_FirstName;
                success = false;
            }

            if (tbLastName.Text.Trim().Length < 1)
            {
                imgLastName.Visibility = Visibility.Visible;
                msg += Strings.TCS_PatientMaintenanceControl_MessageBox_LastName;
                success = false;
            }

            //GENDER
            if (cbGender.SelectedIndex == 0)
            {
                // Index 0 is the blank gender entry from GetGenderList, so gender must be chosen
                // explicitly.
                imgGender.Visibility = Visibility.Visible;
                msg += Strings.TCS_PatientMaintenanceControl_MessageBox_Gender;
                success = false;
            }

            //SHOE SIZE
            if (cbShoeSize.SelectedIndex == 0)
            {
                // Index 0 is the blank entry that ShoeSizeList inserts, so a real size must be
                // chosen.
                imgShoeSize.Visibility = Visibility.Visible;
                msg += Strings.TCS_PatientMaintenanceControl_MessageBox_ShoeSize;
                success = false;
            }

            //SALUTATION
            if (RegistryMaintenance.ReadRegistryKey(@"SOFTWARE\TCS\Preferences\RequiredFields", "Salutation") == "True")
            {
                // Index 0 of the salutation list counts as no salutation. It is rejected only when
                // the registry marks salutation as required.
                if (cbSalutation.SelectedIndex == 0)
                {
                    imgSalutation.Visibility = Visibility.Visible;
                    msg += Strings.TCS_PatientMaintenanceControl_MessageBox_Salutation;
                    success = false;
                }
            }

            //DOB
            DateTime dt;

            // The date is checked from the picker text, not SelectedDate. Text that does not parse
            // in the current culture, such as "2/30/1990", fails here.
            if (!DateTime.TryParse(dpDOB.Text, out dt))
            {
                imgDOB.Visibility = Visibility.Visible;
                msg += Strings.TCS_PatientMaintenanceControl_MessageBox_DOB;
                success = false;
            }

            if (DateTime.TryParse(dpDOB.Text, out dt))  //bug #3174 - required valid DOB
            {
                // A parseable date must fall between 1 January 1850 and one day after now. A date
                // of birth more than a day in the future is rejected.
                if ((dt < DateTime.Parse("1850-01-01")) || (dt > DateTime.Now.AddDays(1)))
                {
                    imgDOB.Visibility = Visibility.Visible;
                    msg += Strings.TCS_PatientMaintenanceControl_MessageBox_DOB;
                    success = false;
                }
            }

            //originally should be DateTime dt, but since dt has used, here use a different data type.
            float tempF;
            if (!float.TryParse(tbWeight.Text, out tempF) || tempF == 0)
            {
                imgWeight.Visibility = Visibility.Visible;
                msg += Strings.TCS_PatientMaintenanceControl_MessageBox_Weight;
                success = false;
            }

            // More than 15 characters in the postal code (after trimming) fails whether or not the
            // field is required.
            if (tbZipCode.Text.Trim().Length > 15)
            {
                imgZipCode.Visibility = Visibility.Visible;
                msg += Strings.TCS_PatientMaintenanceControl_MessageBox_ZipPostal;
                success = false;
            }

            // These three checks use icon state left by the phone, cell and fax TextChanged
            // handlers, which show the icon for a non-empty value in the wrong format.
            if (imgPhone.Visibility == Visibility.Visible)
            {
                msg += Strings.TCS_PatientMaintenanceControl_MessageBox_Phone_Allows;
                success = false;
            }

            if (imgCell.Visibility == Visibility.Visible)
            {
                msg += Strings.TCS_PatientMaintenanceControl_MessageBox_Cellphone_Allows;
                success = false;

            }

            if (imgFax.Visibility == Visibility.Visible)
            {
                msg += Strings.TCS_PatientMaintenanceControl_MessageBox_Fax_Allows;
                success = false;
            }

            if (RegistryMaintenance.ReadRegistryKey(@"SOFTWARE\TCS\Preferences\RequiredFields", "Phone") == "True")
            {
                if (!Facade.Helper.PhoneIsValid(tbPhone.Text))
                {
                    imgPhone.Visibility = Visibility.Visible;
                    msg += Strings.TCS_PatientMaintenanceControl_MessageBox_Phone;
                    success = false;
                }
            }
            if (RegistryMaintenance.ReadRegistryKey(@"SOFTWARE\TCS\Preferences\RequiredFields", "Cell") == "True")
            {
                if (!Facade.Helper.PhoneIsValid(tbCell.Text))
                {
                    imgCell.Visibility = Visibility.Visible;
                    msg += Strings.TCS_PatientMaintenanceControl_MessageBox_Cellphone;
                    success = false;
                }
            }
            if (RegistryMaintenance.ReadRegistryKey(@"SOFTWARE\TCS\Preferences\RequiredFields", "Email") == "True")
            {
                // A required email must be non-empty and pass EmailIsValid.
                if (tbEmail.Text == string.Empty || !Facade.Helper.EmailIsValid(tbEmail.Text))
                {
                    imgEmail.Visibility = Visibility.Visible;
                    msg += Strings.TCS_PatientMaintenanceControl_MessageBox_Email;
                    success = false;
                }
            }
            else
            {
                //also check the email form if required is false and email is not empty...
                if (!Facade.Helper.EmailIsValid(tbEmail.Text))
                {
                    imgEmail.Visibility = Visibility.Visible;
                    msg += Strings.TCS_PatientMaintenanceControl_MessageBox_InvalidEmail;
                    success = false;
                }
            }
            if (RegistryMaintenance.ReadRegistryKey(@"SOFTWARE\TCS\Preferences\RequiredFields", "Fax") == "True")
            {
                // Fax uses the same PhoneIsValid test as phone and cell, with its own message.
                if (!Facade.Helper.PhoneIsValid(tbFax.Text)) // only difference from cell messages...
                {
                    imgFax.Visibility = Visibility.Visible;
                    msg += Strings.TCS_PatientMaintenanceControl_MessageBox_Fax;
                    success = false;
                }
            }
            if (RegistryMaintenance.ReadRegistryKey(@"SOFTWARE\TCS\Preferences\RequiredFields", "Note") == "True")
            {
                // Minimum trimmed lengths when required: note and address need 6 characters, city
                // 3, state text 3, postal code 4, and insurance 1.
                if (tbNote.Text.Trim().Length < 6)
                {
                    imgNote.Visibility = Visibility.Visible;
                    msg += Strings.TCS_PatientMaintenanceControl_MessageBox_Note;
                    success = false;
                }
            }
            if (RegistryMaintenance.ReadRegistryKey(@"SOFTWARE\TCS\Preferences\RequiredFields", "Address") == "True")
            {
                if (tbAddress1.Text.Trim().Length < 6)
                {
                    imgAddress.Visibility = Visibility.Visible;
                    msg += Strings.TCS_PatientMaintenanceControl_MessageBox_Address1;
                    success = false;
                }
            }
            if (RegistryMaintenance.ReadRegistryKey(@"SOFTWARE\TCS\Preferences\RequiredFields", "City") == "True")
            {
                if (tbCity.Text.Trim().Length < 3)
                {
                    imgCity.Visibility = Visibility.Visible;
                    msg += Strings.TCS_PatientMaintenanceControl_MessageBox_City;
                    success = false;
                }
            }
            if (RegistryMaintenance.ReadRegistryKey(@"SOFTWARE\TCS\Preferences\RequiredFields", "StateProvince") == "True")
            {
                // Indices 37 and 224 are the Canada and United States entries, as in
                // cbCountry_SelectionChanged. For those countries a state is picked from the
                // combo, so the text-box length check is skipped.
                if (cbCountry.SelectedIndex != 37 && cbCountry.SelectedIndex != 224)
                    if (tbState.Text.Trim().Length < 3)
                    {
                        imgState.Visibility = Visibility.Visible;
                        msg += Strings.TCS_PatientMaintenanceControl_MessageBox_StateProvince;
                        success = false;
                    }
            }
            if (RegistryMaintenance.ReadRegistryKey(@"SOFTWARE\TCS\Preferences\RequiredFields", "ZipPostalCode") == "True")
            {
                if (tbZipCode.Text.Trim().Length < 4)
                {
                    imgZipCode.Visibility = Visibility.Visible;
                    msg += Strings.TCS_PatientMaintenanceControl_MessageBox_Postalcode;
                    success = false;
                }
            }
            if (RegistryMaintenance.ReadRegistryKey(@"SOFTWARE\TCS\Preferences\RequiredFields", "Insurance") == "True")
            {
                if (tbInsurance.Text.Trim().Length < 1)
                {
                    imgInsurance.Visibility = Visibility.Visible;
                    msg += Strings.TCS_PatientMaintenanceControl_MessageBox_Insurance;
                    success = false;
                }
            }

            // An address line of 35 or more trimmed characters fails even when the address is not
            // required.
            if (tbAddress1.Text.Trim().Length >= 35)
            {
                imgAddress.Visibility = Visibility.Visible;
                msg += Strings.TCS_PatientMaintenanceControl_MessageBox_Address1LessThan;
                success = false;
            }

            // Icons are cleared only when saving is about to happen. Success then depends on Save
            // returning an id, so a failed Add or Modify makes the method return false.
            if (success)  //bug #3174 
            {
                HideImages();
                Save(out PatientId);
                success = PatientId != "";
            }

            if (!success)  //bug #3174 
            {
                MessageBox.Show(msg, Strings.TCS_PatientMaintenance_Title);
            }
           
            return success;
        }

        /// <summary>
        /// Always shows the state combo first, then falls back to the text box for countries other
        /// than Canada (index 37) and the United States (index 224). These indices are positions in
        /// the list from SetCountryList, which includes the unknown entry at index 0.
        /// </summary>
        private void cbCountry_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            cbState.Visibility = Visibility.Visible;
            tbState.Visibility = Visibility.Hidden;

            if (cbCountry.SelectedIndex == 37)  //Canada
            {
                DataTable tempTable = Facade.Helper.FilteredParentTable(DataCache.StateProvinceTable, "CountryName = 'CANADA'", "");
                cbState.ItemsSource = SetStateList(tempTable, "State");
                // Resets the state to the first entry, the unknown-state item, whenever the
                // country changes between or to these two countries.
                cbState.SelectedIndex = 0;
            }
            else if (cbCountry.SelectedIndex == 224)    //USA
            {
                DataTable tempTable = Facade.Helper.FilteredParentTable(DataCache.StateProvinceTable, "CountryName = 'UNITED STATES'", "");
                cbState.ItemsSource = SetStateList(tempTable, "State");
                cbState.SelectedIndex = 0;
            }
            else
            {
                cbState.Visibility = Visibility.Hidden;
                tbState.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Copies the controls into objPatient and adds or modifies the record. It does no
        /// validation itself: it parses the weight, reads SelectedDate.Value and casts the
        /// shoe-size item without checks, so callers are expected to run SavePatient's checks
        /// first.
        /// </summary>
        public void Save(out string PatientId)
        {
            PatientId = "";

            if (objPatient == null)
            {
                objPatient = new Patient();
            }

            objPatient.FirstName = tbFirstName.Text.Trim();
            objPatient.LastName = tbLastName.Text.Trim();

            objPatient.Line1 = tbAddress1.Text.Trim();
            objPatient.Line2 = tbAddress2.Text.Trim();
            objPatient.Line3 = tbAddress3.Text.Trim();
            objPatient.Phone = tbPhone.Text.Trim();
            objPatient.PostalCode = tbZipCode.Text.Trim();
            objPatient.City = tbCity.Text.Trim();
            objPatient.Email = tbEmail.Text.Trim();
            objPatient.Cell = tbCell.Text.Trim();
            objPatient.Fax = tbFax.Text.Trim();
            objPatient.Note = tbNote.Text.Trim();

            //KG
            if (Model.AppSettings.CurrentWeightUnitMode == Model.WeightUnit.Lbs)
            {
                // Weight is always stored in pounds. In Kg mode the entry is multiplied by
                // 2.2046225, so 70 kg is stored as about 154.32.
                objPatient.Weight = (float)Convert.ToDouble(tbWeight.Text);
            }
            else
            {
                objPatient.Weight = (float)Convert.ToDouble(tbWeight.Text) * 2.2046225f;
            }

            if (objPatient.Weight == 0)
            {
            }
            else
            {
                objPatient.DOB = dpDOB.SelectedDate.Value;
                // The creation date is parsed back from the Recorded On text, which SetData filled
                // with the culture's short date format.
                objPatient.CreatedDate = Convert.ToDateTime(tbRecordedOn.Text);
                objPatient.DoctorId = Globals.User.UserId;

                String strCountry = cbCountry.SelectionBoxItem.ToString();
                // Reverses the display mapping: the shown country name is looked up and stored as
                // its upper-case OrginalCountryName. With no match, an empty country is stored.
                DataRow[] dr = DataCache.CountryTable.Select("CountryName = '" + strCountry.Replace("'", "''") + "'");
                string countryDBCode = "";

                if (dr.Count() > 0)
                    countryDBCode = dr[0]["OrginalCountryName"].ToString().ToUpper();

                objPatient.Country = countryDBCode;

                if ((cbCountry.SelectedIndex == 37) ||
                    (cbCountry.SelectedIndex == 224))
                {
                    // For Canada and the United States, the chosen state's display name is mapped
                    // back to its upper-case OrginalState code. For other countries the free text
                    // is stored trimmed.
                    string strState = cbState.SelectionBoxItem.ToString();
                    DataRow[] dr2 = DataCache.StateProvinceTable.Select("State = '" + strState.Replace("'", "''") + "'");
                    string stateDBCode = "";

                    if (dr2.Count() > 0)
                        stateDBCode = dr2[0]["OrginalState"].ToString().ToUpper();

                    objPatient.StateOrProvince = stateDBCode;
                }
                else
                {
                    objPatient.StateOrProvince = tbState.Text.Trim();
                }

                objPatient.Insurance = tbInsurance.Text.Trim();

                // Builds a filter that finds the shoe-size row's Id. For example, a Female size
                // 7.5 in US mode gives "Gender = 'F' AND USSizes = 7.5". The size is not quoted,
                // so the column is compared as a number.
                Classes.Common.TcsShoeSizes sz = (TcsShoeSizes)cbShoeSize.SelectedItem;
                string filter = "";
                if(sz.ShoeGender == Gender.Female)
                {
                    filter += "Gender = 'F' AND ";
                } else if (sz.ShoeGender == Gender.Male)
                {
                    filter += "Gender = 'M' AND ";
                }
                else
                {
                    filter += "Gender = 'Y' AND ";
                }

                if (Model.AppSettings.CurrentShoeSizeUnitMode == Model.ShoeSizeUnit.US)
                {
                    filter += "USSizes = " + sz.ShoeSize;
                }
                else if (Model.AppSettings.CurrentShoeSizeUnitMode == Model.ShoeSizeUnit.Euro)
                {
                    filter += "EURSizes = " + sz.ShoeSize;
                }
                else if (Model.AppSettings.CurrentShoeSizeUnitMode == Model.ShoeSizeUnit.UK)
                {
                    filter += "UKSizes = " + sz.ShoeSize;
                }
                else if (Model.AppSettings.CurrentShoeSizeUnitMode == Model.ShoeSizeUnit.Aus)
                {
                    filter += "AUSSizes = " + sz.ShoeSize;
                }

                var obj = Facade.Helper.FilteredParentTable(DataCache.ShoeSizeTable, filter, "");
                if(obj.Rows.Count > 0)
                {
                    DataRow row = obj.Rows[0];
                    // Stores the Id of the first matching row. When no row matches, ShoeSizeId is
                    // set to 0.
                    objPatient.ShoeSizeId = Convert.ToInt16(row["Id"]);
                }
                else
                {
                    objPatient.ShoeSizeId = 0;
                }
                objPatient.Salutation = cbSalutation.SelectionBoxItem.ToString();
                var g = cbGender.SelectionBoxItem as GenderWrapper;
                // Stores the first letter of the enum name in upper case, so Gender.Male becomes
                // "M" and Gender.Female becomes "F". SetData matches these letters again when it
                // loads the patient.
                if (g != null) objPatient.Gender = g.Value.ToString().Substring(0, 1).ToUpper();

                if (IsUpdating)
                {
                    // Only on a successful Modify does the patient become the global current
                    // patient. The open gait or flatbed scan is then reloaded by its original scan
                    // id so the top bar shows the new details, and the patient list entry is
                    // renamed and selected.
                    if (objPatient.Modify())
                    {
                        PatientId = objPatient.PatientId;
                        //set current patient to global patient...
                        Globals.Patient = objPatient;

                        if (Globals.GaitScan != null)
                        {
                            Globals.GaitScan.ScanId = Globals.OriginalScanId;
                            Globals.GaitScan.Load();
                            Functions.GaitScanFunctions.SetTopBar(Globals.GaitScan);
                        }
                        else if (Globals.Flatbed != null)
                        {
                            Globals.Flatbed.ScanId = Globals.OriginalScanId;
                            Globals.Flatbed.Load();
                            Functions.FlatbedFunctions.SetTopBar(Globals.Flatbed);
                        }

                        MyApp.AppMainWindow.myPatientsScanListExpanderControl.ModifyPatient(PatientId, tbFirstName.Text, tbLastName.Text);
                        MyApp.AppMainWindow.myPatientsScanListExpanderControl.SelectPatient(PatientId);
                    }
                }
                else
                {

                    // Add returns the new id, or an empty string on failure. Only a non-empty id
                    // is added to the patient list and selected.
                    PatientId = objPatient.Add();
                    if (PatientId != "")
                    {
                        MyApp.AppMainWindow.myPatientsScanListExpanderControl.AddPatient(PatientId, tbFirstName.Text, tbLastName.Text);
                        MyApp.AppMainWindow.myPatientsScanListExpanderControl.SelectPatient(PatientId);
                    }

                }
                // The patient table is reloaded and the counter updated after every Add or Modify
                // attempt, whether it succeeded or not.
                DataCache.RefreshPatientTable();
                MyApp.AppMainWindow.myPatientSearchControl.UpdateCounter(DataCache.PatientTable.Rows.Count);
            }
        }
        /// <summary>
        /// Keeps the shoe-size list in step with gender. The null guard covers calls that fire
        /// before cbShoeSize exists, for example while the XAML is still loading.
        /// </summary>
        private void cbGender_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cbShoeSize == null) return;

            string sex = "";
            if (cbGender.SelectedIndex == 0)
            {
                imgGender.Visibility = Visibility.Visible;
            }
            else
            {
                imgGender.Visibility = Visibility.Hidden;
            }

            if (cbGender.SelectedIndex == 0)
            {
                // With no gender chosen, every size is offered again and the selection resets to
                // the blank entry.
                cbShoeSize.ItemsSource = ShoeSizeList(DataCache.ShoeSizeTable);
                cbShoeSize.SelectedIndex = 0;
                return;
            }
            else if (cbGender.SelectedIndex == 1)
            {
                sex = "M";
            }
            else if (cbGender.SelectedIndex == 2)
            {
                sex = "F";
            }

            if (sex != "")
            {
                // Male or female sizes are shown together with youth sizes, ordered by Id. For
                // example, index 1 gives the filter "Gender = 'M' OR Gender = 'Y'".
                var filteredT = Facade.Helper.FilteredParentTable(DataCache.ShoeSizeTable, "Gender = '" + sex + "' OR Gender = 'Y'", "Id");
                this.cbShoeSize.ItemsSource = ShoeSizeList(filteredT);
                if(selectedSizeItem == null)
                {
                    cbShoeSize.SelectedIndex = 0;
                    return;
                }
                // Reselects the size chosen before the list was rebuilt if it still appears,
                // matched on gender and size text. Otherwise it falls back to the blank entry at
                // index 0.
                List<TcsShoeSizes> tempList = (List<TcsShoeSizes>)cbShoeSize.ItemsSource;
                int index = 0;
                for (int i=0; i < tempList.Count; i++)
                {
                    if(tempList[i].ShoeGender == selectedSizeItem.ShoeGender && tempList[i].ShoeSize == selectedSizeItem.ShoeSize)
                    {
                        index = i;
                        break;
                    }
                }
                cbShoeSize.SelectedIndex = index;
            }
        }


        /// <summary>
        /// Replacing the combo's items clears its selection and reports index -1. Returning early
        /// then keeps selectedSizeItem intact for cbGender_SelectionChanged to restore.
        /// </summary>
        private void cbShoeSize_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cbShoeSize.SelectedIndex == -1) return;
            // selectedSizeItem is recorded before cbGender is changed below. That change triggers
            // cbGender_SelectionChanged, which rebuilds this list and reselects the item from this
            // field.
            selectedSizeItem = (TcsShoeSizes)cbShoeSize.SelectedItem;
            if (cbShoeSize.SelectedIndex == 0)
            {
                imgShoeSize.Visibility = Visibility.Visible;
            }
            else
            {
                imgShoeSize.Visibility = Visibility.Hidden;
            }

            var gen = cbShoeSize.SelectedItem as TcsShoeSizes;
            if (gen != null)
            {
                // A male or female size sets the gender to match, at index 1 or 2. Youth sizes
                // leave the gender as it is, since they are listed under both genders.
                if (gen.ShoeGender == Gender.Male)
                {
                    cbGender.SelectedIndex = 1;
                }
                else if (gen.ShoeGender == Gender.Female)
                {
                    cbGender.SelectedIndex = 2;
                }
            }

        }

        /// <summary>
        /// The country list shown to the user: a localized unknown entry at index 0, then the
        /// CountryName column in table order. The fixed indices 37 and 224 used elsewhere depend on
        /// this order.
        /// </summary>
        public static IEnumerable<String> SetCountryList()
        {
            return SetCountryList(DataCache.CountryTable, "CountryName");
        }

        public static IEnumerable<String> SetCountryList(System.Data.DataTable dt, string fieldName)
        {
            List<string> str = new List<string>{ Strings.TCS_PatientMaintenanceControl_cbCountry_Unknown };

            if (dt != null)
            {
                // Each row's value is read as a string from the named column. A null table yields
                // only the unknown entry.
                var k = dt.AsEnumerable().Select(r => r.Field<string>(fieldName)).ToList();
                var j = k;
                str.AddRange(j);
            }

            return str;

        }

        /// <summary>
        /// Same shape as SetCountryList: a localized unknown-state entry at index 0, then the named
        /// column in table order. The state lookups select index 0 when nothing matches.
        /// </summary>
        public static IEnumerable<String> SetStateList(System.Data.DataTable dt, string fieldName)
        {
            List<string> str = new List<string> { Strings.TCS_PatientMaintenanceControl_cbState_Unknown };

            if (dt != null)
            {
                var k = dt.AsEnumerable().Select(r => r.Field<string>(fieldName)).ToList();
                var j = k;
                str.AddRange(j);
            }

            return str;

        }

        /// <summary>
        /// Render the current culture's date format in the DatePicker's textbox.
        /// </summary>
        /// <param name="drawingContext"></param>
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            // The template part can be null before the picker's template is applied, so the
            // placeholder is written only once it exists.
            DatePickerTextBox textBox = (DatePickerTextBox)dpDOB.Template.FindName("PART_TextBox", dpDOB);

            if (textBox != null && textBox.Text.Replace(_currentDateFormat, "").Trim() == "")
            {
                // An empty date box shows the culture's date pattern (e.g. "M/D/YYYY") in light gray as
                // a placeholder. Every handler below removes this exact text with Replace before
                // reading the box, so a box that holds only the pattern counts as empty.
                textBox.Text = _currentDateFormat;
                textBox.Foreground = Brushes.LightGray;
            }
        }

        /// <summary>
        /// After each key press, a box that holds nothing but the placeholder pattern (or only
        /// spaces) is cleared. The same pattern is then shown through the non-public Watermark
        /// property, which is set by reflection and skipped if it cannot be found.
        /// </summary>
        private void dpDOB_KeyUp(object sender, KeyEventArgs e)
        {
            DatePickerTextBox textBox = (DatePickerTextBox)dpDOB.Template.FindName("PART_TextBox", dpDOB);

            if (textBox != null)
            {
                string tempText = textBox.Text.Replace(_currentDateFormat, ""); //only for initial date with format...

                if (tempText.Trim() == "")
                {
                    textBox.Text = "";
                    PropertyInfo mPropInfo = typeof(DatePickerTextBox).GetProperty("Watermark", BindingFlags.NonPublic | BindingFlags.Instance);

                    if (mPropInfo != null)
                    {
                        mPropInfo.SetValue(textBox, _currentDateFormat, null);
                    }

                    textBox.Foreground = Brushes.LightGray;
                }
                //Fixed for bug #2945 although didn't understand why was triggered here...
                else
                {
                    // Any real text switches to black, so typed characters are not left in the
                    // gray placeholder color.
                    textBox.Foreground = Brushes.Black;
                }
            }
        }

        /// <summary>
        /// On focus, the placeholder text and watermark are removed and the color set to black, so
        /// the user types into an empty box. The Watermark property is set to "" rather than the
        /// pattern here.
        /// </summary>
        private void dpDOB_PreviewGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            DatePickerTextBox textBox = (DatePickerTextBox)dpDOB.Template.FindName("PART_TextBox", dpDOB);

            if (textBox != null)
            {
                string tempText = textBox.Text.Replace(_currentDateFormat, ""); //only for initial date with format...

                if (tempText.Trim() == "")
                {
                    textBox.Text = "";
                    PropertyInfo mPropInfo = typeof(DatePickerTextBox).GetProperty("Watermark", BindingFlags.NonPublic | BindingFlags.Instance);

                    if (mPropInfo != null)
                    {
                        mPropInfo.SetValue(textBox, "", null);
                    }

                    textBox.Foreground = Brushes.Black;
                }
            }
        }

        /// <summary>
        /// On leaving the box, text that does not parse as a date after stripping the pattern is
        /// discarded and the gray placeholder restored. For example, "abc" is cleared.
        /// </summary>
        private void dpDOB_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            DatePickerTextBox textBox = (DatePickerTextBox)dpDOB.Template.FindName("PART_TextBox", dpDOB);

            if (textBox != null)
            {
                DateTime dt;
                string tempText = textBox.Text.Replace(_currentDateFormat, ""); //only for initial date with format...

                if (!DateTime.TryParse(tempText, out dt))
                {
                    textBox.Text = "";
                    PropertyInfo mPropInfo = typeof(DatePickerTextBox).GetProperty("Watermark", BindingFlags.NonPublic | BindingFlags.Instance);

                    if (mPropInfo != null)
                    {
                        mPropInfo.SetValue(textBox, _currentDateFormat, null);
                    }

                    textBox.Foreground = Brushes.LightGray;
                }

            }
        }

        /// <summary>
        /// Applies the same parse rule as losing focus, and also drives the date-of-birth icon: it
        /// is hidden for a parseable date and shown otherwise, including when the template part is
        /// missing.
        /// </summary>
        private void dpDOB_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            DatePickerTextBox textBox = (DatePickerTextBox)dpDOB.Template.FindName("PART_TextBox", dpDOB);

            if (textBox != null)
            {
                DateTime dt;
                string tempText = textBox.Text.Replace(_currentDateFormat, ""); //only for initial date with format...

                if (!DateTime.TryParse(tempText, out dt))
                {
                    textBox.Text = "";
                    PropertyInfo mPropInfo = typeof(DatePickerTextBox).GetProperty("Watermark", BindingFlags.NonPublic | BindingFlags.Instance);

                    if (mPropInfo != null)
                    {
                        mPropInfo.SetValue(textBox, _currentDateFormat, null);
                    }

                    textBox.Foreground = Brushes.LightGray;
                    imgDOB.Visibility = Visibility.Visible;
                }
                else
                {
                    imgDOB.Visibility = Visibility.Hidden;
                }
            }
            else
            {
                imgDOB.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// These three handlers show the required icon while the box is empty and hide it as soon
        /// as it holds any character.
        /// </summary>
        private void tbFirstName_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (tbFirstName.Text.Length > 0)
            {
                imgFirstName.Visibility = Visibility.Hidden;
            }
            else
            {
                imgFirstName.Visibility = Visibility.Visible;
            }
        }

        private void tbLastName_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (tbLastName.Text.Length > 0)
            {
                imgLastName.Visibility = Visibility.Hidden;
            }
            else
            {
                imgLastName.Visibility = Visibility.Visible;
            }
        }

        private void tbWeight_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (tbWeight.Text.Length > 0)
            {
                imgWeight.Visibility = Visibility.Hidden;
            }
            else
            {
                imgWeight.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Phone is optional at this point. An empty box hides the icon, and non-empty text shows
        /// it whenever PhoneIsValid rejects it. SavePatient then treats a visible icon as a
        /// failure.
        /// </summary>
        private void tbPhone_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (tbPhone.Text.Length > 0)
            {
                if (!Facade.Helper.PhoneIsValid(tbPhone.Text))
                {
                    imgPhone.Visibility = Visibility.Visible;
                }
                else
                {
                    imgPhone.Visibility = Visibility.Hidden;
                }
            }
            else
            {
                imgPhone.Visibility = Visibility.Hidden;
            }
        }

        private void tbCell_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (tbCell.Text.Length > 0)
            {
                // Accepts an optional leading 0 or 1, a three-digit area code starting with 2–9
                // with optional brackets, then three and four digits, with optional space, dash or
                // dot separators. For example, "(555) 123-4567" matches, while the seven-digit
                // "123-4567" does not.
                string patternPhone = "^[01]?[- .]?\\(?[2-9]\\d{2}\\)?[- .]?\\d{3}[- .]?\\d{4}$";
                Regex regexPhone = new Regex(patternPhone);

                if (regexPhone.IsMatch(tbCell.Text))
                {
                    imgCell.Visibility = Visibility.Hidden;
                }
                else
                {
                    imgCell.Visibility = Visibility.Visible;
                }
            }
            else
            {
                imgCell.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Fax uses the same pattern as cell. An empty box hides the icon, and SavePatient reads
        /// the icon state to block saving a malformed number.
        /// </summary>
        private void tbFax_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (tbFax.Text.Length > 0)
            {
                string patternPhone = "^[01]?[- .]?\\(?[2-9]\\d{2}\\)?[- .]?\\d{3}[- .]?\\d{4}$";
                Regex regexPhone = new Regex(patternPhone);

                if (regexPhone.IsMatch(tbFax.Text))
                {
                    imgFax.Visibility = Visibility.Hidden;
                }
                else
                {
                    imgFax.Visibility = Visibility.Visible;
                }
            }
            else
            {
                imgFax.Visibility = Visibility.Hidden;
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections;
using System.Runtime.Serialization; 
using System.Data.Entity.Core.Objects.DataClasses;
using System.Windows;
using System.Windows.Threading;
using System.Linq;
using TeltaTec.Resources;
using TCSAppBase;

namespace OrderingSystem.Models
{
    /// <summary>
    /// Custom class to implement additional mod functionality.
    /// </summary>
    [Serializable()]
    [DataContract(IsReference = true), KnownType(typeof(ADDMODDETAIL))]
    public class AddModDTO : EntityObject
    {
        /// <summary>
        /// Details are watched for check changes through RegisterControls, which keeps IsChecked on
        /// this add-on in step with its details.
        /// </summary>
        private List<ADDMODDETAIL> _details;
        private bool _isDropDownOpen;
        private ADDMODDETAIL _selectedAddModDetail;
        private ADDMODDETAIL _selectedRightAddModDetail;
        private ADDMODCOMBINATION[] _addModCombinations;
        private ObservableCollection<AddModDTO> _addMods;

        private int _addModStatus;

        private bool _isChecked = false;
        private ADDMOD _addmod;
        private bool _isEditing = false;
        private bool _isDefault = false;
        /// <summary>
        /// List of mods details to display in the dropdown.
        /// </summary>
        [DataMemberAttribute]
        public List<ADDMODDETAIL> Details
        {
            get
            {
                return _details;
            }
            set
            {
                if (_details == value) return;
                OnPropertyChanging("Details");
                // Handlers on a replaced list are not removed here, so old details can still
                // update this add-on.
                _details = value;
                // Get notified when properties change
                if (_details != null)
                {
                    // Subscribes this add-on to each detail's PropertyChanged, so a detail's check
                    // state drives IsChecked on this add-on.
                    RegisterControls(_details);
                }

                OnPropertyChanged("Details");

            }
        }

        [DataMemberAttribute]
        public ADDMOD AddMod
        {
            get
            {
                return _addmod;
            }
            set
            {
                if (_addmod == value) return;
                OnPropertyChanging("AddMod");
                _addmod = value;
                OnPropertyChanged("AddMod");
            }
        }

        private bool _isEnabled = true;
        [DataMemberAttribute]
        public bool IsEnabled
        {
            get
            {
                return _isEnabled && IsEditing;
            }
            set
            {
                if (_isEnabled == value) return;
                OnPropertyChanging("IsEnabled");
                _isEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }

        [DataMemberAttribute]
        public bool IsDropDownOpen
        {
            get
            {
                return _isDropDownOpen;
            }
            set
            {
                if (_isDropDownOpen == value) return;
                OnPropertyChanging("IsDropDownOpen");
                _isDropDownOpen = value;
                OnPropertyChanged("IsDropDownOpen");
            }
        }

        [DataMemberAttribute]
        public ADDMODDETAIL SelectedAddModDetail
        {
            get
            {
                return _selectedAddModDetail;
            }
            set
            {
                if (_selectedAddModDetail == value) return;
                OnPropertyChanging("SelectedAddModDetail");
                _selectedAddModDetail = value;
                // Clears every left check in the list without events, so only the new selection
                // stays checked.
                UncheckChilden(true); // Uncheck others in this list.
                if (null != _selectedAddModDetail)
                {
                    // Setting the check runs combination validation. If the check was refused it
                    // reads back false.
                    _selectedAddModDetail.IsChecked = true;
                    if (!_selectedAddModDetail.IsChecked)
                    {
                        // The reset is deferred until the dispatcher is idle so the bound selector
                        // sees the rollback after it finishes its own update. Returning here skips
                        // the normal change notice.
                        Application.Current.Dispatcher.BeginInvoke((Action)delegate()
                        {
                            _selectedAddModDetail = null;
                            OnPropertyChanged("SelectedAddModDetail");
                        }, DispatcherPriority.ContextIdle, null);
                        return;
                    }
                }
                OnPropertyChanged("SelectedAddModDetail");
                
            }
        }

        [DataMemberAttribute]
        public ADDMODDETAIL SelectedRightAddModDetail
        {
            get
            {
                return this._selectedRightAddModDetail;
            }
            set
            {
                if (this._selectedRightAddModDetail == value)
                {
                    return;
                }

                OnPropertyChanging("SelectedRightAddModDetail");
                this._selectedRightAddModDetail = value;
                // Clears all right checks silently before the new right selection is applied.
                this.UncheckChilden(false);
                if (null != this._selectedRightAddModDetail)
                {
                    this._selectedRightAddModDetail.IsRightChecked = true;
                    if (!this._selectedRightAddModDetail.IsRightChecked)
                    {
                        // A refused right selection is cleared on a deferred dispatcher call, as
                        // on the left side.
                        Application.Current.Dispatcher.BeginInvoke((Action)delegate
                        {
                            this._selectedRightAddModDetail = null;
                            this.OnPropertyChanged("SelectedRightAddModDetail");
                        }, DispatcherPriority.ContextIdle, null);
                        return;
                    }
                }

                this.OnPropertyChanged("SelectedRightAddModDetail");
            }
        }

        [DataMemberAttribute]
        public int AddModStatus
        {
            get
            {
                return _addModStatus;
            }
            set
            {
                if (_addModStatus == value) return;

                OnPropertyChanging("AddModStatus");
                _addModStatus = value;
                OnPropertyChanged("AddModStatus");
            }
        }

        [DataMemberAttribute]
        public bool IsChecked
        {
            get
            {
                return _isChecked;
            }
            set
            {
                if (_isChecked == value) return;
                    
                OnPropertyChanging("IsChecked");
                // The field is set first so ValidateAddModsCombination counts this add-on as
                // checked.
                _isChecked = value;
                // If not checked, uncheck children.
                if (!_isChecked)
                {
                    // Unchecking cascades: every left and right detail is cleared and both
                    // selections are set to null. This requires Details to be non-null.
                    UncheckChilden();
                }
                else if (!ValidateAddModsCombination()) // If checked, validate.
                {
                        // A refused check is reverted, and PropertyChanged still fires so the view
                        // returns to unchecked.
                        OnPropertyChanging("IsChecked");
                        _isChecked = false;
                }
                else 
                {
                    // Runs only after a check has passed validation.
                    CheckBilateralDefault();
                }
                OnPropertyChanged("IsChecked");
            }
        }

        private void UncheckChilden()
        {
            foreach(ADDMODDETAIL addmoddetail in this.Details)
            {
                addmoddetail.IsChecked = false;
                addmoddetail.IsRightChecked = false;
            }
            this.SelectedAddModDetail = null;
            this.SelectedRightAddModDetail = null;
        }

        /// <summary>
        /// Unchecks the left or right mods.
        /// </summary>
        /// <param name="isLeft">True if checking left mods, else false if checking right mods.</param>
        private void UncheckChilden(bool isLeft)
        {
            foreach (ADDMODDETAIL addmoddetail in this.Details)
            {
                if (isLeft)
                {
                    addmoddetail.SetCheckValue(false);
                }
                else
                {
                    addmoddetail.SetRightCheckValue(false);
                }
            }
        }

        /// <summary>
        /// Handles the logic of checking the default value for bilateral = 1 mods.
        /// </summary>
        private void CheckBilateralDefault()
        {
            // If a bilateral add-on defaults to bilateral, its first detail is checked. Otherwise
            // a list of more than three details opens the drop-down so the user can pick one.
            if (AddModStatus == (int)AddModUseStatus.Bilateral)
            {
                if (this.AddMod.BILATDEFAULTON == (int)AddModLogic.BilatDefaultOn.Bilateral)
                {
                    // With an empty Details list nothing is checked.
                    var detailDefault = this.Details.FirstOrDefault();
                    if (detailDefault != null)
                        detailDefault.IsChecked = true;
                }
                else
                {
                    // Lists of three or fewer details leave the drop-down closed.
                    if (this.Details.Count > 3)
                    {
                        IsDropDownOpen = true;
                    }
                }
            }
            else
            {
                if (this.Details.Count > 3)
                {
                    IsDropDownOpen = true;
                }
            }
        }

        /// <summary>
        /// Registers PropertyChanged events for each control in the collection.
        /// </summary>
        /// <param name="controls"></param>
        private void RegisterControls(IList controls)
        {
            if (controls == null) return;

            // Every item must be an EntityObject, or the cast in the loop throws.
            foreach (EntityObject control in controls)
                control.PropertyChanged += this.OnControlPropertyChanged;
        }

        /// <summary>
        /// Deregisters PropertyChanged events for each control in the collection.
        /// </summary>
        /// <param name="controls"></param>
        private void DeRegisterControls(IList controls)
        {
            foreach (EntityObject control in controls)
                control.PropertyChanged -= this.OnControlPropertyChanged;
        }

        /// <summary>
        /// Hook into combo children's PropertyChanged events to detect IsChecked changes.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnControlPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // If the left child is checked, set this one too, else uncheck this one if no other child is checked.
            if (sender is ADDMODDETAIL && e.PropertyName == "IsChecked")
            {
                ADDMODDETAIL addmod = sender as ADDMODDETAIL;
                // A checked detail marks this add-on checked. The field is written directly, so no
                // validation runs here.
                if (addmod.IsChecked)
                {
                    this._isChecked = addmod.IsChecked;
                }
                else if (this.IsChecked)
                {
                    // This add-on is unchecked only when no detail is left-checked or
                    // right-checked.
                    bool anyChecked = false;
                    foreach (ADDMODDETAIL combo in this.Details)
                    {
                        if (combo.IsChecked || combo.IsRightChecked)
                            anyChecked = true;
                    }
                    if (!anyChecked)
                    {
                        this._isChecked = false;
                    }
                }
                // This is raised on every detail IsChecked change, even when the value has not
                // changed.
                this.OnPropertyChanged("IsChecked");

            }

            // If the right child is checked, set this one too, else uncheck this one if no other child is checked.
            if (sender is ADDMODDETAIL && e.PropertyName == "IsRightChecked")
            {
                ADDMODDETAIL addmod = sender as ADDMODDETAIL;
                if (addmod.IsRightChecked)
                {
                    this._isChecked = addmod.IsRightChecked;
                }
                else if (this.IsChecked)
                {
                    // Left and right checks are both counted here, so an add-on stays checked
                    // while any detail remains checked on either side.
                    bool anyChecked = false;
                    foreach (ADDMODDETAIL combo in this.Details)
                    {
                        if (combo.IsRightChecked || combo.IsChecked)
                            anyChecked = true;
                    }
                    if (!anyChecked)
                    {
                        this._isChecked = false;
                    }
                }
                this.OnPropertyChanged("IsChecked");

            }
        }

        /// <summary>
        /// Sets the IsChecked member variable without firing property changed events.
        /// </summary>
        public void SetCheckValue(bool isChecked)
        {
            // This bypasses validation, the cascade to the details and notification.
            _isChecked = isChecked;
        }

        /// <summary>
        /// Set the selected left mod detail.
        /// </summary>
        /// <param name="selected"></param>
        public void SetSelectedAddModDetail(ADDMODDETAIL selected)
        {
            // Sets the left selection without unchecking other details, validating or notifying,
            // for loading existing state.
            _selectedAddModDetail = selected;
        }
        
        /// <summary>
        /// Set the selected right mod detail.
        /// </summary>
        /// <param name="selected"></param>
        public void SetSelectedRightAddModDetail(ADDMODDETAIL selected)
        {
            // Sets the right selection without any side effects, as SetSelectedAddModDetail does
            // for the left.
            _selectedRightAddModDetail = selected;
        }

        /// <summary>
        /// Array of ADDMODCOMBINATIONS containing addmodids that check the tooth in rows
        /// to check for "AddModCombinations cannot be together."
        /// </summary>
        public ADDMODCOMBINATION[] AddModCombinations
        {
            get
            {
                return this._addModCombinations;
            }
            set
            {
                if (this._addModCombinations == value)
                    return;
                OnPropertyChanging("AddModCombinations");
                this._addModCombinations = value;
                OnPropertyChanged("AddModCombinations");
            }
        }

        [DataMemberAttribute]
        public ObservableCollection<AddModDTO> AddMods
        {
            get
            {
                return _addMods;
            }
            set
            {
                if (_addMods == value) return;
                OnPropertyChanging("AddMods");
                _addMods = value;
                OnPropertyChanged("AddMods");
            }
        }

        [DataMemberAttribute]
        public bool IsEditing
        {
            get
            {
                return _isEditing;
            }
            set
            {
                // Update CheckBox state with its Add/Mod because this property is changing
                if (_isEditing == value) return;

                // IsEnabled depends on IsEditing, so both change notices are raised.
                OnPropertyChanging("IsEnabled");
                OnPropertyChanging("IsEditing");
                _isEditing = value;
                OnPropertyChanged("IsEnabled");
                OnPropertyChanged("IsEditing");
            }
        }

        [DataMemberAttribute]
        public bool IsDefault
        {
            get
            {
                return _isDefault;
            }
            set
            {
                if (_isDefault == value) return;

                OnPropertyChanging("IsDefault");
                _isDefault = value;
                OnPropertyChanged("IsDefault");
            }
        }

        /// <summary>
        /// Validates the selection of this particular AddMod and all other AddMods in the collection
        /// if they conflict with any other combination in the AddModCombination collection.
        /// </summary>
        /// <returns>True if validation passes, false if validation fails.</returns>
        public bool ValidateAddModsCombination()
        {
            bool result = true;
            string error = string.Empty;
            // This add-on is counted whether or not it is checked, while the others count only
            // when IsChecked is true. Callers set the flag before calling so the two views agree.
            AddModDTO newAddModDTO = this;

            // The query is lazy and is evaluated again for each combination. AddMods and
            // AddModCombinations must both be non-null.
            var addMods = this.AddMods.Where(a => a.IsChecked == true);

            foreach (ADDMODCOMBINATION cb in this.AddModCombinations)
            {
                bool newCheck = false;
                bool otherCheck = false;
                string newName = string.Empty;
                string otherName = string.Empty;

                // Each forbidden pair is matched in either order. For a pair A and B, checking B
                // while A is checked fails, and so does checking A while B is checked.
                if (cb.FIRSTADDMODID == newAddModDTO.AddMod.ADDMODID) // If new is first.
                {
                    newCheck = true;
                    newName = newAddModDTO.AddMod.ADDMODNAME;
                }
                else if (cb.SECONDADDMODID == newAddModDTO.AddMod.ADDMODID) // If new is second.
                {
                    otherCheck = true;
                    otherName = newAddModDTO.AddMod.ADDMODNAME;
                }

                if (otherCheck) // If new is second, compare to our first.
                {
                    var firstAddMod = addMods.FirstOrDefault(a => a.AddMod.ADDMODID == cb.FIRSTADDMODID);
                    if (firstAddMod != null)
                    {
                        newCheck = true;
                        newName = firstAddMod.AddMod.ADDMODNAME;
                    }
                }
                else if (newCheck) // If new is first, compare to our second.
                {
                    var secondAddMod = addMods.FirstOrDefault(a => a.AddMod.ADDMODID == cb.SECONDADDMODID);
                    if (secondAddMod != null)
                    {
                        otherCheck = true;
                        otherName = secondAddMod.AddMod.ADDMODNAME;
                    }
                }

                if (newCheck && otherCheck) // If the new check matches an existing check in the combination, fail validation and report.
                {
                    // Every clashing pair adds one line, so the single warning lists all clashes,
                    // separated by CRLF.
                    error += error != string.Empty ? "\r\n" : string.Empty;
                    string message = Strings.OrderingSystem_AddModDTO_MessageBox_CannotBeTogether;
                    error += string.Format(message, newName, otherName);
                }
            }

            if (error != string.Empty)
            {
                result = false;
                // A modal warning is shown from inside validation, so it must run on the UI
                // thread.
                MessageBox.Show(error, Strings.OrderingSystem_MessageBox_Title, MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
            return result;
        }
    }
}

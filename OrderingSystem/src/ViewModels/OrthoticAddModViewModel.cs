/*
 * Drives the wizard step where orthotic add-ons and modifications are picked, and keeps the shared
 * order summary in step with those picks. Initialize loads the add-mods for the product named in
 * the summary's top-cover-length entry, groups them by foot area and restores earlier choices from
 * existing summary entries. Check changes on add-mods and details set CurrentAddMod,
 * CurrentAddModDetail or CurrentRightAddModDetail. The view model's own PropertyChanged handler
 * then writes the summary entry through CreateSummary or removes it. Highlighting a summary row
 * selects the matching add-mod here, and ValidateAddMods gates moving on or completing.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using OrderingSystem.Models;
using OrderingSystem.Globals;
using System.Collections.ObjectModel;
using OrderingSystem.Services;
using System.Windows;
using OrderingSystem.Properties;
using OrderingSystem.Services.Interfaces;

namespace OrderingSystem.ViewModels
{
    /// <summary>
    /// add and mods viewmodel class
    /// </summary>
    public class OrthoticAddModViewModel : WizardViewModelBase
    {
        #region Constructor  : OrthoticAddModViewModel

        //default mark image
        private readonly byte[] _defaultMark = Facade.Helper.CreateImageEx("pack://application:,,,/OrderingSystem;component/Images/defaultAddMod.png");
        /// <summary>
        /// Taken from the global setting when the instance is built; later changes affect only this
        /// instance.
        /// </summary>
        private bool _ISShowAllAddMods = OrderingSystem.Globals.GlobalViarable.IsShowAddModsInOneView;

        /// <summary>
        /// Initializes a new instance of the <see cref="OrthoticAddModViewModel"/> class.
        /// </summary>
        /// <param name="wizardId">The wizard identifier.</param>
        /// <param name="displayName">Display name.</param>
        /// <param name="summaryViewModel">The summary view model.</param>
        public OrthoticAddModViewModel(int wizardId, string displayName, OrderSummaryViewModel summaryViewModel)
        {
            CurrentOrderSummaryViewModel = summaryViewModel;
            WizardId = wizardId;
            DisplayName = displayName;
            // The data service supplies both the add-mod list for a product and the pairs of
            // add-mods that may not be chosen together.
            _dataaccess = ServiceLocator.GetService<IProductDataService>();
            IsValid = true;
            // Selection changes reach the summary through this subscription; see
            // OrthoticAddModViewModel_PropertyChanged.
            PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(OrthoticAddModViewModel_PropertyChanged);

            // Rows highlighted in the shared summary list are routed here, so this step can select
            // the matching add-mod.
            summaryViewModel.SummaryDetailHighlighted += new System.EventHandler(SummaryViewModel_SummaryDetailHighlighted);
        }
        #endregion

        #region BGN: SummaryViewModel_SummaryDetailHighlighted

        /// <summary>
        /// Summarys the view model_ summary detail highlighted.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
        void SummaryViewModel_SummaryDetailHighlighted(object sender, System.EventArgs e)
        {
            SummaryDetailArgs arg = e as SummaryDetailArgs;
            // Highlights belonging to other wizards are ignored, and nothing happens until
            // Initialize has loaded AddMods.
            if (arg.WizardId == WizardId && AddMods != null)
            {
                // Rows for this wizard are expected to carry an AddModDTO as their order object;
                // otherwise the cast throws.
                var addmodDTO = (AddModDTO)arg.SummaryDetail.OrderObject;

                // A highlighted add-mod that is not in the loaded list is left alone.
                if (!AddMods.Any(a => a.AddMod.ADDMODID == addmodDTO.AddMod.ADDMODID))
                {
                    return;
                }

                // Assigning CurrentAddMod raises its change event, so the PropertyChanged handler
                // rewrites or removes this add-mod's summary entry according to its check state.
                CurrentAddMod = AddMods.FirstOrDefault(a => a.AddMod.ADDMODID == addmodDTO.AddMod.ADDMODID);

                // The highlighted add-on is in the loaded list here, so CurrentAddMod is not null.
                AddModDisplayObject currem = _addModObjectList.FirstOrDefault(o => o.FootAreaId == CurrentAddMod.AddMod.FOOTAREA);

                // Expanding the add-mod's foot-area group collapses the other groups through
                // OnControlPropertyChanged.
                if (currem != null)
                {
                    currem.IsExpanded = true;
                }

                // The SelectedAddMod setter assigns CurrentAddMod again, but it already holds the
                // same object, so no second change event fires.
                SelectedAddMod = CurrentAddMod;
            } 
        }
        #endregion

        #region BGN: Initialize

        /// <summary>
        /// Initializes the specified product identifier.
        /// </summary>
        /// <param name="productId">The product identifier.</param>
        /// <param name="isNew">if set to <c>true</c> [is new].</param>
        private void Initialize(string productId, bool isNew = true)
        {
            SortedDictionary<int, string> foot;
            // foot receives the map from foot-area id to name. The add-mod list is used below even
            // when foot is null.
            _addMods = _dataaccess.GetOrthoticAddMods(productId, out foot);

            if (foot != null)
            {
                _addModObjectList = new ObservableCollection<AddModDisplayObject>();
                var c = 0;
                // Reverse walks the sorted map from the highest key down, so only the group built
                // first gets true as its last constructor argument. For keys 1, 2 and 3, only the
                // group for 3 gets true.
                foreach (var f in foot.Reverse())
                {
                    if (c == 0)
                    {
                        _addModObjectList.Add(new AddModDisplayObject(f.Key, f.Value, _addMods, f.Key, true));
                    }
                    else
                    {
                        _addModObjectList.Add(new AddModDisplayObject(f.Key, f.Value, _addMods, f.Key, false));
                    }
                    c++;
                }
                // The groups, the add-mods and each add-mod's details are all passed to
                // RegisterControls before any check values are set below.
                RegisterControls(_addModObjectList);
            }

            RegisterControls(_addMods);
            foreach (var addmod in _addMods)
            {
                // Each add-mod receives the shared combination array and the full list. The public
                // Initialize loads the combinations before calling here, so the array is set on
                // that path.
                addmod.AddModCombinations = _AddModCombinations;
                addmod.AddMods = _addMods;
                // The step's editing flag is copied down to every add-mod and every detail.
                addmod.IsEditing = IsEditing;
                RegisterControls(addmod.Details);
                foreach (var addmodDetail in addmod.Details)
                {
                    addmodDetail.IsEditing = IsEditing;
                    //add default in additmods table will be checked
                    if (addmodDetail.NoAddsModsDefault == 1)
                    {
                        // A detail flagged as a table default is checked on both feet, and made
                        // the selected left and right detail, only for a new order. A reloaded
                        // order gets its detail checks back from the summary entries instead.
                        if (isNew)
                        {
                            addmodDetail.SetCheckValue(true);
                            addmodDetail.SetRightCheckValue(true);
                            addmod.SetSelectedAddModDetail(addmodDetail);
                            addmod.SetSelectedRightAddModDetail(addmodDetail);
                        }
                        // The add-mod that owns a default detail is checked whether the order is
                        // new or not.
                        addmod.SetCheckValue(true);
                    }
                }
                //addmod default
                if (addmod.AddMod.DefaultType == (int)OrthoticAddModDefaultTypes.MiddleCut || addmod.AddMod.DefaultType == (int)OrthoticAddModDefaultTypes.Bilateral)
                {
                    // MiddleCut and Bilateral default types are forced on and then disabled, so
                    // they cannot be unchecked.
                    if (!addmod.IsChecked)
                    {
                        addmod.SetCheckValue(true);
                    }
                    addmod.IsEnabled = false;
                }
                else
                {
                    // Every other add-mod can be changed only while the step is editing.
                    addmod.IsEnabled = IsEditing;
                }
            }
        }
        #endregion

        #region BGN: Initialize

        /// <summary>
        /// Initializes the specified context.
        /// </summary>
        /// <param name="context">The context.</param>
        public override void Initialize(WizardContext context)
        {
            // Stays Guid.Empty unless the step was opened from a summary row; it names the add-mod
            // to select after loading.
            Guid curSummaryAddModId = Guid.Empty;
            base.Initialize(context);
            // Reset on each call, so a step skipped for one product type can run again for
            // another.
            IsSkipped = false;

            // The combinations are fetched once per instance and reused by ValidateAddMods and by
            // each add-mod.
            if (_AddModCombinations == null)
            {
                _AddModCombinations = _dataaccess.GetAddModCombinations();
            }

            if (context != null)
            {
                if (context.ContextObjects != null && context.ContextObjects.Count() > 0)
                {
                    // An int in the first context slot is a product type. Any type other than
                    // Orthotics skips this step before anything is loaded.
                    if (context.ContextObjects[0] is int)
                    {
                        if ((int)context.ContextObjects[0] != (int)ProductType.Orthotics)
                        {
                            IsSkipped = true;
                            return;
                        }
                    }
                    else
                    {
                        // The "summary" marker is set by OrderSummaryViewModel.OnSummarySelected,
                        // which puts the clicked row in the second slot. Its ChildParentId must be
                        // a Guid string or the Guid constructor throws.
                        if (context.ContextObjects[0].ToString() == "summary")
                        {
                            OrderSummaryDetail orderSummaryDetail = context.ContextObjects[1] as OrderSummaryDetail;
                            curSummaryAddModId = new Guid(orderSummaryDetail.ChildParentId);
                        }

                    }
                }
            }

            //check first
            OrderSummaryDetail topoverLength =
    CurrentOrderSummaryViewModel.SummaryList.FirstOrDefault(s => s.Index == SummaryIndex.OrthoticTopCoverLength);
            // Without a top cover length entry in the summary there is no product id, so nothing
            // is loaded and AddMods keeps its previous value.
            if (topoverLength != null)
            {
                var order = topoverLength.OrderObject as ORDERDETAIL;
                if (order != null)
                {
                    var productId = order.PRODUCTID;
                    // isNew is false so the table defaults are not re-checked for each foot; the
                    // choices come from the summary entries walked next.
                    Initialize(productId, false);

                    var adds = CurrentOrderSummaryViewModel.SummaryList.Where(s => s.Index == SummaryIndex.AddMods);
                    foreach (var summary in adds)
                    {
                        var sumAddMod = summary.OrderObject as AddModDTO;
                        // A Modification add-mod is restored by checking the add-mod alone. Its
                        // details are not restored, because continue skips the detail loop below.
                        if (sumAddMod.AddMod.ADDSMODSSTATUS == (int)AddModStatuss.Modification)
                        {
                            ////select 
                            foreach (AddModDTO am in AddMods)
                            {
                                if (am.AddMod.ADDMODID == sumAddMod.AddMod.ADDMODID)
                                {
                                    am.SetCheckValue(true);
                                }

                                // The add-mod that matches the summary row which opened the step
                                // becomes selected and current, and its foot-area group is
                                // expanded.
                                if (am.AddMod.ADDMODID == curSummaryAddModId.ToString())
                                {
                                    SelectedAddMod = am;
                                    CurrentAddMod = SelectedAddMod;
                                    AddModDisplayObject currem = _addModObjectList.FirstOrDefault(o => o.FootAreaId == _currentAddMod.AddMod.FOOTAREA);

                                    if (currem != null)
                                    {
                                        currem.IsExpanded = true;
                                    }
                                }
                            }
                            continue;
                        }

                        // For other statuses, each loaded add-mod looks up the summary row's
                        // details by AddModDetailId. A detail id therefore restores checks only on
                        // the add-mod that owns it.
                        foreach (AddModDTO am in AddMods)
                        {
                            if (am.AddMod.ADDMODID == curSummaryAddModId.ToString())
                            {
                                SelectedAddMod = am;
                                CurrentAddMod = SelectedAddMod;
                                AddModDisplayObject currem = _addModObjectList.FirstOrDefault(o => o.FootAreaId == _currentAddMod.AddMod.FOOTAREA);

                                if (currem != null)
                                {
                                    currem.IsExpanded = true;
                                }
                            }


                            if (sumAddMod != null)
                            {
                                foreach (var sumDetail in sumAddMod.Details)
                                {
                                    var addmodDetail = am.Details.FirstOrDefault(a => a.AddModDetailId == sumDetail.AddModDetailId);
                                    if (addmodDetail != null)
                                    {
                                        // LeftRight bit 0x01, or the value 0 that CreateSummary
                                        // writes for non-subtraction add-mods, restores the left
                                        // check; bit 0x02 restores the right check. A value of 3
                                        // sets both checks and both selected details.
                                        if (((sumDetail.LeftRight & 0x01) > 0) || sumDetail.LeftRight == 0)
                                        {
                                            addmodDetail.SetCheckValue(true);
                                            am.SetSelectedAddModDetail(addmodDetail);
                                        }

                                        if ((sumDetail.LeftRight & 0x02) > 0)
                                        {
                                            addmodDetail.SetRightCheckValue(true);
                                            am.SetSelectedRightAddModDetail(addmodDetail);
                                        }

                                        //select addmod
                                        am.SetCheckValue(true);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion

        public bool IsShowAllAddMods
        {
            get
            {
                return _ISShowAllAddMods;
            }
            set
            {
                if (_ISShowAllAddMods == value)
                    return;
                _ISShowAllAddMods = value;
                OnPropertyChanged("IsShowAllAddMods");
            }
        }
        
        #region BGN: Properties
        
        private int _footArea = 0;

        public int FootArea
        {
            get { return _footArea; }
            set
            {
                if (_footArea == value)
                    return;
                _footArea = value;
                OnPropertyChanged("FootArea");
            }
        }
        /// <summary>
        /// Gets the type S.
        /// OT = 1, RTS = 2, MAT = 3
        /// </summary>
        public override int ProductKind
        {
            get { return (int)ServicePartType.Ortho; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance can be ordered.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance can be ordered; otherwise, <c>false</c>.
        /// </value>
        public override bool CanbeOrdered
        {
            // Always true here; the choices are checked in BeforeGoNext and BeforeComplete.
            get { return true; }
        }

        private ObservableCollection<AddModDTO> _addMods;
        /// <summary>
        /// Gets the add mods.
        /// </summary>
        /// <value>
        /// The add mods.
        /// </value>
        public ObservableCollection<AddModDTO> AddMods
        {
            get { return _addMods; }
            set
            {
                if (_addMods == value)
                {
                    return;
                }
                _addMods = value;
                OnPropertyChanged("AddMods");
            }
        }

        private IProductDataService _dataaccess;

        /// <summary>
        /// Pairs of add-mod ids that may not both be checked. Loaded once in Initialize, and
        /// ValidateAddMods needs it to be set.
        /// </summary>
        private ADDMODCOMBINATION[] _AddModCombinations;

        /// <summary>
        /// One group per foot area, built only when the data service returns a foot-area map.
        /// </summary>
        private ObservableCollection<AddModDisplayObject> _addModObjectList;
        public ObservableCollection<AddModDisplayObject> AddModObjectList
        {
            get { return _addModObjectList; }
            set
            {
                if (_addModObjectList == value)
                {
                    return;
                }
                _addModObjectList = value;
                OnPropertyChanged("AddModObjectList");
            }
        }

        private AddModDTO _currentAddMod;
        public AddModDTO CurrentAddMod
        {
            get { return _currentAddMod; }
            set
            {
                if (_currentAddMod == value)
                {
                    return;
                }
                _currentAddMod = value;
                OnPropertyChanged("CurrentAddMod");
            }
        }

        private AddModDTO _selectedAddMod;
        public AddModDTO SelectedAddMod
        {
            get { return _selectedAddMod; }
            set
            {
                if (_selectedAddMod == value)
                {
                    return;
                }
                _selectedAddMod = value;
                // Setting the selection to null leaves CurrentAddMod pointing at the previous
                // add-mod.
                if (_selectedAddMod != null)
                {
                    CurrentAddMod = _selectedAddMod;
                }
                OnPropertyChanged("SelectedAddMod");
            }
        }

        private ADDMODDETAIL _addModDetail;
        public ADDMODDETAIL CurrentAddModDetail
        {
            get { return _addModDetail; }
            set
            {
                if (_addModDetail == value)
                {
                    return;
                }
                _addModDetail = value;

                if (_addModDetail != null)
                {
                    // The parent is written to the field, not through the property, so no
                    // CurrentAddMod notification fires and the handler does not also treat this as
                    // an add-mod toggle.
                    _currentAddMod = _addModDetail.Parent;
                }

                // Clearing the right-side field means a later right check of the same detail still
                // counts as a change. Check D left, then D right, then uncheck D left: each step
                // assigns a value that differs from the field, so all three rebuild the summary.
                _rightAddModDetail = null;
                OnPropertyChanged("CurrentAddModDetail");
            }
        }

        private ADDMODDETAIL _rightAddModDetail;
        public ADDMODDETAIL CurrentRightAddModDetail
        {
            get { return _rightAddModDetail; }
            set
            {
                if (_rightAddModDetail == value)
                {
                    return;
                }
                _rightAddModDetail = value;
                if (_rightAddModDetail != null)
                {
                    _currentAddMod = _rightAddModDetail.Parent;
                }

                // Works like the left setter: clearing the left field keeps alternating left and
                // right changes on one detail from being dropped as equal.
                _addModDetail = null;
                OnPropertyChanged("CurrentRightAddModDetail");
            }
        }

        #endregion

        #region BGN: Functions------------------

        #region Function

        /// <summary>
        /// Befores the go next.
        /// </summary>
        /// <returns></returns>
        public override bool BeforeGoNext()
        {
            return ValidateAddMods();
        }

        /// <summary>
        /// Befores the complete.
        /// </summary>
        /// <returns></returns>
        public override bool BeforeComplete()
        {
            return ValidateAddMods();
        }

        /// <summary>
        /// Validates the add mods.
        /// </summary>
        /// <returns></returns>
        private bool ValidateAddMods()
        {
            // Collects every rule failure into one warning text, joining the lines with CRLF, and
            // shows a single message box. The result is false if any rule failed.
            bool isPassed = true;
            string warning = string.Empty;
            var selAddMods = AddMods.Where(a => a.IsChecked);


            // check not selected together
            foreach (var addModCom in _AddModCombinations)
            {
                // A combination fails when both of its ids are among the checked add-mods,
                // whichever was checked first.
                var addmod1 = selAddMods.FirstOrDefault(a => a.AddMod.ADDMODID == addModCom.FIRSTADDMODID);
                var addmod2 = selAddMods.FirstOrDefault(a => a.AddMod.ADDMODID == addModCom.SECONDADDMODID);

                if (addmod1 != null && addmod2 != null)
                {
                    isPassed = false;
                    warning += warning != string.Empty ? "\r\n" : string.Empty;

                    string fmtStr = TeltaTec.Resources.Strings.OrderingSystem_OrthoticAddModViewModel_MessageBox_CannotBeTogether;
                    warning += string.Format(fmtStr, addmod1.AddMod.ADDMODNAME, addmod2.AddMod.ADDMODNAME);
                }
            }

            // check tree select
            foreach (var selecte in _addMods.Where(a => a.IsChecked))
            {
                // if added addmod's  detail, pick up detail
                if (selecte.Details.Count > 0)
                {
                    // A checked add-mod that has details needs at least one of them checked on
                    // either foot; add-mods without details pass this rule.
                    if (selecte.Details.FirstOrDefault(d => d.IsChecked || d.IsRightChecked) == null)
                    {
                        isPassed = false;
                        warning += warning != string.Empty ? "\r\n" : string.Empty;
                        string fmtStr = TeltaTec.Resources.Strings.OrderingSystem_OrthoticAddModViewModel_MessageBox_PickAddsMods;
                        warning += string.Format(fmtStr, selecte.AddMod.ADDMODNAME);
                    }
                }
            }

            if (!isPassed)
            {
                MessageBox.Show(warning, TeltaTec.Resources.Strings.OrderingSystem_MessageBox_Title, MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }


            return isPassed;
        }


        /// <summary>
        /// Called when [control property changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs" /> instance containing the event data.</param>
        protected override void OnControlPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The cases are tried in this order: a detail's left check, an add-mod's check, a
            // detail's right check, then a group's expansion. Each handled case returns at once.
            if (sender is ADDMODDETAIL)
            {
                if (e.PropertyName == "IsChecked")
                {
                    // Assigning the detail starts the summary rebuild through
                    // OrthoticAddModViewModel_PropertyChanged.
                    CurrentAddModDetail = sender as ADDMODDETAIL;

                    return;
                }
            }


            if (sender is AddModDTO)
            {
                if (e.PropertyName == "IsChecked")
                {
                    // Assigning the add-mod leads the handler to create or remove its summary
                    // entry.
                    CurrentAddMod = sender as AddModDTO;
                    return;
                }
            }



            if (sender is ADDMODDETAIL)
            {
                if (e.PropertyName == "IsRightChecked")
                {
                    CurrentRightAddModDetail = sender as ADDMODDETAIL;
                    return;
                }
            }

            if (sender is AddModDisplayObject)
            {
                if (e.PropertyName == "IsExpanded")
                {
                    AddModDisplayObject exped = sender as AddModDisplayObject;
                    // Expanding a group collapses every other expanded group, so at most one stays
                    // open. The collapse events come back here but do nothing, because IsExpanded
                    // is then false.
                    if (exped.IsExpanded == true)
                    {
                        foreach (AddModDisplayObject o in _addModObjectList)
                        {
                            if (o.IsExpanded == true && o != exped)
                            {
                                o.IsExpanded = false;
                            }
                        }
                    }
                    return;
                }
            }
        }
        #endregion
        #endregion


        #region BGN: OrthoticAddModViewModel_PropertyChanged

        /// <summary>
        /// Handles the PropertyChanged event of the OrthoticAddModViewModel control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the event data.</param>
        void OrthoticAddModViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Both detail properties rebuild the summary entry of the add-mod that owns the
            // detail, since their setters first point _currentAddMod at the parent.
            if (e.PropertyName == "CurrentAddModDetail")
            {
                CreateSummary();


                IsValid = true;

                return;
            }

            if (e.PropertyName == "CurrentRightAddModDetail")
            {
                CreateSummary();


                IsValid = true;

                return;
            }


            if (e.PropertyName == "CurrentAddMod")
            {
                // A checked add-mod with no details is summarized at once; one with details waits
                // for a detail check. Unchecking removes its summary entry, which is keyed by
                // ADDMODID.
                if (CurrentAddMod.IsChecked)
                {
                    if (CurrentAddMod.Details.Count == 0)
                    {
                        // Clearing the detail field lets the next check of the previously current
                        // detail register as a change.
                        _addModDetail = null;
                        CreateSummary();
                    }
                }
                else
                {
                    _addModDetail = null;
                    RemoveSummaryDetail(SummaryIndex.AddMods, CurrentAddMod.AddMod.ADDMODID.ToString());
                }
                IsValid = true;

                return;
            }

        }
        #endregion

        #region BGN: CreateSummary

        /// <summary>
        /// Creates the summary.
        /// </summary>
        private void CreateSummary()
        {
            // Builds a fresh AddModDTO that holds only the chosen details, then writes it as this
            // add-mod's summary entry, keyed by ADDMODID, with text built from the checked values.
            string abbvient = CurrentAddMod.AddMod.ADDMODNAME;
            AddModDTO amDTO = new AddModDTO();
            amDTO.AddMod = CurrentAddMod.AddMod;
            amDTO.Details = new List<ADDMODDETAIL>();
            string leftValue = string.Empty;
            string rightValue = string.Empty;

            //treeview   Negative Cast
            if (CurrentAddMod.AddMod.ADDSMODSSTATUS == (int)AddModStatuss.Subtraction)
            {
                // Subtraction add-mods track each foot. LeftRight is reset, then set to left,
                // right or both from the two checks, and only details with a side are kept. Detail
                // A checked left and detail B checked on both feet give " (left): A, B" and "
                // (right): B".
                foreach (var addmodDetail in CurrentAddMod.Details)
                {
                    addmodDetail.LeftRight = 0;

                    if (addmodDetail.IsChecked)
                    {
                        if (leftValue != string.Empty)
                        {
                            leftValue += ", " + addmodDetail.Value;
                        }
                        else
                        {
                            leftValue += addmodDetail.Value;
                        }
                        addmodDetail.LeftRight = (int)LeftorRight.LeftFoot;
                    }
                    if (addmodDetail.IsRightChecked)
                    {
                        if (rightValue != string.Empty)
                        {
                            rightValue += ", " + addmodDetail.Value;
                        }
                        else
                        {
                            rightValue += addmodDetail.Value;
                        }
                        if (addmodDetail.LeftRight == 0)
                        {
                            addmodDetail.LeftRight = (int)LeftorRight.RightFoot;
                        }
                        else
                        {
                            addmodDetail.LeftRight = (int)LeftorRight.BothFoot;
                        }
                    }

                    if (addmodDetail.LeftRight != 0)
                    {
                        amDTO.Details.Add(addmodDetail);
                    }
                }

                if (leftValue != string.Empty)
                {
                    leftValue = " (left): " + leftValue;
                }

                if (rightValue != string.Empty)
                {
                    rightValue = "  (right): " + rightValue;
                }
            }
            else //non treeview
            {
                // Other add-mods use only the left check and store LeftRight as 0, which
                // Initialize reads back as a left check.
                foreach (var addmodDetail in CurrentAddMod.Details)
                {
                    if (addmodDetail.IsChecked)
                    {
                        if (leftValue != string.Empty)
                        {
                            leftValue += ", " + addmodDetail.Value;
                        }
                        else
                        {
                            leftValue += addmodDetail.Value;
                        }
                        addmodDetail.LeftRight = 0;
                        amDTO.Details.Add(addmodDetail);
                    }
                }
            }

            // A separator is added only when some value text exists. A name N with left text "
            // (left): A" becomes "N : ", and the left and right texts are passed to
            // OrderSummaryDesc alongside it.
            if (leftValue != string.Empty || rightValue != string.Empty)
            {
                abbvient += " : ";
            }

            // Default add-mods carry the default mark image in their summary entry; the others
            // pass no image.
            if (CurrentAddMod.IsDefault)
            {
                CreateSummaryDetail(SummaryIndex.AddMods, WizardId, CurrentAddMod.AddMod.ADDMODID.ToString(), CurrentAddMod.AddMod.ADDMODID.ToString(), new OrderSummaryDesc(abbvient, leftValue, rightValue), _defaultMark, null, amDTO, amDTO.AddMod.IMPORTANCELEVEL, false, true);
            }
            else
            {
                CreateSummaryDetail(SummaryIndex.AddMods, WizardId, CurrentAddMod.AddMod.ADDMODID.ToString(), CurrentAddMod.AddMod.ADDMODID.ToString(), new OrderSummaryDesc(abbvient, leftValue, rightValue), null, null, amDTO, amDTO.AddMod.IMPORTANCELEVEL, false, true);
            }
        }
        #endregion
    }
}

/*
 * Runs the orthotic step of an ordering wizard. It loads the product's top covers, top cover
 * lengths, thicknesses and three add-mod options, and writes each choice into the shared order
 * summary list. Initialize rebuilds the choices from any summary entries already present, writing
 * backing fields directly so no change events fire during the restore. After that, the object
 * listens to its own PropertyChanged events: a new top cover, length, option or thickness rebuilds
 * the summary through CreateSummary, which ends in Validate. A modal top cover dialog binds to
 * this object and is closed by the command handlers.
 */
using Facade;
using OrderingSystem.Commands;
using OrderingSystem.Globals;
using OrderingSystem.Models;
using OrderingSystem.Services.Interfaces;
using OrderingSystem.Views;
using OrderingSystem.Views.Dialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;

namespace OrderingSystem.ViewModels
{
    public class OrthoticViewModel : ProductViewModelBase, IDataErrorInfo
    {
        /// <summary>
        /// Image bytes loaded once per instance and passed as the picture for every add-mod summary
        /// entry that CreateSummary creates.
        /// </summary>
        readonly byte[] _defaultMark = Helper.CreateImageEx("pack://application:,,,/OrderingSystem;component/Images/defaultAddMod.png");

        /// <summary>
        /// Data service resolved in the constructor. It supplies the orthotic, its thicknesses and
        /// lengths, the top covers and the default add-mods.
        /// </summary>
        private IProductDataService _dataaccess;

        private ObservableCollection<OrthoticTopCoverLength> _topCoverLengths;
        private ObservableCollection<OrthoticThickness> _thicknesses;
        /// <summary>
        /// Holds the three add-mod choices built by InitOptions (ids 0, 1 and 2). SetDefaultAddMods
        /// and Validate branch on these ids.
        /// </summary>
        private OrthoticOption[] _options;
        private ORTHOTICTOPCOVER _currentTopCover;
        private OrthoticOption _currentOption;
        private OrthoticTopCoverLength _currentTopCoverLength;
        private OrthoticThickness _currentThickness;
        private ObservableCollection<AddModDTO> _currentDefaultAddMods;
        /// <summary>
        /// Becomes true when a thickness is chosen through the CurrentThickness setter. Only
        /// Initialize puts it back to false.
        /// </summary>
        private bool _controlOptionSelected = false;
        /// <summary>
        /// Top cover recorded when the product or an existing summary is loaded.
        /// OnTopCoverCurrentSelected falls back to it, so the dialog can restore that cover after
        /// the current one has changed.
        /// </summary>
        private ORTHOTICTOPCOVER _selectedTopCover;
        /// <summary>
        /// Nullable: it stays null unless the wizard context marks this step as the footwear
        /// orthotic. CreateSummary tests it with == true, so null and false behave the same.
        /// </summary>
        private bool? _isFootwearOrthotic;
        /// <summary>
        /// Starts true. IsNotExtrinsic reads and writes the same field, inverted.
        /// </summary>
        private bool _isExtrinsic = true;

        /// <summary>
        /// Written as PRODUCTKIND on both order details that CreateSummary builds.
        /// </summary>
        public override int	ProductKind => 1;

        public override string DisplayName => TeltaTec.Resources.Strings.TCSOrthoticViewModel_titleOrthotic;

        public ObservableCollection<OrthoticTopCoverLength> TopCoverLengths
        {
            get
            {
                return _topCoverLengths;
            }
            set
            {
                if (_topCoverLengths == value)
                    return;

                _topCoverLengths = value;
                // The backing field is normally filled by GetProduct through an out parameter,
                // which skips this notification.
                OnPropertyChanged(nameof(TopCoverLengths));
            }
        }

        public ObservableCollection<OrthoticThickness> Thicknesses
        {
            get
            {
                return _thicknesses;
            }
            set
            {
                if (_thicknesses == value)
                    return;
                _thicknesses = value;
                OnPropertyChanged(nameof(Thicknesses));
            }
        }

        public OrthoticOption[] Options
        {
            get
            {
                return _options;
            }
            set
            {
                _options = value;
                OnPropertyChanged(nameof(Options));
            }
        }

        public ORTHOTICTOPCOVER CurrentTopCover
        {
            get
            {
                return _currentTopCover;
            }
            set
            {
                if (_currentTopCover == value)
                    return;

                _currentTopCover = value;
                // The command's name is raised before the property's own name. Each read of
                // TopCoverCustomizeCommand creates a new RelayCommand, so this makes bindings
                // fetch a fresh command.
                OnPropertyChanged(nameof(TopCoverCustomizeCommand));
                // This notification reaches OrthoticViewModel_PropertyChanged, which rebuilds the
                // summary for the new cover.
                OnPropertyChanged(nameof(CurrentTopCover));
            }
        }

        public OrthoticOption CurrentOption
        {
            get
            {
                return _currentOption;
            }
            set
            {
                // Only a different reference gets past this check. Re-assigning the same option
                // raises no event, so add-mods are not reloaded.
                if (_currentOption == value)
                    return;
                _currentOption = value;
                OnPropertyChanged(nameof(CurrentOption));
            }
        }

        public OrthoticTopCoverLength CurrentTopCoverLength
        {
            get
            {
                return _currentTopCoverLength;
            }
            set
            {
                if (_currentTopCoverLength == value)
                    return;

                _currentTopCoverLength = value;
                // Bindings re-read the default-cover command when the length changes, because that
                // command's handler uses this length's DefaultTopCover.
                OnPropertyChanged(nameof(TopCoverSelectDefaultCommand));
                // The handler then re-marks which cover is the default, reloads the default
                // add-mods and rebuilds the summary.
                OnPropertyChanged(nameof(CurrentTopCoverLength));
            }
        }

        public bool IsExtrinsic
        {
            get
            {
                return _isExtrinsic;
            }
            set
            {
                if (_isExtrinsic == value) return;
                _isExtrinsic = value;
                // The inverse is announced first so that both bound views update from a single
                // assignment.
                OnPropertyChanged(nameof(IsNotExtrinsic));
                OnPropertyChanged(nameof(IsExtrinsic));
            }
        }

        public bool IsNotExtrinsic
        {
            get
            {
                return !_isExtrinsic;
            }
            set
            {
                // Shares _isExtrinsic with IsExtrinsic. It writes the field without the equality
                // check that IsExtrinsic has.
                _isExtrinsic = !value;
                OnPropertyChanged(nameof(IsNotExtrinsic));
            }
        }

        public OrthoticThickness CurrentThickness
        {
            get
            {
                return _currentThickness;
            }
            set
            {
                if (_currentThickness == value)
                    return;

                _currentThickness = value;
                // Any thickness choice marks the control option as selected before
                // CurrentThickness is announced.
                ControlOptionSelected = true;
                OnPropertyChanged(nameof(CurrentThickness));
            }
        }

        public bool ControlOptionSelected
        {
            get
            {
                return _controlOptionSelected;
            }
            set
            {
                if (_controlOptionSelected == value) return;
                _controlOptionSelected = value;
                OnPropertyChanged(nameof(ControlOptionSelected));
            }
        }

        public ObservableCollection<AddModDTO> CurrentDefaultAddMods
        {
            get
            {
                return _currentDefaultAddMods;
            }
            set
            {
                if (_currentDefaultAddMods == value)
                    return;

                _currentDefaultAddMods = value;
                OnPropertyChanged(nameof(CurrentDefaultAddMods));
            }
        }

        public ORTHOTICTOPCOVER SelectedTopCover
        {
            get
            {
                return _selectedTopCover;
            }
            set
            {
                if (_selectedTopCover == value)
                    return;

                _selectedTopCover = value;
                OnPropertyChanged(nameof(TopCoverSelectCurrentCommand));
                OnPropertyChanged(nameof(SelectedTopCover));
            }
        }

        public bool? IsFootwearOrthotic
        {
            get
            {
                return _isFootwearOrthotic;
            }
            set
            {
                if (_isFootwearOrthotic == value)
                    return;

                _isFootwearOrthotic = value;
                OnPropertyChanged(nameof(IsFootwearOrthotic));
            }
        }

        public OrthoticItem OrthoticItem
        {
            get
            {
                // Casts the base Product. The result is null when Product is not an OrthoticItem.
                return Product as OrthoticItem;
            }
        }

        private OrthoticItem _orthotic;
        /// <summary>
        /// Holds the orthotic that GetProduct loads from the data service. GetProduct writes the
        /// field directly, so no notification is raised then.
        /// </summary>
        public OrthoticItem Orthotic
        {
            get
            {
                return _orthotic;
            }
            set
            {
                if (_orthotic == value)
                    return;

                _orthotic = value;
                OnPropertyChanged(nameof(Orthotic));
            }
        }

        public OrthoticViewModel(int wizardId, OrderSummaryViewModel summaryViewModel)
        { 
            // The service must be resolved before InitOptions and any later data call.
            _dataaccess = ServiceLocator.GetService<IProductDataService>();
            InitOptions();
            CurrentOrderSummaryViewModel = summaryViewModel;
            WizardId = wizardId;
            // The object subscribes to its own change events. OrthoticViewModel_PropertyChanged
            // turns property changes into summary updates.
            this.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(OrthoticViewModel_PropertyChanged);
        }

        public override void Initialize(WizardContext context)
        {
            // The top cover source must be set before GetProduct runs further down, because
            // GetProduct searches _topCovers.View for the length's default cover.
            _topCovers.Source = GetTopCovers();
            base.Initialize(context);
            // Fresh, unchecked option objects replace those made in the constructor, so no check
            // state carries over from an earlier visit to this step. The field is written
            // directly, so no Options notification fires.
            InitOptions();

            // Choices are cleared through their fields, not their setters, so no PropertyChanged
            // fires and CreateSummary cannot rebuild the summary from half-reset state.
            _currentOption = null;
            _currentThickness = null;
            _controlOptionSelected = false;
            _currentTopCoverLength = null;
            _currentDefaultAddMods = null;
            if (_topCovers != null)
                _topCovers.View.Cast<ORTHOTICTOPCOVER>().ToList().ForEach(t => t.IsDefault = false);

            // ContextObjects[1], when present, is cast to SummaryIndex. Only FootwearOrthotic
            // changes behaviour here; other values leave IsFootwearOrthotic as it was.
            if (context != null && context.ContextObjects != null && context.ContextObjects.Length > 1)
            {
                if ((SummaryIndex)context.ContextObjects[1] == Globals.SummaryIndex.FootwearOrthotic)
                    IsFootwearOrthotic = true;
            }

            OrderSummaryDetail summary;

            // The product comes from the existing summary entry: the FootwearOrthotic entry for
            // the footwear case, otherwise the Product entry. If no entry matches, Product keeps
            // its earlier value.
            if (CurrentOrderSummaryViewModel != null && CurrentOrderSummaryViewModel.SummaryList.Count > 0)
            {
                if (IsFootwearOrthotic == true)
                {
                    OrderSummaryDetail summaryOrthotic = CurrentOrderSummaryViewModel.SummaryList.FirstOrDefault(s => s.Index == Globals.SummaryIndex.FootwearOrthotic);
                    if (summaryOrthotic != null)
                    {
                        ORDERDETAIL ordetail = summaryOrthotic.OrderObject as ORDERDETAIL;
                        Product = ordetail.OrderedItem as Product;
                    }
                }
                else
                {
                    OrderSummaryDetail summary1 = CurrentOrderSummaryViewModel.SummaryList.FirstOrDefault(s => s.Index == Globals.SummaryIndex.Product);
                    if (summary1 != null)
                    {
                        ORDERDETAIL ordetail = summary1.OrderObject as ORDERDETAIL;
                        Product = ordetail.OrderedItem as Product;
                    }
                }
            }
            // Product must be non-null here. GetProduct also picks the first length and its
            // default cover, which the restore below may override.
            GetProduct(Product.WebProductId);
            summary = CurrentOrderSummaryViewModel.SummaryList.FirstOrDefault(s => s.Index == SummaryIndex.OrthoticTopCoverLength);
            if (summary != null)
            {
                ORDERDETAIL topCoverLengthdetail = summary.OrderObject as ORDERDETAIL;
                // PRODUCTID was saved as a Guid string by CreateSummary, so it is parsed back to
                // find the matching length. If nothing matches, the length becomes null.
                _currentTopCoverLength = TopCoverLengths.FirstOrDefault(t => t.ProductId == System.Guid.Parse(topCoverLengthdetail.PRODUCTID));
                if (_currentTopCoverLength != null)
                {
                    _currentTopCover = _topCovers.View.Cast<ORTHOTICTOPCOVER>().FirstOrDefault(t => t.ORTHOTICTOPCOVERID == topCoverLengthdetail.TOPCOVERID);

                    _selectedTopCover = _currentTopCover;
                }
                if (topCoverLengthdetail.ADDMODOPTION != null)
                {
                    _currentOption = _options.FirstOrDefault(o => o.Id == topCoverLengthdetail.ADDMODOPTION);
                    // Default add-mods are reloaded only when the summary was not regenerated.
                    // SetDefaultAddMods also removes the existing AddMods summary entries.
                    if (!summary.IsRegenerated)
                    {
                        SetDefaultAddMods();
                    }
                    // This assumes a stored ADDMODOPTION always matches one of the ids 0, 1 or 2
                    // from InitOptions.
                    _currentOption.SetCheckValue(true);
                }

                // Thickness is matched by its display name, which is what CreateSummary stored in
                // THICKNESSNAME.
                _currentThickness = _thicknesses.FirstOrDefault(t => t.Name == topCoverLengthdetail.THICKNESSNAME);

                if (_currentThickness != null)
                {
                    _currentThickness.SetCheckValue(true);
                }

                if (_currentTopCoverLength != null)
                {
                    _currentTopCover = topCoverLengthdetail.OrderedItem as ORTHOTICTOPCOVER;
                    _selectedTopCover = _currentTopCover;
                }
            }
            else
            {
                // With no saved length entry, the first length is used. The result is null when
                // the product has no lengths.
                _currentTopCoverLength = TopCoverLengths.FirstOrDefault();
            }

            // With exactly one thickness available, it is chosen automatically.
            if (CurrentThickness == null && _thicknesses.Count == 1)
            {
                _currentThickness = _thicknesses[0];
                _currentThickness.IsChecked = true;
            }

            // Sets IsValid and CanbeOrdered for the restored choices and writes the wizard's
            // outgoing context.
            Validate();
        }

        private void InitOptions()
        {
            // Id 0 gets plain defaults, id 1 the lab-discretion defaults, and id 2 plain defaults
            // but blocks CanbeOrdered in Validate.
            _options = new OrthoticOption[]
                {
                    new OrthoticOption {Id = 0, Name = TeltaTec.Resources.Strings.TCSOrthoticViewModel_titleNoAdditional},
                    new OrthoticOption {Id = 1, Name = TeltaTec.Resources.Strings.TCSOrthoticViewModel_titleLabDiscretion},
                    new OrthoticOption {Id = 2, Name = TeltaTec.Resources.Strings.TCSOrthoticViewModel_titleSelectYourOwn},
                };

            foreach (var option in _options)
            {
                // Checking an option makes it CurrentOption through Option_PropertyChanged.
                option.PropertyChanged += Option_PropertyChanged;
            }
        }

        protected override void GetProduct(string webProductId)
        {
            // The orthotic, thicknesses and lengths are all written straight into backing fields,
            // so bindings are not notified by this call.
            _orthotic = _dataaccess.GetOrthotic(webProductId, out _thicknesses, out _topCoverLengths);
            if (_topCoverLengths != null && _topCoverLengths.Count > 0)
            {
                _currentTopCoverLength = _topCoverLengths[0];
                // Looks up the first length's default cover in the top cover view. It reads
                // CurrentTopCoverLength, which returns the field set on the previous line.
                _currentTopCover = _topCovers.View.Cast<ORTHOTICTOPCOVER>().FirstOrDefault(t => t.ORTHOTICTOPCOVERID == CurrentTopCoverLength.DefaultTopCover.ORTHOTICTOPCOVERID);
                if (_currentTopCover != null)
                {
                    _selectedTopCover = _currentTopCover;
                    _currentTopCover.IsDefault = true;
                }
            }

            // Both collections are passed to the base's RegisterControls. Thickness check changes
            // are handled in OnControlPropertyChanged.
            RegisterControls(_topCoverLengths);
            RegisterControls(_thicknesses);
        }

        private ObservableCollection<Models.ORTHOTICTOPCOVER> GetTopCovers()
        {
            return _dataaccess.GetOrthoticTopCovers();
        }

        CollectionViewSource _topCovers = new CollectionViewSource();
        public CollectionViewSource TopCovers
        {
            get
            {
                return _topCovers;
            }
            set
            {
                if (_topCovers == value)
                    return;

                _topCovers = value;
                // Announcing the customize command makes bindings re-read it along with the new
                // source.
                OnPropertyChanged(nameof(TopCoverCustomizeCommand));
                OnPropertyChanged(nameof(TopCovers));
            }
        }

        private void OrthoticViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Handles events raised through the setters. Initialize writes fields directly, so its
            // restore does not reach these branches.
            if (e.PropertyName == "CurrentTopCover")
            {
                CreateSummary();
            }
            else if (e.PropertyName == "CurrentTopCoverLength")
            {
                if (_currentTopCoverLength!= null)
                {
                    // Marks as default only the cover whose id equals the new length's
                    // DefaultTopCover id. Every other cover is unmarked.
                    _topCovers.View.Cast<ORTHOTICTOPCOVER>().ToList().ForEach(t => t.IsDefault = t.ORTHOTICTOPCOVERID == _currentTopCoverLength.DefaultTopCover.ORTHOTICTOPCOVERID ? true : false);
                }
                // Add-mods are reloaded before the summary is rebuilt, because CreateSummary
                // recreates the AddMods entries from CurrentDefaultAddMods.
                SetDefaultAddMods();
                CreateSummary();
            }
            else if (e.PropertyName == "CurrentOption")
            {
                SetDefaultAddMods();
                CreateSummary();
                // CreateSummary already ends in Validate, so validation runs twice on this path.
                Validate();
            }
            else if (e.PropertyName == "CurrentThickness")
            {
                CreateSummary();
            }
        }


        void Option_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsChecked")
            {
                var option = sender as OrthoticOption;
                // Only checking matters: unchecking an option leaves CurrentOption unchanged.
                if (option.IsChecked)
                {
                    CurrentOption = option;
                }
            }
        }

        protected override void OnControlPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender is OrthoticThickness)
            {
                if (e.PropertyName == "IsChecked")
                {
                    var thickness = sender as OrthoticThickness;
                    // Works like the option handler. A thickness becomes current only when it is
                    // checked, and that also sets ControlOptionSelected.
                    if (thickness.IsChecked)
                        CurrentThickness = thickness;
                }
            }
        }

        private void SetDefaultAddMods()
        {
            // ToArray copies the matches before removing them, because removing from SummaryList
            // while the Where query is still enumerating it would fail.
            OrderSummaryDetail[] oldAddMods = CurrentOrderSummaryViewModel.SummaryList.Where(o => o.Index == Globals.SummaryIndex.AddMods).ToArray();
            if (oldAddMods != null)
            {
                foreach (var summary in oldAddMods)
                {
                    CurrentOrderSummaryViewModel.SummaryList.Remove(summary);
                }
            }

            // No option and id 0 both load defaults with the flag false. Id 1 passes true. Id 2
            // also passes false. If no length is selected, CurrentDefaultAddMods keeps its
            // previous value.
            if (CurrentOption == null || CurrentOption.Id == 0)
            {
                if (CurrentTopCoverLength != null)
                    CurrentDefaultAddMods = _dataaccess.GetDefaultAddMods(CurrentTopCoverLength.TopCoverLengthId, false);
            }
            else if (CurrentOption != null && CurrentOption.Id == 1)
            {
                if (CurrentTopCoverLength != null)
                {
                    CurrentDefaultAddMods = _dataaccess.GetDefaultAddMods(CurrentTopCoverLength.TopCoverLengthId, true);
                }
            }
            else if (CurrentOption != null && CurrentOption.Id == 2)
            {
                if (CurrentTopCoverLength != null)
                    CurrentDefaultAddMods = _dataaccess.GetDefaultAddMods(CurrentTopCoverLength.TopCoverLengthId, false);
            }
        }

        /// <summary>
        /// Rebuilds every summary entry for this step from the current selections: the product,
        /// control option, top cover length and one entry per default add-mod. It finishes with
        /// Validate.
        /// </summary>
        private void CreateSummary()
        {
            ORDERDETAIL productDetail = new ORDERDETAIL();
            productDetail.PRODUCTKIND = ProductKind;
            productDetail.OrderedItem = Product;
            // The product entry goes under FootwearOrthotic in the footwear case, otherwise under
            // Product, matching the lookup in Initialize.
            if (IsFootwearOrthotic == true)
                CreateSummaryDetail(Globals.SummaryIndex.FootwearOrthotic, new Globals.OrderSummaryDesc("", Product.WebProductName, ""), Product.ThumbnailImage, null, productDetail);
            else
                CreateSummaryDetail(Globals.SummaryIndex.Product, new Globals.OrderSummaryDesc("", Product.WebProductName, ""), Product.ThumbnailImage, null, productDetail);

            

            ORDERDETAIL orderDetail = new ORDERDETAIL();
            string prodDescr = string.Empty;

            if (CurrentThickness != null)
            {
                prodDescr = CurrentThickness.Name;
                orderDetail.THICKNESSNAME = CurrentThickness.Name;
            }
            else if (Product.WebProductName== "DiabeticFlex")
            {
                    orderDetail.THICKNESSNAME = "Not Applicable";
            }

            if (CurrentOption != null)
            {
                orderDetail.ADDMODOPTION = CurrentOption.Id;
            }

            if (CurrentTopCoverLength != null)
            {
                // Stored as a string. Initialize turns it back into a Guid to find the length
                // again.
                orderDetail.PRODUCTID = CurrentTopCoverLength.ProductId.ToString();
                orderDetail.PRODUCTNUMBER = CurrentTopCoverLength.ProductNumber;
                orderDetail.PRODUCTKIND = ProductKind;
                orderDetail.OrderedItem = CurrentTopCover;

                // The ControlOption entry appears only when a thickness is chosen. It shows the
                // thickness name.
                if (CurrentThickness != null)
                {
                    CreateSummaryDetail(Globals.SummaryIndex.ControlOption, new Globals.OrderSummaryDesc(TeltaTec.Resources.Strings.OBDAVIO_ProductListViewModel_ControlOption, prodDescr, ""), null);
                }
                    if (CurrentTopCover != null)
                    {
                        orderDetail.TOPCOVERID = CurrentTopCover.ORTHOTICTOPCOVERID;
                        // With a top cover, the entry text is the length name and cover name
                        // joined by a comma, and both thumbnails are shown.
                        CreateSummaryDetail(Globals.SummaryIndex.OrthoticTopCoverLength, new Globals.OrderSummaryDesc(TeltaTec.Resources.Strings.OBDAVIO_ProductListViewModel_Topcover, CurrentTopCoverLength.Name + ", " + CurrentTopCover.TOPCOVERNAME, "")
                                            , CurrentTopCoverLength.ThumbnailImage, CurrentTopCover.THUMBNAILIMAGE, orderDetail,  false, true);
                    }
                    else
                    {
                        CreateSummaryDetail(Globals.SummaryIndex.OrthoticTopCoverLength, new Globals.OrderSummaryDesc(TeltaTec.Resources.Strings.OBDAVIO_ProductListViewModel_Topcover, CurrentTopCoverLength.Name, ""), CurrentTopCoverLength.ThumbnailImage, null, orderDetail);
                    }
            }

            if (CurrentDefaultAddMods != null)
            {
                foreach (AddModDTO dto in CurrentDefaultAddMods)
                {
                    AddModDTO tdto = new AddModDTO();
                    tdto.AddMod = dto.AddMod;
                    tdto.Details = new List<ADDMODDETAIL>();
                    string stemString = dto.AddMod.ADDMODNAME;
                    string detailsStringLeft = string.Empty;
                    string detailsStringRight = string.Empty;
                    // Status 2 splits each detail into a left copy (LeftRight 1) and a right copy
                    // (LeftRight 2). For example, values A and B give left text A, B and right
                    // text A, B, each with its localized label, and four details in tdto.
                    if (dto.AddMod.ADDSMODSSTATUS == 2)
                    {
                        foreach (ADDMODDETAIL sdetail in dto.Details)
                        {
                            var detail = new ADDMODDETAIL();
                            detail.AddModDetailId = sdetail.AddModDetailId;
                            detail.AddModId = sdetail.AddModId;
                            detail.Category = sdetail.Category;
                            detail.LabDescretionDefault = sdetail.LabDescretionDefault;
                            detail.NoAddsModsDefault = sdetail.NoAddsModsDefault;
                            detail.RightValue = sdetail.RightValue;
                            detail.Value = sdetail.Value;

                            // Builds a comma-separated list. Only the first value goes in without
                            // a separator.
                            if (detailsStringLeft != string.Empty)
                            {
                                detailsStringLeft += ", " + sdetail.Value;
                                
                            }
                            else
                                detailsStringLeft += sdetail.Value;

                            detail.LeftRight = 1;
                            detail.SetCheckValue(true);
                            tdto.Details.Add(detail);

                            ADDMODDETAIL rightdetail = new ADDMODDETAIL();
                            rightdetail.AddModDetailId = sdetail.AddModDetailId;
                            rightdetail.AddModId = sdetail.AddModId;
                            rightdetail.Category = sdetail.Category;
                            rightdetail.LabDescretionDefault = sdetail.LabDescretionDefault;
                            rightdetail.NoAddsModsDefault = sdetail.NoAddsModsDefault;
                            rightdetail.RightValue = sdetail.RightValue;
                            rightdetail.Value = sdetail.Value;

                            if (detailsStringRight != string.Empty)
                            {
                                detailsStringRight += ", " + sdetail.Value;

                            }
                            else
                                detailsStringRight += sdetail.Value;

                            rightdetail.LeftRight = 2;
                            rightdetail.SetRightCheckValue(true);
                            tdto.Details.Add(rightdetail);
                        }
                        if (detailsStringLeft != string.Empty)
                            detailsStringLeft = TeltaTec.Resources.Strings.OBDAVIO_ProductListViewModel_Left + detailsStringLeft;
                        if (detailsStringRight != string.Empty)
                            detailsStringRight = TeltaTec.Resources.Strings.OBDAVIO_ProductListViewModel_Right + detailsStringRight;
                    }
                    else 
                    {

                        // For other statuses, the source detail objects themselves are marked
                        // unsided (LeftRight 0), checked, and added, rather than copied.
                        foreach (ADDMODDETAIL sdetail in dto.Details)
                        {
                            if (detailsStringLeft != string.Empty)
                            {
                                detailsStringLeft += ", " + sdetail.Value;

                            }
                            else
                                detailsStringLeft += sdetail.Value;
                            
                            sdetail.LeftRight = 0;
                            sdetail.SetCheckValue(true);
                            tdto.Details.Add(sdetail);
                        }
                    }
                    // The separator is added to the add-mod name only when at least one side has
                    // detail text.
                    if (detailsStringLeft != string.Empty || detailsStringRight != string.Empty)
                    {
                        stemString += " : ";
                    }
                    // Each add-mod gets its own entry keyed by its id, under the wizard id that
                    // GetSpecialWizardId(1) returns, and carries the add-mod's importance level.
                    CreateSummaryDetail(Globals.SummaryIndex.AddMods, Globals.CommonServices.GetSpecialWizardId(1), dto.AddMod.ADDMODID.ToString(), dto.AddMod.ADDMODID.ToString(), new Globals.OrderSummaryDesc(stemString, detailsStringLeft, detailsStringRight), _defaultMark, null, tdto, tdto.AddMod.IMPORTANCELEVEL, true, true);
                    
                }
            }
            

            Validate();
        }

        protected override void Validate()
        {
            // Thickness is required for IsValid only when the product offers thicknesses. Length,
            // top cover and option are always required.
            if (_thicknesses.Count > 0)
                if (CurrentThickness != null && CurrentTopCoverLength != null && CurrentTopCover != null && CurrentOption != null)
                {
                    IsValid = true;
                }
                else
                {
                    IsValid = false;
                }
            else
                if (CurrentTopCoverLength != null && CurrentTopCover != null && CurrentOption != null)
            {
                IsValid = true;
            }
            else
            {
                IsValid = false;
            }

            // CanbeOrdered always needs a thickness and rejects option 2. For example, a product
            // with no thicknesses and option 1 gives IsValid true but CanbeOrdered false.
            if (CurrentThickness != null && CurrentTopCoverLength != null && CurrentTopCover != null && CurrentOption != null && CurrentOption.Id != 2)
            {
                CanbeOrdered = true;
            }
            else
            {
                CanbeOrdered = false;
            }

            SetWizardNextContext();
        }

        private void SetWizardNextContext()
        {
            // Creates a one-slot context array when none exists. Slot 0 holds the chosen option id
            // for the next wizard step.
            if (WizardContextOutObject.ContextObjects == null)
                WizardContextOutObject.ContextObjects = new object[1];

            // With no option chosen, any earlier value in slot 0 is left in place.
            if (_currentOption != null)
            {
                WizardContextOutObject.ContextObjects[0] = _currentOption.Id;
            }
        }

        /// <summary>
        /// Display list of top covers where user can customize the product
        /// </summary>
        public ICommand TopCoverCustomizeCommand
        {
            get
            {
                // Every read builds a new RelayCommand. The setters raise this command's name so
                // that bindings pick up a fresh instance.
                return new RelayCommand(OnTopCoverCustomized);
            }
        }

        public ICommand TopCoverSelectCommand
        {
            get
            {
                // The selected cover arrives as the command parameter.
                return new RelayCommand<ORTHOTICTOPCOVER>(OnTopCoverSelected);
            }
        }

        public ICommand TopCoverSelectDefaultCommand
        {
            get
            {
                return new RelayCommand(OnTopCoverDefaultSelected);
            }
        }

        public ICommand TopCoverSelectCurrentCommand
        {
            get
            {
                return new RelayCommand(OnTopCoverCurrentSelected);
            }
        }

        public ICommand CancelTopCoverSelectCommand
        {
            get
            {
                return new RelayCommand(OnTopCoverSelectorCanceled);
            }
        }

        private void OnTopCoverCustomized()
        {
            // Each opening creates a new dialog, kept in _dialog so the selection and cancel
            // handlers can close it.
            _dialog = new TopCoverListDialog();
            _dialog.Owner = Application.Current.MainWindow;
            if (_currentTopCover != null)
            {
                // The view's current item is moved to the cover matching the current one by id, so
                // the list opens with it selected.
                var moveTo = _topCovers.View.Cast<ORTHOTICTOPCOVER>().FirstOrDefault(t=>t.ORTHOTICTOPCOVERID == _currentTopCover.ORTHOTICTOPCOVERID);
                _topCovers.View.MoveCurrentTo(moveTo);
            }
            // The dialog binds to this object's commands and top cover view. ShowDialog blocks
            // until one of the close handlers runs.
            _dialog.DataContext = this;
            _dialog.ShowDialog();
        }

        TopCoverListDialog _dialog;
        /// <summary>
        /// Assigning CurrentTopCover rebuilds the summary through the change handler before the
        /// dialog closes. It needs the dialog opened by OnTopCoverCustomized.
        /// </summary>
        private void OnTopCoverSelected(ORTHOTICTOPCOVER selectedTopCover)
        {
            CurrentTopCover = selectedTopCover;
            _dialog.Close();
        }

        private void OnTopCoverDefaultSelected()
        {
            // Uses the current length's default cover object, so a length must be selected.
            CurrentTopCover = _currentTopCoverLength.DefaultTopCover;
            _dialog.Close();
        }

        private void OnTopCoverCurrentSelected()
        {
            // Returns to the cover recorded at load time. If none was recorded, the current cover
            // stays.
            if (_selectedTopCover != null)
            {
                CurrentTopCover = _selectedTopCover;
            }
            _dialog.Close();
        }

        private void OnTopCoverSelectorCanceled()
        {
            _dialog.Close();
        }

        /// <summary>
        /// Both flags start true and raise a change event only when the value actually changes.
        /// </summary>
        private bool _Ex1IsExpanded = true;
        public bool Ex1IsExpanded
        {
            get
            {
                return _Ex1IsExpanded;
            }

            set
            {
                if (_Ex1IsExpanded == value)
                    return;
                _Ex1IsExpanded = value;
                OnPropertyChanged(nameof(Ex1IsExpanded));
            }
        }

        private bool _Ex2IsExpanded = true;
        public bool Ex2IsExpanded
        {
            get
            {
                return _Ex2IsExpanded;
            }

            set
            {
                if (_Ex2IsExpanded == value)
                    return;
                _Ex2IsExpanded = value;
                OnPropertyChanged(nameof(Ex2IsExpanded));
            }
        }

        /// <summary>
        /// Both IDataErrorInfo members return null, so bindings report no errors. Validity is
        /// tracked through IsValid instead.
        /// </summary>
        public string Error => null;

        public string this[string columnName] => null;
    }
}

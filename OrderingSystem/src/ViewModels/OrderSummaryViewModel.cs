using OrderingSystem.Commands;
using OrderingSystem.Compares;
using OrderingSystem.Globals;
using OrderingSystem.Models;
using System;
using System.Collections.ObjectModel;
using System.Windows.Data;
using System.Windows.Input;
namespace OrderingSystem.ViewModels
{
    /// <summary>
    /// Summary View
    /// </summary>
    public class OrderSummaryViewModel : ViewModelBase
    {
        /// <summary>
        /// Raised when a row's select command runs; the args carry a wizard context whose first
        /// object is "summary" so the owning wizard step knows to reopen that entry.
        /// </summary>
        public event EventHandler SummaryDetailSelected;
        public event EventHandler SummaryDetailRemoved;

        private bool _isBtnEditable = false;
        private CollectionViewSource _summaryViewSource = new CollectionViewSource();



        /// <summary>
        /// Initializes a new instance of the <see cref="OrderSummaryViewModel" /> class.
        /// </summary>
        public OrderSummaryViewModel()
        {
            SummaryList = new ObservableCollection<OrderSummaryDetail>();
        }

        public event EventHandler SummaryDetailHighlighted;

        private OrderSummaryDetail _selectedOrderSummaryDetail;
        /// <summary>
        /// Gets or sets the selected order summary detail.
        /// </summary>
        /// <value>
        /// The selected order summary detail.
        /// </value>
        public OrderSummaryDetail SelectedOrderSummaryDetail
        {
            get { return _selectedOrderSummaryDetail; }
            set
            {
                // Reference comparison; setting the same row again raises neither the highlight
                // event nor a property change.
                if (_selectedOrderSummaryDetail == value)
                {
                    return;
                }

                _selectedOrderSummaryDetail = value;

                // Clearing the selection (null) raises no highlight event, only the property
                // change.
                if (_selectedOrderSummaryDetail != null && SummaryDetailHighlighted != null)
                {
                    SummaryDetailArgs args = new SummaryDetailArgs();
                    args.SummaryDetail = _selectedOrderSummaryDetail;
                    // Listeners compare WizardId with their own and ignore rows owned by other
                    // steps.
                    args.WizardId = _selectedOrderSummaryDetail.OwnerWizardId;

                    SummaryDetailHighlighted(this, args);
                }

                OnPropertyChanged("SelectedOrderSummaryDetail");
            }
        }

        private int _isShowQuantity;
        private ObservableCollection<OrderSummaryDetail> _summaryList;

        /// <summary>
        /// Gets or sets the summary list.
        /// </summary>
        /// <value>
        /// The summary list.
        /// </value>
        public ObservableCollection<OrderSummaryDetail> SummaryList
        {
            get { return _summaryList; }
            set
            {
                if (_summaryList == value)
                {
                    return;
                }

                // The view is taken from the view source only after its Source is set, so the
                // custom sort is applied to the view of the new list.
                _summaryList = value;
                SummaryListViewsource.Source = _summaryList;

                // Replacing the list builds a new view, so the custom sort must be set again each
                // time; without it the rows show in insertion order.
                SummaryListView = (ListCollectionView)_summaryViewSource.View;
                SummaryListView.CustomSort = new OrderSummarySortCompare();

                OnPropertyChanged("SummaryList");
            }
        }

        /// <summary>
        /// Gets or sets the show quantity value.
        /// </summary>
        /// <value>
        /// The show quantity value.
        /// </value>
        public int IsShowQuantity
        {
            get { return _isShowQuantity; }
            set
            {
                if (_isShowQuantity == value)
                {
                    return;
                }

                _isShowQuantity = value;

                OnPropertyChanged("IsShowQuantity");
            }
        }

        /// <summary>
        /// Gets or sets enable edit button.
        /// </summary>
        /// <value>
        /// enable edit button.
        /// </value>
        public bool IsbtnEditable
        {
            get { return _isBtnEditable; }
            set
            {
                if (_isBtnEditable == value)
                {
                    return;
                }
                _isBtnEditable = value;
                OnPropertyChanged("IsbtnEditable");
            }
        }

        public CollectionViewSource SummaryListViewsource
        {

            get { return _summaryViewSource; }
            set
            {
                if (_summaryViewSource == value)
                {
                    return;
                }

                _summaryViewSource = value;
                OnPropertyChanged("SummaryListViewsource");
            }

        }

        private ListCollectionView _summaryListView;
        /// <summary>
        /// Gets or sets the summary list view.
        /// </summary>
        /// <value>
        /// The summary list view.
        /// </value>
        public ListCollectionView SummaryListView
        {
            get { return _summaryListView; }
            set
            {
                if (_summaryListView == value)
                {
                    return;
                }

                _summaryListView = value;
                OnPropertyChanged("SummaryListView");
            }
        }

        /// <summary>
        /// Gets the summary select command.
        /// </summary>
        /// <value>
        /// The summary select command.
        /// </value>
        public ICommand SummarySelectCommand
        {
            get
            {
                // A new command object is made on every get; binding to it never sees a shared
                // instance.
                return new RelayCommand<OrderSummaryDetail>(new Action<OrderSummaryDetail>(OnSummarySelected));
            }
        }

        /// <summary>
        /// Gets the summary remove command.
        /// </summary>
        /// <value>
        /// The summary remove command.
        /// </value>
        public ICommand SummaryRemoveCommand
        {
            get
            {
                return new RelayCommand<OrderSummaryDetail>(new Action<OrderSummaryDetail>(OnSummaryRemoved));
            }
        }


        /// <summary>
        /// Called when [summary selected].
        /// </summary>
        /// <param name="seletedSummaryDetail">The seleted summary detail.</param>
        private void OnSummarySelected(OrderSummaryDetail seletedSummaryDetail)
        {
            if (SummaryDetailSelected != null)
            {
                SummaryDetailArgs args = new SummaryDetailArgs();
                args.SummaryDetail = seletedSummaryDetail;
                // A null parameter would throw here because OwnerWizardId is read without a check.
                args.WizardId = seletedSummaryDetail.OwnerWizardId;

                args.Context = new Models.WizardContext();
                // Layout read by OrthoticAddModViewModel.Initialize: index 0 is the "summary"
                // marker, index 1 is the chosen row.
                args.Context.ContextObjects = new object[2];
                args.Context.ContextObjects[0] = "summary";
                args.Context.ContextObjects[1] = seletedSummaryDetail;

                SummaryDetailSelected(this, args);
            }
        }

        /// <summary>
        /// Called when [summary removed].
        /// </summary>
        /// <param name="seletedSummaryDetail">The seleted summary detail.</param>
        private void OnSummaryRemoved(OrderSummaryDetail seletedSummaryDetail)
        {
            if (SummaryDetailRemoved != null)
            {
                SummaryDetailArgs args = new SummaryDetailArgs();
                // No handler attached means the remove request is dropped and the row stays in the
                // list.
                args.WizardId = seletedSummaryDetail.OwnerWizardId;
                args.SummaryDetail = seletedSummaryDetail;
                SummaryDetailRemoved(this, args);
            }
        }
    }
}

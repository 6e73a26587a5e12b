using System;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Linq.Expressions;
using System.Windows.Data;

namespace OrderingSystem.Models
{
    /// <summary>
    /// A named group of the order list: the predicate that selects its orders, the view that
    /// shows them, their count and the current selection.
    /// </summary>
    public class OrderFilter : EntityObject
    {
        private int _id;
        private string _name;
        private Expression<Func<ORDER, bool>> _expression;
        private Func<ORDER, bool> _lamdaQuery;
        private int _orderAmount;
        private bool _isExpanded;
        private ListCollectionView _filteredOrders;
        private ORDER _selectedOrder;
        private string _searchResult;

        /// <summary>
        /// Unlike IsExpanded and SelectedOrder, these setters raise PropertyChanged on every
        /// assignment, even when the value is unchanged.
        /// </summary>
        public int Id { get => _id; set { _id = value; OnPropertyChanged("Id"); } }

        public string Name { get => _name; set { _name = value; OnPropertyChanged("Name"); } }

        /// <summary>
        /// Expression and LamdaQuery are set separately. Nothing here keeps the delegate in step
        /// with the expression, so changing one leaves the other as it was.
        /// </summary>
        public Expression<Func<ORDER, bool>> Expression { get => _expression; set { _expression = value; OnPropertyChanged("Expression"); } }

        public Func<ORDER, bool> LamdaQuery { get => _lamdaQuery; set { _lamdaQuery = value; OnPropertyChanged("LamdaQuery"); } }

        /// <summary>
        /// This is a stored count, not computed from FilteredOrders. It changes only when assigned.
        /// </summary>
        public int OrderAmount { get => _orderAmount; set { _orderAmount = value; OnPropertyChanged("OrderAmount"); } }

        public string SearchResult { get => _searchResult; set { _searchResult = value; OnPropertyChanged("SearchResult"); } }

        public ListCollectionView FilteredOrders { get => _filteredOrders; set { _filteredOrders = value; OnPropertyChanged("FilteredOrders"); } }

        public bool IsExpanded
        {
            get => _isExpanded;
            set
            {
                if (_isExpanded == value) return;
                _isExpanded = value;
                OnPropertyChanged("IsExpanded");
            }
        }

        public ORDER SelectedOrder
        {
            get => _selectedOrder;
            set
            {
                if (_selectedOrder == value) return;
                _selectedOrder = value;
                OnPropertyChanged("SelectedOrder");
            }
        }
    }
}

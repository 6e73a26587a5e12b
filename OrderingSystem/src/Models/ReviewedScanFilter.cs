/*
 * Holds one named filter over ScanDTO items: a predicate kept both as an expression tree and as a
 * delegate, a count, an expander state, the ListCollectionView of items and the item selected in
 * it. The two predicate forms are stored independently, and setting one does not update the other.
 * Each setter skips unchanged values before raising the EntityObject notifications.
 */
using System;
using System.Linq.Expressions;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Windows.Data;

namespace OrderingSystem.Models
{
    public class ReviewedScanFilter : EntityObject
    {
        private int _id;
        private string _name;
        private Expression<Func<ScanDTO, bool>> _expression;
        private Func<ScanDTO, bool> _lamdaQuery;
        private int _amount;
        private bool _isExpanded;
        private ListCollectionView _filteredEntities;
        private ScanDTO _selectedEntity;

        public int Id
        {
            get => _id;
            set
            {
                if (_id == value) return;
                OnPropertyChanging("Id");                
                _id = value;
                OnPropertyChanged("Id");
            }
        }

        public string Name
        {
            get => _name;
            set
            {
                if (string.Equals(_name, value, StringComparison.Ordinal)) return;
                OnPropertyChanging("Name");                
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        public Expression<Func<ScanDTO, bool>> Expression
        {
            get => _expression;
            set
            {
                // Expression trees here, and delegates in LamdaQuery, are compared by reference,
                // so an equivalent but newly built predicate still counts as a change.
                if (_expression == value) return;
                OnPropertyChanging("Expression");
                _expression = value;
                OnPropertyChanged("Expression");
            }
        }

        public Func<ScanDTO, bool> LamdaQuery
        {
            get => _lamdaQuery;
            set
            {
                if (_lamdaQuery == value) return;
                OnPropertyChanging("LamdaQuery");                
                _lamdaQuery = value;
                OnPropertyChanged("LamdaQuery");
            }
        }

        public int Amount
        {
            get => _amount;
            set
            {
                if (_amount == value) return;
                OnPropertyChanging("Amount");                
                _amount = value;
                OnPropertyChanged("Amount");
            }
        }

        public bool IsExpanded
        {
            get => _isExpanded;
            set
            {
                if (_isExpanded == value) return;
                OnPropertyChanging("IsExpanded");                
                _isExpanded = value;
                OnPropertyChanged("IsExpanded");
                // IsExpanded and SelectedEntity also call the base ReportPropertyChanged after
                // OnPropertyChanged, so these two changes go through the entity's reporting path
                // as well as the plain notification.
                ReportPropertyChanged("IsExpanded");
            }
        }

        /// <summary>
        /// Notifies only when a different view instance is assigned; changes inside the view's
        /// collection raise nothing on this object.
        /// </summary>
        public ListCollectionView FilteredEntities
        {
            get => _filteredEntities;
            set
            {
                if (_filteredEntities == value) return;
                OnPropertyChanging("FilteredEntities");                
                _filteredEntities = value;
                OnPropertyChanged("FilteredEntities");
            }
        }

        public ScanDTO SelectedEntity
        {
            get => _selectedEntity;
            set
            {
                // Reference comparison: a different ScanDTO instance counts as a change even if
                // its contents match.
                if (_selectedEntity == value) return;
                OnPropertyChanging("SelectedEntity");                
                _selectedEntity = value;
                OnPropertyChanged("SelectedEntity");
                ReportPropertyChanged("SelectedEntity");
            }
        }
    }
}

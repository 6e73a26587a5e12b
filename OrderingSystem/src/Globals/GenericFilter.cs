using System;
using System.Data.Entity;
using System.Data.Entity.Core.EntityClient;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Windows.Data;

namespace OrderingSystem.Globals
{
    /// <summary>
    /// Represents a class to store the filter details.
    /// </summary>
    /// <seealso cref="System.Data.Entity.Core.Objects.DataClasses.EntityObject" />
    public class GenericFilter : EntityObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GenericFilter"/> class.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="name">The name.</param>
        public GenericFilter(int id, string name)
        {
            // Fields are set directly, so construction raises no change events. Quantity stays 0
            // and the flags stay false until set.
            _id = id;
            _name = name;
        }

        /// <summary>
        /// The identifier
        /// </summary>
        private int _id;

        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        public int Id
        {
            get => _id;
            set
            {
                // Returning on an equal value keeps a no-op set from raising change events.
                if (_id == value)
                    return;

                // Changing is raised before the field moves and Changed after, so listeners see
                // the old value first and then the new one. The name string must match the
                // property name.
                OnPropertyChanging("Id");
                _id = value;
                OnPropertyChanged("Id");
            }
        }

        /// <summary>
        /// The name
        /// </summary>
        private string _name;
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name
        {
            get => _name;
            set
            {
                // The comparison is ordinal, so a change only in letter case still notifies. Two
                // nulls count as equal.
                if (string.Equals(_name, value, StringComparison.Ordinal))
                    return;

                OnPropertyChanging("Name");
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        /// <summary>
        /// The quantity
        /// </summary>
        private int _quantity;

        /// <summary>
        /// Gets or sets the quantity.
        /// </summary>
        /// <value>
        /// The quantity.
        /// </value>
        public int Quantity
        {
            get => _quantity;
            set
            {
                // Same pattern as Id. Each event name is a literal that must be renamed along with
                // its property.
                if (_quantity == value)
                    return;

                OnPropertyChanging("Quantity");
                _quantity = value;
                OnPropertyChanged("Quantity");
            }
        }

        /// <summary>
        /// The is expanded
        /// </summary>
        private bool _isExpanded;
        /// <summary>
        /// Gets or sets a value indicating whether this instance is expanded.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is expanded; otherwise, <c>false</c>.
        /// </value>
        public bool IsExpanded
        {
            get => _isExpanded;
            set
            {
                if (_isExpanded == value)
                    return;

                OnPropertyChanging("IsExpanded");
                _isExpanded = value;
                OnPropertyChanged("IsExpanded");
            }
        }

        /// <summary>
        /// The is visible
        /// </summary>
        private bool _isVisible;
        /// <summary>
        /// Gets or sets a value indicating whether this instance is visible.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is visible; otherwise, <c>false</c>.
        /// </value>
        public bool IsVisible
        {
            get => _isVisible;
            set
            {
                if (_isVisible == value)
                    return;

                OnPropertyChanging("IsVisible");
                _isVisible = value;
                OnPropertyChanged("IsVisible");
            }
        }

        /// <summary>
        /// The is focused
        /// </summary>
        private bool _isFocused;
        /// <summary>
        /// Gets or sets a value indicating whether this instance is focused.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is focused; otherwise, <c>false</c>.
        /// </value>
        public bool IsFocused
        {
            get => _isFocused;
            set
            {
                if (_isFocused == value)
                    return;

                OnPropertyChanging("IsFocused");
                _isFocused = value;
                OnPropertyChanged("IsFocused");
            }
        }

        /// <summary>
        /// The filtered items
        /// </summary>
        private ListCollectionView _filteredItems;

        /// <summary>
        /// Gets or sets the filtered items.
        /// </summary>
        /// <value>
        /// The filtered items.
        /// </value>
        public ListCollectionView FilteredItems {
            get => _filteredItems;
            set
            {
                // This compares references, so assigning another view over the same items still
                // notifies.
                if (_filteredItems == value)
                    return;

                OnPropertyChanging("FilteredItems");
                _filteredItems = value;
                OnPropertyChanged("FilteredItems");
            }
        }
    }
}

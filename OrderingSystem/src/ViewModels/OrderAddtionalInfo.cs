/*
 * Holds one selectable option row, used both for order-information flags and for order-note items,
 * which IsNotesItem tells apart. Every setter returns early when the value is unchanged, comparing
 * strings ordinally. Otherwise it wraps the write in PropertyChanging and PropertyChanged. The
 * instructions view model listens to those events for IsChecked and OrderNoteRefNo changes.
 * SetCheckValue is the one path that changes the check state without raising any event.
 */
using System;
using System.Data.Entity;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Data.Entity.Infrastructure;
using OrderingSystem;

namespace OrderingSystem.ViewModels
{
    public class OrderAddtionalInfo : EntityObject
    {
        private bool _isNotesItem;

        private string _name;

        private bool _isChecked;

        private int _value;

        private bool _isEditing;

        private string _description;

        private string _isVisibility;

        private string _orderNoteRefNo;

        /// <summary>
        /// Leaves IsChecked false and IsVisibility and OrderNoteRefNo null. IsNotesItem goes
        /// through its property, but it is already false, so no notification is raised.
        /// </summary>
        public OrderAddtionalInfo()
        {
            _name = "";
            _value = 0;
            _description = "";
            _isEditing = false;
            IsNotesItem = false;
        }

        /// <summary>
        /// Writes the fields directly, so no change events fire while the object is built.
        /// IsChecked starts false and IsNotesItem is false.
        /// </summary>
        public OrderAddtionalInfo(string name, int value, string desciption, bool isEditing)
        {
            _isNotesItem = false;
            _name = name;
            _value = value;
            _description = desciption;
            _isEditing = isEditing;
        }

        public bool IsNotesItem
        {
            get
            {
                return _isNotesItem;
            }
            set
            {
                if (_isNotesItem == value)
                {
                    return;
                }

                OnPropertyChanging("IsNotesItem");
                _isNotesItem = value;
                OnPropertyChanged("IsNotesItem");
            }
        }

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                if (string.Equals(_name, value, StringComparison.Ordinal))
                {
                    return;
                }

                OnPropertyChanging("Name");
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        public bool IsChecked
        {
            get
            {
                return _isChecked;
            }
            set
            {
                if (_isChecked == value)
                {
                    return;
                }

                OnPropertyChanging("IsChecked");
                _isChecked = value;
                OnPropertyChanged("IsChecked");
            }
        }

        /// <summary>
        /// Numeric flag of the option. For order-information rows it is the enum value, tested
        /// bitwise against stored order fields when a saved order is loaded.
        /// </summary>
        public int Value
        {
            get
            {
                return _value;
            }
            set
            {
                if (_value == value)
                {
                    return;
                }

                OnPropertyChanging("Value");
                _value = value;
                OnPropertyChanged("Value");
            }
        }

        public bool IsEditing
        {
            get
            {
                return _isEditing;
            }
            set
            {
                if (_isEditing == value)
                {
                    return;
                }

                OnPropertyChanging("IsEditing");
                _isEditing = value;
                OnPropertyChanged("IsEditing");
            }
        }

        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                if (string.Equals(_description, value, StringComparison.Ordinal))
                {
                    return;
                }

                OnPropertyChanging("Description");
                _description = value;
                OnPropertyChanged("Description");
            }
        }

        /// <summary>
        /// Holds a visibility name as a string. The instructions view model sets only "Visible" or
        /// "Collapsed" here.
        /// </summary>
        public string IsVisibility
        {
            get
            {
                return _isVisibility;
            }
            set
            {
                if (string.Equals(_isVisibility, value, StringComparison.Ordinal))
                {
                    return;
                }

                OnPropertyChanging("IsVisibility");
                _isVisibility = value;
                OnPropertyChanged("IsVisibility");
            }
        }

        /// <summary>
        /// Reference number used by the third note item. A change to it makes the instructions view
        /// model rebuild the order summary.
        /// </summary>
        public string OrderNoteRefNo
        {
            get
            {
                return _orderNoteRefNo;
            }
            set
            {
                if (string.Equals(_orderNoteRefNo, value, StringComparison.Ordinal))
                {
                    return;
                }

                OnPropertyChanging("OrderNoteRefNo");
                _orderNoteRefNo = value;
                OnPropertyChanged("OrderNoteRefNo");
            }
        }

        /// <summary>
        /// Sets the check state silently, raising neither PropertyChanging nor PropertyChanged.
        /// Listeners such as the summary builder therefore do not run while saved values are
        /// restored.
        /// </summary>
        public void SetCheckValue(bool value)
        {
            _isChecked = value;
        }
    }
}

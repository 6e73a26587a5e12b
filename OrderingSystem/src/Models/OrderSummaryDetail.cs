/*
 * Holds the display and ownership state of one entry in an order summary, from its ids and
 * thumbnails to the wrapped order object, owning wizard and quantity. The class derives from the
 * Entity Framework EntityObject, and every setter calls the inherited OnPropertyChanging and
 * OnPropertyChanged around the assignment, only when the value differs from the current one. The
 * setters do not all test for a difference the same way: strings, ints and bools use value
 * equality, Desc and Context use reference identity, and the object-typed members use
 * object.Equals.
 */
using OrderingSystem.Globals;
using System;
using System.Data.Entity.Core.Objects.DataClasses;

namespace OrderingSystem.Models
{
    /// <summary>
    /// The OnPropertyChanging and OnPropertyChanged calls in the setters resolve to members of the
    /// EntityObject base, since none are declared in this class.
    /// </summary>
    public class OrderSummaryDetail : EntityObject
    {
        private SummaryIndex _index;

        private string _childId;

        /// <summary>
        /// Exposed as a field as well as through ChildParentId, so writing the field directly
        /// changes the value without raising either event.
        /// </summary>
        public string _childParentId;

        private OrderSummaryDesc _desc;

        private object _leftThumbnail;

        /// <summary>
        /// Like _childParentId, this field can be written directly, bypassing RightThumbnail and
        /// its notifications.
        /// </summary>
        public object _rightThumbnail;

        private object _orderObject;

        private int _ownerWizard;

        private bool _isUIVisible;

        private string _sortBy;

        private bool _isRegenerated;

        private WizardContext _context;

        public SummaryIndex Index
        {
            get
            {
                return _index;
            }
            set
            {
                // Uses the != operator of SummaryIndex, so what counts as a change follows that
                // type's own definition of equality.
                if (_index != value)
                {
                    OnPropertyChanging("Index");
                    _index = value;
                    OnPropertyChanged("Index");
                }
            }
        }

        public string ChildId
        {
            get
            {
                return _childId;
            }
            set
            {
                // String != compares contents ordinally, so a different string instance with the
                // same characters raises nothing.
                if (_childId != value)
                {
                    OnPropertyChanging("ChildId");
                    _childId = value;
                    OnPropertyChanged("ChildId");
                }
            }
        }

        public string ChildParentId
        {
            get
            {
                return _childParentId;
            }
            set
            {
                if (_childParentId != value)
                {
                    OnPropertyChanging("ChildParentId");
                    _childParentId = value;
                    OnPropertyChanged("ChildParentId");
                }
            }
        }

        public OrderSummaryDesc Desc
        {
            get
            {
                return _desc;
            }
            set
            {
                // ReferenceEquals means a different OrderSummaryDesc instance raises both events
                // even when its contents match the current one, while reassigning the same
                // instance raises nothing.
                if (!ReferenceEquals(_desc, value))
                {
                    OnPropertyChanging("Desc");
                    _desc = value;
                    OnPropertyChanged("Desc");
                }
            }
        }

        public object LeftThumbnail
        {
            get
            {
                return _leftThumbnail;
            }
            set
            {
                // object.Equals handles nulls and defers to the current value's Equals, so a new
                // thumbnail that compares equal, such as a boxed value with the same contents,
                // raises no events.
                if (!object.Equals(_leftThumbnail, value))
                {
                    OnPropertyChanging("LeftThumbnail");
                    _leftThumbnail = value;
                    OnPropertyChanged("LeftThumbnail");
                }
            }
        }

        public object RightThumbnail
        {
            get
            {
                return _rightThumbnail;
            }
            set
            {
                if (!object.Equals(_rightThumbnail, value))
                {
                    OnPropertyChanging("RightThumbnail");
                    _rightThumbnail = value;
                    OnPropertyChanged("RightThumbnail");
                }
            }
        }

        public object OrderObject
        {
            get
            {
                return _orderObject;
            }
            set
            {
                // Same rule as the thumbnails: an equal but distinct order object is treated as
                // unchanged.
                if (!object.Equals(_orderObject, value))
                {
                    OnPropertyChanging("OrderObject");
                    _orderObject = value;
                    OnPropertyChanged("OrderObject");
                }
            }
        }

        public int OwnerWizardId
        {
            get
            {
                return _ownerWizard;
            }
            set
            {
                if (_ownerWizard != value)
                {
                    OnPropertyChanging("OwnerWizardId");
                    _ownerWizard = value;
                    OnPropertyChanged("OwnerWizardId");
                }
            }
        }

        public bool IsUIVisible
        {
            get
            {
                return _isUIVisible;
            }
            set
            {
                if (_isUIVisible != value)
                {
                    OnPropertyChanging("IsUIVisible");
                    _isUIVisible = value;
                    OnPropertyChanged("IsUIVisible");
                }
            }
        }

        public string SortBy
        {
            get
            {
                return _sortBy;
            }
            set
            {
                if (_sortBy != value)
                {
                    OnPropertyChanging("SortBy");
                    _sortBy = value;
                    OnPropertyChanged("SortBy");
                }
            }
        }

        public bool IsRegenerated
        {
            get
            {
                return _isRegenerated;
            }
            set
            {
                if (_isRegenerated != value)
                {
                    OnPropertyChanging("IsRegenerated");
                    _isRegenerated = value;
                    OnPropertyChanged("IsRegenerated");
                }
            }
        }

        public WizardContext Context
        {
            get
            {
                return _context;
            }
            set
            {
                // As with Desc, a change of context is detected by identity, not by content.
                if (!ReferenceEquals(_context, value))
                {
                    OnPropertyChanging("Context");
                    _context = value;
                    OnPropertyChanged("Context");
                }
            }
        }

        /// <summary>
        /// Starts at 1, so a new entry reads as a single unit until Quantity is set, and setting 1
        /// on a fresh instance raises no events.
        /// </summary>
        private int _quantity = 1;
        public int Quantity
        {
            get
            {
                return _quantity;
            }
            set
            {
                if (_quantity != value)
                {
                    OnPropertyChanging("Quantity");
                    _quantity = value;
                    OnPropertyChanged("Quantity");
                }
            }
        }

        private bool _isShowDefaultMark;
        public bool IsShowDefaultMark
        {
            get
            {
                return _isShowDefaultMark;
            }
            set
            {
                if (_isShowDefaultMark != value)
                {
                    OnPropertyChanging("IsShowDefaultMark");
                    _isShowDefaultMark = value;
                    OnPropertyChanged("IsShowDefaultMark");
                }
            }
        }
    }
}

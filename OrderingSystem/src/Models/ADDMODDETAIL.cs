/*
 * Holds one selectable detail row of an add-on or modifier, with separate left and right check
 * states, as an entity that raises change notifications. Most setters skip unchanged values, then
 * wrap the store in OnPropertyChanging and OnPropertyChanged. The owning AddModDTO subscribes to
 * each row's PropertyChanged and uses IsChecked and IsRightChecked changes to update its own
 * IsChecked. Turning either check on first asks Parent.ValidateAddModsCombination, which may show
 * a message box and reject the change. The enabled flags only report true while IsEditing is true.
 */
using System;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Runtime.Serialization;
using System.Windows;
using System.Windows.Threading;
using TeltaTec.Resources;

namespace OrderingSystem.Models
{
    [Serializable()]
    [DataContract(IsReference = true)]
    public class ADDMODDETAIL: EntityObject
    {
        /// <summary>
        /// Together with _addModId, this backs the two properties marked as entity keys, so a row
        /// is identified by the pair and not by this id alone.
        /// </summary>
        private string _addModDetailId;
        private Guid _addModId;
        private string _value;
        private string _rightValue;
        private int _valueTypeId;
        private string _valueType;
        private int _categoryId;
        private string _category;
        private int _noAddsModsDefault;
        private int _labDescretionDefault;
        private bool _isChecked;
        /// <summary>
        /// Owning add-on. It must be set before IsChecked or IsRightChecked is switched on, because
        /// those setters call into it to validate.
        /// </summary>
        private AddModDTO _parent;
        private int _leftRight;
        private bool _isEditing;
        #region Primitive Properties
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public string AddModDetailId
        {
            get
            {
                return _addModDetailId;
            }
            set
            {
                if (_addModDetailId != value)
                {
                    OnPropertyChanging("AddModDetailId");
                    _addModDetailId = value;
                    OnPropertyChanged("AddModDetailId");
                }
            }
        }
    
        /// <summary>
        /// Second half of the composite key. Both key properties are non-nullable, while the
        /// descriptive string properties below allow null.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Guid AddModId
        {
            get
            {
                return _addModId;
            }
            set
            {
                if (_addModId != value)
                {
                    OnPropertyChanging("AddModId");
                    _addModId = value;
                    OnPropertyChanged("AddModId");
                }
            }
        }
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string Value
        {
            get
            {
                return _value;
            }
            set
            {
                if (_value != value)
                {
                    OnPropertyChanging("Value");
                    _value = value;
                    OnPropertyChanged("Value");
                }
            }
        }
    
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [DataMemberAttribute]
        public string RightValue
        {
            get
            {
                return _rightValue;
            }
            set
            {
                if (_rightValue != value)
                {
                    OnPropertyChanging("RightValue");
                    _rightValue = value;
                    OnPropertyChanged("RightValue");
                    // A change here also raises a change for Value, so anything bound to Value is
                    // refreshed when only the right-side value changes.
                    OnPropertyChanged("Value");
                }
            }
        }

       [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public int ValueTypeId
        {
            get
            {
                return _valueTypeId;
            }
            set
            {
                if (_valueTypeId != value)
                {
                    OnPropertyChanging("ValueTypeId");
                    _valueTypeId = value;
                    OnPropertyChanged("ValueTypeId");
                }
            }
        }
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string ValueType
        {
            get
            {
                return _valueType;
            }
            set
            {
                if (_valueType != value)
                {
                    OnPropertyChanging("ValueType");
                    _valueType = value;
                    OnPropertyChanged("ValueType");
                }
            }
        }
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public int CategoryId
        {
            get
            {
                return _categoryId;
            }
            set
            {
                if (_categoryId != value)
                {
                    OnPropertyChanging("CategoryId");
                    _categoryId = value;
                    OnPropertyChanged("CategoryId");
                }
            }
        }
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string Category
        {
            get
            {
                return _category;
            }
            set
            {
                if (_category != value)
                {
                    OnPropertyChanging("Category");
                    _category = value;
                    OnPropertyChanged("Category");
                }
            }
        }

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public int NoAddsModsDefault
        {
            get
            {
                return _noAddsModsDefault;
            }
            set
            {
                if (_noAddsModsDefault != value)
                {
                    OnPropertyChanging("NoAddsModsDefault");
                    _noAddsModsDefault = value;
                    OnPropertyChanged("NoAddsModsDefault");
                }
            }
        }
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public int LabDescretionDefault
        {
            get
            {
                return _labDescretionDefault;
            }
            set
            {
                if (_labDescretionDefault != value)
                {
                    OnPropertyChanging("LabDescretionDefault");
                    _labDescretionDefault = value;
                    OnPropertyChanged("LabDescretionDefault");
                }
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
                // The early return keeps repeated sets from re-running combination validation,
                // which could otherwise show the conflict message box again.
                if (_isChecked == value) return;
                OnPropertyChanging("IsChecked");
                _isChecked = value;
                // Validation runs only when switching on. Unchecking always succeeds, so a row can
                // always be cleared even while the parent's combination is in conflict.
                if (_isChecked)
                {
                    // ValidateAddModsCombination compares the parent add-on against every other
                    // checked add-on in Parent.AddMods. It returns false after showing the
                    // conflict message, so the rejection is already reported to the user here.
                    if (!Parent.ValidateAddModsCombination())
                    {
                        OnPropertyChanging("IsChecked");
                        // The check is rolled back to false before the changed event fires. Bound
                        // views and the parent's handler therefore see false, and the parent
                        // clears its own flag if no other row is still checked on either side.
                        _isChecked = false;
                    }
                }

                // Raised even after a rejection. A checkbox the user just ticked then re-reads
                // false and shows itself unticked again.
                OnPropertyChanged("IsChecked");
            }
        }

        private bool _isEnabled = true;
        [DataMemberAttribute]
        public bool IsEnabled
        {
            get
            {
                // The effective value is the stored flag AND IsEditing. For example, with
                // _isEnabled true and IsEditing false the getter returns false, and setting
                // IsEnabled to true cannot enable the row outside edit mode.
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

        private bool _isRightChecked = false;
        /// <summary>
        /// Used for right bilateral.
        /// </summary>
        [DataMemberAttribute]
        public bool IsRightChecked
        {
            get
            {
                return _isRightChecked;
            }
            set
            {
                if (_isRightChecked == value) return;
                OnPropertyChanging("IsRightChecked");
                _isRightChecked = value;
                // Mirrors IsChecked for the right side of a bilateral add-on. Left and right
                // checks are validated against the same parent, and neither blocks the other.
                if (_isRightChecked)
                {
                    if (!Parent.ValidateAddModsCombination())
                    {
                        // As on the left side, the rollback happens before OnPropertyChanged. The
                        // parent's IsRightChecked handler then counts this row as unchecked when
                        // it decides whether the add-on itself stays checked.
                        OnPropertyChanging("IsRightChecked");
                        _isRightChecked = false;
                    }
                }

                OnPropertyChanged("IsRightChecked");
            }
        }

        private bool _isRightEnabled = true;
        [DataMemberAttribute]
        public bool IsRightEnabled
        {
            get
            {
                // Same rule as IsEnabled: the right-side control is enabled only while the row is
                // in edit mode.
                return _isRightEnabled && IsEditing;
            }
            set
            {
                if (_isRightEnabled == value) return;
                OnPropertyChanging("IsRightEnabled");
                _isRightEnabled = value;
                OnPropertyChanged("IsRightEnabled");
            }
        }

        /// <summary>
        /// Sets the IsChecked member variable without firing property changed events.
        /// </summary>
        public void SetCheckValue(bool isChecked)
        {
            // AddModDTO.UncheckChilden(true) calls this on every row before checking the newly
            // selected one. Because no event fires, the parent's handler does not react to each
            // cleared row by unchecking the whole add-on partway through a selection change.
            _isChecked = isChecked;
        }

        /// <summary>
        /// Sets the IsRightChecked member variable without firing property changed events.
        /// </summary>
        public void SetRightCheckValue(bool isChecked)
        {
            // Right-side counterpart, used by AddModDTO.UncheckChilden(false) when the right-side
            // selection changes. Views bound to IsRightChecked are not told of this change.
            _isRightChecked = isChecked;
        }

        [DataMemberAttribute]
        public AddModDTO Parent 
        {
            get
            {
                return _parent;
            }
            set
            {
                // This is reference equality, so assigning the same AddModDTO instance again
                // raises no events.
                if (_parent == value) return;

                OnPropertyChanging("Parent");
                _parent = value;
                OnPropertyChanged("Parent");
            }
        }
        
        [DataMemberAttribute]
        public int LeftRight
        {
            get
            {
                return _leftRight;
            }
            set
            {
                if (_leftRight == value) return;

                OnPropertyChanging("LeftRight");
                _leftRight = value;
                OnPropertyChanged("LeftRight");
            }
        }

        /// <summary>
        /// To indicate if the detail line is ready to edit
        /// </summary>
        [DataMemberAttribute]
        public bool IsEditing
        {
            get
            {
                return _isEditing;
            }
            set
            {
                if (_isEditing == value) return;
                // IsEnabled and IsRightEnabled are computed from IsEditing and have no events of
                // their own when it changes. Raising them here is what makes bound controls
                // re-read their enabled state on entering or leaving edit mode.
                OnPropertyChanging("IsEnabled");
                OnPropertyChanging("IsRightEnabled");
                OnPropertyChanging("IsEditing");

                _isEditing = value;
                // Changed events follow the same order as the changing events above and fire only
                // after the field is stored. This way handlers reading IsEnabled or IsRightEnabled
                // get the new result.
                OnPropertyChanged("IsEnabled");
                OnPropertyChanged("IsRightEnabled");
                OnPropertyChanged("IsEditing");

            }
        }
        
        #endregion
    }
}

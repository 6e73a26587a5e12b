/*
 * Models a node in a tree of checkable product filters and keeps check states consistent across
 * the tree. Setting IsChecked pushes the state down to every descendant and then up through the
 * ancestors, where a parent stays checked while any child is checked. IsOnProcessing is a re-entry
 * guard: nodes touched by a pass are flagged so their own setter starts no second pass, and
 * clearing the root's flag clears the whole tree. Each finished pass changes the root's
 * IsFilterCollectionChanged.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Entity.Core.Objects.DataClasses;

namespace OrderingSystem.Models
{
    public class ProductFilter : EntityObject
    {        
        /// <summary>
        /// Topmost ancestor reached by the last CheckParent walk; it is assigned there before the
        /// walk reaches a null parent, and is null until then.
        /// </summary>
        private ProductFilter _root;
        private string _id;
        private Type _fieldType;
        private string _fieldName;
        private object _value;
        private ProductFilter _parent;
        private string _name;
        private int _productKind;
        private bool _isFilterCollectionChanged;
        private bool _isOnProcessing;
        private bool _isChecked;
        private ObservableCollection<ProductFilter> _children;
        private int _productQuantity;
        private Dictionary<Guid, bool> _webProductIds = new Dictionary<Guid, bool>();
        private bool _isSelected;

        public ProductFilter()
        {
        }

        /// <summary>
        /// Values go through the setters, so each raises notifications; setting Parent does not add
        /// this node to the parent's Children.
        /// </summary>
        public ProductFilter(int productKind, string id, string name, Type fieldType = null, string fieldName = null, ProductFilter parent = null, object value = null)
        {
            Id = id;
            Name = name; 
            FieldType = fieldType;
            FieldName = fieldName;
            Parent = parent;
            Value = value;
            ProductKind = productKind;
        }

        public string Id
        {
            get => _id;            
            set
            {
                if (string.Equals(_id, value, StringComparison.Ordinal)) return;
                OnPropertyChanging("Id");                                
                _id = value;
                OnPropertyChanged("Id");
            }
        }

        public Type FieldType
        {
            get => _fieldType;
            set
            {
                if (_fieldType == value) return;
                OnPropertyChanging("FieldType");                
                _fieldType = value;
                OnPropertyChanged("FieldType");
            }
        }

        public string FieldName
        {
            get => _fieldName;
            set
            {
                if (string.Equals(_fieldName, value, StringComparison.Ordinal)) return;
                OnPropertyChanging("FieldName");                                
                _fieldName = value;
                OnPropertyChanged("FieldName");
            }
        }

        public object Value
        {
            get => _value;
            set
            {
                if (object.Equals(_value, value)) return;
                OnPropertyChanging("Value");                
                _value = value;
                OnPropertyChanged("Value");
            }
        }

        public ProductFilter Parent
        {
            get => _parent;
            set
            {
                if (_parent == value) return;
                OnPropertyChanging("Parent");                
                _parent = value;
                OnPropertyChanged("Parent");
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

        public int ProductKind
        {
            get => _productKind;
            set
            {
                if (_productKind == value) return;
                OnPropertyChanging("ProductKind");                
                _productKind = value;
                OnPropertyChanged("ProductKind");
            }
        }

        public bool IsFilterCollectionChanged
        {
            get => _isFilterCollectionChanged;
            set
            {
                if (_isFilterCollectionChanged == value) return;
                OnPropertyChanging("IsFilterCollectionChanged");                
                _isFilterCollectionChanged = value;
                OnPropertyChanged("IsFilterCollectionChanged");
            }
        }

        public bool IsOnProcessing
        {
            get => _isOnProcessing;
            set
            {
                if (_isOnProcessing == value) return;
                OnPropertyChanging("IsOnProcessing");                
                _isOnProcessing = value;

                // Only the switch to false cascades: each child is set true and then false, which
                // forces a real change even when the child was already false, so its own setter
                // runs and clears its subtree in turn.
                if (!_isOnProcessing && Children != null)
                {
                    foreach (var item in Children)
                    {
                        item.IsOnProcessing = !value;
                        item.IsOnProcessing = value;
                    }
                }

                OnPropertyChanged("IsOnProcessing");
            }
        }

        public bool IsChecked
        {
            get => _isChecked;
            set
            {
                if (_isChecked == value) return;
                OnPropertyChanging("IsChecked");                
                _isChecked = value;
                OnPropertyChanged("IsChecked");

                Check();
            }
        }

        public ObservableCollection<ProductFilter> Children
        {
            get => _children;
            set
            {
                if (_children == value) return;
                OnPropertyChanging("Children");                
                _children = value;
                OnPropertyChanged("Children");
            }
        }

        public int ProductQuantity
        {
            get
            {                
                // A non-empty dictionary wins: with three entries the getter returns 3 whatever
                // the setter stored, and only an empty dictionary falls back to the stored value.
                if(_webProductIds.Count > 0)
                    return _webProductIds.Count;
                else
                    return _productQuantity;
            }
            set
            {
                if(_productQuantity == value) return;
                OnPropertyChanging("ProductQuantity");                
                _productQuantity = value;
                OnPropertyChanged("ProductQuantity");
            }
        }

        public Dictionary<Guid, bool> WebProductIds
        {
            get => _webProductIds;
            set
            {
                if (_webProductIds == value) return;
                // ProductQuantity is derived from this dictionary's count, so its notifications
                // are raised as well.
                OnPropertyChanging("ProductQuantity");
                OnPropertyChanging("WebProductIds");                
                _webProductIds = value;
                OnPropertyChanged("ProductQuantity");
                OnPropertyChanged("WebProductIds");
            }
        }

        private void Check()
        {
            if (IsOnProcessing) return;

            CheckChild(Children);

            if (Parent != null)
                CheckParent(Parent);
            else
            {
                // Toggling true then false runs the setter's false branch, clearing IsOnProcessing
                // on every descendant that CheckChild flagged; IsFilterCollectionChanged then
                // notifies only if it was false.
                IsOnProcessing = true;
                IsOnProcessing = false;                
                IsFilterCollectionChanged = true;
            }
        }

        private void CheckChild(ObservableCollection<ProductFilter> children)
        {
            if (children == null) return; 
                        
            foreach(var child in children)
            {
                // Flagging the child before writing its IsChecked makes the child's Check return
                // early, so this loop alone drives the recursion; the flag stays set until the
                // root clears it.
                child.IsOnProcessing = true;
                if (child.IsChecked != this.IsChecked)
                    child.IsChecked = this.IsChecked;

                CheckChild(child.Children);
            }
        }

        private void CheckParent(ProductFilter parent)
        {
            if(parent == null)
            {
                // Reached once the walk has passed the root; flipping the value guarantees the
                // setter sees a change and notifies even if the flag was already true.
                _root.IsFilterCollectionChanged = !_root.IsFilterCollectionChanged;                
                return;
            }

            _root = parent;

            parent.IsOnProcessing = true;
            parent.IsChecked = IsChecked;

            // When unchecking, the parent stays checked if any child is checked: unchecking one of
            // two checked children first sets the parent false, then finds the other and sets it
            // back to true. This remains the original node, so each ancestor is judged the same
            // way.
            if(!this.IsChecked)
            {
                foreach(var element in parent.Children)
                {
                    if(element.IsChecked)
                    {
                        parent.IsChecked = element.IsChecked;
                        break;
                    }
                }
            }

            // At the root the false assignment cascades down and clears every flag set during this
            // pass.
            if (parent.Parent == null)
                parent.IsOnProcessing = false;            

            CheckParent(parent.Parent);
        }
                       
        /// <summary>
        /// Writes the field directly, with no notifications and no propagation to children or
        /// parent.
        /// </summary>
        public void CheckOff(bool value)
        {
            _isChecked = value;
        }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                if (_isSelected == value) return;
                OnPropertyChanging("IsSelected");                
                _isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }
    }
}

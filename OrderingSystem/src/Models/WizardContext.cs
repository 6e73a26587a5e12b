/*
 * Carries a previous wizard id, a next wizard id and an array of arbitrary objects as an Entity
 * Framework entity object that reports changes. Each setter returns early on an equal value.
 * Otherwise it calls its Changing hook and the inherited OnPropertyChanging, stores the value, and
 * then calls the inherited OnPropertyChanged and its Changed hook.
 */
namespace OrderingSystem.Models
{
    using System;
    using System.Runtime.Serialization;
    
    [Serializable()]
    [DataContract(IsReference=true)]
    public partial class WizardContext : global::System.Data.Entity.Core.Objects.DataClasses.EntityObject
    {
        private int _PreviousWizardId;

        [DataMember()]
        public int PreviousWizardId
        {
            get
            {
                return _PreviousWizardId;
            }
            set
            {
                // This is a plain int comparison: assigning 3 when the value is already 3 raises
                // nothing, and a new instance starts at 0.
                if (_PreviousWizardId == value)
                    return;
                OnPreviousWizardIdChanging(value);
                OnPropertyChanging("PreviousWizardId");
                _PreviousWizardId = value;
                OnPropertyChanged("PreviousWizardId");
                OnPreviousWizardIdChanged();
            }
        }
        partial void OnPreviousWizardIdChanging(int value);
        partial void OnPreviousWizardIdChanged();

        private int _NextWizardId;

        [DataMember()]
        public int NextWizardId
        {
            get
            {
                return _NextWizardId;
            }
            set
            {
                // Has the same guard as PreviousWizardId, so only a different id reaches the hooks
                // and base notifications.
                if (_NextWizardId == value)
                    return;
                OnNextWizardIdChanging(value);
                OnPropertyChanging("NextWizardId");
                _NextWizardId = value;
                OnPropertyChanged("NextWizardId");
                OnNextWizardIdChanged();
            }
        }
        partial void OnNextWizardIdChanging(int value);
        partial void OnNextWizardIdChanged();

        private object[] _ContextObjects;

        [DataMember()]
        public object[] ContextObjects
        {
            get
            {
                return _ContextObjects;
            }
            set
            {
                // The check compares references, not contents. Assigning a new array with the same
                // elements still raises both notifications, while replacing an element inside the
                // current array raises none.
                if (_ContextObjects == value)
                    return;
                OnContextObjectsChanging(value);
                OnPropertyChanging("ContextObjects");
                _ContextObjects = value;
                OnPropertyChanged("ContextObjects");
                OnContextObjectsChanged();
            }
        }
        partial void OnContextObjectsChanging(object[] value);
        partial void OnContextObjectsChanged();
     }
}

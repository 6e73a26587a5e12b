/*
 * Holds one thickness option as an entity with an integer key, name, type code, type name,
 * thumbnail bytes, description and a check flag. Each property setter runs the same sequence. It
 * skips the work when the value is unchanged, calls the partial Changing hook, raises
 * PropertyChanging, stores the value, raises PropertyChanged, then calls the partial Changed hook.
 * SetCheckValue is the one path that changes state without any of those steps.
 */
using System;
using System.Data.Entity.Core.Objects.DataClasses;

namespace OrderingSystem.Models
{
    #region Language Data Classes
    public partial class OrthoticThickness : EntityObject
    {
        int _Id;

        public int Id
        {
            get
            {
                return _Id;
            }
            set
            {
                // Assigning the current Id runs no hooks and raises no events; setting 5 over 5
                // does nothing.
                if (_Id == value)
                {
                    return;
                }
                this.OnIdChanging(value);
                // PropertyChanging is raised before the field is written, so listeners can still
                // read the old value. PropertyChanged follows the store, so they then read the new
                // one.
                this.OnPropertyChanging("Id");
                _Id = value;
                this.OnPropertyChanged("Id");
                this.OnIdChanged();
            }
        }

        string _Name;

        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                // The comparison is ordinal, so "Thin" over "thin" counts as a change and
                // notifies, while null over null is equal and stays silent.
                if (string.Equals(_Name, value, StringComparison.Ordinal))
                {
                    return;
                }
                this.OnNameChanging(value);
                this.OnPropertyChanging("Name");
                _Name = value;
                this.OnPropertyChanged("Name");
                this.OnNameChanged();
            }
        }

        int _Type;

        public int Type
        {
            get
            {
                return _Type;
            }
            set
            {
                if (_Type == value)
                {
                    return;
                }
                this.OnTypeChanging(value);
                this.OnPropertyChanging("Type");
                _Type = value;
                this.OnPropertyChanged("Type");
                this.OnTypeChanged();
            }
        }

        string _TypeName;

        public string TypeName
        {
            get
            {
                return _TypeName;
            }
            set
            {
                if (string.Equals(_TypeName, value, StringComparison.Ordinal))
                {
                    return;
                }
                this.OnTypeNameChanging(value);
                this.OnPropertyChanging("TypeName");
                _TypeName = value;
                this.OnPropertyChanged("TypeName");
                this.OnTypeNameChanged();
            }
        }

        byte[] _ThumbnailImage;

        public byte[] ThumbnailImage
        {
            get
            {
                return _ThumbnailImage;
            }
            set
            {
                // This setter has no equality guard. Every assignment, even of the same array
                // reference or an identical copy, runs both hooks and raises both events.
                this.OnThumbnailImageChanging(value);
                this.OnPropertyChanging("ThumbnailImage");
                _ThumbnailImage = value;
                this.OnPropertyChanged("ThumbnailImage");
                this.OnThumbnailImageChanged();
            }
        }

        
        string _Description;

        public string Description
        {
            get
            {
                return _Description;
            }
            set
            {
                if (string.Equals(_Description, value, StringComparison.Ordinal))
                {
                    return;
                }
                this.OnDescriptionChanging(value);
                this.OnPropertyChanging("Description");
                _Description = value;
                this.OnPropertyChanged("Description");
                this.OnDescriptionChanged();
            }
        }

        bool _isChecked;
        public bool IsChecked
        {
            get
            {
                return this._isChecked;
            }
            set
            {
                // This guard is what makes SetCheckValue interact with the property. Once the
                // field already holds the requested value, assigning it through IsChecked raises
                // nothing.
                if (_isChecked == value)
                {
                    return;
                }
                this.OnIsCheckedChanging(value);
                this.OnPropertyChanging("IsChecked");
                this._isChecked = value;
                this.OnPropertyChanged("IsChecked");
                this.OnIsCheckedChanged();
            }
        }

        /// <summary>
        /// Writes the check flag directly, bypassing the hooks and both events, so listeners on
        /// IsChecked see no update. For example, after SetCheckValue(true), setting IsChecked =
        /// true is also silent because the guard finds no change.
        /// </summary>
        public void SetCheckValue(bool itemChecked)
        {
            _isChecked = itemChecked;
        }

        #region Extensibility Method Definitions

        /// <summary>
        /// Each hook is optional, and if no part of the class gives it a body, calls to it do
        /// nothing. A Changing hook receives the incoming value while the field still holds the old
        /// one.
        /// </summary>
        partial void OnIdChanging(int value);

        partial void OnIdChanged();

        partial void OnNameChanging(string value);

        partial void OnNameChanged();

        partial void OnTypeChanging(int value);

        partial void OnTypeChanged();

        partial void OnTypeNameChanging(string value);

        partial void OnTypeNameChanged();

        partial void OnThumbnailImageChanging(byte[] value);

        partial void OnThumbnailImageChanged();

        partial void OnDescriptionChanging(string value);

        partial void OnDescriptionChanged();
        partial void OnIsCheckedChanging(bool value);

        partial void OnIsCheckedChanged();
        #endregion

    }
    #endregion 
}

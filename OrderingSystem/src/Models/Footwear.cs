/*
 * Extends Product with footwear details: brand, category, gender, colour, width, size, descriptive
 * text, a logo image and a default orthotic item. Every setter calls the inherited
 * OnPropertyChanging, stores the value, then calls OnPropertyChanged, and all but the byte array
 * setter skip both calls when the value is unchanged. Several pairs hold an id next to a display
 * name, and no setter keeps them in step, so callers must set both. SizeDisplay is computed from
 * Size, which is why the Size setter announces both names.
 */
using System;
using System.Data.Entity.Core.Objects.DataClasses;

namespace OrderingSystem.Models
{
    /// <summary>
    /// Foot Ware class
    /// </summary>
    public  class Footwear : Product
    {
        /// <summary>
        /// This overrides the base value with the constant 2 for every Footwear instance. It has no
        /// setter and raises no change events.
        /// </summary>
        public override int ProductKind
        {
            get { return 2; }
        }

        private string _brandName;
        public string BrandName
        {
            get { return _brandName; }
            set
            {
                // Ordinal, case-sensitive comparison with nulls treated as equal. Null to null is
                // silent, while null to "" or "a" to "A" raises both events.
                if (string.Equals(_brandName, value, StringComparison.Ordinal))
                    return;
                OnPropertyChanging("BrandName");
                _brandName = value;
                OnPropertyChanged("BrandName");
            }
        }

        private string _brandId;
        public string BrandId
        {
            get { return _brandId; }
            set
            {
                if (string.Equals(_brandId, value, StringComparison.Ordinal))
                    return;
                OnPropertyChanging("BrandId");
                _brandId = value;
                OnPropertyChanged("BrandId");
            }
        }

        /// <summary>
        /// This field holds only the id, and DefaultOrthotic below holds the object. Setting either
        /// one leaves the other unchanged.
        /// </summary>
        private string _defaultOrthoticId;

        public string DefaultOrthoticId
        {
            get { return _defaultOrthoticId; }
            set
            {
                if (string.Equals(_defaultOrthoticId, value, StringComparison.Ordinal))
                    return;
                OnPropertyChanging("DefaultOrthoticId");
                _defaultOrthoticId = value;
                OnPropertyChanged("DefaultOrthoticId");
            }
        }
        private int _footwearCategoryId;
        public int FootwearCategoryId
        {
            get { return _footwearCategoryId; }
            set
            {
                // Int values compare with ==, and a new instance starts at 0, so assigning 0 first
                // raises no events.
                if (_footwearCategoryId == value)
                    return;
                OnPropertyChanging("FootwearCategoryId");
                _footwearCategoryId = value;
                OnPropertyChanged("FootwearCategoryId");
            }
        }

        private string _footwearCategory;
        public string FootwearCategory
        {
            get { return _footwearCategory; }
            set
            {
                if (string.Equals(_footwearCategory, value, StringComparison.Ordinal))
                    return;
                OnPropertyChanging("FootwearCategory");
                _footwearCategory = value;
                OnPropertyChanged("FootwearCategory");
            }
        }

        private int _genderId;
        public int GenderId
        {
            get { return _genderId; }
            set
            {
                if (_genderId == value)
                    return;
                OnPropertyChanging("GenderId");
                _genderId = value;
                OnPropertyChanged("GenderId");
            }
        }

        private string _gender;
        public string Gender
        {
            get { return _gender; }
            set
            {
                if (string.Equals(_gender, value, StringComparison.Ordinal))
                    return;
                OnPropertyChanging("Gender");
                _gender = value;
                OnPropertyChanged("Gender");
            }
        }

        private string _colorId;
        public string ColorId
        {
            get { return _colorId; }
            set
            {
                if (string.Equals(_colorId, value, StringComparison.Ordinal))
                    return;
                OnPropertyChanging("ColorId");
                _colorId = value;
                OnPropertyChanged("ColorId");
            }
        }

        /// <summary>
        /// ColorNo is an int while ColorId above is a string. They are separate fields, and setting
        /// one does not update the other.
        /// </summary>
        private int _colorNo;
        public int ColorNo
        {
            get { return _colorNo; }
            set
            {
                if (_colorNo == value)
                    return;
                OnPropertyChanging("ColorNo");
                _colorNo = value;
                OnPropertyChanged("ColorNo");
            }
        }

        /// <summary>
        /// This is stored independently of ColorNo, and nothing here copies one to the other.
        /// </summary>
        private int _defaultColorNo;
        public int DefaultColorNo
        {
            get { return _defaultColorNo; }
            set
            {
                if (_defaultColorNo == value)
                    return;
                OnPropertyChanging("DefaultColorNo");
                _defaultColorNo = value;
                OnPropertyChanged("DefaultColorNo");
            }
        }

        private string _colorName;
        public string ColorName
        {
            get { return _colorName; }
            set
            {
                if (string.Equals(_colorName, value, StringComparison.Ordinal))
                    return;
                OnPropertyChanging("ColorName");
                _colorName = value;
                OnPropertyChanged("ColorName");
            }
        }

        private int _widthId;
        public int WidthId
        {
            get { return _widthId; }
            set
            {
                if (_widthId == value)
                    return;
                OnPropertyChanging("WidthId");
                _widthId = value;
                OnPropertyChanged("WidthId");
            }
        }

        private string _widthName;
        public string WidthName
        {
            get { return _widthName; }
            set
            {
                if (string.Equals(_widthName, value, StringComparison.Ordinal))
                    return;
                OnPropertyChanging("WidthName");
                _widthName = value;
                OnPropertyChanged("WidthName");
            }
        }

        /// <summary>
        /// SizeId, Size and SizeType are stored separately. Only Size drives SizeDisplay, so
        /// changing SizeId alone leaves SizeDisplay as it was.
        /// </summary>
        private int _sizeId;
        public int SizeId
        {
            get { return _sizeId; }
            set
            {
                if (_sizeId == value)
                    return;
                OnPropertyChanging("SizeId");
                _sizeId = value;
                OnPropertyChanged("SizeId");
            }
        }

        private string _size;
        public string Size
        {
            get { return _size; }
            set
            {
                if (string.Equals(_size, value, StringComparison.Ordinal))
                    return;
                // SizeDisplay has no field or setter, so its notifications must come from here.
                // Both Changing events fire before the write and both Changed events after it, so
                // listeners read the old SizeDisplay first and the new one second.
                OnPropertyChanging("SizeDisplay");
                OnPropertyChanging("Size");
                _size = value;
                OnPropertyChanged("SizeDisplay");
                OnPropertyChanged("Size");
            }
        }
        private int _sizeTypeId;
        public int SizeTypeId
        {
            get { return _sizeTypeId; }
            set
            {
                if (_sizeTypeId == value)
                    return;
                OnPropertyChanging("SizeTypeId");
                _sizeTypeId = value;
                OnPropertyChanged("SizeTypeId");
            }
        }

        private string _sizeType;
        public string SizeType
        {
            get { return _sizeType; }
            set
            {
                if (string.Equals(_sizeType, value, StringComparison.Ordinal))
                    return;
                OnPropertyChanging("SizeType");
                _sizeType = value;
                OnPropertyChanged("SizeType");
            }
        }

        public string SizeDisplay
        {
            // This strips every uppercase W, every uppercase M and every space from Size. For
            // example, "8.5 W" gives "8.5" and "10 M" gives "10". Lowercase letters stay, and a
            // null Size returns null through the null-conditional operator.
            get { return this.Size?.Replace("W", "").Replace("M", "").Replace(" ", ""); }
        }

        private string _productDesc;
        public string ProductDesc
        {
            get { return _productDesc; }
            set
            {
                if (string.Equals(_productDesc, value, StringComparison.Ordinal))
                    return;
                OnPropertyChanging("ProductDesc");
                _productDesc = value;
                OnPropertyChanged("ProductDesc");
            }
        }

        private string _qtyStatus;
        public string QtyStatus
        {
            get { return _qtyStatus; }
            set
            {
                if (string.Equals(_qtyStatus, value, StringComparison.Ordinal))
                    return;
                OnPropertyChanging("QtyStatus");
                _qtyStatus = value;
                OnPropertyChanged("QtyStatus");
            }
        }

        private string _crsColorDesc;
        public string CRSColorDesc
        {
            get { return _crsColorDesc; }
            set
            {
                if (string.Equals(_crsColorDesc, value, StringComparison.Ordinal))
                    return;
                OnPropertyChanging("CRSColorDesc");
                _crsColorDesc = value;
                OnPropertyChanged("CRSColorDesc");
            }
        } 

        private string _productNumber;
        public string ProductNumber
        {
            get { return _productNumber; }
            set
            {
                if (string.Equals(_productNumber, value, StringComparison.Ordinal))
                    return;
                OnPropertyChanging("ProductNumber");
                _productNumber = value;
                OnPropertyChanged("ProductNumber");
            }
        } 

        private byte[] _logoColorImage;
        public byte[] LogoColorImage
        {
            get { return _logoColorImage; }
            set
            {
                // There is no equality check, so reassigning the same array raises both events
                // each time.
                OnPropertyChanging("LogoColorImage");
                _logoColorImage = value;
                OnPropertyChanged("LogoColorImage");
            }
        }

        private OrthoticItem _defaultOrthotic;
        public OrthoticItem DefaultOrthotic
        {
            get { return _defaultOrthotic; }
            set
            {
                // Casting both sides to object forces a reference comparison that bypasses any ==
                // overload on OrthoticItem. Two distinct but equal instances therefore still count
                // as a change and raise events, while assigning the same instance again is silent.
                if ((object)_defaultOrthotic == (object)value)
                    return;
                OnPropertyChanging("DefaultOrthotic");
                _defaultOrthotic = value;
                this.OnPropertyChanged("DefaultOrthotic");
            }
        }

        private string _features;
        public string Features
        {
            get { return _features; }
            set
            {
                if (string.Equals(_features, value, StringComparison.Ordinal))
                    return;
                OnPropertyChanging("Features");
                _features = value;
                OnPropertyChanged("Features");
            }
        }
    }
}

/*
 * Holds one scan's display data: patient id and name, shoe sizes in several forms, shoe-size and
 * gender codes, weight, dates, foot thumbnails, raw foot images, color maps, scan type and a
 * dynamic-scan flag. It derives from EntityObject and raises changes through that base class's
 * OnPropertyChanging and OnPropertyChanged. Four read-only text properties have no fields and are
 * computed from ShoeSizeGenderId or GenderId. The setters of those two ids therefore also raise
 * events under the computed names, so bound views refresh them. The Weight getter rounds the
 * stored value.
 */
using Data;
using System;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Windows.Media.Imaging;
using TeltaTec.Resources;

namespace OrderingSystem.Models
{
    /// <summary>
    /// There is no constructor: strings and nullables start as null, DOB and CreatedOn start at
    /// DateTime.MinValue, HasDynaScan starts false, and ScanTypeId starts at the enum's zero value.
    /// </summary>
    public class PatientScan : EntityObject
    {
        private string _patientId;             
        private string _fullName;
        private string _scanId;
        /// <summary>
        /// Shoe size is kept as three nullable numbers plus an id and a description. No code here
        /// converts one into another, so each one has to be set separately.
        /// </summary>
        private double? _shoeSize;
        private double? _usSize;
        private double? _eurSize;
        private int? _shoeSizeId;
        private string _shoeSizeDesc;
        private int? _shoeSizeGenderId;
        private int? _genderId;
        private double? _weight;
        private string _weightDesc;
        private DateTime _DOB;
        private DateTime _createdOn;
        /// <summary>
        /// These back LeftFootThumbnail and RightFootThumbnail, and the events carry those property
        /// names, not the field names.
        /// </summary>
        private object _leftFootLogo;
        private object _rightFootLogo;
        private byte[] _leftFootImage;
        private byte[] _rightFootImage;
        private byte[] _staticFootImage;
        private BitmapSource _leftFootColorMap;
        private BitmapSource _rightFootColorMap;
        private ScanTypeId _scantypeid;
        private bool _hasDynaScan;

        public string PatientId
        {
            get { return _patientId; }
            set
            {
                // The comparison is ordinal and case-sensitive, so reassigning an equal string
                // raises no events.
                if (string.Equals(_patientId, value, StringComparison.Ordinal))
                    return;

                OnPropertyChanging("PatientId");
                _patientId = value;
                OnPropertyChanged("PatientId");
            }
        }
        
        public string FullName
        {
            get { return _fullName; }
            set
            {
                if (string.Equals(_fullName, value, StringComparison.Ordinal))
                    return;
                OnPropertyChanging("FullName");
                _fullName = value;
                OnPropertyChanged("FullName");
            }
        }

        public string ScanId
        {
            get { return _scanId; }
            set
            {
                if (string.Equals(_scanId, value, StringComparison.Ordinal))
                    return;
                OnPropertyChanging("ScanId");
                _scanId = value;
                OnPropertyChanged("ScanId");
            }
        }

        public double? ShoeSize
        {
            get { return _shoeSize; }
            set
            {
                // Nullable.Equals treats two nulls as equal, and also NaN against NaN, so neither
                // case raises events.
                if (Nullable.Equals(_shoeSize, value))
                    return;
                OnPropertyChanging("ShoeSize");
                _shoeSize = value;
                OnPropertyChanged("ShoeSize");
            }
        }

        public double? USSize
        {
            get { return _usSize; }
            set
            {
                if (Nullable.Equals(_usSize, value))
                    return;
                OnPropertyChanging("USSize");
                _usSize = value;
                OnPropertyChanged("USSize");
            }
        }

        public double? EURSize
        {
            get { return _eurSize; }
            set
            {
                if (Nullable.Equals(_eurSize, value))
                    return;
                OnPropertyChanging("EURSize");
                _eurSize = value;
                OnPropertyChanged("EURSize");
            }
        }
        
        public int? ShoeSizeId
        {
            get { return _shoeSizeId; }
            set
            {
                if (Nullable.Equals(_shoeSizeId, value))
                    return;
                OnPropertyChanging("ShoeSizeId");
                _shoeSizeId = value;
                OnPropertyChanged("ShoeSizeId");
            }
        }
        
        public string ShoeSizeDesc
        {
            get { return _shoeSizeDesc; }
            set
            {
                if (string.Equals(_shoeSizeDesc, value, StringComparison.Ordinal))
                    return;
                OnPropertyChanging("ShoeSizeDesc");
                _shoeSizeDesc = value;
                OnPropertyChanged("ShoeSizeDesc");
            }
        }

        public int? ShoeSizeGenderId
        {
            get { return _shoeSizeGenderId; }
            set
            {
                if (Nullable.Equals(_shoeSizeGenderId, value))
                    return;

                // ShoeSizeGenderDesc and DisplayGender are computed from this id and have no
                // setters, so without these extra notifications bound views would keep showing the
                // old text. All the Changing events come before the store and all the Changed
                // events after it.
                OnPropertyChanging("ShoeSizeGenderDesc");
                OnPropertyChanging("DisplayGender");            
                OnPropertyChanging("ShoeSizeGenderId");
                _shoeSizeGenderId = value;
                OnPropertyChanged("ShoeSizeGenderDesc");
                OnPropertyChanged("DisplayGender");
                OnPropertyChanged("ShoeSizeGenderId");
            }
        }
        
        public string ShoeSizeGenderDesc
        {
            get
            {
                // A null id matches no case and falls to the default. For example, 1 gives the
                // Womens text, 3 gives Childrens, and 4 or null give Unknown.
                switch (ShoeSizeGenderId)
                {
                    case 1:
                        return Strings.OrderingSystem_PatientScan_Womens;
                    case 2:
                        return Strings.OrderingSystem_PatientScan_Mens;
                    case 3:
                        return Strings.OrderingSystem_PatientScan_Childrens;
                    default:
                        return Strings.OrderingSystem_PatientScan_Unknown;
                }
            }
        }
        
        public int? GenderId
        {
            get { return _genderId; }
            set
            {
                if (Nullable.Equals(_genderId, value))
                    return;
                // GenderDesc and Gender are derived from this id, so they are announced here
                // alongside it.
                OnPropertyChanging("GenderDesc");
                OnPropertyChanging("Gender");
                OnPropertyChanging("GenderId");
                _genderId = value;
                OnPropertyChanged("GenderDesc");
                OnPropertyChanged("Gender");
                OnPropertyChanged("GenderId");
            }
        }
        
        public string GenderDesc
        {
            // Only 1 gives the Womens text; any other value, including null, 2 or 3, gives Mens.
            get { return GenderId == 1 ? Strings.OrderingSystem_PatientScan_Womens : Strings.OrderingSystem_PatientScan_Mens; }
        }        
        
        public string Gender
        {
            get
            {
                // Unlike GenderDesc, this returns null for anything other than 1 or 2, including a
                // null id.
                if (GenderId == 1)
                    return Strings.OrderingSystem_PatientScan_Female;
                if (GenderId == 2)
                    return Strings.OrderingSystem_PatientScan_Male;

                return null;
            }
        }

        public string DisplayGender
        {
            get
            {
                // These are literal English words, not text from Strings, and any id other than 1,
                // 2 or 3 yields null.
                if (ShoeSizeGenderId == 1)
                    return "Female" ;
                if (ShoeSizeGenderId == 2)
                    return "Male";
                if (ShoeSizeGenderId == 3)
                    return "Youth";
                return null;
            }
        }

        /// <summary>
        /// Rounding goes through decimal, and Math.Round on a decimal rounds halves to even: a
        /// stored 70.125 reads back as 70.12, and 70.135 as 70.14. The cast needs a finite value
        /// within decimal's range, otherwise it throws OverflowException.
        /// </summary>
        public double? Weight
        {
            // Round the weight to two decimal places
            get { return _weight != null ? (double)Math.Round((decimal)_weight.Value, 2) : (double?)null; }
            set
            {
                // The check compares the raw stored value, not the rounded one, so changing 70.124
                // to 70.123 raises both events even though the getter returns 70.12 both times.
                if (Nullable.Equals(_weight, value))
                    return;

                OnPropertyChanging("Weight");
                _weight = value;
                OnPropertyChanged("Weight");
            }
        }
        
        public string WeightDesc
        {
            get { return _weightDesc; }
            set
            {
                if (string.Equals(_weightDesc, value, StringComparison.Ordinal))
                    return;
                OnPropertyChanging("WeightDesc");
                _weightDesc = value;
                OnPropertyChanged("WeightDesc");
            }
        }
        
        public DateTime DOB
        {
            get { return _DOB; }
            set
            {
                // DateTime.Equals compares ticks only, so a value that differs only in Kind is
                // treated as unchanged and not stored.
                if (DateTime.Equals(_DOB, value))
                    return;
                OnPropertyChanging("DOB");
                _DOB = value;
                OnPropertyChanged("DOB");
            }
        }
        
        public DateTime CreatedOn
        {
            get { return _createdOn; }
            set
            {
                if (DateTime.Equals(_createdOn, value))
                    return;
                OnPropertyChanging("CreatedOn");
                _createdOn = value;
                OnPropertyChanged("CreatedOn");
            }
        }
        
        public object LeftFootThumbnail
        {
            get { return _leftFootLogo; }
            set
            {
                // object.Equals is true for two nulls and otherwise uses the stored object's
                // Equals, which is reference equality unless its type overrides it.
                if (object.Equals(_leftFootLogo, value))
                    return;
                OnPropertyChanging("LeftFootThumbnail");
                _leftFootLogo = value;
                OnPropertyChanged("LeftFootThumbnail");
            }
        }

        public object RightFootThumbnail
        {
            get { return _rightFootLogo; }
            set
            {
                if (object.Equals(_rightFootLogo, value))
                    return;
                OnPropertyChanging("RightFootThumbnail");
                _rightFootLogo = value;
                OnPropertyChanged("RightFootThumbnail");
            }
        }

        public byte[] LeftFootImage
        {
            get { return _leftFootImage; }
            set
            {
                // The byte[] setters have no equality check, so every assignment raises both
                // events, even reassigning the same array.
                OnPropertyChanging("LeftFootImage");
                _leftFootImage = value;
                OnPropertyChanged("LeftFootImage");
            }
        }

        public byte[] RightFootImage
        {
            get { return _rightFootImage; }
            set
            {
                OnPropertyChanging("RightFootImage");
                _rightFootImage = value;
                OnPropertyChanged("RightFootImage");
            }
        }

        public byte[] StaticFootImage
        {
            get { return _staticFootImage; }
            set
            {
                OnPropertyChanging("StaticFootImage");
                _staticFootImage = value;
                OnPropertyChanged("StaticFootImage");
            }
        }


        public BitmapSource LeftFootColorMap
        {
            get { return _leftFootColorMap; }
            set
            {
                // Assigning the same BitmapSource instance again returns here without raising
                // events.
                if (_leftFootColorMap == value)
                    return;

                OnPropertyChanging("LeftFootColorMap");
                _leftFootColorMap = value;
                OnPropertyChanged("LeftFootColorMap");
            }
        }

        public BitmapSource RightFootColorMap
        {
            get { return _rightFootColorMap; }
            set
            {
                if (_rightFootColorMap == value)
                    return;

                OnPropertyChanging("RightFootColorMap");
                _rightFootColorMap = value;
                OnPropertyChanged("RightFootColorMap");
            }
        }        

        public ScanTypeId ScanTypeId
        {
            get { return _scantypeid; }
            set
            {
                // The enum values are compared directly, so only a different member raises events.
                if (_scantypeid == value)
                    return;

                OnPropertyChanging("ScanTypeId");
                _scantypeid = value;
                OnPropertyChanged("ScanTypeId");
            }
        }

        public bool HasDynaScan
        {
            get { return _hasDynaScan; }
            set
            {
                // The flag is only stored here; nothing in this class sets it from the other
                // values.
                if (_hasDynaScan == value)
                    return;

                OnPropertyChanging("HasDynaScan");
                _hasDynaScan = value;
                OnPropertyChanged("HasDynaScan");
            }
        }
    }
}

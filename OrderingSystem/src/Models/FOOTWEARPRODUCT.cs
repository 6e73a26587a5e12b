/*
 * Holds one footwear product record as a flat set of properties, each backed by a private field,
 * and reports edits through the standard change-notification events. Every setter compares the new
 * value with the stored one and acts only when they differ. When they differ it raises
 * PropertyChanging, writes the field, then raises PropertyChanged, so bound views and change
 * trackers see each real edit once. IsEnabled and IsCrossOut read QTYSTATUS, and ProductName reads
 * PRODUCTDESC, so the setters of those two source properties also raise events under the derived
 * names. SetCheckValue and SetSelectValue change selection state without raising any event.
 */
using System;
using System.ComponentModel;

namespace OrderingSystem.Models
{
    /// <summary>
    /// Listeners subscribe to the two events declared at the end of the class. Property names are
    /// passed to the raisers as literal strings. Renaming a property without updating its strings
    /// leaves listeners hearing the old name, and bound views for the new name stop refreshing.
    /// </summary>
    public class FOOTWEARPRODUCT : Services.Interfaces.IProduct, INotifyPropertyChanged, INotifyPropertyChanging
    {
        /// <summary>
        /// A plain int with no null state, so it reads 0 until assigned. Assigning 0 to a fresh
        /// object is treated as no change and raises nothing.
        /// </summary>
        private int _ID;

        /// <summary>
        /// Like _ID, this cannot represent a missing value. Unlike most numeric fields below, a
        /// read before assignment gives 0 rather than null.
        /// </summary>
        private int _ROW;

        private string _WEBPRODUCTID;

        private string _WEBPRODUCTNAME;

        /// <summary>
        /// Most numeric fields come paired with a string field whose name ends in DESC. The pair is
        /// stored independently: setting one never updates the other, so a caller that changes a
        /// code must set its text as well.
        /// </summary>
        private System.Nullable<int> _PRODUCTYEAR;

        private string _PRODUCTYEARDESC;

        private string _WEBPRODUCTBRANDID;

        private string _WEBPRODUCTBRANDIDNAME;

        private System.Nullable<int> _FIT;

        private string _FITDESC;

        private string _WEBPRODUCTMODELID;

        private string _PRODUCTMODELIDNAME;

        /// <summary>
        /// Nullable short rather than int. The setter compares with the lifted inequality operator,
        /// so null and a number count as different values.
        /// </summary>
        private System.Nullable<short> _FULLSIZEONLY;

        private string _FULLSIZEONLYDESC;

        private string _FEATURES;

        private string _ORTHOTICID;

        private string _ORTHOTICTYPEDESC;

        private System.Nullable<short> _LIMITEDQTYAVAILABLE;

        private string _LIMITEDQTYAVAILABLEDESC;

        private System.Nullable<int> _FOOTWEARCATEGORY;

        private string _FOOTWEARCATEGORYDESC;

        private System.Nullable<int> _PRODUCTGENDER;

        private string _PRODUCTGENDERDESC;

        private string _WEBPRODUCTCOLORID;

        private System.Nullable<int> _COLORNAME;

        private string _COLORNAMEDESC;

        private System.Nullable<int> _DEFAULTCOLOR;

        private string _DEFAULTCOLORDESC;

        private string _PRODUCTWIDTHID;

        private System.Nullable<int> _WIDTHNAME;

        private string _WIDTHNAMEDESC;

        private string _PRODUCTSIZEID;

        private System.Nullable<int> _SIZE;

        private string _SIZEDESC;

        private System.Nullable<int> _SIZETYPE;

        private string _SIZETYPEDESC;

        private System.Nullable<int> _SIZEGENDER;

        private string _SIZEGENDERDESC;

        private string _PRODUCTID;

        private string _PRODUCTDESC;

        private string _PRODUCTNUMBER;

        private string _QTYSTATUS;

        private string _CRSCOLORDESC;

        /// <summary>
        /// Also a nullable short. Equality in its setter follows the same lifted rules as the other
        /// nullable integer fields.
        /// </summary>
        private System.Nullable<short> _SHOESIZEID;

        /// <summary>
        /// The two size fields are nullable floats. Their setters use Nullable.Equals instead of
        /// the inequality operator.
        /// </summary>
        private System.Nullable<float> _USSIZE;

        private System.Nullable<float> _EURSIZE;

        /// <summary>
        /// Kept as free text. No code in this class reads it, unlike QTYSTATUS.
        /// </summary>
        private string _TCSVISIBLE;

        /// <summary>
        /// ID shows the pattern shared by every property here: the getter returns the field, and
        /// the setter guards, notifies and writes.
        /// </summary>
        public int ID
        {
            get
            {
                return this._ID;
            }

            set
            {
                // The guard makes repeated assignments silent. With ID already 5, setting 5 again
                // raises neither event, so listeners never see a change that did not happen.
                if (this._ID != value)
                {
                    // Changing is raised before the write so listeners can still read the old
                    // value. Changed is raised after the write so they read the new one; swapping
                    // the order would hand listeners the wrong value.
                    this.OnPropertyChanging("ID");
                    this._ID = value;
                    this.OnPropertyChanged("ID");
                }
            }
        }

        public int ROW
        {
            get
            {
                return this._ROW;
            }

            set
            {
                if (this._ROW != value)
                {
                    this.OnPropertyChanging("ROW");
                    this._ROW = value;
                    this.OnPropertyChanged("ROW");
                }
            }
        }

        public string WEBPRODUCTID
        {
            get
            {
                return this._WEBPRODUCTID;
            }
            set
            {
                // String inequality compares content ordinally and is case-sensitive. "abc" to
                // "ABC" raises both events, and so does null to an empty string, since those are
                // different values.
                if ((this._WEBPRODUCTID != value))
                {
                    this.OnPropertyChanging("WEBPRODUCTID");
                    this._WEBPRODUCTID = value;
                    this.OnPropertyChanged("WEBPRODUCTID");
                }
            }
        }

        public string WEBPRODUCTNAME
        {
            get
            {
                return this._WEBPRODUCTNAME;
            }

            set
            {
                if (this._WEBPRODUCTNAME != value)
                {
                    this.OnPropertyChanging("WEBPRODUCTNAME");
                    this._WEBPRODUCTNAME = value;
                    this.OnPropertyChanged("WEBPRODUCTNAME");
                }
            }
        }

        public System.Nullable<int> PRODUCTYEAR
        {
            get
            {
                return this._PRODUCTYEAR;
            }

            set
            {
                // The lifted operator treats two nulls as equal and null versus any number as
                // unequal. Clearing a year of 2020 to null raises both events, while null to null
                // raises none.
                if (this._PRODUCTYEAR != value)
                {
                    this.OnPropertyChanging("PRODUCTYEAR");
                    this._PRODUCTYEAR = value;
                    this.OnPropertyChanged("PRODUCTYEAR");
                }
            }
        }

        public string PRODUCTYEARDESC
        {
            get
            {
                return this._PRODUCTYEARDESC;
            }
            set
            {
                if ((this._PRODUCTYEARDESC != value))
                {
                    this.OnPropertyChanging("PRODUCTYEARDESC");
                    this._PRODUCTYEARDESC = value;
                    this.OnPropertyChanged("PRODUCTYEARDESC");
                }
            }
        }

        public string WEBPRODUCTBRANDID
        {
            get
            {
                return this._WEBPRODUCTBRANDID;
            }
            set
            {
                if ((this._WEBPRODUCTBRANDID != value))
                {
                    this.OnPropertyChanging("WEBPRODUCTBRANDID");
                    this._WEBPRODUCTBRANDID = value;
                    this.OnPropertyChanged("WEBPRODUCTBRANDID");
                }
            }
        }

        public string WEBPRODUCTBRANDIDNAME
        {
            get
            {
                return this._WEBPRODUCTBRANDIDNAME;
            }
            set
            {
                if ((this._WEBPRODUCTBRANDIDNAME != value))
                {
                    this.OnPropertyChanging("WEBPRODUCTBRANDIDNAME");
                    this._WEBPRODUCTBRANDIDNAME = value;
                    this.OnPropertyChanged("WEBPRODUCTBRANDIDNAME");
                }
            }
        }

        /// <summary>
        /// FIT follows the same nullable-int pattern. Its text lives separately in FITDESC and is
        /// not derived from it.
        /// </summary>
        public System.Nullable<int> FIT
        {
            get
            {
                return this._FIT;
            }
            set
            {
                if (this._FIT != value)
                {
                    this.OnPropertyChanging("FIT");
                    this._FIT = value;
                    this.OnPropertyChanged("FIT");
                }
            }
        }

        public string FITDESC
        {
            get
            {
                return this._FITDESC;
            }
            set
            {
                if ((this._FITDESC != value))
                {
                    this.OnPropertyChanging("FITDESC");
                    this._FITDESC = value;
                    this.OnPropertyChanged("FITDESC");
                }
            }
        }

        public string WEBPRODUCTMODELID
        {
            get
            {
                return this._WEBPRODUCTMODELID;
            }
            set
            {
                if ((this._WEBPRODUCTMODELID != value))
                {
                    this.OnPropertyChanging("WEBPRODUCTMODELID");
                    this._WEBPRODUCTMODELID = value;
                    this.OnPropertyChanged("WEBPRODUCTMODELID");
                }
            }
        }

        public string PRODUCTMODELIDNAME
        {
            get
            {
                return this._PRODUCTMODELIDNAME;
            }
            set
            {
                if ((this._PRODUCTMODELIDNAME != value))
                {
                    this.OnPropertyChanging("PRODUCTMODELIDNAME");
                    this._PRODUCTMODELIDNAME = value;
                    this.OnPropertyChanged("PRODUCTMODELIDNAME");
                }
            }
        }

        public Nullable<short> FULLSIZEONLY
        {
            get
            {
                return this._FULLSIZEONLY;
            }

            set
            {
                // For short? the comparison lifts the same way as for int?. A change from 1 to
                // null notifies, while 1 to 1 is silent.
                if (this._FULLSIZEONLY != value)
                {
                    this.OnPropertyChanging("FULLSIZEONLY");
                    this._FULLSIZEONLY = value;
                    this.OnPropertyChanged("FULLSIZEONLY");
                }
            }
        }

        public string FULLSIZEONLYDESC
        {
            get
            {
                return this._FULLSIZEONLYDESC;
            }

            set
            {
                if (this._FULLSIZEONLYDESC != value)
                {
                    this.OnPropertyChanging("FULLSIZEONLYDESC");
                    this._FULLSIZEONLYDESC = value;
                    this.OnPropertyChanged("FULLSIZEONLYDESC");
                }
            }
        }

        public string FEATURES
        {
            get
            {
                return this._FEATURES;
            }
            set
            {
                if ((this._FEATURES != value))
                {
                    this.OnPropertyChanging("FEATURES");
                    this._FEATURES = value;
                    this.OnPropertyChanged("FEATURES");
                }
            }
        }

        public string ORTHOTICID
        {
            get
            {
                return this._ORTHOTICID;
            }
            set
            {
                if ((this._ORTHOTICID != value))
                {
                    this.OnPropertyChanging("ORTHOTICID");
                    this._ORTHOTICID = value;
                    this.OnPropertyChanged("ORTHOTICID");
                }
            }
        }

        public string ORTHOTICTYPEDESC
        {
            get
            {
                return this._ORTHOTICTYPEDESC;
            }

            set
            {
                if (this._ORTHOTICTYPEDESC != value)
                {
                    this.OnPropertyChanging("ORTHOTICTYPEDESC");
                    this._ORTHOTICTYPEDESC = value;
                    this.OnPropertyChanged("ORTHOTICTYPEDESC");
                }
            }
        }

        public Nullable<short> LIMITEDQTYAVAILABLE
        {
            get
            {
                return this._LIMITEDQTYAVAILABLE;
            }

            set
            {
                if (this._LIMITEDQTYAVAILABLE != value)
                {
                    this.OnPropertyChanging("LIMITEDQTYAVAILABLE");
                    this._LIMITEDQTYAVAILABLE = value;
                    this.OnPropertyChanged("LIMITEDQTYAVAILABLE");
                }
            }
        }

        public string LIMITEDQTYAVAILABLEDESC
        {
            get
            {
                return this._LIMITEDQTYAVAILABLEDESC;
            }
            set
            {
                if ((this._LIMITEDQTYAVAILABLEDESC != value))
                {
                    this.OnPropertyChanging("LIMITEDQTYAVAILABLEDESC");
                    this._LIMITEDQTYAVAILABLEDESC = value;
                    this.OnPropertyChanged("LIMITEDQTYAVAILABLEDESC");
                }
            }
        }

        public System.Nullable<int> FOOTWEARCATEGORY
        {
            get
            {
                return this._FOOTWEARCATEGORY;
            }

            set
            {
                if (this._FOOTWEARCATEGORY != value)
                {
                    this.OnPropertyChanging("FOOTWEARCATEGORY");
                    this._FOOTWEARCATEGORY = value;
                    this.OnPropertyChanged("FOOTWEARCATEGORY");
                }
            }
        }

        public string FOOTWEARCATEGORYDESC
        {
            get
            {
                return this._FOOTWEARCATEGORYDESC;
            }
            set
            {
                if ((this._FOOTWEARCATEGORYDESC != value))
                {
                    this.OnPropertyChanging("FOOTWEARCATEGORYDESC");
                    this._FOOTWEARCATEGORYDESC = value;
                    this.OnPropertyChanged("FOOTWEARCATEGORYDESC");
                }
            }
        }

        public System.Nullable<int> PRODUCTGENDER
        {
            get
            {
                return this._PRODUCTGENDER;
            }

            set
            {
                if (this._PRODUCTGENDER != value)
                {
                    this.OnPropertyChanging("PRODUCTGENDER");
                    this._PRODUCTGENDER = value;
                    this.OnPropertyChanged("PRODUCTGENDER");
                }
            }
        }

        public string PRODUCTGENDERDESC
        {
            get
            {
                return this._PRODUCTGENDERDESC;
            }
            set
            {
                if ((this._PRODUCTGENDERDESC != value))
                {
                    this.OnPropertyChanging("PRODUCTGENDERDESC");
                    this._PRODUCTGENDERDESC = value;
                    this.OnPropertyChanged("PRODUCTGENDERDESC");
                }
            }
        }

        public string WEBPRODUCTCOLORID
        {
            get
            {
                return this._WEBPRODUCTCOLORID;
            }
            set
            {
                if ((this._WEBPRODUCTCOLORID != value))
                {
                    this.OnPropertyChanging("WEBPRODUCTCOLORID");
                    this._WEBPRODUCTCOLORID = value;
                    this.OnPropertyChanged("WEBPRODUCTCOLORID");
                }
            }
        }

        public System.Nullable<int> COLORNAME
        {
            get
            {
                return this._COLORNAME;
            }

            set
            {
                if (this._COLORNAME != value)
                {
                    this.OnPropertyChanging("COLORNAME");
                    this._COLORNAME = value;
                    this.OnPropertyChanged("COLORNAME");
                }
            }
        }

        public string COLORNAMEDESC
        {
            get
            {
                return this._COLORNAMEDESC;
            }
            set
            {
                if ((this._COLORNAMEDESC != value))
                {
                    this.OnPropertyChanging("COLORNAMEDESC");
                    this._COLORNAMEDESC = value;
                    this.OnPropertyChanged("COLORNAMEDESC");
                }
            }
        }

        public System.Nullable<int> DEFAULTCOLOR
        {
            get
            {
                return this._DEFAULTCOLOR;
            }

            set
            {
                if (this._DEFAULTCOLOR != value)
                {
                    this.OnPropertyChanging("DEFAULTCOLOR");
                    this._DEFAULTCOLOR = value;
                    this.OnPropertyChanged("DEFAULTCOLOR");
                }
            }
        }

        public string DEFAULTCOLORDESC
        {
            get
            {
                return this._DEFAULTCOLORDESC;
            }
            set
            {
                if ((this._DEFAULTCOLORDESC != value))
                {
                    this.OnPropertyChanging("DEFAULTCOLORDESC");
                    this._DEFAULTCOLORDESC = value;
                    this.OnPropertyChanged("DEFAULTCOLORDESC");
                }
            }
        }

        public string PRODUCTWIDTHID
        {
            get
            {
                return this._PRODUCTWIDTHID;
            }
            set
            {
                if ((this._PRODUCTWIDTHID != value))
                {
                    this.OnPropertyChanging("PRODUCTWIDTHID");
                    this._PRODUCTWIDTHID = value;
                    this.OnPropertyChanged("PRODUCTWIDTHID");
                }
            }
        }

        public System.Nullable<int> WIDTHNAME
        {
            get
            {
                return this._WIDTHNAME;
            }
            set
            {
                if ((this._WIDTHNAME != value))
                {
                    this.OnPropertyChanging("WIDTHNAME");
                    this._WIDTHNAME = value;
                    this.OnPropertyChanged("WIDTHNAME");
                }
            }
        }

        public string WIDTHNAMEDESC
        {
            get
            {
                return this._WIDTHNAMEDESC;
            }

            set
            {
                if (this._WIDTHNAMEDESC != value)
                {
                    this.OnPropertyChanging("WIDTHNAMEDESC");
                    this._WIDTHNAMEDESC = value;
                    this.OnPropertyChanged("WIDTHNAMEDESC");
                }
            }
        }

        public string PRODUCTSIZEID
        {
            get
            {
                return this._PRODUCTSIZEID;
            }
            set
            {
                if ((this._PRODUCTSIZEID != value))
                {
                    this.OnPropertyChanging("PRODUCTSIZEID");
                    this._PRODUCTSIZEID = value;
                    this.OnPropertyChanged("PRODUCTSIZEID");
                }
            }
        }

        /// <summary>
        /// The numeric SIZE is stored apart from USSIZE, EURSIZE and SHOESIZEID. Nothing here
        /// converts between them or keeps them consistent.
        /// </summary>
        public System.Nullable<int> SIZE
        {
            get
            {
                return this._SIZE;
            }

            set
            {
                if (this._SIZE != value)
                {
                    this.OnPropertyChanging("SIZE");
                    this._SIZE = value;
                    this.OnPropertyChanged("SIZE");
                }
            }
        }

        public string SIZEDESC
        {
            get
            {
                return this._SIZEDESC;
            }
            set
            {
                if ((this._SIZEDESC != value))
                {
                    this.OnPropertyChanging("SIZEDESC");
                    this._SIZEDESC = value;
                    this.OnPropertyChanged("SIZEDESC");
                }
            }
        }

        public System.Nullable<int> SIZETYPE
        {
            get
            {
                return this._SIZETYPE;
            }

            set
            {
                if (this._SIZETYPE != value)
                {
                    this.OnPropertyChanging("SIZETYPE");
                    this._SIZETYPE = value;
                    this.OnPropertyChanged("SIZETYPE");
                }
            }
        }

        public string SIZETYPEDESC
        {
            get
            {
                return this._SIZETYPEDESC;
            }
            set
            {
                if ((this._SIZETYPEDESC != value))
                {
                    this.OnPropertyChanging("SIZETYPEDESC");
                    this._SIZETYPEDESC = value;
                    this.OnPropertyChanged("SIZETYPEDESC");
                }
            }
        }

        public System.Nullable<int> SIZEGENDER
        {
            get
            {
                return this._SIZEGENDER;
            }

            set
            {
                if (this._SIZEGENDER != value)
                {
                    this.OnPropertyChanging("SIZEGENDER");
                    this._SIZEGENDER = value;
                    this.OnPropertyChanged("SIZEGENDER");
                }
            }
        }

        public string SIZEGENDERDESC
        {
            get
            {
                return this._SIZEGENDERDESC;
            }
            set
            {
                if ((this._SIZEGENDERDESC != value))
                {
                    this.OnPropertyChanging("SIZEGENDERDESC");
                    this._SIZEGENDERDESC = value;
                    this.OnPropertyChanged("SIZEGENDERDESC");
                }
            }
        }

        public string PRODUCTID
        {
            get
            {
                return this._PRODUCTID;
            }
            set
            {
                if ((this._PRODUCTID != value))
                {
                    this.OnPropertyChanging("PRODUCTID");
                    this._PRODUCTID = value;
                    this.OnPropertyChanged("PRODUCTID");
                }
            }
        }

        public string PRODUCTDESC
        {
            get
            {
                return this._PRODUCTDESC;
            }

            set
            {
                if (this._PRODUCTDESC != value)
                {
                    // ProductName's getter returns PRODUCTDESC, so a change here must also be
                    // announced under ProductName or views bound to it would show stale text. Both
                    // Changing events fire before the write and both Changed events after, each
                    // pair in the same order.
                    this.OnPropertyChanging("ProductName");
                    this.OnPropertyChanging("PRODUCTDESC");
                    this._PRODUCTDESC = value;
                    this.OnPropertyChanged("ProductName");
                    this.OnPropertyChanged("PRODUCTDESC");
                }
            }
        }

        public string PRODUCTNUMBER
        {
            get
            {
                return this._PRODUCTNUMBER;
            }
            set
            {
                if ((this._PRODUCTNUMBER != value))
                {
                    this.OnPropertyChanging("PRODUCTNUMBER");
                    this._PRODUCTNUMBER = value;
                    this.OnPropertyChanged("PRODUCTNUMBER");
                }
            }
        }

        /// <summary>
        /// QTYSTATUS drives two derived flags. The exact value "Red" disables the product and
        /// crosses it out.
        /// </summary>
        public string QTYSTATUS
        {
            get
            {
                return this._QTYSTATUS;
            }
            set
            {
                if ((this._QTYSTATUS != value))
                {
                    // IsEnabled and IsCrossOut are computed from this status, so their listeners
                    // are told too. For example, a status moving from any other value to "Red"
                    // makes IsEnabled turn false and IsCrossOut turn true.
                    this.OnPropertyChanging("IsEnabled");
                    this.OnPropertyChanging("IsCrossOut");
                    this.OnPropertyChanging("QTYSTATUS");
                    this._QTYSTATUS = value;
                    this.OnPropertyChanged("IsEnabled");
                    this.OnPropertyChanged("IsCrossOut");
                    this.OnPropertyChanged("QTYSTATUS");
                }
            }
        }

        public string CRSCOLORDESC
        {
            get
            {
                return this._CRSCOLORDESC;
            }

            set
            {
                if (this._CRSCOLORDESC != value)
                {
                    this.OnPropertyChanging("CRSCOLORDESC");
                    this._CRSCOLORDESC = value;
                    this.OnPropertyChanged("CRSCOLORDESC");
                }
            }
        }

        public System.Nullable<short> SHOESIZEID
        {
            get
            {
                return this._SHOESIZEID;
            }
            set
            {
                if ((this._SHOESIZEID != value))
                {
                    this.OnPropertyChanging("SHOESIZEID");
                    this._SHOESIZEID = value;
                    this.OnPropertyChanged("SHOESIZEID");
                }
            }
        }

        /// <summary>
        /// Sizes are floats, so they can hold fractional values such as 9.5.
        /// </summary>
        public System.Nullable<float> USSIZE
        {
            get
            {
                return this._USSIZE;
            }

            set
            {
                // Nullable.Equals treats two nulls as equal, and for floats it uses Equals, which
                // treats NaN as equal to NaN. With the inequality operator, writing NaN over NaN
                // would count as a change and raise events on every assignment.
                if (!System.Nullable.Equals(this._USSIZE, value))
                {
                    this.OnPropertyChanging("USSIZE");
                    this._USSIZE = value;
                    this.OnPropertyChanged("USSIZE");
                }
            }
        }

        public System.Nullable<float> EURSIZE
        {
            get
            {
                return this._EURSIZE;
            }

            set
            {
                // Same comparison as USSIZE, for the same reason.
                if (!System.Nullable.Equals(this._EURSIZE, value))
                {
                    this.OnPropertyChanging("EURSIZE");
                    this._EURSIZE = value;
                    this.OnPropertyChanged("EURSIZE");
                }
            }
        }

        /// <summary>
        /// A plain string property following the shared pattern.
        /// </summary>
        public string TCSVISIBLE
        {
            get
            {
                return this._TCSVISIBLE;
            }
            set
            {
                if ((this._TCSVISIBLE != value))
                {
                    this.OnPropertyChanging("TCSVISIBLE");
                    this._TCSVISIBLE = value;
                    this.OnPropertyChanged("TCSVISIBLE");
                }
            }
        }

        /// <summary>
        /// Starts false. It can change either with notification through IsChecked or silently
        /// through SetCheckValue.
        /// </summary>
        private bool _isChecked;
        public bool IsChecked
        {
            get
            {
                return this._isChecked;
            }
            set
            {
                if (this._isChecked != value)
                {
                    // Only this path tells listeners about a check change. SetCheckValue writes
                    // the same field without either event.
                    this.OnPropertyChanging("IsChecked");
                    this._isChecked = value;
                    this.OnPropertyChanged("IsChecked");
                }
            }
        }
        /// <summary>
        /// Starts true, so a new product reads as enabled unless QTYSTATUS is exactly "Red".
        /// </summary>
        private bool _isEnabled = true;
        /// <summary>
        /// The reported value combines the stored flag with the status, so the setter alone cannot
        /// make the product enabled.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                // Trace: field true and status "Red" gives false. Field true and status null gives
                // true, since null is not "Red". Field false gives false for any status. The
                // comparison is case-sensitive, so "red" does not disable.
                return this._isEnabled && this.QTYSTATUS != "Red";
            }
            set
            {
                // The guard compares against the stored field, not the combined getter result.
                // With status "Red" and field true, setting true raises nothing and the getter
                // still returns false.
                if (this._isEnabled != value)
                {
                    this.OnPropertyChanging("IsEnabled");
                    this._isEnabled = value;
                    this.OnPropertyChanged("IsEnabled");
                }
            }
        }
        /// <summary>
        /// The initial true is replaced on the first read, because the getter rewrites this field
        /// from QTYSTATUS.
        /// </summary>
        private bool _isCrossOut = true;
        /// <summary>
        /// Listeners learn of changes to this flag mainly through the QTYSTATUS setter, which
        /// raises events under this name.
        /// </summary>
        public bool IsCrossOut
        {
            get
            {
                // The getter overwrites the backing field on every read, so any value given
                // through the setter lasts only until the next read. It returns true only for
                // exactly "Red", and false for any other status, including null.
                this._isCrossOut = this.QTYSTATUS == "Red";
                return this._isCrossOut;
            }
            set
            {
                // The guard compares with whatever the field last held, which may have been
                // written by the getter rather than the setter.
                if (this._isCrossOut != value)
                {
                    this.OnPropertyChanging("IsCrossOut");
                    this._isCrossOut = value;
                    this.OnPropertyChanged("IsCrossOut");
                }
            }
        }
        /// <summary>
        /// Holds the value last given to the ProductName setter. Reads of ProductName come from
        /// PRODUCTDESC instead.
        /// </summary>
        private string _productName;

        /// <summary>
        /// Added this property, to use it in other classes instead ProductDesc
        /// </summary>
        public string ProductName
        {
            get
            {
                // Reading through PRODUCTDESC makes the two names always return the same text,
                // which is why the PRODUCTDESC setter raises events for both names.
                return PRODUCTDESC;
            }
            set
            {
                // The guard compares against the stored field, not against PRODUCTDESC.
                if (this._productName != value)
                {
                    this.OnPropertyChanging("ProductName");
                    this._productName = value;                    
                    this.OnPropertyChanged("ProductName");
                }
            }
        }

        /// <summary>
        /// Starts false. Like _isChecked, it has both a notifying path and a silent path.
        /// </summary>
        private bool _isSelected;

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                if (this._isSelected != value)
                {
                    // Listeners see selection changes only through this setter, not through
                    // SetSelectValue.
                    this.OnPropertyChanging("IsSelected");
                    this._isSelected = value;
                    this.OnPropertyChanged("IsSelected");
                }
            }
        }

        /// <summary>
        /// Writes the check state directly, raising neither event even when the value changes.
        /// Listeners keep showing the old state until something raises IsChecked.
        /// </summary>
        public void SetCheckValue(bool isChecked)
        {
            this._isChecked = isChecked;
        }

        /// <summary>
        /// Silent counterpart of the IsSelected setter. Bound views are not told, so a caller that
        /// needs a refresh must raise IsSelected itself.
        /// </summary>
        public void SetSelectValue(bool isSelected)
        {
            this._isSelected = isSelected;
        }

        /// <summary>
        /// The attribute applies to the compiler-generated delegate field, so subscribers are left
        /// out when an instance is serialized.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Public and virtual, so outside code can raise a notification for any name and subclasses
        /// can intercept every change. Handlers run synchronously, and an exception from one
        /// escapes the setter after the field has already been written.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate first means a subscriber removed on another thread between the
            // null check and the call cannot turn the call into a null invocation.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// This event is raised before each write. Its handlers can still read the old value
        /// through the getters.
        /// </summary>
        public event PropertyChangingEventHandler PropertyChanging;

        /// <summary>
        /// An exception thrown by a PropertyChanging handler escapes before the write, so the field
        /// keeps its old value and PropertyChanged is never raised.
        /// </summary>
        public virtual void OnPropertyChanging(string propertyName)
        {
            // Same local copy as in OnPropertyChanged, for the same thread-safety reason.
            PropertyChangingEventHandler handler = this.PropertyChanging;
            if (handler != null)
            {
                handler(this, new PropertyChangingEventArgs(propertyName));
            }
        }
    }
}

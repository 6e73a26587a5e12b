/*
 * Holds one product row as a bindable object. Each property keeps its value in a private field,
 * and when a set really changes it, raises PropertyChanging before the write and PropertyChanged
 * after it. String properties detect a change by ordinal comparison and nullable numbers by lifted
 * equality, so setting an equal value raises nothing. Stock status in QTYSTATUS drives the
 * computed IsEnabled and IsCrossOut, and PRODUCTDESC feeds ProductName, so the QTYSTATUS and
 * PRODUCTDESC setters also announce those dependent names. IsChecked and IsSelected hold UI state,
 * which SetCheckValue and SetSelectValue can write without raising events.
 */
using System;
using System.ComponentModel;
using OrderingSystem.Services.Interfaces;

namespace OrderingSystem.Models
{
	public class TORSALIAPRODUCT : IProduct, INotifyPropertyChanged, INotifyPropertyChanging
	{
		private string _WEBPRODUCTID;
		
		private string _WEBPRODUCT;
		
		private string _TORSALIADESCRIPTION;
		
		private System.Nullable<int> _PRODUCTGENDER;
		
		private string _PRODUCTGENDERDESC;
		
		private System.Nullable<int> _SUPPORTNAME;
		
		private string _SUPPORTIMAGE;
		
		private string _SUPPORTSIZE;
		
		private string _SUPPORTNAMEDESC;
		
		private string _WEBPRODUCTCOLORID;
		
		private System.Nullable<int> _COLORNAME;
		
		private string _COLORNAMEDESC;
		
		private System.Nullable<short> _DEFAULTCOLOR;
		
		private string _DEFAULTCOLORDESC;
		
		private System.Nullable<int> _SIZE;
		
		private string _SIZEDESC;
		
		private string _PRODUCTID;
		
		private string _PRODUCTDESC;
		
		private string _PRODUCTNUMBER;
		
		private string _QTYSTATUS;
		
		private string _CRSCOLORDESC;
		
		private string _TCSVISIBLE;
		
		/// <summary>
		/// Backing field for IsChecked, which SetCheckValue also writes without any notification.
		/// </summary>
		private bool _isChecked;

        /// <summary>
        /// Starts true, so IsEnabled depends only on stock status until something sets this flag to
        /// false.
        /// </summary>
        private bool _isEnabled = true;

        /// <summary>
        /// This initial true is replaced on the first IsCrossOut read, which recomputes the field
        /// from QTYSTATUS.
        /// </summary>
        private bool _isCrossOut = true;
        
        /// <summary>
        /// Written only by the ProductName setter; the ProductName getter reads PRODUCTDESC
        /// instead.
        /// </summary>
        private string _productName;
        
        private bool _isSelected;

		public string WEBPRODUCTID
		{
			get
			{
				return this._WEBPRODUCTID;
			}
			set
			{
				// Ordinal comparison is case-sensitive, so "abc" to "ABC" counts as a change;
				// string.Equals treats two nulls as equal, so null to null raises nothing while
				// null to "" does.
				if ((string.Equals(this._WEBPRODUCTID, value, StringComparison.Ordinal) == false))
				{
					// Changing fires while the old value is still in the field and Changed fires
					// after the new one is stored, so listeners can observe both states; each
					// property setter in this class keeps this order.
					this.OnPropertyChanging("WEBPRODUCTID");
					this._WEBPRODUCTID = value;
					this.OnPropertyChanged("WEBPRODUCTID");
				}
			}
		}
		
		public string WEBPRODUCT
		{
			get
			{
				return this._WEBPRODUCT;
			}
			set
			{
				if ((string.Equals(this._WEBPRODUCT, value, StringComparison.Ordinal) == false))
				{
					this.OnPropertyChanging("WEBPRODUCT");
					this._WEBPRODUCT = value;
					this.OnPropertyChanged("WEBPRODUCT");
				}
			}
		}
		
		public string TORSALIADESCRIPTION
		{
			get
			{
				return this._TORSALIADESCRIPTION;
			}
			set
			{
				if ((string.Equals(this._TORSALIADESCRIPTION, value, StringComparison.Ordinal) == false))
				{
					this.OnPropertyChanging("TORSALIADESCRIPTION");
					this._TORSALIADESCRIPTION = value;
					this.OnPropertyChanged("TORSALIADESCRIPTION");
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
				// Lifted != on int?: null against 3 is a change, null against null is not, and 3
				// against 3 is not.
				if ((this._PRODUCTGENDER != value))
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
				if ((string.Equals(this._PRODUCTGENDERDESC, value, StringComparison.Ordinal) == false))
				{
					this.OnPropertyChanging("PRODUCTGENDERDESC");
					this._PRODUCTGENDERDESC = value;
					this.OnPropertyChanged("PRODUCTGENDERDESC");
				}
			}
		}
		
		public System.Nullable<int> SUPPORTNAME
		{
			get
			{
				return this._SUPPORTNAME;
			}
			set
			{
				if ((this._SUPPORTNAME != value))
				{
					this.OnPropertyChanging("SUPPORTNAME");
					this._SUPPORTNAME = value;
					this.OnPropertyChanged("SUPPORTNAME");
				}
			}
		}
		
		public string SUPPORTIMAGE
		{
			get
			{
				return this._SUPPORTIMAGE;
			}
			set
			{
				if ((string.Equals(this._SUPPORTIMAGE, value, StringComparison.Ordinal) == false))
				{
					this.OnPropertyChanging("SUPPORTIMAGE");
					this._SUPPORTIMAGE = value;
					this.OnPropertyChanged("SUPPORTIMAGE");
				}
			}
		}
		
		public string SUPPORTSIZE
		{
			get
			{
				return this._SUPPORTSIZE;
			}
			set
			{
				if ((string.Equals(this._SUPPORTSIZE, value, StringComparison.Ordinal) == false))
				{
					this.OnPropertyChanging("SUPPORTSIZE");
					this._SUPPORTSIZE = value;
					this.OnPropertyChanged("SUPPORTSIZE");
				}
			}
		}
		
		public string SUPPORTNAMEDESC
		{
			get
			{
				return this._SUPPORTNAMEDESC;
			}
			set
			{
				if ((string.Equals(this._SUPPORTNAMEDESC, value, StringComparison.Ordinal) == false))
				{
					this.OnPropertyChanging("SUPPORTNAMEDESC");
					this._SUPPORTNAMEDESC = value;
					this.OnPropertyChanged("SUPPORTNAMEDESC");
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
				if ((string.Equals(this._WEBPRODUCTCOLORID, value, StringComparison.Ordinal) == false))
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
				if ((this._COLORNAME != value))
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
				if ((string.Equals(this._COLORNAMEDESC, value, StringComparison.Ordinal) == false))
				{
					this.OnPropertyChanging("COLORNAMEDESC");
					this._COLORNAMEDESC = value;
					this.OnPropertyChanged("COLORNAMEDESC");
				}
			}
		}
		
		public System.Nullable<short> DEFAULTCOLOR
		{
			get
			{
				return this._DEFAULTCOLOR;
			}
			set
			{
				if ((this._DEFAULTCOLOR != value))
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
				if ((string.Equals(this._DEFAULTCOLORDESC, value, StringComparison.Ordinal) == false))
				{
					this.OnPropertyChanging("DEFAULTCOLORDESC");
					this._DEFAULTCOLORDESC = value;
					this.OnPropertyChanged("DEFAULTCOLORDESC");
				}
			}
		}
		
		public System.Nullable<int> SIZE
		{
			get
			{
				return this._SIZE;
			}
			set
			{
				if ((this._SIZE != value))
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
				if ((string.Equals(this._SIZEDESC, value, StringComparison.Ordinal) == false))
				{
					this.OnPropertyChanging("SIZEDESC");
					this._SIZEDESC = value;
					this.OnPropertyChanged("SIZEDESC");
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
				if ((string.Equals(this._PRODUCTID, value, StringComparison.Ordinal) == false))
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
				if ((string.Equals(this._PRODUCTDESC, value, StringComparison.Ordinal) == false))
				{
					// The ProductName getter returns PRODUCTDESC, so its events are raised here
					// too; without them a view bound to ProductName would keep showing the old
					// description.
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
				if ((string.Equals(this._PRODUCTNUMBER, value, StringComparison.Ordinal) == false))
				{
					this.OnPropertyChanging("PRODUCTNUMBER");
					this._PRODUCTNUMBER = value;
					this.OnPropertyChanged("PRODUCTNUMBER");
				}
			}
		}
		
		public string QTYSTATUS
		{
			get
			{
				return this._QTYSTATUS;
			}
			set
			{
				if ((string.Equals(this._QTYSTATUS, value, StringComparison.Ordinal) == false))
				{
					// IsEnabled and IsCrossOut are computed from QTYSTATUS, so they are announced
					// around the same write; for example, moving from "Green" to "Red" turns
					// IsEnabled false and IsCrossOut true.
					OnPropertyChanging("IsEnabled");
                    OnPropertyChanging("IsCrossOut");
					this.OnPropertyChanging("QTYSTATUS");
					this._QTYSTATUS = value;

                    OnPropertyChanged("IsEnabled");
                    OnPropertyChanged("IsCrossOut");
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
				if ((string.Equals(this._CRSCOLORDESC, value, StringComparison.Ordinal) == false))
				{
					this.OnPropertyChanging("CRSCOLORDESC");
					this._CRSCOLORDESC = value;
					this.OnPropertyChanged("CRSCOLORDESC");
				}
			}
		}
		
		public string TCSVISIBLE
		{
			get
			{
				return this._TCSVISIBLE;
			}
			set
			{
				if ((string.Equals(this._TCSVISIBLE, value, StringComparison.Ordinal) == false))
				{
					this.OnPropertyChanging("TCSVISIBLE");
					this._TCSVISIBLE = value;
					this.OnPropertyChanged("TCSVISIBLE");
				}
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
                if (_isChecked != value)
                {
                    OnPropertyChanging("IsChecked");
                    _isChecked = value;
                    this.OnPropertyChanged("IsChecked");
                }
            }
        }

        public bool IsEnabled
        {
            get
            {
                // True only when the stored flag is true and the status is not exactly "Red" under
                // ordinal, case-sensitive ==, with a null status counting as not Red. With the
                // flag true, "Red" gives false and "red" gives true.
                return _isEnabled && this.QTYSTATUS != @"Red";
            }
            set
            {
                // Compares against the stored flag, not the computed value, so while the status is
                // "Red", setting true can raise events even though the getter still returns false.
                if (_isEnabled != value)
                {
                    OnPropertyChanging("IsEnabled");
                    _isEnabled = value;
                    this.OnPropertyChanged("IsEnabled");
                }
            }
        }

        public bool IsCrossOut
        {
            get
            {
                // The getter overwrites the field from stock status on every read, so a value set
                // through the setter lasts only until the next read. Here "Red" gives true; any
                // other status, including null, gives false.
                _isCrossOut = this.QTYSTATUS == "Red";
                return _isCrossOut;
            }
            set
            {
                // Compares with whatever the last read left in the field, so after a read this
                // setter raises events only when the new value differs from the status-derived
                // one.
                if (_isCrossOut != value)
                {
                    OnPropertyChanging("IsCrossOut");
                    _isCrossOut = value;
                    this.OnPropertyChanged("IsCrossOut");
                }
            }
        }

        public string ProductName
        {
            get
            {
                // Reads PRODUCTDESC, so change events for ProductName come from the PRODUCTDESC
                // setter.
                return this.PRODUCTDESC;
            }
            set
            {
                if (!string.Equals(_productName, value, StringComparison.Ordinal))
                {
                    this.OnPropertyChanging("ProductName");
                    _productName = value;
                    this.OnPropertyChanged("ProductName");
                }
            }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected != value)
                {
                    OnPropertyChanging("IsSelected");
                    _isSelected = value;
                    this.OnPropertyChanged("IsSelected");
                }
            }
        }

        /// <summary>
        /// Writes the field directly and raises neither PropertyChanging nor PropertyChanged, so
        /// bound views are not told of this change.
        /// </summary>
        public void SetCheckValue(bool isChecked)
        {
            _isChecked = isChecked;
        }

        /// <summary>
        /// Works like SetCheckValue for the selection flag: the field changes and no events are
        /// raised.
        /// </summary>
        public void SetSelectValue(bool isSelected)
        {
            _isSelected = isSelected;
        }

        /// <summary>
        /// NonSerialized applies to the event's compiler-generated backing field, so subscribers
        /// are left out when an instance is serialized by a formatter that honours the attribute.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Virtual, so a derived class can change how notifications go out; every property setter
		/// calls it after storing the new value.
		/// </summary>
		public virtual void OnPropertyChanged(String propertyName)
		{
			// Copying the delegate to a local before the null check means an unsubscribe on
			// another thread between the check and the call cannot leave a null delegate to
			// invoke.
			PropertyChangedEventHandler handler = this.PropertyChanged;
			if ((handler != null))
			{
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		
        /// <summary>
        /// Raised before a field changes; the fields written by SetCheckValue and SetSelectValue
        /// bypass it.
        /// </summary>
        public event PropertyChangingEventHandler PropertyChanging;

        public virtual void OnPropertyChanging(string propertyName)
		{
			// Same local-copy pattern as OnPropertyChanged, guarding the check-then-invoke against
			// a concurrent unsubscribe.
			PropertyChangingEventHandler handler = this.PropertyChanging;
			if ((handler != null))
			{
				handler(this, new PropertyChangingEventArgs(propertyName));
			}
		}
	}
}

/*
 * Holds one orthotic product's catalogue data as a serializable model that implements IProduct.
 * Every property setter follows the same sequence: compare the incoming value with the backing
 * field, and only when they differ raise PropertyChanging, store the value, then raise
 * PropertyChanged, so bound listeners see each real change once. ProductName has no stored value
 * of its own for reading; it returns PRODUCTDESC, which is why the PRODUCTDESC setter announces
 * both names. The two notification events are left out of serialization, so a deserialized copy
 * starts with no subscribers.
 */
using System;
using System.ComponentModel;
using OrderingSystem.Services.Interfaces;

namespace OrderingSystem.Models{
	/// <summary>
	/// Serialization captures every private field below; the two event fields are excluded by their
	/// own attributes further down.
	/// </summary>
	[Serializable]
	public class ORTHOTICPRODUCT : IProduct, INotifyPropertyChanged, INotifyPropertyChanging
	{
		/// <summary>
		/// Backing fields start at their defaults (0 for _ID, null for the strings and nullable
		/// ints, false for _isSelected) until a setter or the serializer fills them.
		/// </summary>
		private int _ID;
		private string _WEBPRODUCTID;
		private string _WEBPRODUCTNAME;
		/// <summary>
		/// A null here means no value is set; the setters treat null and 0 as different, so
		/// changing null to 0 raises the event pair.
		/// </summary>
		private int? _ORTHOTICTYPE;
		private string _ORTHOTICTYPEDESC;
		private int? _DISPLAYORDER;
		private string _SHOESELECTION;
		private string _SPECIALFEATURES;
		private string _PATIENTSELECTION;
		private string _PRODUCTTOPCOVERID;
		private string _TOPCOVERNAME;
		private string _TOPCOVERDESCRIPTION;
		private string _TOPCOVERLENGTHID;
		/// <summary>
		/// Unlike TOPCOVERLENGTHID this is a nullable int, so its setter uses the nullable
		/// comparison described at ORTHOTICTYPE.
		/// </summary>
		private int? _TOPCOVERLENGTHNAME;
		private string _TOPCOVERLENGTHNAMEDESC;
		private string _THICKNESSNAME;
		private int? _THICKNESSTYPE;
		private string _THICKNESSTYPEDESC;
		private string _TOPCOVERCOMBNAME;
		private string _PRODUCTID;
		private string _PRODUCTNUMBER;
		private string _PRODUCTDESC;
		private int? _CONTROLOPTIONID;
		private string _TCSVISIBLE;
		private string _ORTHOTICTHICKNESSID;
		private string _productName;
		private bool _isSelected;

		/// <summary>
		/// Leaves every field at its default and raises no events; values arrive afterwards through
		/// the setters, each of which may notify listeners.
		/// </summary>
		public ORTHOTICPRODUCT()
		{
		}
		/// <summary>
		/// Orthotic Product Id
		/// </summary>
		public int ID
		{
			get
			{
				return this._ID;
			}
			set
			{
				// Assigning the value already held raises nothing; for example setting ID to 5
				// twice fires PropertyChanging and PropertyChanged only on the first call.
				if ((this._ID != value))
				{
					// Changing fires before the store so handlers can still read the old value;
					// Changed fires after, when the getter already returns the new one.
					this.OnPropertyChanging("ID");
					this._ID = value;
					this.OnPropertyChanged("ID");
				}
			}
		}

		/// <summary>
		/// Web Product Id
		/// </summary>
		public string WEBPRODUCTID
		{
			get
			{
				return this._WEBPRODUCTID;
			}
			set
			{
				// String comparison is by content and case-sensitive: replacing "abc" with another
				// instance holding "abc" fires nothing, while "ABC" fires both events.
				if ((this._WEBPRODUCTID != value))
				{
					this.OnPropertyChanging("WEBPRODUCTID");
					this._WEBPRODUCTID = value;
					this.OnPropertyChanged("WEBPRODUCTID");
				}
			}
		}

		/// <summary>
		/// Web Product Name
		/// </summary>
		public string WEBPRODUCTNAME
		{
			get
			{
				return this._WEBPRODUCTNAME;
			}
			set
			{
				if ((this._WEBPRODUCTNAME != value))
				{
					this.OnPropertyChanging("WEBPRODUCTNAME");
					this._WEBPRODUCTNAME = value;
					this.OnPropertyChanged("WEBPRODUCTNAME");
				}
			}
		}

		/// <summary>
		/// Orthotic Type Id
		/// </summary>
		public int? ORTHOTICTYPE
		{
			get
			{
				return this._ORTHOTICTYPE;
			}
			set
			{
				// Nullable comparison: null against null counts as equal, and null against any
				// number counts as a change.
				if ((this._ORTHOTICTYPE != value))
				{
					this.OnPropertyChanging("ORTHOTICTYPE");
					this._ORTHOTICTYPE = value;
					this.OnPropertyChanged("ORTHOTICTYPE");
				}
			}
		}

		/// <summary>
		/// Orthotic Type description to display.
		/// </summary>
		public string ORTHOTICTYPEDESC
		{
			get
			{
				return this._ORTHOTICTYPEDESC;
			}
			set
			{
				if ((this._ORTHOTICTYPEDESC != value))
				{
					this.OnPropertyChanging("ORTHOTICTYPEDESC");
					this._ORTHOTICTYPEDESC = value;
					this.OnPropertyChanged("ORTHOTICTYPEDESC");
				}
			}
		}

		/// <summary>
		/// DisplayOrder
		/// </summary>
		public int? DISPLAYORDER
		{
			get
			{
				return this._DISPLAYORDER;
			}
			set
			{
				if ((this._DISPLAYORDER != value))
				{
					this.OnPropertyChanging("DISPLAYORDER");
					this._DISPLAYORDER = value;
					this.OnPropertyChanged("DISPLAYORDER");
				}
			}
		}

		/// <summary>
		/// Shoe Selection
		/// </summary>
		public string SHOESELECTION
		{
			get
			{
				return this._SHOESELECTION;
			}
			set
			{
				if ((this._SHOESELECTION != value))
				{
					this.OnPropertyChanging("SHOESELECTION");
					this._SHOESELECTION = value;
					this.OnPropertyChanged("SHOESELECTION");
				}
			}
		}

		/// <summary>
		/// Special Features
		/// </summary>
		public string SPECIALFEATURES
		{
			get
			{
				return this._SPECIALFEATURES;
			}
			set
			{
				if ((this._SPECIALFEATURES != value))
				{
					this.OnPropertyChanging("SPECIALFEATURES");
					this._SPECIALFEATURES = value;
					this.OnPropertyChanged("SPECIALFEATURES");
				}
			}
		}

		/// <summary>
		/// Patient Selection
		/// </summary>
		public string PATIENTSELECTION
		{
			get
			{
				return this._PATIENTSELECTION;
			}
			set
			{
				if ((this._PATIENTSELECTION != value))
				{
					this.OnPropertyChanging("PATIENTSELECTION");
					this._PATIENTSELECTION = value;
					this.OnPropertyChanged("PATIENTSELECTION");
				}
			}
		}

		/// <summary>
		/// Product Top Cover Id
		/// </summary>
		public string PRODUCTTOPCOVERID
		{
			get
			{
				return this._PRODUCTTOPCOVERID;
			}
			set
			{
				if ((this._PRODUCTTOPCOVERID != value))
				{
					this.OnPropertyChanging("PRODUCTTOPCOVERID");
					this._PRODUCTTOPCOVERID = value;
					this.OnPropertyChanged("PRODUCTTOPCOVERID");
				}
			}
		}

		/// <summary>
		/// Top Cover Name to display.
		/// </summary>
		public string TOPCOVERNAME
		{
			get
			{
				return this._TOPCOVERNAME;
			}
			set
			{
				if ((this._TOPCOVERNAME != value))
				{
					this.OnPropertyChanging("TOPCOVERNAME");
					this._TOPCOVERNAME = value;
					this.OnPropertyChanged("TOPCOVERNAME");
				}
			}
		}

		/// <summary>
		/// Top Cover Description
		/// </summary>
		public string TOPCOVERDESCRIPTION
		{
			get
			{
				return this._TOPCOVERDESCRIPTION;
			}
			set
			{
				if ((this._TOPCOVERDESCRIPTION != value))
				{
					this.OnPropertyChanging("TOPCOVERDESCRIPTION");
					this._TOPCOVERDESCRIPTION = value;
					this.OnPropertyChanged("TOPCOVERDESCRIPTION");
				}
			}
		}

		/// <summary>
		/// Top Cover Length Id
		/// </summary>
		public string TOPCOVERLENGTHID
		{
			get
			{
				return this._TOPCOVERLENGTHID;
			}
			set
			{
				if ((this._TOPCOVERLENGTHID != value))
				{
					this.OnPropertyChanging("TOPCOVERLENGTHID");
					this._TOPCOVERLENGTHID = value;
					this.OnPropertyChanged("TOPCOVERLENGTHID");
				}
			}
		}

		/// <summary>
		/// Top Cover Length Name to display.
		/// </summary>
		public int? TOPCOVERLENGTHNAME
		{
			get
			{
				return this._TOPCOVERLENGTHNAME;
			}
			set
			{
				if ((this._TOPCOVERLENGTHNAME != value))
				{
					this.OnPropertyChanging("TOPCOVERLENGTHNAME");
					this._TOPCOVERLENGTHNAME = value;
					this.OnPropertyChanged("TOPCOVERLENGTHNAME");
				}
			}
		}

		/// <summary>
		/// Description for TOPCOVERLENGTHNAME
		/// </summary>
		public string TOPCOVERLENGTHNAMEDESC
		{
			get
			{
				return this._TOPCOVERLENGTHNAMEDESC;
			}
			set
			{
				if ((this._TOPCOVERLENGTHNAMEDESC != value))
				{
					this.OnPropertyChanging("TOPCOVERLENGTHNAMEDESC");
					this._TOPCOVERLENGTHNAMEDESC = value;
					this.OnPropertyChanged("TOPCOVERLENGTHNAMEDESC");
				}
			}
		}

		/// <summary>
		/// Orthotic Thickness name to display.
		/// </summary>
		public string THICKNESSNAME
		{
			get
			{
				return this._THICKNESSNAME;
			}
			set
			{
				if ((this._THICKNESSNAME != value))
				{
					this.OnPropertyChanging("THICKNESSNAME");
					this._THICKNESSNAME = value;
					this.OnPropertyChanged("THICKNESSNAME");
				}
			}
		}

		/// <summary>
		/// Orthotic Thickness Type Id
		/// </summary>
		public int? THICKNESSTYPE
		{
			get
			{
				return this._THICKNESSTYPE;
			}
			set
			{
				if ((this._THICKNESSTYPE != value))
				{
					this.OnPropertyChanging("THICKNESSTYPE");
					this._THICKNESSTYPE = value;
					this.OnPropertyChanged("THICKNESSTYPE");
				}
			}
		}

		/// <summary>
		/// Orthotic Thickness Description
		/// </summary>
		public string THICKNESSTYPEDESC
		{
			get
			{
				return this._THICKNESSTYPEDESC;
			}
			set
			{
				if ((this._THICKNESSTYPEDESC != value))
				{
					this.OnPropertyChanging("THICKNESSTYPEDESC");
					this._THICKNESSTYPEDESC = value;
					this.OnPropertyChanged("THICKNESSTYPEDESC");
				}
			}
		}

		/// <summary>
		/// Top Cover Combination Name
		/// </summary>
		public string TOPCOVERCOMBNAME
		{
			get
			{
				return this._TOPCOVERCOMBNAME;
			}
			set
			{
				if ((this._TOPCOVERCOMBNAME != value))
				{
					this.OnPropertyChanging("TOPCOVERCOMBNAME");
					this._TOPCOVERCOMBNAME = value;
					this.OnPropertyChanged("TOPCOVERCOMBNAME");
				}
			}
		}

		/// <summary>
		/// Product Id
		/// </summary>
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

		/// <summary>
		/// Orthotic Product Part number
		/// </summary>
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
		/// Orthotic Name description
		/// </summary>
		public string PRODUCTDESC
		{
			get
			{
				return this._PRODUCTDESC;
			}
			set
			{
				if ((this._PRODUCTDESC != value))
				{
					// ProductName's getter returns PRODUCTDESC, so a change here also changes
					// ProductName; both Changing events go out before the store and both Changed
					// events after, so listeners of either name see the same before and after
					// state.
					this.OnPropertyChanging("ProductName");
					this.OnPropertyChanging("PRODUCTDESC");
					this._PRODUCTDESC = value;
					this.OnPropertyChanged("ProductName");
					this.OnPropertyChanged("PRODUCTDESC");
				}
			}
		}

		/// <summary>
		/// Control Option Id
		/// </summary>
		public int? CONTROLOPTIONID
		{
			get
			{
				return this._CONTROLOPTIONID;
			}
			set
			{
				if ((this._CONTROLOPTIONID != value))
				{
					this.OnPropertyChanging("CONTROLOPTIONID");
					this._CONTROLOPTIONID = value;
					this.OnPropertyChanged("CONTROLOPTIONID");
				}
			}
		}

		/// <summary>
		/// Visible On TCS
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
		/// Orthotic Thickness Id
		/// </summary>
		public string ORTHOTICTHICKNESSID
		{
			get
			{
				return this._ORTHOTICTHICKNESSID;
			}
			set
			{
				if ((this._ORTHOTICTHICKNESSID != value))
				{
					this.OnPropertyChanging("ORTHOTICTHICKNESSID");
					this._ORTHOTICTHICKNESSID = value;
					this.OnPropertyChanged("ORTHOTICTHICKNESSID");
				}
			}
		}

		/// <summary>
		/// Reads straight from PRODUCTDESC rather than its own backing field, so it follows every
		/// PRODUCTDESC update.
		/// </summary>
		public string ProductName
		{
			get
			{
				return PRODUCTDESC;
			}
			set
			{
				if ((this._productName != value))
				{
					this.OnPropertyChanging("ProductName");
					this._productName = value;
					this.OnPropertyChanged("ProductName");
				}
			}
		}

		/// <summary>
		/// Serialized like the other fields; toggling it from false to true, or back, raises the
		/// usual event pair.
		/// </summary>
		public bool IsSelected
		{
			get
			{
				return _isSelected;
			}
			set
			{
				if ((this._isSelected != value))
				{
					this.OnPropertyChanging("IsSelected");
					this._isSelected = value;
					this.OnPropertyChanged("IsSelected");
				}
			}
		}

		/// <summary>
		/// The attribute targets the compiler-generated delegate field, so subscribers are not
		/// serialized with the product; a deserialized copy has a null handler until something
		/// subscribes again.
		/// </summary>
		[field: NonSerialized]
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Virtual so a derived class can change how notices are sent; every setter passes its
		/// property name as a string, so those strings must match the property names exactly for
		/// bindings to react.
		/// </summary>
		public virtual void OnPropertyChanged(String propertyName)
		{
			// With no subscribers the handler is null and the call does nothing, so setters behave
			// the same whether or not anything listens.
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		#region INotifyPropertyChanging Members

		[field: NonSerialized]
		public event PropertyChangingEventHandler PropertyChanging;

		/// <summary>
		/// Counterpart raised before each store, with the same behaviour as OnPropertyChanged when
		/// no handler is attached.
		/// </summary>
		public virtual void OnPropertyChanging(String propertyName)
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, new PropertyChangingEventArgs(propertyName));
			}
		}
		#endregion

	}
}

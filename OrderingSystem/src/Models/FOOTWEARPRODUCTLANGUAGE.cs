/*
 * Carries a flat set of string descriptions alongside two identifier strings, a LANG string, a
 * DateTime and a short, each behind a property that notifies listeners through
 * INotifyPropertyChanging and INotifyPropertyChanged. Every setter compares the incoming value
 * with the stored one and acts only when they differ: it raises PropertyChanging, assigns the
 * field, then raises PropertyChanged, so listeners see the old value first and the new one second.
 * Both events are dispatched by the two virtual methods at the bottom, which do nothing when no
 * handler is subscribed. No value is validated, and null or empty strings are stored as given.
 */
using System;
using System.ComponentModel;

namespace OrderingSystem.Models {

	public class FOOTWEARPRODUCTLANGUAGE : INotifyPropertyChanged, INotifyPropertyChanging {

		string _FOOTWEARPRODUCTLANGUAGEID;

		string _FOOTWEARPRODUCTID;

		string _LANG;

		/// <summary>
		/// Starts as default(DateTime), which is DateTime.MinValue, until CREATEDDATE is assigned.
		/// Because DateTime is a value type, this field can never hold null.
		/// </summary>
		System.DateTime _CREATEDDATE;

		/// <summary>
		/// Starts at 0 on construction, and the setter accepts any short value without a range
		/// check.
		/// </summary>
		short _ISACTIVE;

		string _WEBPRODUCTNAME;

		string _WEBPRODUCTBRANDIDNAME;

		string _PRODUCTMODELIDNAME;

		string _ORTHOTICTYPEDESC;

		string _FOOTWEARCATEGORYDESC;

		string _PRODUCTGENDERDESC;

		string _COLORNAMEDESC;

		string _WIDTHNAMEDESC;

		string _SIZEDESC;

		string _SIZETYPEDESC;

		string _PRODUCTDESC;

		string _CRSCOLORDESC;

		string _FEATURES;



		public FOOTWEARPRODUCTLANGUAGE() {
		}

		public string FOOTWEARPRODUCTLANGUAGEID {
			get {
				return this._FOOTWEARPRODUCTLANGUAGEID;
			}
			set {
				// String != compares characters, so re-assigning an equal string from another
				// instance raises no events, while assigning null over a non-null value counts as
				// a change.
				if ((this._FOOTWEARPRODUCTLANGUAGEID != value)) {
					this.OnPropertyChanging("FOOTWEARPRODUCTLANGUAGEID");
					this._FOOTWEARPRODUCTLANGUAGEID = value;
					this.OnPropertyChanged("FOOTWEARPRODUCTLANGUAGEID");
				}
			}
		}

		public string FOOTWEARPRODUCTID {
			get {
				return this._FOOTWEARPRODUCTID;
			}
			set {
				if ((this._FOOTWEARPRODUCTID != value)) {
					this.OnPropertyChanging("FOOTWEARPRODUCTID");
					this._FOOTWEARPRODUCTID = value;
					this.OnPropertyChanged("FOOTWEARPRODUCTID");
				}
			}
		}

		public string LANG {
			get {
				return this._LANG;
			}
			set {
				if ((this._LANG != value)) {
					this.OnPropertyChanging("LANG");
					this._LANG = value;
					this.OnPropertyChanged("LANG");
				}
			}
		}

		public System.DateTime CREATEDDATE {
			get {
				return this._CREATEDDATE;
			}
			set {
				// DateTime != compares ticks only, so two values that differ only in Kind count as
				// equal here. In that case no events are raised and the old Kind stays stored.
				if ((this._CREATEDDATE != value)) {
					this.OnPropertyChanging("CREATEDDATE");
					this._CREATEDDATE = value;
					this.OnPropertyChanged("CREATEDDATE");
				}
			}
		}

		public short ISACTIVE {
			get {
				return this._ISACTIVE;
			}
			set {
				if ((this._ISACTIVE != value)) {
					this.OnPropertyChanging("ISACTIVE");
					this._ISACTIVE = value;
					this.OnPropertyChanged("ISACTIVE");
				}
			}
		}

		public string WEBPRODUCTNAME {
			get {
				return this._WEBPRODUCTNAME;
			}
			set {
				if ((this._WEBPRODUCTNAME != value)) {
					this.OnPropertyChanging("WEBPRODUCTNAME");
					this._WEBPRODUCTNAME = value;
					this.OnPropertyChanged("WEBPRODUCTNAME");
				}
			}
		}

		public string WEBPRODUCTBRANDIDNAME {
			get {
				return this._WEBPRODUCTBRANDIDNAME;
			}
			set {
				if ((this._WEBPRODUCTBRANDIDNAME != value)) {
					this.OnPropertyChanging("WEBPRODUCTBRANDIDNAME");
					this._WEBPRODUCTBRANDIDNAME = value;
					this.OnPropertyChanged("WEBPRODUCTBRANDIDNAME");
				}
			}
		}

		public string PRODUCTMODELIDNAME {
			get {
				return this._PRODUCTMODELIDNAME;
			}
			set {
				if ((this._PRODUCTMODELIDNAME != value)) {
					this.OnPropertyChanging("PRODUCTMODELIDNAME");
					this._PRODUCTMODELIDNAME = value;
					this.OnPropertyChanged("PRODUCTMODELIDNAME");
				}
			}
		}

		public string ORTHOTICTYPEDESC {
			get {
				return this._ORTHOTICTYPEDESC;
			}
			set {
				if ((this._ORTHOTICTYPEDESC != value)) {
					this.OnPropertyChanging("ORTHOTICTYPEDESC");
					this._ORTHOTICTYPEDESC = value;
					this.OnPropertyChanged("ORTHOTICTYPEDESC");
				}
			}
		}

		public string FOOTWEARCATEGORYDESC {
			get {
				return this._FOOTWEARCATEGORYDESC;
			}
			set {
				if ((this._FOOTWEARCATEGORYDESC != value)) {
					this.OnPropertyChanging("FOOTWEARCATEGORYDESC");
					this._FOOTWEARCATEGORYDESC = value;
					this.OnPropertyChanged("FOOTWEARCATEGORYDESC");
				}
			}
		}

		public string PRODUCTGENDERDESC {
			get {
				return this._PRODUCTGENDERDESC;
			}
			set {
				if ((this._PRODUCTGENDERDESC != value)) {
					this.OnPropertyChanging("PRODUCTGENDERDESC");
					this._PRODUCTGENDERDESC = value;
					this.OnPropertyChanged("PRODUCTGENDERDESC");
				}
			}
		}

		public string COLORNAMEDESC {
			get {
				return this._COLORNAMEDESC;
			}
			set {
				if ((this._COLORNAMEDESC != value)) {
					this.OnPropertyChanging("COLORNAMEDESC");
					this._COLORNAMEDESC = value;
					this.OnPropertyChanged("COLORNAMEDESC");
				}
			}
		}

		public string WIDTHNAMEDESC {
			get {
				return this._WIDTHNAMEDESC;
			}
			set {
				if ((this._WIDTHNAMEDESC != value)) {
					this.OnPropertyChanging("WIDTHNAMEDESC");
					this._WIDTHNAMEDESC = value;
					this.OnPropertyChanged("WIDTHNAMEDESC");
				}
			}
		}

		public string SIZEDESC {
			get {
				return this._SIZEDESC;
			}
			set {
				if ((this._SIZEDESC != value)) {
					this.OnPropertyChanging("SIZEDESC");
					this._SIZEDESC = value;
					this.OnPropertyChanged("SIZEDESC");
				}
			}
		}

		public string SIZETYPEDESC {
			get {
				return this._SIZETYPEDESC;
			}
			set {
				if ((this._SIZETYPEDESC != value)) {
					this.OnPropertyChanging("SIZETYPEDESC");
					this._SIZETYPEDESC = value;
					this.OnPropertyChanged("SIZETYPEDESC");
				}
			}
		}

		public string PRODUCTDESC {
			get {
				return this._PRODUCTDESC;
			}
			set {
				if ((this._PRODUCTDESC != value)) {
					this.OnPropertyChanging("PRODUCTDESC");
					this._PRODUCTDESC = value;
					this.OnPropertyChanged("PRODUCTDESC");
				}
			}
		}

		public string CRSCOLORDESC {
			get {
				return this._CRSCOLORDESC;
			}
			set {
				if ((this._CRSCOLORDESC != value)) {
					this.OnPropertyChanging("CRSCOLORDESC");
					this._CRSCOLORDESC = value;
					this.OnPropertyChanged("CRSCOLORDESC");
				}
			}
		}

		public string FEATURES {
			get {
				return this._FEATURES;
			}
			set {
				if ((this._FEATURES != value)) {
					this.OnPropertyChanging("FEATURES");
					this._FEATURES = value;
					this.OnPropertyChanged("FEATURES");
				}
			}
		}

		/// <summary>
		/// Each setter raises this event before the field changes, so handlers that read the
		/// property still get the old value. Unlike PropertyChanged below, its backing field
		/// carries no NonSerialized mark.
		/// </summary>
		public event PropertyChangingEventHandler PropertyChanging;

		/// <summary>
		/// The field: target applies NonSerialized to the event's backing delegate field, so
		/// serializers that honour it drop PropertyChanged subscribers instead of serializing them.
		/// </summary>
		[field: System.NonSerialized]
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Checks for subscribers before invoking, so the call does nothing when none are attached.
		/// An override here changes the notification for every property at once.
		/// </summary>
		public virtual void OnPropertyChanged(string propertyName) {
			if ((this.PropertyChanged != null)) {
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		/// <summary>
		/// Mirrors OnPropertyChanged for the before-change event and receives the property's name,
		/// not the backing field's name.
		/// </summary>
		public virtual void OnPropertyChanging(string propertyName) {
			if ((this.PropertyChanging != null)) {
				this.PropertyChanging(this, new PropertyChangingEventArgs(propertyName));
			}
		}
	}
}

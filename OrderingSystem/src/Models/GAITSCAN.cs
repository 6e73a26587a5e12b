/*
 * Stores one scan record: strings for its identifiers and its paired LEFT/RIGHT values, plus two
 * nullable dates, a nullable short and a plain short. Each property setter raises
 * PropertyChanging, stores the value and raises PropertyChanged, but only when the incoming value
 * differs from the current one. Both events pass only through the two virtual methods at the end.
 * Subscribers attach to PropertyChanging or PropertyChanged and receive the property name as text.
 */
using System;
using System.ComponentModel;

namespace OrderingSystem.Models {

	public class GAITSCAN : INotifyPropertyChanged, INotifyPropertyChanging {

		string _SCANID;

		string _DOCTORID;

		string _PATIENTID;

		string _LEFT;

		string _RIGHT;

		string _STATIC;

		string _POSTURAL;

		/// <summary>
		/// Holds null until assigned, so code that reads CREATEDDATE must handle HasValue being
		/// false.
		/// </summary>
		System.Nullable<System.DateTime> _CREATEDDATE;

		System.Nullable<short> _DELETIONCODE;

		string _LEFTPAIN;

		string _RIGHTPAIN;

		string _LEFTCALLUS;

		string _RIGHTCALLUS;

		System.Nullable<System.DateTime> _TDATE;

		/// <summary>
		/// A plain short, so it starts at 0 rather than null, unlike DELETIONCODE.
		/// </summary>
		short _ISREPORTUPGRADED;



		public GAITSCAN() {
		}

		public string SCANID {
			get {
				return this._SCANID;
			}
			set {
				// SCANID raises the same events as any other property when it changes, and nothing
				// here stops it from being reassigned.
				if ((this._SCANID != value)) {
					this.OnPropertyChanging("SCANID");
					this._SCANID = value;
					this.OnPropertyChanged("SCANID");
				}
			}
		}

		public string DOCTORID {
			get {
				return this._DOCTORID;
			}
			set {
				if ((this._DOCTORID != value)) {
					this.OnPropertyChanging("DOCTORID");
					this._DOCTORID = value;
					this.OnPropertyChanged("DOCTORID");
				}
			}
		}

		public string PATIENTID {
			get {
				return this._PATIENTID;
			}
			set {
				if ((this._PATIENTID != value)) {
					this.OnPropertyChanging("PATIENTID");
					this._PATIENTID = value;
					this.OnPropertyChanged("PATIENTID");
				}
			}
		}

		public string LEFT {
			get {
				return this._LEFT;
			}
			set {
				if ((this._LEFT != value)) {
					this.OnPropertyChanging("LEFT");
					this._LEFT = value;
					this.OnPropertyChanged("LEFT");
				}
			}
		}

		public string RIGHT {
			get {
				return this._RIGHT;
			}
			set {
				if ((this._RIGHT != value)) {
					this.OnPropertyChanging("RIGHT");
					this._RIGHT = value;
					this.OnPropertyChanged("RIGHT");
				}
			}
		}

		public string STATIC {
			get {
				return this._STATIC;
			}
			set {
				if ((this._STATIC != value)) {
					this.OnPropertyChanging("STATIC");
					this._STATIC = value;
					this.OnPropertyChanged("STATIC");
				}
			}
		}

		public string POSTURAL {
			get {
				return this._POSTURAL;
			}
			set {
				if ((this._POSTURAL != value)) {
					this.OnPropertyChanging("POSTURAL");
					this._POSTURAL = value;
					this.OnPropertyChanged("POSTURAL");
				}
			}
		}

		public System.Nullable<System.DateTime> CREATEDDATE {
			get {
				return this._CREATEDDATE;
			}
			set {
				// The lifted != operator treats two nulls as equal and treats null and any date as
				// different. Setting null over null raises nothing, setting a date over null
				// raises both events, and setting null back over a date raises them again.
				if ((this._CREATEDDATE != value)) {
					this.OnPropertyChanging("CREATEDDATE");
					this._CREATEDDATE = value;
					this.OnPropertyChanged("CREATEDDATE");
				}
			}
		}

		public System.Nullable<short> DELETIONCODE {
			get {
				return this._DELETIONCODE;
			}
			set {
				// This uses the same lifted comparison as the dates, so DELETIONCODE going from
				// null to 0 counts as a change because a null short differs from 0.
				if ((this._DELETIONCODE != value)) {
					this.OnPropertyChanging("DELETIONCODE");
					this._DELETIONCODE = value;
					this.OnPropertyChanged("DELETIONCODE");
				}
			}
		}

		public string LEFTPAIN {
			get {
				return this._LEFTPAIN;
			}
			set {
				if ((this._LEFTPAIN != value)) {
					this.OnPropertyChanging("LEFTPAIN");
					this._LEFTPAIN = value;
					this.OnPropertyChanged("LEFTPAIN");
				}
			}
		}

		public string RIGHTPAIN {
			get {
				return this._RIGHTPAIN;
			}
			set {
				if ((this._RIGHTPAIN != value)) {
					this.OnPropertyChanging("RIGHTPAIN");
					this._RIGHTPAIN = value;
					this.OnPropertyChanged("RIGHTPAIN");
				}
			}
		}

		public string LEFTCALLUS {
			get {
				return this._LEFTCALLUS;
			}
			set {
				if ((this._LEFTCALLUS != value)) {
					this.OnPropertyChanging("LEFTCALLUS");
					this._LEFTCALLUS = value;
					this.OnPropertyChanged("LEFTCALLUS");
				}
			}
		}

		public string RIGHTCALLUS {
			get {
				return this._RIGHTCALLUS;
			}
			set {
				if ((this._RIGHTCALLUS != value)) {
					this.OnPropertyChanging("RIGHTCALLUS");
					this._RIGHTCALLUS = value;
					this.OnPropertyChanged("RIGHTCALLUS");
				}
			}
		}

		public System.Nullable<System.DateTime> TDATE {
			get {
				return this._TDATE;
			}
			set {
				if ((this._TDATE != value)) {
					this.OnPropertyChanging("TDATE");
					this._TDATE = value;
					this.OnPropertyChanged("TDATE");
				}
			}
		}

		public short ISREPORTUPGRADED {
			get {
				return this._ISREPORTUPGRADED;
			}
			set {
				if ((this._ISREPORTUPGRADED != value)) {
					this.OnPropertyChanging("ISREPORTUPGRADED");
					this._ISREPORTUPGRADED = value;
					this.OnPropertyChanged("ISREPORTUPGRADED");
				}
			}
		}

		public event PropertyChangingEventHandler PropertyChanging;

		[field: System.NonSerialized]
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Every setter calls this after writing its field and passes the property name as a
		/// literal string. If a property is renamed, the string in its setter must be changed too,
		/// or listeners will receive the old name.
		/// </summary>
		public virtual void OnPropertyChanged(string propertyName) {
			if ((this.PropertyChanged != null)) {
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		public virtual void OnPropertyChanging(string propertyName) {
			if ((this.PropertyChanging != null)) {
				this.PropertyChanging(this, new PropertyChangingEventArgs(propertyName));
			}
		}
	}
}

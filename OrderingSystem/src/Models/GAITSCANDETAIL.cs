/*
 * Holds one record of scan data as settable properties, and each property reports changes through
 * the PropertyChanging and PropertyChanged events. A setter first raises PropertyChanging while
 * the old value is still stored, then assigns the new value, then raises PropertyChanged, so
 * listeners can read both states. The two byte array properties skip the equality test and raise
 * both events on every assignment.
 */
using System;
using System.ComponentModel;

namespace OrderingSystem.Models
{
	public class GAITSCANDETAIL : INotifyPropertyChanged, INotifyPropertyChanging
	{

		private string _ID;

		private System.Nullable<System.DateTime> _CREATEDDATE;

		private string _DIRECTION;

		private byte[] _SCANNEDDATA;

		private System.Nullable<short> _PROTOCOLID;

		private byte[] _POSTURALCOPS;

		private System.Nullable<System.DateTime> _TDATE;

		public GAITSCANDETAIL()
		{
		}

		public string ID
		{
			get
			{
				return this._ID;
			}
			set
			{
				// String != compares contents, so assigning equal text held in another string
				// instance raises no events.
				if ((this._ID != value))
				{
					this.OnPropertyChanging("ID");
					this._ID = value;
					this.OnPropertyChanged("ID");
				}
			}
		}
		
		public System.Nullable<System.DateTime> CREATEDDATE
		{
			get
			{
				return this._CREATEDDATE;
			}
			set
			{
				// Lifted Nullable comparison: null against null counts as equal, while null
				// against any date counts as different.
				if ((this._CREATEDDATE != value))
				{
					this.OnPropertyChanging("CREATEDDATE");
					this._CREATEDDATE = value;
					this.OnPropertyChanged("CREATEDDATE");
				}
			}
		}
		
		public string DIRECTION
		{
			get
			{
				return this._DIRECTION;
			}
			set
			{
				if ((this._DIRECTION != value))
				{
					this.OnPropertyChanging("DIRECTION");
					this._DIRECTION = value;
					this.OnPropertyChanged("DIRECTION");
				}
			}
		}
		
		public byte[] SCANNEDDATA
		{
			get
			{
				return this._SCANNEDDATA;
			}
			set
			{
				// With no equality test here, the array is stored and announced even when the same
				// array is assigned again.
				this.OnPropertyChanging("SCANNEDDATA");
				this._SCANNEDDATA = value;
				this.OnPropertyChanged("SCANNEDDATA");
			}
		}
		
		public System.Nullable<short> PROTOCOLID
		{
			get
			{
				return this._PROTOCOLID;
			}
			set
			{
				if ((this._PROTOCOLID != value))
				{
					this.OnPropertyChanging("PROTOCOLID");
					this._PROTOCOLID = value;
					this.OnPropertyChanged("PROTOCOLID");
				}
			}
		}
		
		public byte[] POSTURALCOPS
		{
			get
			{
				return this._POSTURALCOPS;
			}
			set
			{
				this.OnPropertyChanging("POSTURALCOPS");
				this._POSTURALCOPS = value;
				this.OnPropertyChanged("POSTURALCOPS");
			}
		}
		
		public System.Nullable<System.DateTime> TDATE
		{
			get
			{
				return this._TDATE;
			}
			set
			{
				if ((this._TDATE != value))
				{
					this.OnPropertyChanging("TDATE");
					this._TDATE = value;
					this.OnPropertyChanged("TDATE");
				}
			}
		}
		
		/// <summary>
		/// The attribute applies to the compiler-generated delegate field, which keeps subscribers
		/// out of binary serialization of this object.
		/// </summary>
		[field: NonSerialized]
		public event PropertyChangedEventHandler PropertyChanged;
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public virtual void OnPropertyChanged(String propertyName)
		{
			// Copying the delegate to a local means a subscriber removed on another thread between
			// the null test and the call cannot cause a null invocation.
			PropertyChangedEventHandler handler = this.PropertyChanged;
			if ((handler != null))
			{
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		
		public virtual void OnPropertyChanging(String propertyName)
		{
			PropertyChangingEventHandler handler = this.PropertyChanging;
			if ((handler != null))
			{
				handler(this, new PropertyChangingEventArgs(propertyName));
			}
		}
	}

}

/*
 * Holds one account record in five fields, each exposed through a property that notifies listeners
 * before and after its value changes. A setter acts only when the new value differs from the
 * stored one: it raises PropertyChanging, writes the field, then raises PropertyChanged under the
 * property's name. The two On… methods send the events and do nothing while nobody is subscribed.
 */
using System;
using System.ComponentModel;
namespace OrderingSystem.Models
{
	public class ACCOUNT : INotifyPropertyChanged, INotifyPropertyChanging
	{
		private string _accountNo;
		private string _accountName;
		private string _servicePassword;
		private DateTime? _registrationDate;
		private short? _statusCode;
		/// <summary>
		/// Applies only to the PropertyChanged backing field, so its subscribers are left out when
		/// a formatter that honours the attribute serializes the object.
		/// </summary>
		[field: NonSerialized]
		public event PropertyChangedEventHandler PropertyChanged;
		public event PropertyChangingEventHandler PropertyChanging;
		public string ACCOUNTNO
		{
			get
			{
				return this._accountNo;
			}
			set
			{
				// The test is a case-sensitive ordinal one, so changing "abc" to "ABC" notifies,
				// while assigning null over null does not.
				if (!string.Equals(this._accountNo, value, StringComparison.Ordinal))
				{
					this.OnPropertyChanging("ACCOUNTNO");
					this._accountNo = value;
					this.OnPropertyChanged("ACCOUNTNO");
				}
			}
		}
		public string ACCOUNTNAME
		{
			get
			{
				return this._accountName;
			}
			set
			{
				if (!string.Equals(this._accountName, value, StringComparison.Ordinal))
				{
					this.OnPropertyChanging("ACCOUNTNAME");
					this._accountName = value;
					this.OnPropertyChanged("ACCOUNTNAME");
				}
			}
		}
		public string SERVICEPASSWORD
		{
			get
			{
				return this._servicePassword;
			}
			set
			{
				if (!string.Equals(this._servicePassword, value, StringComparison.Ordinal))
				{
					this.OnPropertyChanging("SERVICEPASSWORD");
					this._servicePassword = value;
					this.OnPropertyChanged("SERVICEPASSWORD");
				}
			}
		}
		public DateTime? REGISTRATIONDATE
		{
			get
			{
				return this._registrationDate;
			}
			set
			{
				// Lifted == treats two nulls as equal and null as different from any date, so only
				// a real change, including null to a date, notifies.
				if (!(this._registrationDate == value))
				{
					this.OnPropertyChanging("REGISTRATIONDATE");
					this._registrationDate = value;
					this.OnPropertyChanged("REGISTRATIONDATE");
				}
			}
		}
		public short? STATUSCODE
		{
			get
			{
				return this._statusCode;
			}
			set
			{
				if (!(this._statusCode == value))
				{
					this.OnPropertyChanging("STATUSCODE");
					this._statusCode = value;
					this.OnPropertyChanged("STATUSCODE");
				}
			}
		}
		public ACCOUNT()
		{
		}
		public virtual void OnPropertyChanged(string propertyName)
		{
			// The local copy means a handler removed on another thread between the null test and
			// the call cannot cause a NullReferenceException.
			var handler = this.PropertyChanged;
			if (!(handler == null))
			{
				handler.Invoke(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		public virtual void OnPropertyChanging(string propertyName)
		{
			var handler = this.PropertyChanging;
			if (!(handler == null))
			{
				handler.Invoke(this, new PropertyChangingEventArgs(propertyName));
			}
		}
	}
}

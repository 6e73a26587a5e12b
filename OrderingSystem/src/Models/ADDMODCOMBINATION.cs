/*
 * Holds one combination record that pairs two id strings, FIRSTADDMODID and SECONDADDMODID, and
 * adds its own id, a nullable default type, a description and a comment. Every setter stores a
 * value only when it differs from the current one, raising PropertyChanging before and
 * PropertyChanged after the write under the property's own name. Nothing here is derived, so no
 * setter notifies for any other property.
 */
using System;
using System.ComponentModel;
namespace OrderingSystem.Models
{
	public class ADDMODCOMBINATION : INotifyPropertyChanged, INotifyPropertyChanging
	{
		private string _addModCombinationId;
		private string _firstAddModId;
		private string _secondAddModId;
		private int? _defaultType;
		private string _defaultTypeDesc;
		private string _comment;
		[field: NonSerialized]
		public event PropertyChangedEventHandler PropertyChanged;
		public event PropertyChangingEventHandler PropertyChanging;
		public string ADDMODCOMBINATIONID
		{
			get
			{
				return this._addModCombinationId;
			}
			set
			{
				// Ordinal comparison means a change only in letter case still counts as a change
				// and notifies.
				if (!string.Equals(this._addModCombinationId, value, StringComparison.Ordinal))
				{
					this.OnPropertyChanging("ADDMODCOMBINATIONID");
					this._addModCombinationId = value;
					this.OnPropertyChanged("ADDMODCOMBINATIONID");
				}
			}
		}
		public string FIRSTADDMODID
		{
			get
			{
				return this._firstAddModId;
			}
			set
			{
				if (!string.Equals(this._firstAddModId, value, StringComparison.Ordinal))
				{
					this.OnPropertyChanging("FIRSTADDMODID");
					this._firstAddModId = value;
					this.OnPropertyChanged("FIRSTADDMODID");
				}
			}
		}
		public string SECONDADDMODID
		{
			get
			{
				return this._secondAddModId;
			}
			set
			{
				if (!string.Equals(this._secondAddModId, value, StringComparison.Ordinal))
				{
					this.OnPropertyChanging("SECONDADDMODID");
					this._secondAddModId = value;
					this.OnPropertyChanged("SECONDADDMODID");
				}
			}
		}
		public int? DEFAULTTYPE
		{
			get
			{
				return this._defaultType;
			}
			set
			{
				// With lifted nullable comparison, null to null is no change, while null to 0 is a
				// change and notifies.
				if (!(this._defaultType == value))
				{
					this.OnPropertyChanging("DEFAULTTYPE");
					this._defaultType = value;
					this.OnPropertyChanged("DEFAULTTYPE");
				}
			}
		}
		public string DEFAULTTYPEDESC
		{
			get
			{
				return this._defaultTypeDesc;
			}
			set
			{
				if (!string.Equals(this._defaultTypeDesc, value, StringComparison.Ordinal))
				{
					this.OnPropertyChanging("DEFAULTTYPEDESC");
					this._defaultTypeDesc = value;
					this.OnPropertyChanged("DEFAULTTYPEDESC");
				}
			}
		}
		public string COMMENT
		{
			get
			{
				return this._comment;
			}
			set
			{
				if (!string.Equals(this._comment, value, StringComparison.Ordinal))
				{
					this.OnPropertyChanging("COMMENT");
					this._comment = value;
					this.OnPropertyChanged("COMMENT");
				}
			}
		}
		public ADDMODCOMBINATION()
		{
		}
		/// <summary>
		/// Virtual, so a derived class can add work around each notification. With no subscriber it
		/// returns without doing anything.
		/// </summary>
		public virtual void OnPropertyChanged(string propertyName)
		{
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

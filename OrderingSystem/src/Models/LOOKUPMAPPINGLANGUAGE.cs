/*
 * Holds one lookup mapping row, made of text keyed by language, source ids, table name and field
 * name, and exposes it as properties that report changes to subscribers. Every setter compares the
 * incoming value with the stored one. Only when they differ does it raise PropertyChanging, assign
 * the field, then raise PropertyChanged with the property's name. Both raise methods are public
 * and virtual, so callers can fire notifications directly and derived classes can override how
 * they are delivered.
 */
using System;
using System.ComponentModel;

namespace OrderingSystem.Models
{
	public class LOOKUPMAPPINGLANGUAGE : INotifyPropertyChanged, INotifyPropertyChanging
	{

		private string _LANGUAGEMAPPINGID;

		private string _LANG;

		private System.Nullable<int> _SOURCEINTID;

		private string _SOURCEGUIDID;

		private string _SOURCESTRINGKEY;

		private string _TABLENAME;

		private string _FIELDNAME;

		private string _VALUE;

		public LOOKUPMAPPINGLANGUAGE()
		{
		}

		public string LANGUAGEMAPPINGID
		{
			get
			{
				return this._LANGUAGEMAPPINGID;
			}
			set
			{
				// An unchanged assignment, such as loading the same identifier twice, raises
				// neither event, so listeners see only real edits.
				if ((this._LANGUAGEMAPPINGID != value))
				{
					this.OnPropertyChanging("LANGUAGEMAPPINGID");
					this._LANGUAGEMAPPINGID = value;
					this.OnPropertyChanged("LANGUAGEMAPPINGID");
				}
			}
		}
		
		public string LANG
		{
			get
			{
				return this._LANG;
			}
			set
			{
				if ((this._LANG != value))
				{
					this.OnPropertyChanging("LANG");
					this._LANG = value;
					this.OnPropertyChanged("LANG");
				}
			}
		}
		
		public System.Nullable<int> SOURCEINTID
		{
			get
			{
				return this._SOURCEINTID;
			}
			set
			{
				// For Nullable<int>, 5 against 5 is equal and raises nothing, while null against 0
				// is unequal and raises both events.
				if ((this._SOURCEINTID != value))
				{
					this.OnPropertyChanging("SOURCEINTID");
					this._SOURCEINTID = value;
					this.OnPropertyChanged("SOURCEINTID");
				}
			}
		}
		
		public string SOURCEGUIDID
		{
			get
			{
				return this._SOURCEGUIDID;
			}
			set
			{
				if ((this._SOURCEGUIDID != value))
				{
					this.OnPropertyChanging("SOURCEGUIDID");
					this._SOURCEGUIDID = value;
					this.OnPropertyChanged("SOURCEGUIDID");
				}
			}
		}
		
		public string SOURCESTRINGKEY
		{
			get
			{
				return this._SOURCESTRINGKEY;
			}
			set
			{
				if ((this._SOURCESTRINGKEY != value))
				{
					this.OnPropertyChanging("SOURCESTRINGKEY");
					this._SOURCESTRINGKEY = value;
					this.OnPropertyChanged("SOURCESTRINGKEY");
				}
			}
		}
		
		public string TABLENAME
		{
			get
			{
				return this._TABLENAME;
			}
			set
			{
				if ((this._TABLENAME != value))
				{
					this.OnPropertyChanging("TABLENAME");
					this._TABLENAME = value;
					this.OnPropertyChanged("TABLENAME");
				}
			}
		}
		
		public string FIELDNAME
		{
			get
			{
				return this._FIELDNAME;
			}
			set
			{
				if ((this._FIELDNAME != value))
				{
					this.OnPropertyChanging("FIELDNAME");
					this._FIELDNAME = value;
					this.OnPropertyChanged("FIELDNAME");
				}
			}
		}
		
		public string VALUE
		{
			get
			{
				return this._VALUE;
			}
			set
			{
				// Raising PropertyChanging before the assignment lets a listener still read the
				// previous VALUE, and PropertyChanged then follows with the new one.
				if ((this._VALUE != value))
				{
					this.OnPropertyChanging("VALUE");
					this._VALUE = value;
					this.OnPropertyChanged("VALUE");
				}
			}
		}
		
		[field: NonSerialized]
		public event PropertyChangedEventHandler PropertyChanged;
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public virtual void OnPropertyChanged(String propertyName)
		{
			// Reading the event into a local avoids invoking a delegate that another thread
			// cleared after the null test.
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
				// The event argument carries only the property name, so a listener that wants the
				// old value reads it from this object during the call.
				handler(this, new PropertyChangingEventArgs(propertyName));
			}
		}
	}

}

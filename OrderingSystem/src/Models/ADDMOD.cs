/*
 * Describes one entry with text fields, image paths and raw image bytes, foot-area and status
 * codes, and default-selection data, all raising PropertyChanging before and PropertyChanged after
 * a stored value changes. IsDefault and DefaultToolTip are read-only values derived from
 * HasDefaultValue, DefaultType and ADDMODTYPE. Because they have no setters, the setters of those
 * three inputs also raise events under the derived names, so bound views re-read them. All
 * notifications go through the two virtual On… methods, which skip the call when nobody is
 * subscribed.
 */
using System;
using System.ComponentModel;
using TeltaTec.Resources;

namespace OrderingSystem.Models
{
	public class ADDMOD : INotifyPropertyChanged, INotifyPropertyChanging
	{
		private string _addModId;
		private string _addModName;
		private string _thumbnailImagePath;
		private string _smallThumbnailImagePath;
		private string _detailImagePath;
		private string _largeImagePath;
		private string _description;
		private string _forUseDesc;
		private string _labRecommendation;
		private string _contraindication;
		private short? _addModType;
		private int? _footArea;
		private string _footAreaDesc;
		private string _importanceLevel;
		private byte[] _thumbnailImage;
		private byte[] _smallThumbnailImage;
		private byte[] _detailImage;
		private byte[] _largeImage;
		private string _obdavioVisible;
		private int? _addsModsStatus;
		private int? _bilatDefaultOn;
		private int _defaultType;
		private string _defaultTypeDesc;
		private string _comment;
		private bool _hasDefaultValue;
		private int _addModValueType;
		/// <summary>
		/// Applies only to the PropertyChanged backing field, keeping its subscribers out of
		/// serialization by formatters that honour the attribute.
		/// </summary>
		[field: NonSerialized]
		public event PropertyChangedEventHandler PropertyChanged;
		public event PropertyChangingEventHandler PropertyChanging;
		public string ADDMODID
		{
			get
			{
				return this._addModId;
			}
			set
			{
				// Like every string setter here, this uses a case-sensitive ordinal check, so only
				// a real change raises the two events. Null and the empty string count as
				// different values.
				if (!string.Equals(this._addModId, value, StringComparison.Ordinal))
				{
					this.OnPropertyChanging("ADDMODID");
					this._addModId = value;
					this.OnPropertyChanged("ADDMODID");
				}
			}
		}
		public string ADDMODNAME
		{
			get
			{
				return this._addModName;
			}
			set
			{
				if (!string.Equals(this._addModName, value, StringComparison.Ordinal))
				{
					this.OnPropertyChanging("ADDMODNAME");
					this._addModName = value;
					this.OnPropertyChanged("ADDMODNAME");
				}
			}
		}
		public string THUMBNAILIMAGEPATH
		{
			get
			{
				return this._thumbnailImagePath;
			}
			set
			{
				if (!string.Equals(this._thumbnailImagePath, value, StringComparison.Ordinal))
				{
					this.OnPropertyChanging("THUMBNAILIMAGEPATH");
					this._thumbnailImagePath = value;
					this.OnPropertyChanged("THUMBNAILIMAGEPATH");
				}
			}
		}
		public string SMALLTHUMBNAILIMAGEPATH
		{
			get
			{
				return this._smallThumbnailImagePath;
			}
			set
			{
				if (!string.Equals(this._smallThumbnailImagePath, value, StringComparison.Ordinal))
				{
					this.OnPropertyChanging("SMALLTHUMBNAILIMAGEPATH");
					this._smallThumbnailImagePath = value;
					this.OnPropertyChanged("SMALLTHUMBNAILIMAGEPATH");
				}
			}
		}
		public string DETAILIMAGEPATH
		{
			get
			{
				return this._detailImagePath;
			}
			set
			{
				if (!string.Equals(this._detailImagePath, value, StringComparison.Ordinal))
				{
					this.OnPropertyChanging("DETAILIMAGEPATH");
					this._detailImagePath = value;
					this.OnPropertyChanged("DETAILIMAGEPATH");
				}
			}
		}
		public string LARGEIMAGEPATH
		{
			get
			{
				return this._largeImagePath;
			}
			set
			{
				if (!string.Equals(this._largeImagePath, value, StringComparison.Ordinal))
				{
					this.OnPropertyChanging("LARGEIMAGEPATH");
					this._largeImagePath = value;
					this.OnPropertyChanged("LARGEIMAGEPATH");
				}
			}
		}
		public string DESCRIPTION
		{
			get
			{
				return this._description;
			}
			set
			{
				if (!string.Equals(this._description, value, StringComparison.Ordinal))
				{
					this.OnPropertyChanging("DESCRIPTION");
					this._description = value;
					this.OnPropertyChanged("DESCRIPTION");
				}
			}
		}
		public string FORUSEDESC
		{
			get
			{
				return this._forUseDesc;
			}
			set
			{
				if (!string.Equals(this._forUseDesc, value, StringComparison.Ordinal))
				{
					this.OnPropertyChanging("FORUSEDESC");
					this._forUseDesc = value;
					this.OnPropertyChanged("FORUSEDESC");
				}
			}
		}
		public string LABRECOMMENDATION
		{
			get
			{
				return this._labRecommendation;
			}
			set
			{
				if (!string.Equals(this._labRecommendation, value, StringComparison.Ordinal))
				{
					this.OnPropertyChanging("LABRECOMMENDATION");
					this._labRecommendation = value;
					this.OnPropertyChanged("LABRECOMMENDATION");
				}
			}
		}
		public string CONTRAINDICATION
		{
			get
			{
				return this._contraindication;
			}
			set
			{
				if (!string.Equals(this._contraindication, value, StringComparison.Ordinal))
				{
					this.OnPropertyChanging("CONTRAINDICATION");
					this._contraindication = value;
					this.OnPropertyChanged("CONTRAINDICATION");
				}
			}
		}
		public short? ADDMODTYPE
		{
			get
			{
				return this._addModType;
			}
			set
			{
				if (!(this._addModType == value))
				{
					// DefaultToolTip is computed from ADDMODTYPE, so its events surround the write
					// along with this property's own. All changing-events come before the
					// assignment and all changed-events after it.
					this.OnPropertyChanging("DefaultToolTip");
					this.OnPropertyChanging("ADDMODTYPE");
					this._addModType = value;
					this.OnPropertyChanged("DefaultToolTip");
					this.OnPropertyChanged("ADDMODTYPE");
				}
			}
		}
		public int? FOOTAREA
		{
			get
			{
				return this._footArea;
			}
			set
			{
				if (!(this._footArea == value))
				{
					this.OnPropertyChanging("FOOTAREA");
					this._footArea = value;
					this.OnPropertyChanged("FOOTAREA");
				}
			}
		}
		public string FOOTAREADESC
		{
			get
			{
				return this._footAreaDesc;
			}
			set
			{
				if (!string.Equals(this._footAreaDesc, value, StringComparison.Ordinal))
				{
					this.OnPropertyChanging("FOOTAREADESC");
					this._footAreaDesc = value;
					this.OnPropertyChanged("FOOTAREADESC");
				}
			}
		}
		public string IMPORTANCELEVEL
		{
			get
			{
				return this._importanceLevel;
			}
			set
			{
				if (!string.Equals(this._importanceLevel, value, StringComparison.Ordinal))
				{
					this.OnPropertyChanging("IMPORTANCELEVEL");
					this._importanceLevel = value;
					this.OnPropertyChanged("IMPORTANCELEVEL");
				}
			}
		}
		public byte[] THUMBNAILIMAGE
		{
			get
			{
				return this._thumbnailImage;
			}
			set
			{
				// The four byte-array setters have no equality check, so each assignment raises
				// both events, even when the same array or null is assigned again.
				this.OnPropertyChanging("THUMBNAILIMAGE");
				this._thumbnailImage = value;
				this.OnPropertyChanged("THUMBNAILIMAGE");
			}
		}
		public byte[] SMALLTHUMBNAILIMAGE
		{
			get
			{
				return this._smallThumbnailImage;
			}
			set
			{
				this.OnPropertyChanging("SMALLTHUMBNAILIMAGE");
				this._smallThumbnailImage = value;
				this.OnPropertyChanged("SMALLTHUMBNAILIMAGE");
			}
		}
		public byte[] DETAILIMAGE
		{
			get
			{
				return this._detailImage;
			}
			set
			{
				this.OnPropertyChanging("DETAILIMAGE");
				this._detailImage = value;
				this.OnPropertyChanged("DETAILIMAGE");
			}
		}
		public byte[] LARGEIMAGE
		{
			get
			{
				return this._largeImage;
			}
			set
			{
				this.OnPropertyChanging("LARGEIMAGE");
				this._largeImage = value;
				this.OnPropertyChanged("LARGEIMAGE");
			}
		}
		/// <summary>
		/// This property is backed by _obdavioVisible, and its events carry the property name
		/// TCSVISIBLE rather than the field name.
		/// </summary>
		public string TCSVISIBLE
		{
			get
			{
				return this._obdavioVisible;
			}
			set
			{
				if (!string.Equals(this._obdavioVisible, value, StringComparison.Ordinal))
				{
					this.OnPropertyChanging("TCSVISIBLE");
					this._obdavioVisible = value;
					this.OnPropertyChanged("TCSVISIBLE");
				}
			}
		}
		public int? ADDSMODSSTATUS
		{
			get
			{
				return this._addsModsStatus;
			}
			set
			{
				if (!(this._addsModsStatus == value))
				{
					this.OnPropertyChanging("ADDSMODSSTATUS");
					this._addsModsStatus = value;
					this.OnPropertyChanged("ADDSMODSSTATUS");
				}
			}
		}
		public int? BILATDEFAULTON
		{
			get
			{
				return this._bilatDefaultOn;
			}
			set
			{
				if (!(this._bilatDefaultOn == value))
				{
					this.OnPropertyChanging("BILATDEFAULTON");
					this._bilatDefaultOn = value;
					this.OnPropertyChanged("BILATDEFAULTON");
				}
			}
		}
		public int DefaultType
		{
			get
			{
				return this._defaultType;
			}
			set
			{
				if (this._defaultType != value)
				{
					// IsDefault and DefaultToolTip are computed from DefaultType, so they are
					// notified here too. Listeners see the old derived values during
					// PropertyChanging and the new ones during PropertyChanged.
					this.OnPropertyChanging("IsDefault");
					this.OnPropertyChanging("DefaultToolTip");
					this.OnPropertyChanging("DefaultType");
					this._defaultType = value;
					this.OnPropertyChanged("IsDefault");
					this.OnPropertyChanged("DefaultToolTip");
					this.OnPropertyChanged("DefaultType");
				}
			}
		}
		public string DefaultTypeDesc
		{
			get
			{
				return this._defaultTypeDesc;
			}
			set
			{
				if (!string.Equals(this._defaultTypeDesc, value, StringComparison.Ordinal))
				{
					this.OnPropertyChanging("DefaultTypeDesc");
					this._defaultTypeDesc = value;
					this.OnPropertyChanged("DefaultTypeDesc");
				}
			}
		}
		public string Comment
		{
			get
			{
				return this._comment;
			}
			set
			{
				if (!string.Equals(this._comment, value, StringComparison.Ordinal))
				{
					this.OnPropertyChanging("Comment");
					this._comment = value;
					this.OnPropertyChanged("Comment");
				}
			}
		}
		public bool IsDefault
		{
			get
			{
				// True when HasDefaultValue is set or DefaultType is 3 or 5. For example,
				// HasDefaultValue false with DefaultType 5 gives true, and with DefaultType 4
				// gives false.
				return this.HasDefaultValue || this.DefaultType == 3 || this.DefaultType == 5;
			}
		}
		public string DefaultToolTip
		{
			get
			{
				// An entry that is not default gets no tooltip at all.
				if (!this.IsDefault)
				{
					return null;
				}
                // Widens the short? to int? and keeps null as null.
                int? addModType = this.ADDMODTYPE.HasValue ? new int?((int)this.ADDMODTYPE.GetValueOrDefault()) : default(int?);
				// Only an ADDMODTYPE of exactly 1 picks the modification text; null, 0, 2 or any
				// other value falls through to the addition text. For example, DefaultType 3 with
				// ADDMODTYPE null gives the addition string.
				if (addModType.GetValueOrDefault() == 1 && addModType.HasValue)
				{
					return Strings.OrderingSystem_Model_AddMod_DefaultModification;
				}
				return Strings.OrderingSystem_Model_AddMod_DefaultAddition;
			}
		}
		public bool HasDefaultValue
		{
			get
			{
				return this._hasDefaultValue;
			}
			set
			{
				if (this._hasDefaultValue != value)
				{
					// HasDefaultValue feeds IsDefault, which in turn feeds DefaultToolTip, so both
					// derived names are raised together with this one, in the same
					// before-and-after order as DefaultType uses.
					this.OnPropertyChanging("IsDefault");
					this.OnPropertyChanging("DefaultToolTip");
					this.OnPropertyChanging("HasDefaultValue");
					this._hasDefaultValue = value;
					this.OnPropertyChanged("IsDefault");
					this.OnPropertyChanged("DefaultToolTip");
					this.OnPropertyChanged("HasDefaultValue");
				}
			}
		}
		public int AddModValueType
		{
			get
			{
				return this._addModValueType;
			}
			set
			{
				// This is a plain int comparison with no null state, and the field starts at 0.
				if (this._addModValueType != value)
				{
					this.OnPropertyChanging("AddModValueType");
					this._addModValueType = value;
					this.OnPropertyChanged("AddModValueType");
				}
			}
		}
		public ADDMOD()
		{
		}
		public virtual void OnPropertyChanged(string propertyName)
		{
			// Reading the event into a local avoids a race in which the last handler unsubscribes
			// between the null test and the invocation.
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

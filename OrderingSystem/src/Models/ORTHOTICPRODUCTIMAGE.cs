/*
 * Carries the image set for one orthotic product: an identifier, four image paths and four
 * matching byte arrays at small thumbnail, thumbnail, detail and large sizes. Setters raise
 * PropertyChanging, store the value, then raise PropertyChanged; string setters do so only on a
 * changed value, while the byte-array setters do so on every assignment. Both events are excluded
 * from serialization, so the image bytes and paths travel with the object but subscribers do not.
 */
using System;
using System.ComponentModel;

namespace OrderingSystem.Models{
	[Serializable]
	public class ORTHOTICPRODUCTIMAGE : INotifyPropertyChanged, INotifyPropertyChanging
	{
		/// <summary>
		/// All fields start null; a path and its byte array are set independently, so either may be
		/// present without the other.
		/// </summary>
		private string _ORTHOTICIMAGEID;
		private string _SMALLTHUMBNAILIMAGEPATH;
		private string _THUMBNAILIMAGEPATH;
		private string _DETAILIMAGEPATH;
		private string _LARGEIMAGEPATH;
		private byte[] _SMALLTHUMBNAILIMAGE;
		private byte[] _THUMBNAILIMAGE;
		private byte[] _DETAILIMAGE;
		private byte[] _LARGEIMAGE;

		public ORTHOTICPRODUCTIMAGE()
		{
		}

		public string ORTHOTICIMAGEID
		{
			get
			{
				return this._ORTHOTICIMAGEID;
			}
			set
			{
				// Id and path strings are compared by content, so re-assigning an equal string
				// raises no events.
				if ((this._ORTHOTICIMAGEID != value))
				{
					this.OnPropertyChanging("ORTHOTICIMAGEID");
					this._ORTHOTICIMAGEID = value;
					this.OnPropertyChanged("ORTHOTICIMAGEID");
				}
			}
		}

		public string SMALLTHUMBNAILIMAGEPATH
		{
			get
			{
				return this._SMALLTHUMBNAILIMAGEPATH;
			}
			set
			{
				if ((this._SMALLTHUMBNAILIMAGEPATH != value))
				{
					this.OnPropertyChanging("SMALLTHUMBNAILIMAGEPATH");
					this._SMALLTHUMBNAILIMAGEPATH = value;
					this.OnPropertyChanged("SMALLTHUMBNAILIMAGEPATH");
				}
			}
		}

		public string THUMBNAILIMAGEPATH
		{
			get
			{
				return this._THUMBNAILIMAGEPATH;
			}
			set
			{
				if ((this._THUMBNAILIMAGEPATH != value))
				{
					this.OnPropertyChanging("THUMBNAILIMAGEPATH");
					this._THUMBNAILIMAGEPATH = value;
					this.OnPropertyChanged("THUMBNAILIMAGEPATH");
				}
			}
		}

		public string DETAILIMAGEPATH
		{
			get
			{
				return this._DETAILIMAGEPATH;
			}
			set
			{
				if ((this._DETAILIMAGEPATH != value))
				{
					this.OnPropertyChanging("DETAILIMAGEPATH");
					this._DETAILIMAGEPATH = value;
					this.OnPropertyChanged("DETAILIMAGEPATH");
				}
			}
		}

		public string LARGEIMAGEPATH
		{
			get
			{
				return this._LARGEIMAGEPATH;
			}
			set
			{
				if ((this._LARGEIMAGEPATH != value))
				{
					this.OnPropertyChanging("LARGEIMAGEPATH");
					this._LARGEIMAGEPATH = value;
					this.OnPropertyChanged("LARGEIMAGEPATH");
				}
			}
		}

		public byte[] SMALLTHUMBNAILIMAGE
		{
			get
			{
				return this._SMALLTHUMBNAILIMAGE;
			}
			set
			{
				// No equality check here: every assignment fires both events, even when the same
				// array or null is assigned again.
				this.OnPropertyChanging("SMALLTHUMBNAILIMAGE");
				this._SMALLTHUMBNAILIMAGE = value;
				this.OnPropertyChanged("SMALLTHUMBNAILIMAGE");
			}
		}

		public byte[] THUMBNAILIMAGE
		{
			get
			{
				return this._THUMBNAILIMAGE;
			}
			set
			{
				this.OnPropertyChanging("THUMBNAILIMAGE");
				this._THUMBNAILIMAGE = value;
				this.OnPropertyChanged("THUMBNAILIMAGE");
			}
		}

		public byte[] DETAILIMAGE
		{
			get
			{
				return this._DETAILIMAGE;
			}
			set
			{
				this.OnPropertyChanging("DETAILIMAGE");
				this._DETAILIMAGE = value;
				this.OnPropertyChanged("DETAILIMAGE");
			}
		}

		public byte[] LARGEIMAGE
		{
			get
			{
				return this._LARGEIMAGE;
			}
			set
			{
				this.OnPropertyChanging("LARGEIMAGE");
				this._LARGEIMAGE = value;
				this.OnPropertyChanged("LARGEIMAGE");
			}
		}

		/// <summary>
		/// Excluded from serialization so listeners are not carried along; after deserializing, the
		/// event is null until resubscribed.
		/// </summary>
		[field: NonSerialized]
		public event PropertyChangedEventHandler PropertyChanged;

		public virtual void OnPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		#region INotifyPropertyChanging Members

		[field: NonSerialized]
		public event PropertyChangingEventHandler PropertyChanging;

		public virtual void OnPropertyChanging(String propertyName)
		{
			// No subscribers means the handler is null and nothing is raised.
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, new PropertyChangingEventArgs(propertyName));
			}
		}
		#endregion

	}
}

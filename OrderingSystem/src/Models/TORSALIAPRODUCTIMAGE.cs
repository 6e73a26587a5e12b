/*
 * Holds a set of images alongside an id string, each image both as a path string and as a byte
 * array, and reports changes through PropertyChanging and PropertyChanged. String setters raise
 * the event pair only when the value changes under ordinal comparison, while byte-array setters
 * raise it on every assignment. Changing is raised before the field is written and Changed after,
 * so handlers can see both old and new values.
 */
using System;
using System.ComponentModel;

namespace OrderingSystem.Models
{	
	public class TORSALIAPRODUCTIMAGE : INotifyPropertyChanged, INotifyPropertyChanging 
	{
		private string _TORSALIACOLORID;
		
		private string _THUMBNAILIMAGEPATH;
		
		private string _DETAILIMAGEPATH;
		
		private string _LARGEIMAGEPATH;
		
		private string _SMALLTHUMBNAILIMAGEPATH;
		
		private byte[] _THUMBNAILIMAGE;
		
		private byte[] _DETAILIMAGE;
		
		private byte[] _LARGEIMAGE;
		
		private byte[] _SMALLTHUMBNAILIMAGE;
		
		public string TORSALIACOLORID
		{
			get
			{
				return this._TORSALIACOLORID;
			}
			set
			{
				// Ordinal, case-sensitive check; null to null raises nothing, null to "" does.
				if ((string.Equals(this._TORSALIACOLORID, value, StringComparison.Ordinal) == false))
				{
					this.OnPropertyChanging("TORSALIACOLORID");
					this._TORSALIACOLORID = value;
					this.OnPropertyChanged("TORSALIACOLORID");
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
				if ((string.Equals(this._THUMBNAILIMAGEPATH, value, StringComparison.Ordinal) == false))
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
				if ((string.Equals(this._DETAILIMAGEPATH, value, StringComparison.Ordinal) == false))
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
				if ((string.Equals(this._LARGEIMAGEPATH, value, StringComparison.Ordinal) == false))
				{
					this.OnPropertyChanging("LARGEIMAGEPATH");
					this._LARGEIMAGEPATH = value;
					this.OnPropertyChanged("LARGEIMAGEPATH");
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
				if ((string.Equals(this._SMALLTHUMBNAILIMAGEPATH, value, StringComparison.Ordinal) == false))
				{
					this.OnPropertyChanging("SMALLTHUMBNAILIMAGEPATH");
					this._SMALLTHUMBNAILIMAGEPATH = value;
					this.OnPropertyChanged("SMALLTHUMBNAILIMAGEPATH");
				}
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
				// No equality check here: assigning the same array, or null again, still raises
				// both events. The reference is stored as given, so later edits to the array's
				// bytes raise nothing.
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
				// Same unconditional pattern as THUMBNAILIMAGE: both events are raised on each
				// assignment.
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
		
		public byte[] SMALLTHUMBNAILIMAGE
		{
			get
			{
				return this._SMALLTHUMBNAILIMAGE;
			}
			set
			{
				this.OnPropertyChanging("SMALLTHUMBNAILIMAGE");
				this._SMALLTHUMBNAILIMAGE = value;
				this.OnPropertyChanged("SMALLTHUMBNAILIMAGE");
			}
		}
		
		/// <summary>
		/// NonSerialized targets the event's backing field, so subscribers are excluded when a
		/// formatter that honours the attribute serializes an instance.
		/// </summary>
		[field: NonSerialized]
		public event PropertyChangedEventHandler PropertyChanged;
		
		public virtual void OnPropertyChanged(String propertyName)
		{
			// The local copy keeps a concurrent unsubscribe between the null check and the call
			// from leaving a null delegate to invoke.
			PropertyChangedEventHandler handler = this.PropertyChanged;
			if ((handler != null))
			{
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		
        /// <summary>
        /// Raised before each write; the byte-array setters raise it even when the assigned value
        /// is unchanged.
        /// </summary>
        public event PropertyChangingEventHandler PropertyChanging;
        public virtual void OnPropertyChanging(string propertyName)
		{		
			PropertyChangingEventHandler handler = this.PropertyChanging;
			if ((handler != null))
			{
				handler(this, new PropertyChangingEventArgs(propertyName));
			}
        }


    }
}

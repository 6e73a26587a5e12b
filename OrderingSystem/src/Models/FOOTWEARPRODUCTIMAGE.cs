/*
 * Holds one image record as five strings and four byte arrays, each behind a property that raises
 * PropertyChanging before storing the new value and PropertyChanged after it. The string setters
 * skip both events when the new value equals the stored one, but the byte-array setters raise them
 * on every assignment. Both notifications go through the two virtual methods at the end of the
 * class, so a subclass can override them to intercept every property at once.
 */
using System.ComponentModel;

namespace OrderingSystem.Models {


	public class FOOTWEARPRODUCTIMAGE : INotifyPropertyChanged, INotifyPropertyChanging {

		string _WEBPRODUCTCOLORID;

		string _THUMBNAILIMAGE1PATH;

		string _THUMBNAILIMAGE2PATH;

		string _DETAILIMAGEPATH;

		string _LARGEIMAGEPATH;

		byte[] _THUMBNAILIMAGE1;

		byte[] _THUMBNAILIMAGE2;

		byte[] _DETAILIMAGE;

		byte[] _LARGEIMAGE;



		public FOOTWEARPRODUCTIMAGE() {
		}

		public string WEBPRODUCTCOLORID {
			get {
				return this._WEBPRODUCTCOLORID;
			}
			set {
				if ((this._WEBPRODUCTCOLORID != value)) {
					this.OnPropertyChanging("WEBPRODUCTCOLORID");
					this._WEBPRODUCTCOLORID = value;
					this.OnPropertyChanged("WEBPRODUCTCOLORID");
				}
			}
		}

		public string THUMBNAILIMAGE1PATH {
			get {
				return this._THUMBNAILIMAGE1PATH;
			}
			set {
				// String != compares characters rather than references, so assigning an equal
				// string held in a different instance raises no events.
				if ((this._THUMBNAILIMAGE1PATH != value)) {
					this.OnPropertyChanging("THUMBNAILIMAGE1PATH");
					this._THUMBNAILIMAGE1PATH = value;
					this.OnPropertyChanged("THUMBNAILIMAGE1PATH");
				}
			}
		}

		public string THUMBNAILIMAGE2PATH {
			get {
				return this._THUMBNAILIMAGE2PATH;
			}
			set {
				if ((this._THUMBNAILIMAGE2PATH != value)) {
					this.OnPropertyChanging("THUMBNAILIMAGE2PATH");
					this._THUMBNAILIMAGE2PATH = value;
					this.OnPropertyChanged("THUMBNAILIMAGE2PATH");
				}
			}
		}

		public string DETAILIMAGEPATH {
			get {
				return this._DETAILIMAGEPATH;
			}
			set {
				if ((this._DETAILIMAGEPATH != value)) {
					this.OnPropertyChanging("DETAILIMAGEPATH");
					this._DETAILIMAGEPATH = value;
					this.OnPropertyChanged("DETAILIMAGEPATH");
				}
			}
		}

		public string LARGEIMAGEPATH {
			get {
				return this._LARGEIMAGEPATH;
			}
			set {
				if ((this._LARGEIMAGEPATH != value)) {
					this.OnPropertyChanging("LARGEIMAGEPATH");
					this._LARGEIMAGEPATH = value;
					this.OnPropertyChanged("LARGEIMAGEPATH");
				}
			}
		}

		/// <summary>
		/// No equality check guards this setter, so assigning the same array, or null over null,
		/// still raises both events.
		/// </summary>
		public byte[] THUMBNAILIMAGE1 {
			get {
				return this._THUMBNAILIMAGE1;
			}
			set {
				this.OnPropertyChanging("THUMBNAILIMAGE1");
				this._THUMBNAILIMAGE1 = value;
				this.OnPropertyChanged("THUMBNAILIMAGE1");
			}
		}

		public byte[] THUMBNAILIMAGE2 {
			get {
				return this._THUMBNAILIMAGE2;
			}
			set {
				this.OnPropertyChanging("THUMBNAILIMAGE2");
				this._THUMBNAILIMAGE2 = value;
				this.OnPropertyChanged("THUMBNAILIMAGE2");
			}
		}

		public byte[] DETAILIMAGE {
			get {
				return this._DETAILIMAGE;
			}
			set {
				this.OnPropertyChanging("DETAILIMAGE");
				this._DETAILIMAGE = value;
				this.OnPropertyChanged("DETAILIMAGE");
			}
		}

		public byte[] LARGEIMAGE {
			get {
				return this._LARGEIMAGE;
			}
			set {
				this.OnPropertyChanging("LARGEIMAGE");
				this._LARGEIMAGE = value;
				this.OnPropertyChanged("LARGEIMAGE");
			}
		}

		public event PropertyChangingEventHandler PropertyChanging;

		[field: System.NonSerialized]
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Raises PropertyChanged only when a handler is attached. Each setter calls it after the
		/// backing field holds the new value, so a handler that reads the property sees that value.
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

/*
 * Serializable description of one supported scanner that notifies listeners through
 * INotifyPropertyChanged. The crop rectangle, paste point and standard size are each stored once
 * as comma-separated text and exposed twice: as the raw string, and as a System.Drawing value that
 * parses or formats that text. Setters of the string and int properties raise PropertyChanged,
 * while the typed setters only rewrite the text.
 */
namespace Model
{
	using System;
	using System.Globalization;
	using System.Reflection;
	using System.Drawing;
    using System.ComponentModel;


	[Serializable()]
	public class SupportedScannerInfo : INotifyPropertyChanged
	{
		//constructor
		public SupportedScannerInfo() 
		{
            // Seeds the text fields with zero lists such as "0,0", so the typed getters can split
            // and index them on a fresh instance.
            _SupportedScannerId = String.Empty;
			_ScannerDescription = "";
			_RectangleValues = "0,0,0,0";
			_PastePointValues = "0,0";
			_StandardSizeValues = "0,0";
			_TwainDescription = "";
			Dirty = false;
			SetDirty = true;
			RaiseChangeEvents = false;
  
		}


		public SupportedScannerInfo( SupportedScannerInfo info ) 
		{
			Clone( info ); 

		}
		
		/// <summary>
		/// The copy constructor skips the defaults above and relies on this copy alone. Each typed
		/// value and its string twin write the same field, so that field is set twice. Subscribers
		/// already attached to this object get one PropertyChanged per notifying property, and the
		/// event's handler list itself is not copied.
		/// </summary>
		public void Clone( SupportedScannerInfo info ) 
		{
            foreach (PropertyInfo item in GetType().GetProperties())
            {
                item.SetValue(this, item.GetValue(info, null), null);
            }		
		}


        /// <summary>
        /// The handler list is excluded from serialization, so a deserialized instance starts with
        /// no subscribers.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            // Raises only when at least one handler is attached.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }

        }

		string _SupportedScannerId;
		string _ScannerDescription;
		string _RectangleValues;
		string _PastePointValues;
		string _StandardSizeValues;
		string _TwainDescription;
		int _DeviceType;
		int _CropStyle;


		public int CropStyle
		{
			get{ return _CropStyle; }
			set{ _CropStyle = value; OnPropertyChanged("CropStyle"); }
		}

		public int DeviceType
		{
			get{ return _DeviceType; }
			set{ _DeviceType = value; OnPropertyChanged("DeviceType"); }
		}
		public System.Drawing.Point PastePoint
		{
			get 
			{
				// Parts that fail to parse become 0, so "12,abc" gives (12,0). Whitespace around
				// digits is allowed, so "12, 34" gives (12,34). A string with no comma throws
				// IndexOutOfRangeException at arr[1].
				string[] arr = _PastePointValues.Split(',');
			    
				int x;
				int.TryParse(arr[0], out x);
				int y;
				int.TryParse(arr[1], out y);
				
				return new System.Drawing.Point(x,y);

			}
			set 
			{
                // Written with the invariant culture, so (-5,7) becomes "-5,7". This path raises
                // no PropertyChanged.
                _PastePointValues = value.X.ToString(CultureInfo.InvariantCulture) + "," + value.Y.ToString(CultureInfo.InvariantCulture);	
  
			}

		}

        public string PastePointValues
        {
            get { return _PastePointValues; }
            set { _PastePointValues = value; OnPropertyChanged("PastePointValues"); }
        }

		public System.Drawing.Rectangle Rectangel
		{
			get 
			{
				// Needs four comma-separated parts in X,Y,Width,Height order: "10,20,300,400"
				// gives X 10, Y 20, Width 300, Height 400. Fewer parts throw
				// IndexOutOfRangeException.
				string[] arr = _RectangleValues.Split(',');
			    
				int x;
				int.TryParse(arr[0], out x);
				int y;
				int.TryParse(arr[1], out y);
				int width;
				int.TryParse(arr[2], out width);
				int height;
				int.TryParse(arr[3], out height);
				
				return new System.Drawing.Rectangle(x,y,width,height);

			}
			set 
			{
                // Formats in the same X,Y,Width,Height order the getter reads, without raising
                // PropertyChanged.
                _RectangleValues = value.X.ToString(CultureInfo.InvariantCulture) + "," + value.Y.ToString(CultureInfo.InvariantCulture) + "," + value.Width.ToString(CultureInfo.InvariantCulture) + "," + value.Height.ToString(CultureInfo.InvariantCulture);	
  
			}

		}

        public string RectangleValues
        {
            get { return _RectangleValues; }
            set { _RectangleValues = value; OnPropertyChanged("RectangleValues"); }
        }

		public string ScannerDescription
		{
			get{ return _ScannerDescription; }
			set{ _ScannerDescription = value; OnPropertyChanged("ScannerDescription"); }
		}
		public System.Drawing.Size StandardSize
		{
			get
			{
				// Same parsing as PastePoint, reading width first and then height.
				string[] arr = _StandardSizeValues.Split(',');
			    
				int width;
				int.TryParse(arr[0], out width);
				int height;
				int.TryParse(arr[1], out height);
				
				return new System.Drawing.Size(width,height);

			}
			set 
			{
                _StandardSizeValues = value.Width.ToString(CultureInfo.InvariantCulture) + "," + value.Height.ToString(CultureInfo.InvariantCulture);


			}

		}

        public string StandardSizeValues
        {
            get { return _StandardSizeValues; }
            set { _StandardSizeValues = value; OnPropertyChanged("StandardSizeValues"); }
        }
		public string SupportedScannerId
		{
			get{ return _SupportedScannerId; }
			set{ _SupportedScannerId = value; OnPropertyChanged("SupportedScannerId"); }
		}
		/// <summary>
		/// Stored in _TwainDescription but announced under the name WiaDescription.
		/// </summary>
		public string WiaDescription
		{
			get{ return _TwainDescription; }
			set{ _TwainDescription = value; OnPropertyChanged("WiaDescription"); }
		}
		public bool Dirty
		{
			get{ return _Dirty; }
			set{ _Dirty = value; }
		}
		public bool SetDirty
		{
			get{ return _SetDirty; }
			set{ _SetDirty = value; }
		}
		public bool RaiseChangeEvents
		{
			get{ return _RaiseChangeEvents; }
			set{ _RaiseChangeEvents = value; }
		}

		bool _Dirty;
		bool _RaiseChangeEvents;
		bool _SetDirty;

	}
	
}

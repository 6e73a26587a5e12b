/*
 * Holds one resource record for a list view: identifiers and names, category, scanner, type, file
 * name, and three byte arrays for the content, a thumbnail and a roll-over thumbnail. Every setter
 * raises PropertyChanged with its property name. Copies are made by reflection over the public
 * properties. Like filters records by matching a regular expression against ResourceName.
 */
using System.ComponentModel;
using System.Reflection;
using System.Text.RegularExpressions;

namespace OBDAVIO
{
    public class ListViewResourceData : INotifyPropertyChanged
    {
        private string _ResourceId;
        private string _ResourceCategory;
        private string _ResourceName;
        private string _Scanner;
        private string _ResourceType;
        private string _FileName;
        private byte[] _Data;
        private byte[] _Thumbnail;
        private byte[] _ThumbnailRollOver;

        /// <summary>
        /// The parameter order differs from the field order: resourceName comes second and
        /// resourceCategory third. So new ListViewResourceData("7", "Scan A", "Photos", ...) gives
        /// ResourceName "Scan A" and ResourceCategory "Photos". No PropertyChanged events fire,
        /// because the fields are written directly.
        /// </summary>
        public ListViewResourceData(string resourceId, string resourceName, string resourceCategory, string scanner, string resourceType, string fileName, byte[] data, byte[] thumbnail, byte[] thumbnailRollOver)
        {
            _ResourceId = resourceId;
            _ResourceName = resourceName;
            _Scanner = scanner;
            _ResourceCategory = resourceCategory;
            _Data = data;
            _Thumbnail = thumbnail;
            _ThumbnailRollOver = thumbnailRollOver;
            _ResourceType = resourceType;
            _FileName = fileName;
        }

        public ListViewResourceData(ListViewResourceData info)
        {
            Clone(info);
        }

        /// <summary>
        /// Copies each public property value from info through the setters, raising PropertyChanged
        /// for each one. The byte arrays are assigned by reference, so the copy and info share the
        /// same Data and thumbnail buffers, and a change to an array's contents shows in both.
        /// </summary>
        public void Clone(ListViewResourceData info)
        {
            foreach (PropertyInfo property in GetType().GetProperties())
            {
                property.SetValue(this, property.GetValue(info, null), null);
            }
        }

        public string ResourceId
        {
            get
            {
                return _ResourceId;
            }
            set
            {
                _ResourceId = value;
                OnPropertyChanged("ResourceId");
            }
        }

        public string ResourceCategory
        {
            get
            {
                return _ResourceCategory;
            }
            set
            {
                _ResourceCategory = value;
                OnPropertyChanged("ResourceCategory");
            }
        }
        public byte[] Thumbnail
        {
            get
            {
                return _Thumbnail;
            }
            set
            {
                _Thumbnail = value;
                OnPropertyChanged("Thumbnail");
            }
        }
        public string ResourceName
        {
            get
            {
                return _ResourceName;
            }
            set
            {
                _ResourceName = value;
                OnPropertyChanged("ResourceName");
            }
        }
        public byte[] Data
        {
            get
            {
                return _Data;
            }
            set
            {
                _Data = value;
                OnPropertyChanged("Data");
            }
        }

        public byte[] ThumbnailRollOver
        {
            get { return _ThumbnailRollOver; }
            set
            {
                _ThumbnailRollOver = value;
                OnPropertyChanged("ThumbnailRollOver");
            }
        }

        public string Scanner
        {
            get
            {
                return _Scanner;
            }
            set
            {
                _Scanner = value;
                OnPropertyChanged("Scanner");
            }
        }

        public string ResourceType {
            get { return _ResourceType; }
            set
            {
                _ResourceType = value;
                OnPropertyChanged("ResourceType");
            }
        }
        public string FileName
        {
            get { return _FileName; }
            set
            {
                _FileName = value;
                OnPropertyChanged("FileName");
            }
        }

        /// <summary>
        /// The pattern is a .NET regular expression, not a wildcard. Under the default IgnoreCase
        /// option, Like("^scan") matches a ResourceName of "Scanner A"; passing RegexOptions.None
        /// makes the match case-sensitive. Regex.IsMatch throws if ResourceName is null or the
        /// pattern is invalid.
        /// </summary>
        public bool Like(string pattern, RegexOptions options = RegexOptions.IgnoreCase)
        {
            return Regex.IsMatch(ResourceName, pattern, options);
        }
        
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises nothing when no handler has subscribed. Otherwise the event carries the exact
        /// property name given by the setter.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}

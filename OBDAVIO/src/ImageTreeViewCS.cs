/*
 * Data objects for a tree of scans. Each TreeViewScanData holds a scan's identifiers, header,
 * image, expansion and selection state, three observable collections of order and review entries,
 * and a list of DisplayScanImageIcon items that pair an image source with a tooltip. Property
 * setters raise PropertyChanged so bound views update. The copy constructor fills a new node by
 * copying every public property through reflection.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace OBDAVIO
{
    public class DisplayScanImageIcon
    {
        public string ToolTip { get; set; }
        public string ImageSource { get; set; }

        public DisplayScanImageIcon()
        {
        }

        public DisplayScanImageIcon(string imageSource, string tooltip)
        {
            ImageSource = imageSource;
            ToolTip = tooltip;
        }

        /// <summary>
        /// Returns the image source, so a view that shows the object without a template displays
        /// that string.
        /// </summary>
        public override string ToString()
        {
            return ImageSource;
        }
    }

    /// <summary>
    /// Class for holding All Orders and Reviews Associated with Scans.
    /// </summary>
    public class TreeViewScanData : INotifyPropertyChanged
    {
        #region Variables

        private string _ScanId;
        private string _PatientId;
        private string _Header;
        private string _Image;
        private List<DisplayScanImageIcon> _displayScanImageIcons;
        private bool isExpanded = false;
        private bool isSelected = false;
        private Data.ScanTypeId _scanTypeId;

        private ObservableCollectionEx<TreeViewOrder_ReviewData> _tvOrder_ReviewData;
        public ObservableCollectionEx<TreeViewOrder_ReviewData> tvOrder_ReviewData
        {
            get { return _tvOrder_ReviewData; }
            set { _tvOrder_ReviewData = value; OnPropertyChanged("tvOrder_ReviewData"); }
        }

        private ObservableCollectionEx<TreeViewOrderData> _tvOrderData;
        public ObservableCollectionEx<TreeViewOrderData> tvOrderData
        {
            get { return _tvOrderData; }
            set { _tvOrderData = value; OnPropertyChanged("tvOrderData"); }
        }

        private ObservableCollectionEx<TreeViewReviewCommentData> _tvReviewData;
        public ObservableCollectionEx<TreeViewReviewCommentData> tvReviewData
        {
            get { return _tvReviewData; }
            set { _tvReviewData = value; OnPropertyChanged("tvReviewData"); }
        }

        #endregion

        /// <summary>
        /// The collections start empty rather than null, so callers can add entries straight away.
        /// </summary>
        public TreeViewScanData(string patientId, string scanId, string header, string image, Data.ScanTypeId scanTypeId)
        {
            _PatientId = patientId;
            _ScanId = scanId;
            _Header = header;
            _Image = image;
            _scanTypeId = scanTypeId;
            tvOrderData = new ObservableCollectionEx<TreeViewOrderData>();
            tvReviewData = new ObservableCollectionEx<TreeViewReviewCommentData>();
            tvOrder_ReviewData = new ObservableCollectionEx<TreeViewOrder_ReviewData>();
            _displayScanImageIcons = new List<DisplayScanImageIcon>();
        }

        public void AddImageIcon(string source, string tooltip)
        {
            _displayScanImageIcons.Add(new DisplayScanImageIcon() { ImageSource = source, ToolTip = tooltip });
        }

        /// <summary>
        /// Replaces or extends the contents of the existing list in place. List&lt;T&gt; raises no
        /// collection change and the DisplayScanImageIcons property is not reassigned, so bound
        /// views are not told about the new icons.
        /// </summary>
        public void AddImageIcon(List<DisplayScanImageIcon> imageIcons, bool clearBeforAdd = true)
        {
            if (clearBeforAdd)
                _displayScanImageIcons.Clear();

            _displayScanImageIcons.AddRange(imageIcons);
        }

        /// <summary>
        /// Unlike the main constructor, this creates no collections of its own; the node ends up
        /// with whatever Clone copies from info.
        /// </summary>
        public TreeViewScanData(TreeViewScanData info)
        {
            Clone(info);
        }

        /// <summary>
        /// Clone all the TreeViewScanData info
        /// </summary>
        /// <param name="info"></param>
        public void Clone(TreeViewScanData info)
        {
            // Each value is assigned as is, so the collections and the icon list are shared by
            // reference with info, not copied. Every notifying setter fires PropertyChanged along
            // the way, and a null info throws from GetValue.
            foreach (System.Reflection.PropertyInfo propInfo in GetType().GetProperties())
                propInfo.SetValue(this, propInfo.GetValue(info, null), null);
        }

        public event PropertyChangedEventHandler PropertyChanged;
        void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public string ScanId
        {
            get { return _ScanId; }
            set { _ScanId = value; OnPropertyChanged("ScanId"); }
        }

        public string PatientId
        {
            get { return _PatientId; }
            set { _PatientId = value; OnPropertyChanged("PatientId"); }
        }

        public string Header
        {
            get { return _Header; }
            set { _Header = value; OnPropertyChanged("Header"); }
        }

        public string Image
        {
            get { return _Image; }
            set { _Image = value; OnPropertyChanged("Image"); }
        }

        public List<DisplayScanImageIcon> DisplayScanImageIcons
        {
            get { return _displayScanImageIcons; }
            set { _displayScanImageIcons = value; OnPropertyChanged("DisplayScanImageIcons"); }
        }

        /// <summary>
        /// IsExpanded and IsSelected start false and raise a notification on every set, even when
        /// the value does not change.
        /// </summary>
        public bool IsExpanded
        {
            get { return isExpanded; }
            set { isExpanded = value; OnPropertyChanged("IsExpanded"); }
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set { isSelected = value; OnPropertyChanged("IsSelected"); }
        }

        /// <summary>
        /// Unlike the other properties, its setter raises no PropertyChanged, so a binding does not
        /// see a change made after it read the value.
        /// </summary>
        public Data.ScanTypeId ScanTypeId
        {
            get { return _scanTypeId; }
            set { _scanTypeId = value; }
        }

    }
}

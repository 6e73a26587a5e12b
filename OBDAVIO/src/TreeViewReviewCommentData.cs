/*
 * Holds one review-comment node in a tree: scan and comment identifiers, a header, an image
 * string, a selection flag, a link to the owning TreeViewScanData and a collection of child
 * comments. Each property setter raises PropertyChanged with its name. The five-argument
 * constructor records the parent link, and copies are made by reflection over public properties.
 */
using System.ComponentModel;
using System.Reflection;

namespace OBDAVIO
{
    public class TreeViewReviewCommentData : INotifyPropertyChanged
    {
        private string _ScanId;
        private string _CommentId;
        private string _Header;
        private string _Image;
        private bool isSelected;
        /// <summary>
        /// Public field behind ParentScanData. Writing it directly changes the parent without
        /// raising PropertyChanged.
        /// </summary>
        public TreeViewScanData _parentScanData;
        /// <summary>
        /// Neither constructor creates this collection, so it is null until the setter or Clone
        /// assigns one.
        /// </summary>
        private ObservableCollectionEx<TreeViewReviewCommentData> _tvReviewCommentData;

        public TreeViewReviewCommentData(string scanId, string commentId, string header, string image, TreeViewScanData parent)
        {
            // constructor
            _ScanId = scanId;
            // Fields are written directly here, so no PropertyChanged events fire during
            // construction.
            _CommentId = commentId;
            _Header = header;
            _Image = image;
            _parentScanData = parent;
        }

        public TreeViewReviewCommentData(TreeViewReviewCommentData info)
        {
            Clone(info);
        }

        /// <summary>
        /// Reflection returns properties, not fields, so the parent link is copied through
        /// ParentScanData and raises PropertyChanged. The copy refers to the same parent as info
        /// and shares info's child collection.
        /// </summary>
        public void Clone(TreeViewReviewCommentData info)
        {
            foreach (PropertyInfo property in GetType().GetProperties())
            {
                property.SetValue(this, property.GetValue(info, null), null);
            }
        }

        public ObservableCollectionEx<TreeViewReviewCommentData> tvReviewCommentData
        {
            get
            {
                return _tvReviewCommentData;
            }
            set
            {
                _tvReviewCommentData = value;
                OnPropertyChanged("tvReviewCommentData");
            }
        }


        public string ScanId
        {
            get
            {
                return _ScanId;
            }
            set
            {
                _ScanId = value;
                OnPropertyChanged("ScanId");
            }
        }

        public string CommentId
        {
            get
            {
                return _CommentId;
            }
            set
            {
                _CommentId = value;
                OnPropertyChanged("CommentId");
            }
        }
        public string Header
        {
            get
            {
                return _Header;
            }
            set
            {
                _Header = value;
                OnPropertyChanged("Header");
            }
        }

        public string Image
        {
            get
            {
                return _Image;
            }
            set
            {
                _Image = value;
                OnPropertyChanged("Image");
            }
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// Null when the constructor received a null parent.
        /// </summary>
        public TreeViewScanData ParentScanData
        {
            get
            {
                return _parentScanData;
            }
            set
            {
                _parentScanData = value;
                OnPropertyChanged("ParentScanData");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Skips raising when no handler is attached.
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

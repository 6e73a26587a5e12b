/*
 * Holds one scan row for binding: patient and scan identifiers, a header, a selection flag, and
 * two child collections, one of order rows and one of review-comment rows. Every setter raises
 * PropertyChanged with its own property name. The main constructor starts both collections empty,
 * while the copy constructor copies property values by reflection.
 */
using System.ComponentModel;
using System.Reflection;
namespace OBDAVIO
{
    public class ListViewScanData : INotifyPropertyChanged
    {
        private string _ScanId;
        private string _PatientId;
        private string _Header;
        private bool isSelected;
        private ObservableCollectionEx<ListViewOrderData> _tvOrderData;
        private ObservableCollectionEx<ListViewScanReviewCommentData> _tvReviewData;
        /// <summary>
        /// Both collections are assigned through their setters, so neither is null after this
        /// constructor. The PropertyChanged events raised here reach no one, since no handler can
        /// be attached yet.
        /// </summary>
        public ListViewScanData(string patientId, string scanId, string header)
        {
            _PatientId = patientId;
            _ScanId = scanId;
            _Header = header;
            tvOrderData = new ObservableCollectionEx<ListViewOrderData>();
            tvReviewData = new ObservableCollectionEx<ListViewScanReviewCommentData>();
        }
        public ListViewScanData(ListViewScanData info)
        {
            Clone(info);
        }

        /// <summary>
        /// Assigns each public property of info to this object as it is. Unlike the main
        /// constructor, this path creates no collections: the copy takes whatever tvOrderData and
        /// tvReviewData hold in info, null included.
        /// </summary>
        public void Clone(ListViewScanData info)
        {
            foreach (PropertyInfo property in GetType().GetProperties())
            {
                property.SetValue(this, property.GetValue(info, null), null);
            }
        }

        public ObservableCollectionEx<ListViewOrderData> tvOrderData
        {
            get
            {
                return _tvOrderData;
            }
            set
            {
                _tvOrderData = value;
                OnPropertyChanged("tvOrderData");
            }
        }

        public ObservableCollectionEx<ListViewScanReviewCommentData> tvReviewData
        {
            get
            {
                return _tvReviewData;
            }
            set
            {
                _tvReviewData = value;
                OnPropertyChanged("tvReviewData");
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

        public string PatientId
        {
            get
            {
                return _PatientId;
            }
            set
            {
                _PatientId = value;
                OnPropertyChanged("PatientId");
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
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises nothing when there are no subscribers. Callers pass the exact property name, so
        /// bindings on that property refresh.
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

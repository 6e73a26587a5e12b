using System;
using System.ComponentModel;

namespace OBDAVIO
{
    /// <summary>
    /// A patient node of the patient trees; its children are the patient's scans.
    /// </summary>
    public class TreeViewPatientData : INotifyPropertyChanged
    {
        /// <summary>
        /// Starts non-null, so a patient built without scans simply has no children.
        /// </summary>
        private ObservableCollectionEx<TreeViewScanData> _tvScanData = new ObservableCollectionEx<TreeViewScanData>();
        private bool _isExpanded;
        private bool _isSelected;

        /// <summary>
        /// Every display form of the name is supplied ready-made; none is derived from another
        /// here.
        /// </summary>
        public TreeViewPatientData(string patientId, string doctorId, string lastNameInitials, string firstNameLastName, string lastNameFistName, string lastName3Dot, DateTime lastScannedDate)
        {
            PatientId = patientId;
            DoctorId = doctorId;
            LastNameInitials = lastNameInitials;
            FirstNameLastName = firstNameLastName;
            LastNameFistName = lastNameFistName;
            LastName3Dot = lastName3Dot;
            LastScannedDate = lastScannedDate;
        }

        public string PatientId { get; set; }
        public string DoctorId { get; set; }
        public string LastNameInitials { get; set; }
        public string FirstNameLastName { get; set; }
        public string LastNameFistName { get; set; }
        public string LastName3Dot { get; set; }
        public DateTime LastScannedDate { get; set; }

        public ObservableCollectionEx<TreeViewScanData> tvScanData
        {
            get { return _tvScanData; }
            // Notifies on replacing the whole collection, so bindings pick up the new instance.
            set { _tvScanData = value; OnPropertyChanged("tvScanData"); }
        }

        public bool IsExpanded
        {
            get { return _isExpanded; }
            // Raised on every set, even when the value is unchanged.
            set { _isExpanded = value; OnPropertyChanged("IsExpanded"); }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set { _isSelected = value; OnPropertyChanged("IsSelected"); }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// An order node under a scan of the patient/order tree.
    /// </summary>
    public class TreeViewOrderData : INotifyPropertyChanged
    {
        private bool _isSelected;

        /// <summary>
        /// ParentScanData lets an order node reach its scan without searching the tree.
        /// </summary>
        public TreeViewOrderData(string patientId, string scanId, string orderId, int additionalOrderInfo, string header, string image, TreeViewScanData parentScanData)
        {
            PatientId = patientId;
            ScanId = scanId;
            OrderId = orderId;
            AdditionalOrderInfo = additionalOrderInfo;
            Header = header;
            Image = image;
            ParentScanData = parentScanData;
        }

        public string PatientId { get; set; }
        public string ScanId { get; set; }
        public string OrderId { get; set; }
        public int AdditionalOrderInfo { get; set; }
        public string Header { get; set; }
        public string Image { get; set; }
        public TreeViewScanData ParentScanData { get; set; }

        public bool IsSelected
        {
            get { return _isSelected; }
            set { _isSelected = value; OnPropertyChanged("IsSelected"); }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// A practitioner (user) node of the user list.
    /// </summary>
    public class TreeViewUserData
    {
        public TreeViewUserData(string userId, string header)
        {
            UserId = userId;
            Header = header;
        }

        public string UserId { get; set; }
        public string Header { get; set; }
    }
}

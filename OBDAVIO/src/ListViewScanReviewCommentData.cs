/*
 * Holds one review comment for a scan: patient, scan and comment identifiers, an update time, a
 * header and a selection flag. The underscore members are public auto-properties that back the
 * notifying properties, so they can be written without raising PropertyChanged. Copies go through
 * reflection over every public property.
 */
using System;
using System.ComponentModel;
using System.Reflection;

namespace OBDAVIO
{
    public class ListViewScanReviewCommentData : INotifyPropertyChanged
    {
        public string _ScanId { get; set; }
        public string _CommentId { get; set; }
        public string _PatientId { get; set; }
        /// <summary>
        /// No constructor sets this, so it stays at DateTime.MinValue until assigned, and it has no
        /// notifying counterpart.
        /// </summary>
        public DateTime _UpdatedOn { get; set; }
        public string _Header { get; set; }
        public bool isSelected { get; set; }

        /// <summary>
        /// Sets the backing properties directly, so no events fire and isSelected stays false.
        /// </summary>
        public ListViewScanReviewCommentData(string patientId, string scanId, string commentId, string header)
        {
            _PatientId = patientId;
            _ScanId = scanId;
            _CommentId = commentId;
            _Header = header;
        }

        public ListViewScanReviewCommentData(ListViewScanReviewCommentData info)
        {
            Clone(info);
        }

        /// <summary>
        /// GetProperties returns both the underscore properties and their notifying counterparts,
        /// so Clone writes each value twice. For example, it sets _ScanId directly and again
        /// through ScanId, which also raises PropertyChanged. _UpdatedOn is copied only once.
        /// </summary>
        public void Clone(ListViewScanReviewCommentData info)
        {
            foreach (PropertyInfo property in GetType().GetProperties())
            {
                property.SetValue(this, property.GetValue(info, null), null);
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
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}

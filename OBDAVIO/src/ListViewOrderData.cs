/*
 * Holds one order row for binding: patient, scan and order identifiers, a header text, a selection
 * flag and a child collection of the same type. Each property setter stores its value and then
 * raises PropertyChanged with the property's own name, on every assignment, even when the value is
 * unchanged. The copy constructor and Clone copy every public property through reflection.
 */
using System.ComponentModel;
using System.Reflection;

namespace OBDAVIO
{
    public class ListViewOrderData : INotifyPropertyChanged
    {
        private string _ScanId;
        private string _OrderId;
        private string _PatientId;
        private string _Header;
        private bool isSelected;
        /// <summary>
        /// The four-argument constructor leaves this null; only the tvOrderData setter or Clone
        /// fills it.
        /// </summary>
        private ObservableCollectionEx<ListViewOrderData> _tvOrderData;
        public ListViewOrderData(string patientId, string scanId, string orderId, string header)
        {
            _PatientId = patientId;
            _ScanId = scanId;
            _OrderId = orderId;
            _Header = header;
        }
        public ListViewOrderData(ListViewOrderData info)
        {
            Clone(info);
        }

        /// <summary>
        /// Reads each public property from info and writes it through this object's setter, so
        /// every copied property raises PropertyChanged here. Values are assigned as they are, so
        /// the copy receives info's tvOrderData collection rather than one of its own.
        /// </summary>
        public void Clone(ListViewOrderData info)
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

        public string OrderId
        {
            get
            {
                return _OrderId;
            }
            set
            {
                _OrderId = value;
                OnPropertyChanged("OrderId");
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
        /// Does nothing when no handler is attached. The name passed in must match the property
        /// name exactly for bindings on that property to refresh.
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

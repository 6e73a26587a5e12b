/*
 * Represents a tree node that can carry an order item, a review-comment item, a scan identifier, a
 * Type string, a selection flag and a collection of child nodes of the same type. The constructors
 * either leave every member at its default or copy another node by reflection, so callers fill the
 * node through its setters.
 */
using System;
using System.ComponentModel;
using System.Reflection;
namespace OBDAVIO
{
    public class TreeViewOrder_ReviewData : INotifyPropertyChanged
    {
        private string _type;
        private bool isSelected;
        private string _ScanId;
        private TreeViewOrderData _tvOrderDataItem;
        private TreeViewReviewCommentData _tvReviewDataItem;
        private ObservableCollectionEx<TreeViewOrder_ReviewData> _tvOrder_ReviewData;

        public TreeViewOrder_ReviewData()
        {
        }
        public TreeViewOrder_ReviewData(TreeViewOrder_ReviewData info)
        {
            Clone(info);
        }

        /// <summary>
        /// Copies each public property from info as it is, Type included. The child collection and
        /// both items are shared with info rather than duplicated.
        /// </summary>
        public void Clone(TreeViewOrder_ReviewData info)
        {
            foreach (PropertyInfo property in GetType().GetProperties())
            {
                property.SetValue(this, property.GetValue(info, null), null);
            }
        }

        /// <summary>
        /// Unlike the other properties, this setter raises no PropertyChanged, so a binding to Type
        /// will not refresh when Type is reassigned.
        /// </summary>
        public string Type
        {
            get
            {
                return _type;
            }
            set
            {
                _type = value;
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

        /// <summary>
        /// Null until assigned, since neither constructor creates it.
        /// </summary>
        public ObservableCollectionEx<TreeViewOrder_ReviewData> tvOrder_ReviewData
        {
            get
            {
                return _tvOrder_ReviewData;
            }
            set
            {
                _tvOrder_ReviewData = value;
                OnPropertyChanged("tvOrder_ReviewData");
            }
        }

        public TreeViewOrderData tvOrderDataItem
        {
            get
            {
                return _tvOrderDataItem;
            }
            set
            {
                _tvOrderDataItem = value;
                OnPropertyChanged("tvOrderDataItem");
            }
        }
        public TreeViewReviewCommentData tvReviewDataItem
        {
            get
            {
                return _tvReviewDataItem;
            }
            set
            {
                _tvReviewDataItem = value;
                OnPropertyChanged("tvReviewDataItem");
            }
        }

        /// <summary>
        /// Raises PropertyChanged on every assignment, even when the value does not change.
        /// </summary>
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
        /// Returns without raising when no handler is attached.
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

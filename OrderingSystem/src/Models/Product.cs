/*
 * Holds one product's identifiers, names, display order, four image byte arrays, a filter id and a
 * selection flag as an EntityObject whose setters raise the base change notifications around each
 * write. Scalar and string setters skip unchanged values so bindings are not refreshed for
 * nothing, while the image setters notify on every assignment.
 */
using System;
using System.Data.Entity.Core.Objects.DataClasses;

namespace OrderingSystem.Models
{
    /// <summary>
    /// Each setter follows the same order: OnPropertyChanging, write the field, OnPropertyChanged,
    /// so listeners see the old value first and the new one after.
    /// </summary>
    public class Product : EntityObject
    {
        private string _webProductId;
        private string _webProductName;
        private string _productNameForSearch;
        private int _displayOrder;
        private byte[] _largeImage;
        private byte[] _detailImage;
        private byte[] _thumbnailImage;
        private byte[] _smallThumbnailImage;        
        private int _filterId;   
        private bool _isSelected;

        public string WebProductId
        {
            get => _webProductId;
            set
            {
                // Ordinal comparison is case-sensitive, so "abc" replacing "ABC" counts as a
                // change and notifies, while null replacing null is equal and returns early.
                if (string.Equals(_webProductId, value, StringComparison.Ordinal)) return;
                OnPropertyChanging("WebProductId");
                _webProductId = value;
                OnPropertyChanged("WebProductId");
            }
        }

        public string WebProductName
        {
            get => _webProductName;
            set
            {
                if (string.Equals(_webProductName, value, StringComparison.Ordinal)) return;
                OnPropertyChanging("WebProductName");
                _webProductName = value;
                OnPropertyChanged("WebProductName");
            }
        }

        public string ProductNameForSearch
        {
            get => _productNameForSearch;
            set
            {
                if(string.Equals(_productNameForSearch, value, StringComparison.Ordinal)) return;
                OnPropertyChanging("ProductNameForSearch");
                _productNameForSearch = value;
                OnPropertyChanged("ProductNameForSearch");
            }
        }

        public int DisplayOrder
        {
            get => _displayOrder;
            set
            {
                if (_displayOrder == value) return;
                OnPropertyChanging("DisplayOrder");
                _displayOrder = value;
                OnPropertyChanged("DisplayOrder");
            }
        }

        public Byte[] LargeImage
        {
            get => _largeImage;
            set
            {
                // There is no equality check here, so assigning the same array instance, or null
                // over null, still raises both notifications, and byte contents are never
                // compared.
                OnPropertyChanging("LargeImage");
                _largeImage = value;
                OnPropertyChanged("LargeImage");
            }
        }

        public Byte[] DetailImage
        {
            get => _detailImage;
            set
            {
                OnPropertyChanging("DetailImage");
                _detailImage = value;
                OnPropertyChanged("DetailImage");
            }
        }

        public Byte[] ThumbnailImage
        {
            get => _thumbnailImage;
            set
            {
                OnPropertyChanging("ThumbnailImage");
                _thumbnailImage = value;
                OnPropertyChanged("ThumbnailImage");
            }
        }

        public Byte[] SmallThumbnailImage
        {
            get => _smallThumbnailImage;
            set
            {
                OnPropertyChanging("SmallThumbnailImage");
                _smallThumbnailImage = value;
                OnPropertyChanged("SmallThumbnailImage");
            }
        }

        /// <summary>
        /// Fixed at 0 on this class, with no setter or notification, so a derived type that
        /// overrides it supplies its own kind.
        /// </summary>
        public virtual int ProductKind => 0;

        public int FilterId
        {
            get => _filterId;
            set
            {
                if (_filterId == value) return;
                OnPropertyChanging("FilterId");
                _filterId = value;
                OnPropertyChanged("FilterId");
            }
        }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                if (_isSelected == value) return;
                OnPropertyChanging("IsSelected");
                _isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }
    }
}

/*
 * Describes a product category by id, name and a WPF BitmapImage, as an EntityObject that raises
 * change notifications only when a value actually differs.
 */
using System;
using System.Windows.Media.Imaging;
using System.Data.Entity.Core.Objects.DataClasses;

namespace OrderingSystem.Models
{
    public class ProductCategory : EntityObject
    {
        private int _categoryId;
        private string _categoryName;
        private BitmapImage _categoryImage;

        public int CategoryId
        {
            get => _categoryId;
            set
            {
                if (_categoryId == value) return;
                OnPropertyChanging("CategoryId");                
                _categoryId = value;
                OnPropertyChanged("CategoryId");
            }
        }

        public string CategoryName
        {
            get => _categoryName;
            set
            {
                // Ordinal, case-sensitive comparison, and null equals null.
                if (string.Equals(_categoryName, value, StringComparison.Ordinal)) return;
                OnPropertyChanging("CategoryName");
                _categoryName = value;
                OnPropertyChanged("CategoryName");
            }
        }

        public BitmapImage CategoryImage
        {
            get => _categoryImage;
            set
            {
                // BitmapImage is compared by reference, so a new image object with identical
                // pixels still notifies, while reassigning the same instance does not.
                if (_categoryImage == value) return;
                OnPropertyChanging("CategoryImage");
                _categoryImage = value;
                OnPropertyChanged("CategoryImage");
            }
        }
    }
}

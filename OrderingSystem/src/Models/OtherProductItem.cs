/*
 * Extends Product with category, description, size, color, width, PDF and identifier properties,
 * and reports a ProductKind of 4. Each setter raises the inherited PropertyChanging and
 * PropertyChanged notifications around its field write and skips them when the value is unchanged,
 * except PDF, which always notifies. ProductName reads through ProductDesc, so the ProductDesc
 * setter announces both names.
 */
using OrderingSystem.Services.Interfaces;
using System;

namespace OrderingSystem.Models
{
    public class OtherProductItem : Product, IProduct
    {
        /// <summary>
        /// A plain int, so it starts at 0 until set and has no null state, unlike the
        /// Nullable&lt;int&gt; CATEGORY on OTHERPRODUCT.
        /// </summary>
        private int _categoryId;
        private string _category;
        private string _sizeDesc;
        private string _productDesc;
        private string _colorDesc;
        private string _widthDesc;
        private string _pdfId;
        private byte[] _pdf;
        private string _productNumber;
        private string _productName;
        private string _productId;

        public int CategoryId
        {
            get
            {
                return _categoryId;
            }
            set
            {
                if (_categoryId != value)
                {
                    OnPropertyChanging("CategoryId");
                    _categoryId = value;
                    OnPropertyChanged("CategoryId");
                }
            }
        }

        public string Category
        {
            get
            {
                return _category;
            }
            set
            {
                // Ordinal comparison: null to null is no change, and case-only differences notify.
                if (!string.Equals(_category, value, StringComparison.Ordinal))
                {
                    OnPropertyChanging("Category");
                    _category = value;
                    OnPropertyChanged("Category");
                }
            }
        }

        /// <summary>
        /// Fixed for every instance. It has no setter or backing field and raises no notifications.
        /// </summary>
        public override int ProductKind { get { return 4; } }

        public string SizeDesc
        {
            get
            {
                return _sizeDesc;
            }
            set
            {
                if (!string.Equals(_sizeDesc, value, StringComparison.Ordinal))
                {
                    OnPropertyChanging("SizeDesc");
                    _sizeDesc = value;
                    OnPropertyChanged("SizeDesc");
                }
            }
        }

        public string ProductDesc
        {
            get
            {
                return _productDesc;
            }
            set
            {
                if (!string.Equals(_productDesc, value, StringComparison.Ordinal))
                {
                    // ProductName's getter returns ProductDesc, so writing this field changes what
                    // ProductName reports. Both names are announced before and after the write so
                    // that anything bound to either refreshes.
                    OnPropertyChanging("ProductName");
                    OnPropertyChanging("ProductDesc");
                    _productDesc = value;
                    OnPropertyChanged("ProductName");
                    OnPropertyChanged("ProductDesc");
                }
            }
        }

        public string ColorDesc
        {
            get
            {
                return _colorDesc;
            }
            set
            {
                if (!string.Equals(_colorDesc, value, StringComparison.Ordinal))
                {
                    OnPropertyChanging("ColorDesc");
                    _colorDesc = value;
                    OnPropertyChanged("ColorDesc");
                }
            }
        }

        public string WidthDesc
        {
            get
            {
                return _widthDesc;
            }
            set
            {
                if (!string.Equals(_widthDesc, value, StringComparison.Ordinal))
                {
                    OnPropertyChanging("WidthDesc");
                    _widthDesc = value;
                    OnPropertyChanged("WidthDesc");
                }
            }
        }

        public string PDFId
        {
            get
            {
                return _pdfId;
            }
            set
            {
                if (!string.Equals(_pdfId, value, StringComparison.Ordinal))
                {
                    OnPropertyChanging("PDFId");
                    _pdfId = value;
                    OnPropertyChanged("PDFId");
                }
            }
        }

        public byte[] PDF
        {
            get
            {
                return _pdf;
            }
            set
            {
                // No equality check: every assignment notifies, even of the same array. The
                // caller's array reference is stored, so later edits to it are not announced.
                OnPropertyChanging("PDF");
                _pdf = value;
                OnPropertyChanged("PDF");
            }
        }

        public string PRODUCTNUMBER
        {
            get
            {
                return _productNumber;
            }
            set
            {
                if (!string.Equals(_productNumber, value, StringComparison.Ordinal))
                {
                    OnPropertyChanging("PRODUCTNUMBER");
                    _productNumber = value;
                    OnPropertyChanged("PRODUCTNUMBER");
                }
            }
        }

        public string ProductName
        {
            get
            {
                // Returns ProductDesc rather than its own field, so the value read here always
                // follows ProductDesc.
                return ProductDesc;
            }
            set
            {
                if (!string.Equals(_productName, value, StringComparison.Ordinal))
                {
                    OnPropertyChanging("ProductName");
                    _productName = value;
                    OnPropertyChanged("ProductName");
                }
            }
        }

        public string PRODUCTID
        {
            get
            {
                return _productId;
            }
            set
            {
                // Same ordinal rule as the other string setters: null to null and identical
                // strings raise nothing.
                if (!string.Equals(_productId, value, StringComparison.Ordinal))
                {
                    OnPropertyChanging("PRODUCTID");
                    _productId = value;
                    OnPropertyChanged("PRODUCTID");
                }
            }
        }
    }
}

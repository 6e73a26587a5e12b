/*
 * Entity Framework entity carrying an int Id, Guid keys for the top cover length, orthotic and
 * product, a Name, a StatusId with separate Status text, a ProductNumber, two image byte arrays
 * and a DefaultTopCover reference. Each setter wraps the write in the OnPropertyChanging and
 * OnPropertyChanged methods inherited from EntityObject, skipping both when the value is
 * unchanged. The byte array setters are the exception and notify on every assignment.
 */
using System;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Xml.Serialization;

namespace OrderingSystem.Models
{
    public class OrthoticTopCoverLength : EntityObject
    {
        #region Primitive Properties
    
        /// <summary>
        /// The int and Guid properties compare by value with !=, so assigning the current value
        /// again raises nothing.
        /// </summary>
        public int Id
        {
            get { return _Id; }
            set
            {
                if (_Id != value)
                {
                    OnPropertyChanging("Id");
                    _Id = value;
                    OnPropertyChanged("Id");
                }
            }
        }
        private int _Id;
    
        public global::System.Guid TopCoverLengthId
        {
            get { return _TopCoverLengthId; }
            set
            {
                if (_TopCoverLengthId != value)
                {
                    OnPropertyChanging("TopCoverLengthId");
                    _TopCoverLengthId = value;
                    OnPropertyChanged("TopCoverLengthId");
                }
            }
        }
        private global::System.Guid _TopCoverLengthId;
    
        public global::System.Guid OrthoticId
        {
            get { return _OrthoticId; }
            set
            {
                if (_OrthoticId != value)
                {
                    OnPropertyChanging("OrthoticId");
                    _OrthoticId = value;
                    OnPropertyChanged("OrthoticId");
                }
            }
        }
        private global::System.Guid _OrthoticId;
    
        public string Name
        {
            get { return _Name; }
            set
            {
                // Name uses ordinal, null-tolerant comparison: "Full" to "full" notifies, null
                // over null does not.
                if (!string.Equals(_Name, value, StringComparison.Ordinal))
                {
                    OnPropertyChanging("Name");
                    _Name = value;
                    OnPropertyChanged("Name");
                }
            }
        }
        private string _Name;
    
        public int StatusId
        {
            get { return _StatusId; }
            set
            {
                if (_StatusId != value)
                {
                    OnPropertyChanging("StatusId");
                    _StatusId = value;
                    OnPropertyChanged("StatusId");
                }
            }
        }
        private int _StatusId;
    
        /// <summary>
        /// Status text is stored independently of StatusId; setting one never updates the other, so
        /// callers must keep the pair consistent themselves.
        /// </summary>
        public string Status
        {
            get { return _Status; }
            set
            {
                if (!string.Equals(_Status, value, StringComparison.Ordinal))
                {
                    OnPropertyChanging("Status");
                    _Status = value;
                    OnPropertyChanged("Status");
                }
            }
        }
        private string _Status;
    
        public global::System.Guid ProductId
        {
            get { return _ProductId; }
            set
            {
                if (_ProductId != value)
                {
                    OnPropertyChanging("ProductId");
                    _ProductId = value;
                    OnPropertyChanged("ProductId");
                }
            }
        }
        private global::System.Guid _ProductId;
    
        /// <summary>
        /// ProductNumber is text with no link in code to ProductId; changing the Guid leaves this
        /// string as it was.
        /// </summary>
        public string ProductNumber
        {
            get { return _ProductNumber; }
            set
            {
                if (!string.Equals(_ProductNumber, value, StringComparison.Ordinal))
                {
                    OnPropertyChanging("ProductNumber");
                    _ProductNumber = value;
                    OnPropertyChanged("ProductNumber");
                }
            }
        }
        private string _ProductNumber;
    
        /// <summary>
        /// Both image setters notify on every assignment, even when the same array is assigned
        /// again, and keep a reference to the caller's array rather than its contents.
        /// </summary>
        public byte[] ThumbnailImage
        {
            get { return _ThumbnailImage; }
            set
            {
                OnPropertyChanging("ThumbnailImage");
                _ThumbnailImage = value;
                OnPropertyChanged("ThumbnailImage");
            }
        }
        private byte[] _ThumbnailImage;
    
        public byte[] DetailImage
        {
            get { return _DetailImage; }
            set
            {
                OnPropertyChanging("DetailImage");
                _DetailImage = value;
                OnPropertyChanged("DetailImage");
            }
        }
        private byte[] _DetailImage;

        #endregion

        #region Navigation Properties
    
        /// <summary>
        /// Navigation reference compared by identity with ReferenceEquals: a different
        /// ORTHOTICTOPCOVER instance is stored and notifies even if its data matches, while the
        /// same instance assigned again does nothing; null is accepted and stored like any other
        /// value.
        /// </summary>
        public ORTHOTICTOPCOVER DefaultTopCover
        {
            get
            {
                return _defaultTopCover;
            }
            set
            {
                if (!ReferenceEquals(_defaultTopCover, value))
                {
                    OnPropertyChanging("DefaultTopCover");
                    _defaultTopCover = value;
                    OnPropertyChanged("DefaultTopCover");
                }
            }
        }
        private ORTHOTICTOPCOVER _defaultTopCover;

        #endregion

    }
}

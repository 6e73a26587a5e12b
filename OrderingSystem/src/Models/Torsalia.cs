/*
 * Extends Product with the attributes of one product variant: gender, color, size and support
 * identifiers paired with display text, two descriptions, a quantity status, a color description,
 * a product number and features. Every setter skips all work when the incoming value equals the
 * stored one. Otherwise it calls the inherited OnPropertyChanging, writes the backing field, and
 * then calls OnPropertyChanged with the property's own name. Each identifier and its text are
 * stored separately: setting SizeId does not update Size, so callers must keep the pairs
 * consistent themselves.
 */
using System;
using System.Data.Entity;
using System.Data.Entity.Spatial;

namespace OrderingSystem.Models
{
    public class Torsalia : Product
    {
        /// <summary>
        /// The int fields start at 0. Assigning 0 to GenderId on a fresh instance therefore matches
        /// the stored value and raises no notifications.
        /// </summary>
        private int genderId;
        private string gender;
        /// <summary>
        /// Guid equality compares the full value, so assigning a new Guid instance with the same
        /// value counts as no change.
        /// </summary>
        private Guid colorId;
        private int colorNo;
        /// <summary>
        /// DefaultColorNo is held apart from ColorNo. Changing ColorNo never resets or consults
        /// DefaultColorNo.
        /// </summary>
        private int defaultColorNo;
        private string colorName;
        private int sizeId;
        private string size;
        private int supportId;
        private string supportSize;
        private string supportName;
        private string productDesc;
        private string torsaliaDesc;
        private string qtyStatus;
        private string crsColorDesc;
        private string productNumber;
        private string features;

        /// <summary>
        /// This is a fixed, read-only override. Every Torsalia reports 3, and because it has no
        /// setter it never raises change notifications.
        /// </summary>
        public override int ProductKind { get { return 3; } }

        public int GenderId
        {
            get { return genderId; }
            set
            {
                // If GenderId goes from 2 to 4, OnPropertyChanging("GenderId") runs while the
                // field still holds 2, and OnPropertyChanged runs after it holds 4.
                if (genderId == value) return;
                // The name strings must match the property names exactly, so renaming a property
                // means updating both strings in its setter.
                OnPropertyChanging("GenderId");
                genderId = value;
                OnPropertyChanged("GenderId");
            }
        }

        public string Gender
        {
            get { return gender; }
            set
            {
                // Strings are compared ordinally and case-sensitively, so changing "Male" to
                // "male" raises both notifications.
                if (string.Equals(gender, value, StringComparison.Ordinal)) return;
                OnPropertyChanging("Gender");
                gender = value;
                OnPropertyChanged("Gender");
            }
        }

        public Guid ColorId
        {
            get { return colorId; }
            set
            {
                // A value comparison, so the notifications fire only when the color identifier
                // actually changes.
                if (colorId == value) return;
                OnPropertyChanging("ColorId");
                colorId = value;
                OnPropertyChanged("ColorId");
            }
        }

        public int ColorNo
        {
            get { return colorNo; }
            set
            {
                if (colorNo == value) return;
                OnPropertyChanging("ColorNo");
                colorNo = value;
                OnPropertyChanged("ColorNo");
            }
        }

        public int DefaultColorNo
        {
            get { return defaultColorNo; }
            set
            {
                if (defaultColorNo == value) return;
                OnPropertyChanging("DefaultColorNo");
                defaultColorNo = value;
                OnPropertyChanged("DefaultColorNo");
            }
        }

        public string ColorName
        {
            get { return colorName; }
            set
            {
                if (string.Equals(colorName, value, StringComparison.Ordinal)) return;
                OnPropertyChanging("ColorName");
                colorName = value;
                OnPropertyChanged("ColorName");
            }
        }

        public int SizeId
        {
            get { return sizeId; }
            set
            {
                if (sizeId == value) return;
                OnPropertyChanging("SizeId");
                sizeId = value;
                OnPropertyChanged("SizeId");
            }
        }

        public string Size
        {
            get { return size; }
            set
            {
                // Size is free text kept separately from the numeric SizeId, and nothing here
                // parses it or checks it against SizeId.
                if (string.Equals(size, value, StringComparison.Ordinal)) return;
                OnPropertyChanging("Size");
                size = value;
                OnPropertyChanged("Size");
            }
        }

        public int SupportId
        {
            get { return supportId; }
            set
            {
                if (supportId == value) return;
                OnPropertyChanging("SupportId");
                supportId = value;
                OnPropertyChanged("SupportId");
            }
        }

        public string SupportSize
        {
            get { return supportSize; }
            set
            {
                // SupportSize and SupportName describe the same support entry as SupportId, but
                // each setter changes only its own field.
                if (string.Equals(supportSize, value, StringComparison.Ordinal)) return;
                OnPropertyChanging("SupportSize");
                supportSize = value;
                OnPropertyChanged("SupportSize");
            }
        }

        public string SupportName
        {
            get { return supportName; }
            set
            {
                if (string.Equals(supportName, value, StringComparison.Ordinal)) return;
                OnPropertyChanging("SupportName");
                supportName = value;
                OnPropertyChanged("SupportName");
            }
        }

        public string ProductDesc
        {
            get { return productDesc; }
            set
            {
                if (string.Equals(productDesc, value, StringComparison.Ordinal)) return;
                OnPropertyChanging("ProductDesc");
                productDesc = value;
                OnPropertyChanged("ProductDesc");
            }
        }

        public string TorsaliaDesc
        {
            get { return torsaliaDesc; }
            set
            {
                if (string.Equals(torsaliaDesc, value, StringComparison.Ordinal)) return;
                OnPropertyChanging("TorsaliaDesc");
                torsaliaDesc = value;
                OnPropertyChanged("TorsaliaDesc");
            }
        }

        public string QtyStatus
        {
            get { return qtyStatus; }
            set
            {
                // A null and an empty string are different values here. Clearing QtyStatus from
                // null to "" therefore raises both notifications.
                if (string.Equals(qtyStatus, value, StringComparison.Ordinal)) return;
                OnPropertyChanging("QtyStatus");
                qtyStatus = value;
                OnPropertyChanged("QtyStatus");
            }
        }

        public string CRSColorDesc
        {
            get { return crsColorDesc; }
            set
            {
                if (string.Equals(crsColorDesc, value, StringComparison.Ordinal)) return;
                OnPropertyChanging("CRSColorDesc");
                crsColorDesc = value;
                OnPropertyChanged("CRSColorDesc");
            }
        }

        public string ProductNumber
        {
            get { return productNumber; }
            set
            {
                // Setting ProductNumber to the same text it already holds is a no-op, so repeated
                // loads of identical data produce no events.
                if (string.Equals(productNumber, value, StringComparison.Ordinal)) return;
                OnPropertyChanging("ProductNumber");
                productNumber = value;
                OnPropertyChanged("ProductNumber");
            }
        }

        public string Features
        {
            get { return features; }
            set
            {
                // This follows the same compare, notify, store, notify sequence as the other
                // string setters, so Features changes are reported in the same order.
                if (string.Equals(features, value, StringComparison.Ordinal)) return;
                OnPropertyChanging("Features");
                features = value;
                OnPropertyChanged("Features");
            }
        }
    }
}

/*
 * Represents one scan row for display and Entity Framework use: identifiers, type, dates and
 * review state sit beside patient names, a type label, a filter reference and a selection flag.
 * Each setter skips unchanged values, raises PropertyChanging, stores the value and raises
 * PropertyChanged through the EntityObject base. Only the identifier, type id, date and
 * review-state setters also call ReportPropertyChanged. The name, label, filter and selection
 * setters raise only the notification events. PatientFullName has no field of its own and is
 * announced from the two name setters.
 */
using System;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Windows;
using OrderingSystem.Models;


namespace OrderingSystem.Models
{
    public class ScanDTO : EntityObject
    {
        #region Primitive Properties

        private Guid _ScanId;
        /// <summary>
        /// Guid == compares the full 128-bit value, so Guid.Empty is treated like any other value
        /// and raises events when it replaces a different one.
        /// </summary>
        public Guid ScanId
        {
            get
            {
                return this._ScanId;
            }
            set
            {
                if (this._ScanId == value)
                {
                    return;
                }
                this.OnPropertyChanging("ScanId");
                this._ScanId = value;
                this.OnPropertyChanged("ScanId");
                // The change is also passed to the base class's ReportPropertyChanged, the
                // EntityObject hook for change tracking; the display-only properties below never
                // make this call.
                base.ReportPropertyChanged("ScanId");
            }
        }

        private Guid? _DoctorId;
        public Guid? DoctorId
        {
            get
            {
                return this._DoctorId;
            }
            set
            {
                // Nullable == is true when both are null or both hold equal Guids, so reassigning
                // null over null raises nothing.
                if (this._DoctorId == value)
                {
                    return;
                }
                this.OnPropertyChanging("DoctorId");
                this._DoctorId = value;
                this.OnPropertyChanged("DoctorId");
                base.ReportPropertyChanged("DoctorId");
            }
        }

        private Guid? _PatientId;
        public Guid? PatientId
        {
            get
            {
                return this._PatientId;
            }
            set
            {
                if (this._PatientId == value)
                {
                    return;
                }
                this.OnPropertyChanging("PatientId");
                this._PatientId = value;
                this.OnPropertyChanged("PatientId");
                base.ReportPropertyChanged("PatientId");
            }
        }

        private short? _ScanTypeId;
        public short? ScanTypeId
        {
            get
            {
                return this._ScanTypeId;
            }
            set
            {
                if (this._ScanTypeId == value)
                {
                    return;
                }
                this.OnPropertyChanging("ScanTypeId");
                this._ScanTypeId = value;
                this.OnPropertyChanged("ScanTypeId");
                base.ReportPropertyChanged("ScanTypeId");
            }
        }

        /// <summary>
        /// This backing field is public, so code that writes it directly bypasses the setter and
        /// raises neither the events nor the tracking report.
        /// </summary>
        public DateTime? _CreatedDate;
        public DateTime? CreatedDate
        {
            get
            {
                return this._CreatedDate;
            }
            set
            {
                if (this._CreatedDate == value)
                {
                    return;
                }
                this.OnPropertyChanging("CreatedDate");
                this._CreatedDate = value;
                this.OnPropertyChanged("CreatedDate");
                base.ReportPropertyChanged("CreatedDate");
            }
        }

        private DateTime? _ReviewDate;
        public DateTime? ReviewDate
        {
            get
            {
                return this._ReviewDate;
            }
            set
            {
                if (this._ReviewDate == value)
                {
                    return;
                }
                this.OnPropertyChanging("ReviewDate");
                this._ReviewDate = value;
                this.OnPropertyChanged("ReviewDate");
                base.ReportPropertyChanged("ReviewDate");
            }
        }

        private string _patientFirstName;
        public string PatientFirstName
        {
            get
            {
                return this._patientFirstName;
            }
            set
            {
                // String != compares contents ordinally, so replacing null with "" counts as a
                // change.
                if (_patientFirstName != value)
                {
                    // The full-name notification wraps the first-name one: changing for
                    // PatientFullName, changing for PatientFirstName, store, changed for
                    // PatientFirstName, changed for PatientFullName. A listener on the full name
                    // therefore reads the old text before and the new text after.
                    this.OnPropertyChanging("PatientFullName");
                    this.OnPropertyChanging("PatientFirstName");
                    this._patientFirstName = value;
                    this.OnPropertyChanged("PatientFirstName");
                    this.OnPropertyChanged("PatientFullName");
                }
            }
        }

        private string _patientLastName;
        public string PatientLastName
        {
            get
            {
                return this._patientLastName;
            }
            set
            {
                if (_patientLastName != value)
                {
                    this.OnPropertyChanging("PatientFullName");
                    this.OnPropertyChanging("PatientLastName");
                    this._patientLastName = value;
                    this.OnPropertyChanged("PatientLastName");
                    this.OnPropertyChanged("PatientFullName");
                }
            }
        }

        private string _scanType;
        public string ScanType
        {
            get { return _scanType; }
            set
            {
                if (_scanType != value)
                {
                    this.OnPropertyChanging("ScanType");
                    this._scanType = value;
                    this.OnPropertyChanged("ScanType");
                }
            }
        }

        private ReviewedScanFilter _filter;
        public ReviewedScanFilter Filter
        {
            get { return _filter; }
            set
            {
                // Casting both sides to object forces a reference comparison that bypasses any ==
                // overload on the filter type, so a distinct but equal instance still counts as a
                // change.
                if ((object)_filter != (object)value)
                {
                    this.OnPropertyChanging("Filter");
                    _filter = value;
                    this.OnPropertyChanged("Filter");
                }
            }
        }
        /// <summary>
        /// The name is built on every read from the two name fields, and null parts concatenate as
        /// empty: first "A" with last "B" gives "A B", first "A" with no last name gives "A ", and
        /// two nulls give a single space.
        /// </summary>
        public string PatientFullName { get { return this._patientFirstName + " " + this._patientLastName; } }

        private bool _IsSelected;
        public bool IsSelected
        {
            get
            {
                return this._IsSelected;
            }
            set
            {
                if (this._IsSelected == value)
                {
                    return;
                }
                // Selection is raised to listeners only and never reported to the base class for
                // tracking.
                this.OnPropertyChanging("IsSelected");
                this._IsSelected = value;
                this.OnPropertyChanged("IsSelected");
            }
        }
        private int? _ReviewState;
        public int? ReviewState
        {
            get
            {
                return this._ReviewState;
            }
            set
            {
                // Nullable == treats two nulls as equal, so setting null over null raises nothing,
                // while null versus any number counts as a change.
                if (this._ReviewState == value)
                {
                    return;
                }
                this.OnPropertyChanging("ReviewState");
                this._ReviewState = value;
                this.OnPropertyChanged("ReviewState");
                base.ReportPropertyChanged("ReviewState");
            }
        }
        #endregion
    }
}

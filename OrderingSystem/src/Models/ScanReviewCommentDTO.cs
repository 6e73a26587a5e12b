/*
 * Represents one review comment on a scan for Entity Framework and binding: ids, text, dates and a
 * flag, plus the commenting user's first and last names. Every stored setter skips unchanged
 * input, raises PropertyChanging, stores the value, raises PropertyChanged and then calls
 * ReportPropertyChanged. Two values are derived rather than stored: IsSent comes from TDate, and
 * Party falls back to the user's names when its own text is empty. For that reason the TDate and
 * user-name setters also announce those derived names.
 */
using System;
using System.Data.Entity.Core.Objects.DataClasses;
using FirebirdSql.Data.FirebirdClient;
using OrderingSystem.Models;
using System.Windows;
using System.Windows.Controls;



namespace OrderingSystem.Models
{
    public class ScanReviewCommentDTO : EntityObject
    {
        #region Primitive Properties

        private string _CommentId;
        public string CommentId
        {
            get
            {
                return _CommentId;
            }
            set
            {
                // For strings, != is the same ordinal content comparison that the other setters
                // make with string.Equals and StringComparison.Ordinal.
                if (_CommentId != value)
                {
                    OnPropertyChanging("CommentId");
                    _CommentId = value;
                    OnPropertyChanged("CommentId");
                    ReportPropertyChanged("CommentId");
                }
            }
        }

        private string _ScanId;
        public string ScanId
        {
            get
            {
                return _ScanId;
            }
            set
            {
                if (string.Equals(_ScanId, value, StringComparison.Ordinal))
                {
                    return;
                }
                OnPropertyChanging("ScanId");
                _ScanId = value;
                OnPropertyChanged("ScanId");
                ReportPropertyChanged("ScanId");
            }
        }

        private string _UserId;
        public string UserId
        {
            get
            {
                return _UserId;
            }
            set
            {
                if (string.Equals(_UserId, value, StringComparison.Ordinal))
                {
                    return;
                }
                OnPropertyChanging("UserId");
                _UserId = value;
                OnPropertyChanged("UserId");
                ReportPropertyChanged("UserId");
            }
        }

        private string _Comments;
        public string Comments
        {
            get
            {
                return _Comments;
            }
            set
            {
                if (string.Equals(_Comments, value, StringComparison.Ordinal))
                {
                    return;
                }
                OnPropertyChanging("Comments");
                _Comments = value;
                OnPropertyChanged("Comments");
                ReportPropertyChanged("Comments");
            }
        }

        private Nullable<int> _PartyId;
        public Nullable<int> PartyId
        {
            get
            {
                return _PartyId;
            }
            set
            {
                // Nullable.Equals treats two nulls as equal and otherwise compares the wrapped
                // ints, so null over null or 5 over 5 raises nothing.
                if (Nullable.Equals(_PartyId, value))
                {
                    return;
                }
                OnPropertyChanging("PartyId");
                _PartyId = value;
                OnPropertyChanged("PartyId");
                ReportPropertyChanged("PartyId");
            }
        }

        private string _Party;
        public string Party
        {
            get
            {
                // Only an exactly empty _Party falls back to the names; null is not equal to "",
                // so a null _Party is returned as null. For example, _Party "" with first "A" and
                // last "B" reads as "A B", and a null name part adds nothing, so first "A" alone
                // gives "A ".
                if (_Party != "")
                {
                    return _Party;
                }
                else
                {
                    return this.UserFirstName + " " + this.UserLastName;
                }
            }
            set
            {
                // Assigning "" here switches the getter to the name fallback, so after this change
                // Party reads from UserFirstName and UserLastName.
                if (string.Equals(_Party, value, StringComparison.Ordinal))
                {
                    return;
                }
                OnPropertyChanging("Party");
                _Party = value;
                OnPropertyChanged("Party");
                ReportPropertyChanged("Party");
            }
        }

        private Nullable<System.DateTime> _UpdatedOn;
        public Nullable<System.DateTime> UpdatedOn
        {
            get
            {
                return _UpdatedOn;
            }
            set
            {
                if (Nullable.Equals(_UpdatedOn, value))
                {
                    return;
                }
                OnPropertyChanging("UpdatedOn");
                _UpdatedOn = value;
                OnPropertyChanged("UpdatedOn");
                ReportPropertyChanged("UpdatedOn");
            }
        }

        private Nullable<DateTime> _TDate;
        public Nullable<DateTime> TDate
        {
            get
            {
                return _TDate;
            }
            set
            {
                if (Nullable.Equals(_TDate, value))
                {
                    return;
                }
                OnPropertyChanging("TDate");
                _TDate = value;
                OnPropertyChanged("TDate");
                ReportPropertyChanged("TDate");
                // IsSent is derived from TDate, so a TDate change is also announced for IsSent.
                // Bindings get OnPropertyChanged for both TDate and IsSent here.
                OnPropertyChanged("IsSent");
            }
        }

        public Nullable<bool> IsSent
        {
            get
            {
                // The result is never null: it is true whenever TDate holds a date and false when
                // TDate is null, so there is no separate storage to keep in step.
                return new Nullable<bool>(this._TDate.HasValue);
            }
        }

        private string _userFirstName;
        public string UserFirstName
        {
            get
            {
                return _userFirstName;
            }
            set
            {
                if (string.Equals(_userFirstName, value, StringComparison.Ordinal))
                {
                    return;
                }
                // Party can be built from this name, so it is announced along with it: changing
                // for Party then UserFirstName, store, changed for Party then UserFirstName, then
                // both reported to the base class. This happens even when Party currently holds
                // its own text.
                OnPropertyChanging("Party");
                OnPropertyChanging("UserFirstName");
                _userFirstName = value;
                OnPropertyChanged("Party");
                OnPropertyChanged("UserFirstName");
                ReportPropertyChanged("UserFirstName");
                ReportPropertyChanged("Party");
            }
        }

        private string _userLastName;
        public string UserLastName
        {
            get
            {
                return _userLastName;
            }
            set
            {
                if (string.Equals(_userLastName, value, StringComparison.Ordinal))
                {
                    return;
                }
                // Mirrors UserFirstName: Party is announced and reported with every last-name
                // change.
                OnPropertyChanging("Party");
                OnPropertyChanging("UserLastName");
                _userLastName = value;
                OnPropertyChanged("Party");
                OnPropertyChanged("UserLastName");
                ReportPropertyChanged("UserLastName");
                ReportPropertyChanged("Party");
            }
        }

        private Nullable<int> _flag;
        public Nullable<int> Flag
        {
            get
            {
                return _flag;
            }
            set
            {
                // Flag uses the same null-aware comparison as PartyId, so only a real change in
                // the wrapped value, or a switch to or from null, raises events.
                if (Nullable.Equals(_flag, value))
                {
                    return;
                }
                OnPropertyChanging("Flag");
                _flag = value;
                OnPropertyChanged("Flag");
                ReportPropertyChanged("Flag");
            }
        }

        #endregion
    }

    
}

/*
 * Holds one mail message record. It carries account, invoice and activity ids, the addresses,
 * subject, body and attachment text, sender and receiver, an error message, mode and priority
 * numbers, two flags and a sent time. Each property reads and writes its private field with no
 * checks. The copy constructor uses Clone to copy every public property by reflection, and the
 * type is serializable so its fields can be stored or passed as one snapshot.
 */
using System;
using System.Reflection;

namespace Model
{
    [Serializable]
    public class MailInfo
    {
        private string _AccountID = null;
        private string _AccountNumber = null;
        private string _Name = null;
        private string _InvoiceId = null;
        private string _ActivityId = null;
        private string _From = null;
        private string _To = null;
        private string _Cc = null;
        private string _Bcc = null;
        private string _Subject = null;
        private string _Body = null;
        private string _Attach = null;
        private string _Sender = null;
        private string _Receiver = null;
        private string _ErrorMessage = null;
        /// <summary>
        /// Both flags start false and Mode and Priority start at 0; the class gives no meaning to
        /// any particular number.
        /// </summary>
        private bool _HasAutoMail = false;
        private bool _NeedToFollow = false;
        private int _Mode = 0;
        private int _Priority = 0;
        /// <summary>
        /// Holds DateTime.MinValue until a caller sets it.
        /// </summary>
        private DateTime _SentOn;

        #region constructors

        public MailInfo()
        {

        }

        public MailInfo(MailInfo info)
        {
            Clone(info);
        }

        /// <summary>
        /// Copies each public property of info onto this through its setter. info must not be null
        /// and must be this runtime type or derived from it, since the property list comes from
        /// this.GetType(). Every value is a string, number, flag or DateTime, so the copy shares
        /// nothing mutable with info.
        /// </summary>
        public void Clone(MailInfo info)
        {
            PropertyInfo[] fields = this.GetType().GetProperties();
            foreach (PropertyInfo field in fields)
            {
                field.SetValue(this, field.GetValue(info, null), null);
            }
        }

        #endregion


        #region data initializers

        public string ActivityId
        {
            get { return _ActivityId; }
            set { _ActivityId = value; }
        }

        public string ErrorMessage
        {
            get { return _ErrorMessage; }
            set { _ErrorMessage = value; }
        }

        public string InvoiceId
        {
            get { return _InvoiceId; }
            set { _InvoiceId = value; }
        }

        public string AccountID
        {
            get { return _AccountID; }
            set { _AccountID = value; }
        }

        public string AccountNumber
        {
            get { return _AccountNumber; }
            set { _AccountNumber = value; }
        }

        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        /// <summary>
        /// From, To, Cc and Bcc are single strings stored as given; the class does not split or
        /// check address lists.
        /// </summary>
        public string From
        {
            get { return _From; }
            set { _From = value; }
        }

        public string To
        {
            get { return _To; }
            set { _To = value; }
        }

        public string Subject
        {
            get { return _Subject; }
            set { _Subject = value; }
        }

        public string Cc
        {
            get { return _Cc; }
            set { _Cc = value; }
        }

        public string Bcc
        {
            get { return _Bcc; }
            set { _Bcc = value; }
        }

        public string Body
        {
            get { return _Body; }
            set { _Body = value; }
        }

        /// <summary>
        /// Attach is one string, not a list, and passes through unchanged.
        /// </summary>
        public string Attach
        {
            get { return _Attach; }
            set { _Attach = value; }
        }

        public string Sender
        {
            get { return _Sender; }
            set { _Sender = value; }
        }

        public string Receiver
        {
            get { return _Receiver; }
            set { _Receiver = value; }
        }

        public DateTime SentOn
        {
            get { return _SentOn; }
            set { _SentOn = value; }
        }
        public int Mode
        {
            get { return _Mode; }
            set { _Mode = value; }
        }
        public int Priority
        {
            get { return _Priority; }
            set { _Priority = value; }
        }

        public bool HasAutoMail
        {
            get { return _HasAutoMail; }
            set { _HasAutoMail = value; }
        }

        public bool NeedToFollow
        {
            get { return _NeedToFollow; }
            set { _NeedToFollow = value; }
        }
        #endregion

    }
}

/*
 * Sends mail built from this object's From, To, Cc, Bcc, Subject and Body through
 * Emailer.SendEmail. The record methods do no storage work and report failure or an empty DataSet.
 */
using ValraFen;
using Model;
using System.Data;

namespace Facade
{
    public class Mail : MailInfo
    {
        public Mail()
        {
        }

        public Mail(MailInfo info)
        {
            this.Clone(info);
        }

        /// <summary>
        /// Always false, as are Modify, Remove and Load; nothing is stored behind mail.
        /// </summary>
        public bool Add()
        {
            return false;
        }

        public bool Modify()
        {
            return false;
        }

        public bool Remove()
        {
            return false;
        }

        public bool Load()
        {
            return false;
        }

        public DataSet LoadAll()
        {
            return new DataSet();
        }

        public bool SendEmail()
        {
            return Emailer.SendEmail(this.From, this.To, "", "", this.Subject, this.Body);
        }

        /// <summary>
        /// The send variants differ only in which copy fields they pass. An unused slot gets an
        /// empty string, and Emailer's boolean is returned unchanged.
        /// </summary>
        public bool SendEmailCC()
        {
            return Emailer.SendEmail(this.From, this.To, this.Cc, "", this.Subject, this.Body);
        }

        public bool SendEmailBCC()
        {
            return Emailer.SendEmail(this.From, this.To, "", this.Bcc, this.Subject, this.Body);
        }

        public bool SendEmailCCBCC()
        {
            return Emailer.SendEmail(this.From, this.To, this.Cc, this.Bcc, this.Subject, this.Body);
        }
    }
}

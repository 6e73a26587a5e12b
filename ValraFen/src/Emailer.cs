/*
 * Builds and sends mail over SMTP from plain strings, with helpers that check addresses and
 * normalise ';'-separated lists. SendEmail checks the sender and appends a trailing ';' to each
 * list. It maps the local Priority and Mode enums onto MailMessage settings, fills To, CC and Bcc
 * through AddAddresses, attaches files by path, and sends on port 25. Send failures are logged and
 * returned as false instead of thrown. CurrentResult is shared static state that Message reads to
 * pick a status text; SendEmail never sets it.
 */
using System;
using System.Net.Mail;
using System.Text.RegularExpressions;
using welvario.logger;

namespace ValraFen
{
    public enum Priority
    {
        High,
        Normal,
        Low,
    }
    public enum Result
    {
        Nothing,
        Successful,
        Failed,
        Error,
    }
    public enum Mode
    {
        Html,
        Text,

    }
    public static class Emailer
    {
        public static readonly string SMTP_SERVER = "smtp";
        public static readonly string MELROREL_AUTO_EMAIL = "auto_sender@mailer.example";
        public static readonly string MELROREL_HELP_DESK_EMAIL = "helpdesk@mailer.example";

        public static readonly string SMTP_Authentication_Info_UserName = "auto_sender";
        public static readonly string SMTP_Authentication_Info_Password = "<SMTP_PASSWORD>";
        public static readonly string SMTP_Authentication_Info_Domain = "EXAMPLEDOMAIN";
        private static Mode _currentMode;
        private static Priority _currentPriority;
        private static Result _currentResult;
        public static Mode CurrentMode
        {
            get { return _currentMode; }
            set { _currentMode = value; }
        }

        public static Priority CurrentPriority
        {
            get { return _currentPriority; }
            set { _currentPriority = value; }
        }

        public static Result CurrentResult
        {
            get { return _currentResult; }
            set { _currentResult = value; }
        }
        /// <summary>
        /// Result.Nothing, or any value not listed in the switch, leaves msg empty, so callers get
        /// "" rather than null.
        /// </summary>
        public static string Message()
        {
            //choose message depending on Status

            string msg = "";
            switch (CurrentResult)
            {
                case Result.Successful:
                    msg = "An email was sent successfully.";
                    break;
                case Result.Failed:
                    msg = "Sending email failed!";
                    break;
                case Result.Error:
                    msg = "An error occurred during sending email!";
                    break;
            }
            return msg;
        }

        public static bool IsRealEmailAddress(string emailAddress)
        {
            Regex rx = new Regex(@"\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*");
            return rx.IsMatch(emailAddress);
        }

        /// <summary>
        /// Adds each entry of a ';'-separated list to the addresses. Entries that fail the pattern,
        /// or that MailAddress rejects, are dropped without notice.
        /// </summary>
        private static void AddAddresses(MailAddressCollection addresses, string list)
        {
            foreach (string entry in list.Split(';'))
            {
                if (IsRealEmailAddress(entry))
                {
                    try
                    {
                        addresses.Add(new MailAddress(entry));
                    }
                    catch (FormatException)
                    {
                    }
                }
            }
        }

        public static string SetEndOfEmailParameters(string emailAddress)
        {
            if (emailAddress == null)
                return "";

            if (!emailAddress.EndsWith(";"))
                emailAddress += ";";

            return emailAddress;

        }
        public static bool SendEmail(string from, string to, string cc, string bcc, string subject, string attach, string body, Priority priority, Mode mode)
        {



            // The sender is checked first; a sender that fails the pattern returns false without
            // logging anything.
            if (!IsRealEmailAddress(from))
                return false;

            to = SetEndOfEmailParameters(to);
            cc = SetEndOfEmailParameters(cc);
            bcc = SetEndOfEmailParameters(bcc);
            attach = SetEndOfEmailParameters(attach);



            // Create the email object first, then add the properties.
            MailMessage theMail = new MailMessage();
            MailAddress fromAddress = new MailAddress(from);


            // A Priority outside the three named values leaves the MailMessage default of Normal;
            // likewise an unknown Mode leaves IsBodyHtml false.
            switch (priority)
            {
                case Priority.High:
                    theMail.Priority = MailPriority.High;
                    break;
                case Priority.Low:
                    theMail.Priority = MailPriority.Low;
                    break;
                case Priority.Normal:
                    theMail.Priority = MailPriority.Normal;
                    break;
            }

            switch (mode)
            {

                case Mode.Html:
                    theMail.IsBodyHtml = true;
                    break;
                case Mode.Text:
                    theMail.IsBodyHtml = false;
                    break;
            }



            //TO
            theMail.From = new MailAddress(from);
            AddAddresses(theMail.To, to);
            // With no accepted To recipient the method returns false, even if CC or Bcc entries
            // would have been valid.
            if (theMail.To.Count == 0)
                return false;
            //CC
            AddAddresses(theMail.CC, cc);

            //BCC
            AddAddresses(theMail.Bcc, bcc);

            //attachments
            string[] arrAttachs = attach.Split(';');
            for (int i = 0; i < arrAttachs.Length; i++)
            {
                // Blank segments, including the one after the trailing ';', are skipped. Every
                // other segment is opened as a file path. This happens outside the try block, so
                // an exception from Attachment reaches the caller instead of being logged.
                if (arrAttachs[i].Trim() == "")
                    continue;

                Attachment mailAttachment = new Attachment(arrAttachs[i]);
                theMail.Attachments.Add(mailAttachment);
            }


            theMail.Subject = subject;
            theMail.Body = body;


            // Send the email.
            SmtpClient theClient = new SmtpClient();
            theClient.Host = SMTP_SERVER;
            theClient.Port = 25;

            // The login comes from the account running the process, not from the authentication
            // fields above.
            theClient.Credentials = System.Net.CredentialCache.DefaultNetworkCredentials;

            theClient.DeliveryMethod = SmtpDeliveryMethod.Network;

            try
            {
                theClient.Send(theMail);
                return true;
            }
            catch (Exception ex)
            {
                // Any exception from Send is logged and turned into false; CurrentResult stays
                // unchanged.
                LoggerAsync.Current.LogError(ex);
                return false;
            }
        }

        public static bool SendEmail(string from, string to, string cc, string bcc, string subject, string body)
        {

            // No attachments, Normal priority and an HTML body. The "" attachment list becomes
            // ";", whose segments are all blank and skipped.
            return SendEmail(from, to, cc, bcc, subject, "", body, Priority.Normal, Mode.Html);
        }


    }
}

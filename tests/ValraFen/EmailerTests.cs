using ValraFen;
using Xunit;

namespace Enterprise.Tests
{
    public class EmailerTests
    {
        [Fact]
        public void MailReachesTheSmtpServer()
        {
            // The code sends to the host named "smtp" on port 25; tests/run.sh names this machine so.
            using (var smtp = new SmtpListener(25))
            {
                // The recipient list is split on ';'. An entry that is not an address is skipped
                // while the valid ones are still sent to.
                Assert.True(Emailer.SendEmail("clinic@mailer.example", "doctor@mailer.example;bad address", "", null, "Scan report", "<b>ready</b>"));
                string message = smtp.Message.Result;
                Assert.Contains("To: doctor@mailer.example", message);
                Assert.Contains("Subject: Scan report", message);
                Assert.Contains("<b>ready</b>", message);
            }
        }

        [Fact]
        public void MailWithoutValidSenderOrRecipientIsNotSent()
        {
            Assert.False(Emailer.SendEmail("no sender", "doctor@mailer.example", "", "", "s", "b"));
            // A list that holds only a non-address and an empty entry leaves no recipient, so
            // nothing is sent.
            Assert.False(Emailer.SendEmail("clinic@mailer.example", "nobody;", "", "", "s", "b"));
        }

        [Fact]
        public void RecipientWithTextAfterTheAddressIsDroppedNotThrown()
        {
            // Text after the address makes the whole entry unusable. With no other recipient the
            // call returns false rather than throwing.
            Assert.False(Emailer.SendEmail("clinic@mailer.example", "doctor@mailer.example Dr", "", "", "s", "b"));
        }
    }
}

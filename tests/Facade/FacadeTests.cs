using System.Threading;
using Facade;
using Xunit;

namespace Enterprise.Tests
{
    public class FacadeTests
    {
        [Fact]
        public void BackgroundTaskReportsItsCompletion()
        {
            object result = null;
            var done = new ManualResetEventSlim();
            // The work delegate sets e.Result, and the completion delegate receives that same
            // value.
            AppContext.TaskPerfomer.AddTask(BackgroundTaskType.UpdateStock,
                (s, e) => e.Result = "stock updated",
                (s, e) => { result = e.Result; done.Set(); });
            AppContext.TaskPerfomer.RunTask(BackgroundTaskType.UpdateStock);
            // The task completes on another thread, so result is read only after done is set,
            // waiting at most 5 seconds.
            Assert.True(done.Wait(5000));
            Assert.Equal("stock updated", result);
            // The task stays registered on the shared AppContext until it is removed.
            AppContext.TaskPerfomer.RemoveTask(BackgroundTaskType.UpdateStock);
        }

        [Fact]
        public void MessengerCallsEveryCallbackOfTheMessage()
        {
            int calls = 0, stock = 0;
            MessengerWrapper.Register(MessageTokens.MSG_STOCK_STATUS_UPDATED, () => calls++);
            MessengerWrapper.Register<int>(MessageTokens.MSG_STOCK_STATUS_UPDATED, n => stock = n);
            // One notification reaches both the parameterless callback and the typed callback of
            // the token.
            MessengerWrapper.NotifyColleagues(MessageTokens.MSG_STOCK_STATUS_UPDATED, 12);
            // A different token calls neither callback, which leaves calls at 1.
            MessengerWrapper.NotifyColleagues(MessageTokens.MSG_REVIEW_UPDATED);
            Assert.Equal(1, calls);
            Assert.Equal(12, stock);
        }

        [Fact]
        public void MailWithCopyReachesTheSmtpServer()
        {
            // The listener takes port 25 on this machine, so that port must be free.
            using (var smtp = new SmtpListener(25))
            {
                var mail = new Mail { From = "clinic@mailer.example", To = "doctor@mailer.example", Cc = "office@mailer.example", Subject = "Order 42", Body = "shipped" };
                Assert.True(mail.SendEmailCC());
                // Result blocks until the listener has received a message.
                string message = smtp.Message.Result;
                Assert.Contains("Cc: office@mailer.example", message);
                Assert.Contains("shipped", message);
            }
        }

        [Fact]
        public void InvalidPhoneOrEmailIsRefused()
        {
            Assert.True(Helper.PhoneIsValid("(555) 123-4567"));
            Assert.False(Helper.PhoneIsValid("555-12"));
            // An empty address counts as valid.
            Assert.True(Helper.EmailIsValid(""));
            Assert.True(Helper.EmailIsValid("patient@mailer.example"));
            Assert.False(Helper.EmailIsValid("patient at home"));
        }
    }
}

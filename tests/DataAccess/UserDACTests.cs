using System;
using DataAccess;
using Xunit;

namespace Enterprise.Tests
{
    public class UserDACTests
    {
        public UserDACTests() => Database.Use();

        [Fact]
        public void UserIsReadByNameAndPasswordRecoveredAndANameIsTakenOnce()
        {
            // A fresh 12-character name each run keeps the insert from meeting a user left by an
            // earlier run.
            string name = "u" + Guid.NewGuid().ToString("N").Substring(0, 12);
            var user = new UserDAC { UserName = name, Password = "s3cret", FirstName = "Eva", LastName = "Berg", EmailAddress1 = name + "@clinic.example", CreatedDate = DateTime.Today, AccountNumber = "A100", AccessType = "A" };
            Assert.Equal("Saved Successfully", user.InsertOne());
            // The upper-cased copy of the name is refused as a duplicate, so the name check
            // ignores case.
            Assert.Equal("User with same username or email already exist.", new UserDAC { UserName = name.ToUpper(), Password = "x", CreatedDate = DateTime.Today }.InsertOne());

            var signIn = new UserDAC { UserName = name, Password = "s3cret" };
            Assert.True(signIn.SelectOne());
            Assert.Equal(user.UserId, signIn.UserId);
            Assert.Equal("Eva Berg", signIn.FullName);
            Assert.Equal("A100", signIn.AccountNumber);
            Assert.False(new UserDAC { UserName = name, Password = "wrong" }.SelectOne());

            var recovery = new UserDAC { UserName = name };
            Assert.True(recovery.PasswordRecovery());
            // Recovery fills in the stored password and the first email address of the matched
            // user.
            Assert.Equal("s3cret", recovery.Password);
            Assert.Equal(name + "@clinic.example", recovery.EmailAddress1);
            Assert.False(new UserDAC { UserName = "nobody-" + name }.PasswordRecovery());

            // SelectOne filled in UserId, so the delete goes by that id and must remove exactly
            // one row.
            Assert.Equal(1, signIn.DeleteOne());
        }
    }
}

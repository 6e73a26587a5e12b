using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using OBDAVIO;
using OBDAVIO.Functions;
using Xunit;

namespace Enterprise.Tests
{
    public class TcsTests
    {
        [Fact]
        public void PasswordChangeChecksTheOldPasswordAndTheRetypeThenSignsInWithTheNewOne()
        {
            TcsDatabase.Use();
            // A fresh user name each run, so Add and the sign-ins never meet users left in the
            // shared database by earlier runs.
            string name = "u" + Guid.NewGuid().ToString("N").Substring(0, 12);
            var user = new Facade.User(name, "old-pw") { FirstName = "Ann", LastName = "Lee", AccountNumber = "A1", AccessType = "A", CreatedDate = DateTime.Now };
            Assert.Equal("Saved Successfully", user.Add());

            var signedIn = new Facade.User(name, "old-pw");
            Assert.True(signedIn.SignIn());
            Assert.False(new Facade.User(name, "wrong").SignIn());

            // A wrong old password is refused even though new password and retype agree.
            Assert.Equal(TeltaTec.Resources.Strings.TCS_PasswordMaintenanceControl_MessageBox_OldPasswordInCorrect,
                SystemFunctions.ChangePassword(signedIn, "wrong", "new-pw", "new-pw"));
            // With the right old password, a retype that differs from the new password is still
            // refused.
            Assert.Equal(TeltaTec.Resources.Strings.TCS_PasswordMaintenanceControl_MessageBox_PasswordCannotChanged,
                SystemFunctions.ChangePassword(signedIn, "old-pw", "new-pw", "new-pv"));
            // After both refusals the stored password must still be the old one.
            Assert.True(new Facade.User(name, "old-pw").SignIn());

            // Null means the change went through, and it also updates Password on the signed-in
            // object itself.
            Assert.Null(SystemFunctions.ChangePassword(signedIn, "old-pw", "new-pw", "new-pw"));
            Assert.Equal("new-pw", signedIn.Password);
            Assert.True(new Facade.User(name, "new-pw").SignIn());
            Assert.False(new Facade.User(name, "old-pw").SignIn());
        }

        [Fact]
        public void SettingsSavedForAUserAreLoadedBackAtLogin()
        {
            TcsDatabase.Use();
            var user = new Facade.User { UserId = Guid.NewGuid().ToString(), AccessType = "a" };
            // SaveSettings takes no user, so the current user is set first; LoadSettings later
            // gets it passed in.
            Data.Globals.User = user;
            Model.AppSettings.RTSpeed = 3;
            Model.AppSettings.CurrentLengthUnitMode = Model.LengthUnit.Inch;
            Model.AppSettings.PromptOnExit = true;
            Assert.True(SystemFunctions.SaveSettings(new ObservableCollectionEx<string> { "Videos", "Brochures" }));

            // Every saved value is overwritten, so the asserts below can only pass if LoadSettings
            // restores them.
            Model.AppSettings.RTSpeed = 1;
            Model.AppSettings.CurrentLengthUnitMode = Model.LengthUnit.Cm;
            Model.AppSettings.PromptOnExit = false;
            Model.AppSettings.ResourceDisplayOrders = null;
            SystemFunctions.LoadSettings(user);

            Assert.Equal(3, Model.AppSettings.RTSpeed);
            Assert.Equal(Model.LengthUnit.Inch, Model.AppSettings.CurrentLengthUnitMode);
            Assert.True(Model.AppSettings.PromptOnExit);
            Assert.Equal(new[] { "Videos", "Brochures" }, Model.AppSettings.ResourceDisplayOrders);
            Assert.True(Model.AppSettings.IsAdmin);
        }

        [Fact]
        public void FootBorderIsTheConvexHullOfThePoints()
        {
            // The last four points lie inside the rectangle or on its edge, so only the four
            // corners belong to the border.
            var points = new List<Point> { new Point(0, 0), new Point(4, 0), new Point(4, 6), new Point(0, 6),
                new Point(2, 3), new Point(1, 1), new Point(2, 0), new Point(3, 5) };

            var border = Convexhull.convexhull(points);

            // Both sides are sorted, so the check holds whatever start point and direction
            // convexhull returns.
            Assert.Equal(new[] { new Point(0, 0), new Point(4, 0), new Point(4, 6), new Point(0, 6) }.OrderBy(p => p.X).ThenBy(p => p.Y),
                border.OrderBy(p => p.X).ThenBy(p => p.Y));
        }
    }

    /// <summary>
    /// The test database of tests/run.sh (db/TCS.sql on the Firebird server at 127.0.0.1).
    /// </summary>
    internal static class TcsDatabase
    {
        public static void Use()
        {
            // Set only when unset, so a value given by the environment is kept.
            if (Environment.GetEnvironmentVariable("public") == null)
                Environment.SetEnvironmentVariable("public", "127.0.0.1:/tmp/tcs-firebird");
            Model.AppSettings.ActiveLanguage = "en";
            // The logger is initialised once per process; later calls find Current already set.
            if (welvario.logger.LoggerAsync.Current == null)
                welvario.logger.LoggerAsync.Init();
        }
    }
}

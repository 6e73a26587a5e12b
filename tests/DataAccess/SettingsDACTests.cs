using System;
using DataAccess;
using Model;
using Xunit;

namespace Enterprise.Tests
{
    public class SettingsDACTests
    {
        public SettingsDACTests() => Database.Use();

        [Fact]
        public void SettingsAreWrittenAndReadBackPerUser()
        {
            // Settings rows are keyed by doctor; a fresh id keeps runs apart.
            string doctor = Guid.NewGuid().ToString();
            var settings = new SettingsDAC { DoctorId = doctor, LengthUnit = (int)LengthUnit.Inch, ShoeSizeUnit = (int)ShoeSizeUnit.UK, RTSpeed = 4, HasVoice = true, ResourceDisplayOrder = "Videos;Brochures" };
            Assert.Equal(1, settings.InsertOne());

            settings.RTSpeed = 2;
            // PromptOnExit is set only before the update, so reading it back as true shows
            // UpdateOne writes it.
            settings.PromptOnExit = true;
            Assert.Equal(1, settings.UpdateOne());

            var read = new SettingsDAC { DoctorId = doctor };
            Assert.True(read.SelectOne());
            Assert.Equal((int)LengthUnit.Inch, read.LengthUnit);
            Assert.Equal((int)ShoeSizeUnit.UK, read.ShoeSizeUnit);
            Assert.Equal(2, read.RTSpeed);
            // HasVoice was set only at insert and must survive the update.
            Assert.True(read.HasVoice);
            Assert.True(read.PromptOnExit);
            Assert.Equal("Videos;Brochures", read.ResourceDisplayOrder);

            Assert.Equal(1, read.DeleteOne());
            Assert.False(new SettingsDAC { DoctorId = doctor }.SelectOne());
        }
    }
}

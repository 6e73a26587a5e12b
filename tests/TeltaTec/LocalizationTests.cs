using System.ComponentModel;
using System.Globalization;
using System.IO;
using TeltaTec.Attributes;
using TeltaTec.Extensions;
using TeltaTec.Helpers;
using TeltaTec.Providers;
using TeltaTec.Resources;
using WPFLocalizeExtension.Engine;
using WPFLocalizeExtension.Extensions;
using Xunit;

namespace Enterprise.Tests.Localization
{
    // TcsResxLocalizationProvider.GetLocalizedObject needs PresentationFramework (not in Mono), so look-ups
    // here go through the stock provider that TcsResxLocalizationProvider.Reset hands back, with full keys.
    public class LocalizationTests
    {
        enum Gender
        {
            /// <summary>
            /// One key that exists and one that does not.
            /// </summary>
            [LocalizableDescription("TeltaTec:Strings:TCS_PatientMaintenanceControl_cbGender_Male")] Male,
            [LocalizableDescription("TeltaTec:Strings:TCS_NoSuchKey")] Missing,
        }

        public LocalizationTests()
        {
            // xUnit creates a new instance per test, so every test starts from the stock provider.
            TcsResxLocalizationProvider.Reset();
        }

        [Fact]
        public void KeyIsLookedUpInTheActiveCultureAndAgainAfterACultureChange()
        {
            var dictionary = LocalizeDictionary.Instance;
            var old = dictionary.Culture;
            // Both cultures are shared state, so they are restored in finally.
            var oldUi = CultureInfo.CurrentUICulture;
            string changed = null;
            PropertyChangedEventHandler handler = (s, e) => changed = e.PropertyName;
            Assert.Equal("OK", LocExtension.GetLocalizedValue<string>("TeltaTec:Strings:MessageBox_OK"));
            dictionary.PropertyChanged += handler;
            // Changing Culture now also sets the thread's UI culture, as checked below.
            dictionary.SetCurrentThreadCulture = true;
            try
            {
                dictionary.Culture = new CultureInfo("de-DE");
                Assert.Equal("Culture", changed);
                Assert.Equal("de-DE", CultureInfo.CurrentUICulture.Name);
                Assert.Equal("OK", Strings.MessageBox_OK);
                Assert.Equal("OK", LocExtension.GetLocalizedValue<string>("TeltaTec:Strings:MessageBox_OK"));
            }
            finally
            {
                dictionary.PropertyChanged -= handler;
                dictionary.SetCurrentThreadCulture = false;
                dictionary.Culture = old;
                CultureInfo.CurrentUICulture = oldUi;
            }
        }

        [Fact]
        public void FallbackKeyTakesTheProjectPrefix()
        {
            // The key is Assembly:Dictionary:Project_Control_Key. With no assembly and an empty
            // control, both drop out: "Strings:BelleRoEx_Title".
            Assert.Equal("TeltaTec:Strings:TCS_Main_Title",
                new FQAssemblyDictionaryWinUCtrlKey("Title", "TCS", "Main", "TeltaTec", "Strings").GetName());
            Assert.Equal("Strings:BelleRoEx_Title",
                new FQAssemblyDictionaryWinUCtrlKey("Title", "BelleRoEx", "", null, "Strings").GetName());
        }

        [Fact]
        public void EnumDescriptionIsTheLocalizedTextOrNullForAMissingKey()
        {
            Assert.Equal("Male", Description("Male"));
            // A missing key gives null, not the key text.
            Assert.Null(Description("Missing"));
        }

        static string Description(string member)
        {
            // Looking up DescriptionAttribute finds LocalizableDescription, so it is a
            // DescriptionAttribute.
            var attributes = typeof(Gender).GetField(member).GetCustomAttributes(typeof(DescriptionAttribute), false);
            return ((DescriptionAttribute)attributes[0]).Description;
        }

        [Fact]
        public void ResourcesHoldImageSoundAndMessageBoxCaptions()
        {
            Assert.NotEmpty("TeltaTec:Strings:TCS_supplies_default".GetLocalizedValue());
            using (var reader = new BinaryReader(global::TeltaTec.Properties.Resource.Left))
                Assert.Equal("RIFF", new string(reader.ReadChars(4)));
            TcsLocalizationHelper.MessageBoxLocalizationRegister();
            Assert.Equal("Yes", MessageBoxManager.Yes);
            // Unregistered again, so later tests see the default captions.
            TcsLocalizationHelper.MessageBoxLocalizationUnregister();
        }
    }
}

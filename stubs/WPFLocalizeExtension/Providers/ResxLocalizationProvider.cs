// Stand-in for WPFLocalizeExtension (not served): the stock provider; it reads keys that name
// their assembly and dictionary.
using System.Windows;

namespace WPFLocalizeExtension.Providers
{
    public class ResxLocalizationProvider : ResxLocalizationProviderBase
    {
        public static ResxLocalizationProvider Instance { get; } = new ResxLocalizationProvider();

        protected override string GetAssembly(DependencyObject target) { return null; }

        protected override string GetDictionary(DependencyObject target) { return null; }
    }
}

// Stand-in for WPFLocalizeExtension (not served): what a localisation provider offers.
using System;
using System.Globalization;
using System.Windows;

namespace WPFLocalizeExtension.Providers
{
    public interface ILocalizationProvider
    {
        /// <summary>The value of a key ("Assembly:Dictionary:Key", "Dictionary:Key" or "Key") in a culture, or null.</summary>
        object GetLocalizedObject(string key, DependencyObject target, CultureInfo culture);

        /// <summary>Raised when the provider's settings for a target change, so its values are read again.</summary>
        event EventHandler<ProviderChangedEventArgs> ProviderChanged;
    }

    public class ProviderChangedEventArgs : EventArgs
    {
        public ProviderChangedEventArgs(DependencyObject target) { Target = target; }

        public DependencyObject Target { get; private set; }
    }
}

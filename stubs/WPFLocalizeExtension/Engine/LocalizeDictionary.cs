// Stand-in for WPFLocalizeExtension (not served): the active culture and provider of the process;
// a change of either raises PropertyChanged.
using System;
using System.ComponentModel;
using System.Globalization;
using System.Threading;
using WPFLocalizeExtension.Providers;

namespace WPFLocalizeExtension.Engine
{
    public class LocalizeDictionary : INotifyPropertyChanged
    {
        public static LocalizeDictionary Instance { get; } = new LocalizeDictionary();

        CultureInfo culture;
        ILocalizationProvider defaultProvider;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>When set, a new Culture is also made the current thread's culture and UI culture.</summary>
        public bool SetCurrentThreadCulture { get; set; }

        public CultureInfo Culture
        {
            get { return culture ?? CultureInfo.CurrentUICulture; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");
                culture = value;
                if (SetCurrentThreadCulture)
                {
                    Thread.CurrentThread.CurrentCulture = value;
                    Thread.CurrentThread.CurrentUICulture = value;
                }
                OnPropertyChanged("Culture");
            }
        }

        public ILocalizationProvider DefaultProvider
        {
            get { return defaultProvider ?? ResxLocalizationProvider.Instance; }
            set
            {
                defaultProvider = value;
                OnPropertyChanged("DefaultProvider");
            }
        }

        void OnPropertyChanged(string name)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(name));
        }
    }
}

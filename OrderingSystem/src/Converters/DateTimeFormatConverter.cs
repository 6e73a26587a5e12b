using welvario.logger;
using welvario.system;
using System;
using System.Globalization;
using System.Threading;
using System.Windows.Data;

namespace OrderingSystem.Converters
{
    /// <summary>
    /// Represent a class to convert the date time format and use the global setting for a user login.
    /// </summary>
    public class DateTimeFormatConverter : IValueConverter
    {
        /// <summary>
        /// Gets the culture name of the language that is set in the registory
        /// </summary>
        /// <returns></returns>
        private static String GetCultureNameFromRegistory()
        {

            // The registry is read on every conversion.
            var language = RegistryMaintenance.ReadRegistryKey("SOFTWARE\\TCS\\Preferences", "UserLanguage");
            // When nothing is stored, the current thread culture is used and written back. Later
            // calls keep that first culture even if the thread culture changes.
            if (string.IsNullOrEmpty(language))
            {
                if (Thread.CurrentThread.CurrentCulture == null)
                    language = "en";
                else
                    language = Thread.CurrentThread.CurrentCulture.Name;

                RegistryMaintenance.WriteRegistryKey("SOFTWARE\\TCS\\Preferences", "UserLanguage", language);
            }
            return language;
        }

        /// <summary>
        /// Converts the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter,CultureInfo culture)
        {
            // 1/1/0001 00:00 is treated as "no date" and shown as an empty string.
            DateTime compare = new DateTime(1, 1, 1, 0, 0, 0);
            // The value must be a DateTime. Other types throw on this cast.
            if (value != null && !compare.Equals((DateTime) value))
            {
                String  language = GetCultureNameFromRegistory().ToString();
                if (language == "zh-CN")
                {
                    // For zh-CN the caller's format is replaced by the long date pattern "D".
                    parameter = "D";
                }
                // The stored language must be a valid culture name, or the CultureInfo constructor
                // throws.
                return ((DateTime?)value).Value.ToString(parameter.ToString(), new CultureInfo(language));
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Converts the back.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns></returns>
        /// <exception cref="System.NotImplementedException"></exception>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

using welvario.logger;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace OrderingSystem.Converters
{
    /// <summary>
    /// Represents a class to convert the binding value and get visibility
    /// </summary>
    public class BooleanToVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// Converts the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a bool. Null or another type throws on the cast.
            bool visibility = (bool)value;

            // XOR with the inversion flag. With no parameter or Visible, true gives Visible and
            // false gives Collapsed. With Collapsed the mapping flips. Hidden is never returned.
            return (visibility ^ IsVisibilityInverted(parameter)) ? Visibility.Visible : Visibility.Collapsed;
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
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Gets the mode of the visibility.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns></returns>
        /// <exception cref="System.FormatException"></exception>
        private static Visibility GetVisibilityMode(object parameter)
        {
            // A missing parameter means Visible, that is, not inverted.
            Visibility visibility = Visibility.Visible;

            if (parameter != null)
            {
                if (parameter is Visibility)
                {
                    visibility = (Visibility) parameter;
                }
                else
                {
                    try
                    {
                        // Parsing ignores case. "Hidden" parses but is not Collapsed, so it acts
                        // as not inverted.
                        visibility = (Visibility) Enum.Parse(typeof(Visibility), parameter.ToString(), true);
                    }
                    catch (FormatException exception)
                    {
                        LoggerAsync.Current.LogError(exception);
                        throw new FormatException("Invalid Visibility specified as the ConverterParameter.  Use Visible or Collapsed.", exception);
                    }
                }
            }

            return visibility;
        }

        /// <summary>
        /// Determines whether [is visibility inverted] [the specified parameter].
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns>
        ///   <c>true</c> if [is visibility inverted] [the specified parameter]; otherwise, <c>false</c>.
        /// </returns>
        private static bool IsVisibilityInverted(object parameter)
        {
            // Only Collapsed inverts. Every other mode keeps the plain mapping.
            return GetVisibilityMode(parameter) == Visibility.Collapsed;
        }

    }
}

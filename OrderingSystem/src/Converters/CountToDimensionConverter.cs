using System;
using System.Globalization;
using System.Windows.Data;

namespace OrderingSystem.Converters
{
    /// <summary>
    /// Represents a class to convert the row and column of data.
    /// </summary>
    public class CountToDimensionConverter : IValueConverter
    {
        private const int MAX_COLUMNS = 6;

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
            // The value must be a boxed int.
            int input = (int)value;
            int result = MAX_COLUMNS;
            // Counts 1 to 5 return the count itself only when the parameter is "Rows" in any case.
            // Otherwise they return 6.
            if (input > 0 && input < MAX_COLUMNS)
            {
                if (string.Equals((string)parameter, "Rows", StringComparison.OrdinalIgnoreCase))
                {
                    result = input;
                    if (input == 5) 
                    { 
                        result = 5;
                    }
                }
            }
            else if (input == 0)
            {
                result = 0;
            }
            else if (input%MAX_COLUMNS - 1 == 0)
            {
                result = 5;
            }
            return result;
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

using Facade;
using OrderingSystem.Globals;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Windows.Data;

namespace OrderingSystem.Converters
{
    /// <summary>
    /// Represents a class to convert the data binding when multi languages are used.
    /// </summary>
    public class EnumDisplayLangConverter : IValueConverter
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
            string converted = string.Empty;
            // A null value yields an empty string.
            if (value != null )
            {
                // The parameter must be non-null. Any key other than these two yields an empty
                // string. Note the key "OrderStatus" has no trailing s.
                switch (parameter.ToString())
                {
                    // Enum.Parse accepts a member name or a numeric string. A number with no
                    // defined member still parses to that value.
                    case "OrderStatus": converted = GetDescription<OrderStatuss>((OrderStatuss)Enum.Parse(typeof(OrderStatuss), value.ToString())); break;
                    case "ProductCategorys": converted = GetDescription<ProductCategorys>((ProductCategorys)Enum.Parse(typeof(ProductCategorys), value.ToString())); break;
                }
            }

            return converted;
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
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) { throw new NotImplementedException(); }

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="enumerationValue">The enumeration value.</param>
        /// <returns></returns>
        public static string GetDescription<T>(object enumerationValue)
            where T : struct
        {
            // The enum type is read from the boxed value, not from T. A null value fails here,
            // before the enum check.
            Type type = enumerationValue.GetType();
            if (!type.IsEnum)
            {
                throw new ArgumentException(@"EnumerationValue must be of Enum type", nameof(enumerationValue));
            }

            //Tries to find a DescriptionAttribute for a potential friendly name
            //for the enum
            MemberInfo[] memberInfo = type.GetMember(enumerationValue.ToString());
            // An undefined numeric value has no member, so the fallback returns its number as
            // text.
            if (memberInfo.Length > 0)
            {
                // Only System.ComponentModel.DescriptionAttribute is read, not the localizable
                // attribute on the enums.
                object[] attributes = memberInfo[0].GetCustomAttributes(typeof(DescriptionAttribute), false);

                if (attributes.Length > 0)
                {
                    //Pull out the description value
                    return ((DescriptionAttribute)attributes[0]).Description;
                }
            }
            //If we have no description attribute, just return the ToString of the enum
            return enumerationValue.ToString();
        }
    }
}

/*
 * Fails validation with ErrorMessage when the bound value is null or is still a ComboBoxItem, and
 * passes every other value with no error content.
 */
using System.Globalization;
using System.Windows.Controls;

namespace OBDAVIO
{
    public class ComboBoxValidatorRule : ValidationRule
    {
        private string _errorMessage;

        public string ErrorMessage
        {
            get { return _errorMessage; }
            set { _errorMessage = value; }
        }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if (value is ComboBoxItem || value == null)
            {
                return new ValidationResult(false, ErrorMessage);
            }
            else
                return new ValidationResult(true, null);
        }
    }
}

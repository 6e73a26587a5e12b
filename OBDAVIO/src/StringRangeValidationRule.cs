/*
 * WPF validation rule that fails when the text form of the input is shorter than MinimumLength or,
 * when MaximumLength is positive, longer than it. Null input counts as empty.
 */
using System.Globalization;
using System.Windows.Controls;

namespace OBDAVIO
{
    public class StringRangeValidationRule : System.Windows.Controls.ValidationRule
    {
        /// <summary>
        /// The -1 defaults disable both checks: no length is below -1, and the maximum applies only
        /// when it is above 0.
        /// </summary>
        private int _minimumLength = -1;
        private int _maximumLength = -1;
        private string _errorMessage;

        public int MinimumLength
        {
            get { return _minimumLength; }
            set { _minimumLength = value; }
        }

        public int MaximumLength
        {
            get { return _maximumLength; }
            set { _maximumLength = value; }
        }

        public string ErrorMessage
        {
            get { return _errorMessage; }
            set { _errorMessage = value; }
        }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            ValidationResult result = new ValidationResult(true, null);
            string inputString = (value ?? string.Empty).ToString();
            // Guards against a ToString override that returns null.
            if (inputString == null)
            {
                inputString = string.Empty;
            }
            // For example, with a minimum of 3 and a maximum of 5, "ab" and "abcdef" fail and
            // "abc" passes with a null error.
            if ((inputString.Length < MinimumLength) ||
               ((MaximumLength > 0) && (inputString.Length > MaximumLength)))
            {
                result = new ValidationResult(false, ErrorMessage);
            }
            return result;
        }
    }
}

using System;
using System.Globalization;
using System.Windows.Controls;

namespace OBDAVIO
{
    //Validates the data if it is a date.
    public class DatePickerValidatorRule : ValidationRule
    {
        //Represents the string message to the Datepicker validator.
        private string _errorMessage;

        //Property for error message.
        public string ErrorMessage
        {
            get
            {
                return _errorMessage;
            }
            set
            {
                _errorMessage = value;
            }
        }

        //Checks the value and then returns the validation result.
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            //If the value is null then it is not valid and return error message.
            if (value == null)
                return new ValidationResult(false, this.ErrorMessage);

            // The starting value is always overwritten by TryParse. Only the parse result decides
            // validity.
            DateTime outputDates = DateTime.Now;
            // The text is parsed with the current culture settings. An empty string fails and
            // returns the error message.
            return new ValidationResult(DateTime.TryParse(value.ToString(), out outputDates), this.ErrorMessage);
        }
    }
}

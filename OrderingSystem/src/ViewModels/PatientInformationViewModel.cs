/*
 * Holds two bindable strings that describe a patient scan. The setters raise a change notification
 * only when the text really changes. The scan constructor fills both values from a PatientScan.
 */
using System;
using OrderingSystem.ViewModels;
using OrderingSystem.Services.Interfaces;
using OrderingSystem.Models;
using TeltaTec;

namespace OrderingSystem.ViewModels
{
    public class PatientInformationViewModel : ViewModelBase
    {
        private string _title;
        public string Title
        {
            get { return _title; }
            set
            {
                // Ordinal comparison treats a case-only difference as a change, and null replaced
                // by null raises nothing.
                if (string.Equals(_title, value, StringComparison.Ordinal))
                {
                    return;
                }

                _title = value;
                OnPropertyChanged("Title");
            }
        }

        private string _fullName;
        public string FullName
        {
            get { return _fullName; }
            set
            {
                if (string.Equals(_fullName, value, StringComparison.Ordinal))
                {
                    return;
                }

                _fullName = value;
                OnPropertyChanged("FullName");
            }
        }

        public PatientInformationViewModel()
        {

        }

        public PatientInformationViewModel(PatientScan scan)
        {
            // Writes the backing fields directly, so no PropertyChanged events fire during
            // construction.
            this._fullName = scan.FullName;
            // Joins name, creation time, and gender-hyphen-shoe size with " | ". The time uses
            // two-digit month/day/year and a 12-hour clock; separators and the AM/PM marker come
            // from the current culture.
            this._title = string.Format("{0} | {1:MM/dd/yy hh:mm tt} | {2}-{3}", scan.FullName, scan.CreatedOn, scan.GenderDesc, scan.ShoeSizeDesc);
        }
    }
}

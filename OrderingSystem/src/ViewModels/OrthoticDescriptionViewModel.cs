/*
 * Loads one orthotic's product description for display. The constructor resolves
 * IProductDataService from the service locator and asks it for the orthotic matching webProductId.
 * The same call fills the thickness and top-cover-length strings through out parameters. Setters
 * notify only on an actual change.
 */
using OrderingSystem.Models;
using System;
using OrderingSystem.Services.Interfaces;

namespace OrderingSystem.ViewModels
{
    public class OrthoticDescriptionViewModel : ViewModelBase, IProductDescription
    {
        private OrthoticItem _currentOrthotic;

        private IProductDataService _dataaccess;

        private string _thicknesses;

        private string _topCoverLengths;

        public OrthoticDescriptionViewModel(string webProductId)
        {
            _dataaccess = ServiceLocator.GetService<IProductDataService>();

            GetOrthotic(webProductId);
        }

        private void GetOrthotic(string webProductId)
        {
            // The out arguments write the backing fields directly, so Thicknesses and
            // TopCoverLengths raise no PropertyChanged at load. CurrentOrthotic is set through its
            // property and does notify.
            CurrentOrthotic = _dataaccess.GetOrthoticDescription(webProductId, out _thicknesses, out _topCoverLengths);
        }

        public OrthoticItem CurrentOrthotic
        {
            get
            {
                return _currentOrthotic;
            }
            set
            {
                // Compares references, so a different OrthoticItem with equal content still
                // triggers a notification.
                if (_currentOrthotic == value)
                {
                    return;
                }

                _currentOrthotic = value;
                OnPropertyChanged("CurrentOrthotic");
            }
        }

        public string Thicknesses
        {
            get
            {
                return _thicknesses;
            }
            set
            {
                if (string.Equals(_thicknesses, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                _thicknesses = value;
                OnPropertyChanged("Thicknesses");
            }
        }

        public string TopCoverLengths
        {
            get
            {
                return _topCoverLengths;
            }
            set
            {
                if (string.Equals(_topCoverLengths, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                _topCoverLengths = value;
                OnPropertyChanged("TopCoverLengths");
            }
        }
    }
}

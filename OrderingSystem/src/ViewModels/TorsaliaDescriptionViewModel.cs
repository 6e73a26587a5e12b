/*
 * Loads the description of one Torsalia product for display. The constructor resolves the product
 * data service and then fetches the record for the given web product id at once. That single fetch
 * returns the Torsalia object and fills the colour, size and support text through out parameters.
 * After construction the properties are plain change-notifying wrappers: each raises its notice
 * only when the new value differs, with strings compared ordinally.
 */
using OrderingSystem.Globals;
using OrderingSystem.Models;
using OrderingSystem.Services.Interfaces;

namespace OrderingSystem.ViewModels
{
	public class TorsaliaDescriptionViewModel : ViewModelBase, IProductDescription
	{
		private IProductDataService _dataaccess;
		private Torsalia _currentTorsalia;
		private string _colors;
		private string _sizes;
		private string _supports;

		public TorsaliaDescriptionViewModel(string webProductId)
		{
			// Order matters here: GetTorsalia reads _dataaccess, so the service has to be looked
			// up before the fetch runs.
			_dataaccess = ServiceLocator.GetService<IProductDataService>();
			GetTorsalia(webProductId);
		}

		/// <summary>
		/// Current Torsalia.
		/// </summary>
		public Torsalia CurrentTorsalia
		{
			get
			{
				return _currentTorsalia;
			}

			set
			{
				if (_currentTorsalia == value)
				{
					return;
				}

				_currentTorsalia = value;
				OnPropertyChanged("CurrentTorsalia");
			}
		}

		private void GetTorsalia(string WebProductId)
		{
			// The out arguments write the backing fields directly. Colors, Sizes and Supports
			// therefore raise no change notification; only CurrentTorsalia does.
			CurrentTorsalia = _dataaccess.GetTorsaliaDescription(WebProductId, out _colors, out _sizes, out _supports);
		}

		/// <summary>
		/// Colors.
		/// </summary>
		public string Colors
		{
			get
			{
				return _colors;
			}

			set
			{
				if (string.Equals(_colors, value, System.StringComparison.Ordinal))
				{
					return;
				}

				_colors = value;
				OnPropertyChanged("Colors");
			}
		}

		/// <summary>
		/// Sizes.
		/// </summary>
		public string Sizes
		{
			get
			{
				return _sizes;
			}

			set
			{
				if (string.Equals(_sizes, value, System.StringComparison.Ordinal))
				{
					return;
				}

				_sizes = value;
				OnPropertyChanged("Sizes");
			}
		}

		/// <summary>
		/// Supports.
		/// </summary>
		public string Supports
		{
			get
			{
				return _supports;
			}

			set
			{
				if (string.Equals(_supports, value, System.StringComparison.Ordinal))
				{
					return;
				}

				_supports = value;
				OnPropertyChanged("Supports");
			}
		}
	}
}

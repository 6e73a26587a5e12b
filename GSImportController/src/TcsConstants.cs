/*
 * Fixed sizing values shared across the model.
 */
using System.Windows;

namespace GSImportController.Model
{
	public static class TcsConstants
	{
		public const int INTERPOLATION_FACTOR = 4;

		public const int NUMBER_OF_SENSORS = 324;

		public static readonly Size RealPlateSize = new Size(12.800000190734863, 19.200000762939453);

		/// <summary>
		/// Each dimension is the RealPlateSize value times 2.54: 12.8 × 2.54 = 32.512 and 19.2 ×
		/// 2.54 = 48.768.
		/// </summary>
		public static readonly Size RealPlateSizeCm = new Size(32.512001037597656, 48.768001556396484);
	}
}

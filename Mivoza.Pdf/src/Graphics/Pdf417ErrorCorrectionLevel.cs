namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Define PDF417 security level.
	/// </summary>
	public enum Pdf417ErrorCorrectionLevel
	{
		/// <summary>
		/// Levels run from 0 to 8 and each value equals its level number.
		/// </summary>
		Level0 = 0,

		Level1 = 1,

		Level2 = 2,

		Level3 = 3,

		Level4 = 4,

		Level5 = 5,

		Level6 = 6,

		Level7 = 7,

		Level8 = 8
	}
}

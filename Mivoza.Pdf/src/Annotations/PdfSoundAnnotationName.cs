namespace Mivoza.Pdf.Annotations
{
	/// <summary>
	/// You can set this optional textual value to specify the sound icon.
	/// </summary>
	public class PdfSoundAnnotationName
	{
		/// <summary>
		/// Gets speaker icon. This is the default.
		/// </summary>
		public const string Speaker = "Speaker";

		/// <summary>
		/// Gets microphone icon.
		/// </summary>
		public const string Microphone = "Microphone";
		
		/// <summary>
		/// Determines if strign is default icon name.
		/// </summary>
		/// <param name="str">String to test.</param>
		/// <returns>Returns true if string is one of supported defaults.</returns>
		internal static bool IsStandardName(string str)
		{
			// Comparison is ordinal and case-sensitive; "speaker" does not match.
			return str == Speaker || str == Microphone;
		}
	}
}

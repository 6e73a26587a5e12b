namespace Mivoza.Pdf.Annotations
{
	/// <summary>
	/// Specifies pdf text annotation name.
	/// </summary>
	public class PdfTextAnnotationName
	{
		#region Constructors	

		/// <summary>
		/// Initializes pdf text annotation name
		/// </summary>
		public PdfTextAnnotationName()
		{
		}

		#endregion

		#region Public members

		/// <summary>
		/// A comment icon is drawn as if it were the balloon typically featured in comic books.
		/// </summary>
		public const string Comment = "Comment";

		/// <summary>
		/// This icon is drawn as a check mark.
		/// </summary>
		public const string Check = "Check";

		/// <summary>
		/// This icon is drawn as a circle.
		/// </summary>
		public const string Circle = "Circle";

		/// <summary>
		/// This icon is drawn as a line crisscrossing your annotation rectangle.
		/// </summary>
		public const string Cross = "Cross";

		/// <summary>
		/// This icon is drawn as a question mark within a labeled bubble. Indicates a Help comment.
		/// </summary>
		public const string Help = "Help";

		/// <summary>
		/// This icon is drawn as a representation of the caret symbol.
		/// </summary>
		public const string Insert = "Insert";

		/// <summary>
		/// This icon is drawn as a key.
		/// </summary>
		public const string Key = "Key";

		/// <summary>
		/// This icon is drawn as a representation of the paragraph symbol.
		/// </summary>
		public const string NewParagraph = "NewParagraph";

		/// <summary>
		/// This icon is drawn as a note on a sticky piece of paper.
		/// </summary>
		public const string Note = "Note";

		/// <summary>
		/// This icon is drawn as a paragraph symbol.
		/// </summary>
		public const string Paragraph = "Paragraph";

		/// <summary>
		/// This icon is drawn as a right arrow.
		/// </summary>
		public const string RightArrow = "RightArrow";

		/// <summary>
		/// This icon is drawn as a right pointer.
		/// </summary>
		public const string RightPointer = "RightPointer";

		/// <summary>
		/// This icon is drawn as a five-pointed star.
		/// </summary>
		public const string Star = "Star";

		/// <summary>
		/// This icon is drawn as an up arrow.
		/// </summary>
		public const string UpArrow = "UpArrow";

		/// <summary>
		/// This icon is drawn as an up-left arrow.
		/// </summary>
		public const string UpLeftArrow = "UpLeftArrow";

		#endregion

		#region Internal members

		/// <summary>
		/// Returns true only when the name exactly matches one of the fifteen icon constants above.
		/// The comparison is ordinal and case-sensitive, so "note" or "Note " is rejected, and a
		/// null name returns false.
		/// </summary>
		internal static bool IsStandardName(string name)
		{
			// Keep this list in step with the constants. A new icon added above without a matching
			// clause here will fail this check.
			return (name == Comment)
				|| (name == Check)
				|| (name == Circle)
				|| (name == Cross)
				|| (name == Help)
				|| (name == Insert)
				|| (name == Key)
				|| (name == NewParagraph)
				|| (name == Note)
				|| (name == Paragraph)
				|| (name == RightArrow)
				|| (name == RightPointer)
				|| (name == Star)
				|| (name == UpArrow)
				|| (name == UpLeftArrow);
		}

		#endregion
	}
}

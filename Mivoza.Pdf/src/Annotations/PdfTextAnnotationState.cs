namespace Mivoza.Pdf.Annotations
{
	/// <summary>
	/// Defines the state of the annotation.
	/// </summary>
	public enum PdfTextAnnotationState
	{
		/// <summary>
		/// No state is specified.
		/// </summary>
		NoState,

		/// <summary>
		/// The annotation is marked.
		/// </summary>
		Marked,

		/// <summary>
		/// The annotation is unmarked.
		/// </summary>
		Unmarked,

		/// <summary>
		/// The annotation has been accepted by the reviewer.
		/// </summary>
		Accepted,

		/// <summary>
		/// The annotation has been rejected by the reviewer.
		/// </summary>
		Rejected,

		/// <summary>
		/// Annotation has been cancelled by the reviewer.
		/// </summary>
		Cancelled,

		/// <summary>
		/// Annotation has been marked as completed by the reviewer.
		/// </summary>
		Completed,

		/// <summary>
		/// None state.
		/// </summary>
		None
	}
}

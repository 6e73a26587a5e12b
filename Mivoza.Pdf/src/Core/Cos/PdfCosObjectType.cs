namespace Mivoza.Pdf.Core.Cos
{
	/// <summary>
	/// Defines PDF COS object types.
	/// </summary>
	public enum PdfCosObjectType
	{
		/// <summary>
		/// Indirect reference object.
		/// </summary>
		IndirectReference,

		/// <summary>
		/// COS data container.
		/// </summary>
		CosContainer,

		/// <summary>
		/// COS document object.
		/// </summary>
		Cos,

		/// <summary>
		/// Dictionary object.
		/// </summary>
		Dictionary,

		/// <summary>
		/// Array object.
		/// </summary>
		Array,

		/// <summary>
		/// Number object.
		/// </summary>
		Number,

		/// <summary>
		/// String object.
		/// </summary>
		String,

		/// <summary>
		/// Name object.
		/// </summary>
		Name,

		/// <summary>
		/// Boolean object.
		/// </summary>
		Bool,

		/// <summary>
		/// Stream object.
		/// </summary>
		Stream,

		/// <summary>
		/// Undefined object.
		/// </summary>
		Null
	}
}

/*
 * Wraps a RichMediaDeactivation PDF dictionary and converts its Condition name to and from
 * PdfRichMediaDeactivationCondition. It works either over a new dictionary set to explicit
 * deactivation or over an existing dictionary passed in by the library.
 */
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core;

namespace Mivoza.Pdf.Annotations
{
	/// <summary>
	/// Represents RichMediaDeactivation PDF dictionary.
	/// </summary>
	public class PdfRichMediaDeactivation
	{
		#region Fields

		private PdfCosDictionary dictionary;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes new RichMediaDeactivation instance.
		/// </summary>
		public PdfRichMediaDeactivation()
		{
			this.dictionary = new PdfCosDictionary();
			this.dictionary[PdfNames.Condition] = PdfNames.XD;
			this.dictionary[PdfNames.Type] = PdfNames.RichMediaDeactivation;
		}

		/// <summary>
		/// Stores the given dictionary itself, so changes made through DeactivationCondition land
		/// in it directly.
		/// </summary>
		internal PdfRichMediaDeactivation(PdfCosDictionary dictionary)
		{
			this.dictionary = dictionary;
		}

		#endregion

		/// <summary>
		/// Returns the wrapped dictionary object itself rather than a copy.
		/// </summary>
		internal PdfCosDictionary CosDictionary
		{
			get
			{
				return this.dictionary;
			}
		}

		#region Public properties

		/// <summary>
		/// Gets or sets rich media deactivation condition.
		/// Default value is PdfRichMediaDeactivationCondition.ExplicitDeactivation.
		/// </summary>
		public PdfRichMediaDeactivationCondition DeactivationCondition
		{
			get
			{
				PdfRichMediaDeactivationCondition result = PdfRichMediaDeactivationCondition.ExplicitDeactivation;
				// A missing Condition reads as /XD, and an unrecognised name also yields
				// ExplicitDeactivation; /PC gives PageClose and /PI gives PageInvisible.
				string value = this.dictionary.GetKeyValueAsString("/Condition", "/XD");
				switch (value)
				{
					case "/XD":
						result = PdfRichMediaDeactivationCondition.ExplicitDeactivation;
						break;
					case "/PC":
                                                                   result = PdfRichMediaDeactivationCondition.PageClose;
						break;
					case "/PI":
						result = PdfRichMediaDeactivationCondition.PageInvisible;
						break;
				}
				return result;
			}
			set
			{
				// Only the three known values write a name; any other value leaves the dictionary
				// unchanged.
				switch (value)
				{
					case PdfRichMediaDeactivationCondition.ExplicitDeactivation:
						this.dictionary[PdfNames.Condition] = PdfNames.XD;
						break;
					case PdfRichMediaDeactivationCondition.PageClose:
						this.dictionary[PdfNames.Condition] = PdfNames.PC;
						break;
					case PdfRichMediaDeactivationCondition.PageInvisible:
						this.dictionary[PdfNames.Condition] = PdfNames.PI;
						break;
				}
			}
		}

		#endregion
	}
}

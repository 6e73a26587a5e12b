/*
 * Wraps a RichMediaActivation PDF dictionary and converts its Condition name to and from
 * PdfRichMediaActivationCondition. The public constructor builds a new dictionary set to explicit
 * activation, with a Presentation sub-dictionary. The internal constructor wraps an existing
 * dictionary and also wraps its Configuration entry when that entry is a dictionary. The
 * Configuration property keeps its cached wrapper and the dictionary entry in step, and
 * CosDictionary hands back the same dictionary object.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Annotations
{
	/// <summary>
	/// Representation of RichMediaActivation PDF dictionary.
	/// </summary>
	public class PdfRichMediaActivation
	{
		#region Fields

		private PdfCosDictionary dictionary;
		private PdfRichMediaConfiguration configuration;

		#endregion

		#region Constructors	

		/// <summary>
		/// Initializes new RichMediaActivation instance.
		/// </summary>
		public PdfRichMediaActivation()
		{
			// Every presentation flag starts false and the style is Embedded.
			PdfCosDictionary presentation = new PdfCosDictionary();
			presentation[PdfNames.NavigationPane] = PdfCosBoolean.False;
			presentation[PdfNames.PassContextClick] = PdfCosBoolean.False;
			presentation[PdfNames.Toolbar] = PdfCosBoolean.False;
			presentation[PdfNames.Transparent] = PdfCosBoolean.False;
			presentation[PdfNames.Style] = PdfNames.Embedded;
				
			this.dictionary = new PdfCosDictionary();
			this.dictionary[PdfNames.Condition] = PdfNames.XA;
			this.dictionary[PdfNames.Presentation] = presentation;
			this.dictionary[PdfNames.Type] = PdfNames.RichMediaActivation;
		}

		/// <summary>
		/// Keeps a reference to the caller's dictionary, so property setters change that dictionary
		/// in place rather than a copy.
		/// </summary>
		internal PdfRichMediaActivation(PdfCosDictionary dictionary)
		{
			this.dictionary = dictionary;
			// The content's assets are not at hand here, so instances read their Asset entries
			// against an empty collection.
			PdfCosDictionary configurationDictionary = dictionary[PdfNames.Configuration] as PdfCosDictionary;
			// A missing Configuration entry, or one that is not a dictionary, leaves Configuration
			// null.
			if (configurationDictionary != null)
			{
				this.configuration = new PdfRichMediaConfiguration(configurationDictionary, new PdfRichMediaAssetCollection());
			}
		}

		#endregion

		#region Internal properties

		internal PdfCosDictionary CosDictionary
		{
			get
			{
				return this.dictionary;
			}
		}

		#endregion

		#region Public properties

		/// <summary>
		/// Gets or sets rich media activation condition.
		/// Default value is PdfRichMediaActivationCondition.ExplicitActivation.
		/// </summary>
		public PdfRichMediaActivationCondition ActivationCondition
		{
			get
			{
				PdfRichMediaActivationCondition result = PdfRichMediaActivationCondition.ExplicitActivation;
				// A missing Condition entry reads as /XA, and any name other than the three cases
				// below also yields ExplicitActivation; for example /PV gives PageVisible and /PO
				// gives PageOpen.
				string value = this.dictionary.GetKeyValueAsString("/Condition", "/XA");
				switch (value)
				{
					case "/XA":
						result = PdfRichMediaActivationCondition.ExplicitActivation;
						break;
					case "/PO":
						result = PdfRichMediaActivationCondition.PageOpen;
						break;
					case "/PV":
						result = PdfRichMediaActivationCondition.PageVisible;
						break;
				}
				return result;
			}
			set
			{
				// A value outside the three cases leaves the Condition entry as it was.
				switch (value)
				{
					case PdfRichMediaActivationCondition.ExplicitActivation:
						this.dictionary[PdfNames.Condition] = PdfNames.XA;
						break;
					case PdfRichMediaActivationCondition.PageOpen:
						this.dictionary[PdfNames.Condition] = PdfNames.PO;
						break;
					case PdfRichMediaActivationCondition.PageVisible:
						this.dictionary[PdfNames.Condition] = PdfNames.PV;
						break;
				}
			}
		}

		/// <summary>
		/// Gets or sets rich media configuration.
		/// </summary>
		public PdfRichMediaConfiguration Configuration
		{
			get
			{
				return this.configuration;
			}
			set
			{
				// Assigning null stores null under Configuration, so the cached wrapper and the
				// dictionary entry stay in agreement.
				this.configuration = value;
				this.dictionary[PdfNames.Configuration] = (this.configuration != null ? this.configuration.CosDictionary : null);
			}
		}

		#endregion
	}
}

/*
 * Carries a text fragment found in page content together with the text state in force when it was
 * shown: rendering mode, character and word spacing, horizontal scaling, leading, rise and text
 * matrix. The fragment is fixed at construction; the state values are filled in by the library
 * through internal setters, and the Properties string and Parent dictionary stay hidden from
 * callers.
 */
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Text;

namespace Mivoza.Pdf.Content
{
	public class PdfTextVisualObject : PdfVisualObject
	{
		internal PdfTextVisualObject(PdfTextFragment text)
		{
			m_text = text;
			type = PdfVisualObjectType.Text;
		}

		#region Public Properties

		public PdfTextFragment TextFragment 
		{ 
			get
			{
				return m_text;
			}
		}

		public PdfTextRenderingMode RenderingMode 
		{ 
			get
			{
				return m_renderingMode;
			} 
			internal set 
			{ 
				m_renderingMode = value;
			} 
		}

		public double CharacterSpacing 
		{ 
			get
			{
				return m_characterSpacing;
			} 
			internal set 
			{ 
				m_characterSpacing = value;
			} 		
		}

		public double WordSpacing 
		{ 
			get
			{
				return m_wordSpacing;
			} 
			internal set 
			{ 
				m_wordSpacing = value;
			} 
		}

		public double HorizontalScaling 
		{ 
			get
			{
				return m_horizontalScaling;
			} 
			internal set 
			{ 
				m_horizontalScaling = value;
			} 
		}

		public double TextLeading 
		{ 
			get
			{
				return m_textLeading;
			} 
			internal set 
			{ 
				m_textLeading = value;
			} 
		}

		public double TextRise 
		{ 
			get
			{
				return m_textRise;
			} 
			internal set 
			{ 
				m_textRise = value;
			} 
		}

		public PdfMatrix TextMatrix 
		{ 
			get
			{
				return m_textMatrix;
			} 
			internal set 
			{ 
				m_textMatrix = value;
			} 
		} 

		#endregion 

		#region Internal Properties

		internal string Properties
		{
			set
			{
				m_properties = value;
			}
			get
			{
				return m_properties;
			}
		}

		/// <summary>
		/// Internal link to a COS dictionary kept with the text object; callers outside the library
		/// cannot reach it.
		/// </summary>
		internal PdfCosDictionary Parent 
		{
			set
			{
				m_parent = value;
			}
			get
			{
				return m_parent;
			}
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// Returns an empty string rather than null when no fragment is present, so callers can
		/// concatenate results without a null check.
		/// </summary>
		public override string ToString()
		{
			if (m_text == null)
				return "";

			return m_text.ToString();
		}
		#endregion 

		#region Private Fields

		private PdfTextFragment m_text = null;
		private PdfTextRenderingMode m_renderingMode;
		/// <summary>
		/// Every numeric state value starts at 0 and the text matrix at null until the library sets
		/// them.
		/// </summary>
		private double m_characterSpacing = 0;
		private double m_wordSpacing = 0;
		private double m_horizontalScaling = 0;
		private double m_textLeading = 0;
		private double m_textRise = 0;
		private PdfMatrix m_textMatrix = null;
		private string m_properties = null;
		private PdfCosDictionary m_parent = null;
		#endregion 
	} 
}

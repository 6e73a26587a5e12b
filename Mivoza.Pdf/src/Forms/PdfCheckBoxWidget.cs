using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Forms
{
	/// <summary>
	/// Represents check box widget.
	/// </summary>
	public class PdfCheckBoxWidget : PdfCheckWidget
	{
		/// <summary>
		/// Creates new instance of PdfCheckBoxWidget class.
		/// </summary>
		public PdfCheckBoxWidget()
			: base()
		{

		}

		/// <summary>
		/// Loads an existing widget. The export value, /Opt link and state are read by the base
		/// constructor.
		/// </summary>
		internal PdfCheckBoxWidget(PdfCosDictionary pdfFieldWidgetDictionary)
			: base(pdfFieldWidgetDictionary)
		{
		}
	}
}

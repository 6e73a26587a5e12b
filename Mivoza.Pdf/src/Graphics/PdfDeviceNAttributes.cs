using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Defines attributes for DeviceN color space.
	/// </summary>
	public class PdfDeviceNAttributes
	{
		PdfCosDictionary container;

		/// <summary>
		/// The attributes wrap the dictionary as it is; edits go to the same dictionary.
		/// </summary>
		internal PdfDeviceNAttributes(PdfCosDictionary container)
		{
			this.container = container;
		}

		/// <summary>
		/// Initializes new instance of PdfDeviceNAttributes class.
		/// </summary>
		public PdfDeviceNAttributes()
			:this(new PdfCosDictionaryContainer())
		{
		}

		internal PdfCosDictionary CosDictionary
		{
			get { return container; }
			set { container = value; }
		}
	}
}

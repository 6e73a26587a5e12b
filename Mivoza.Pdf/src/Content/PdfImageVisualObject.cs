/*
 * Wraps an image found in page content; the image is fixed at construction, exposed read-only, and
 * the type tag is set to Image.
 */
namespace Mivoza.Pdf.Content
{
	public class PdfImageVisualObject : PdfVisualObject
	{
		internal PdfImageVisualObject(PdfVisualImage image)
		{
			m_visualImage = image;
			type = PdfVisualObjectType.Image;
		} 

		#region Public Properties

		public PdfVisualImage Image 
		{ 
			get
			{
				return m_visualImage;
			}
		}
		#endregion 

		private PdfVisualImage m_visualImage = null;
	} 
}

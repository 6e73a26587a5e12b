/*
 * Records a shading drawn in page content: the name it is referenced by and the parsed shading
 * object. Both are set by the library after construction and are read-only to callers.
 */
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.Content
{
	public class PdfShadingVisualObject : PdfVisualObject
	{
		internal PdfShadingVisualObject()
		{
			type = PdfVisualObjectType.Shading;
		} 

		#region Public Properties

		public string ShadingID 
		{ 
			get
			{
				return m_shadingID;
			} 
			internal set 
			{ 
				m_shadingID = value;
			} 
		}

		public PdfShading Shading 
		{ 
			get
			{
				return m_shading;
			} 
			internal set 
			{ 
				m_shading = value;
			} 
		}

		#endregion 

		#region Private Fields

		private string m_shadingID = null;
		private PdfShading m_shading = null;

		#endregion 
	} 
}

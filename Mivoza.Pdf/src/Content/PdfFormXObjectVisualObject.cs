/*
 * Holds what the library read for a form XObject drawn in page content: the name it is referenced
 * by, its width and height, corner points, an optional transparency group and the visual objects
 * found inside it. The constructor and every setter are internal, so only the library fills these
 * values and callers can only read them.
 */
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.Content
{
	public class PdfFormXObjectVisualObject : PdfVisualObject
	{
		internal PdfFormXObjectVisualObject()
		{
			type = PdfVisualObjectType.FormXObject;
		} 

		#region Public Properties

		public string FormXObjectID 
		{ 
			get
			{
				return m_formxobjectID;
			}
			internal set 
			{ 
				m_formxobjectID = value;
			} 
		}

		public double Width 
		{ 
			get
			{
				return m_width;
			} 
			internal set 
			{ 
				m_width = value;
			} 
		}

		public double Height 
		{ 
			get
			{
				return m_height;
			} 
			internal set 
			{ 
				m_height = value;
			} 
		}

		/// <summary>
		/// Null until set; holds the form's own visual objects, which may include further forms to
		/// walk in turn.
		/// </summary>
		public PdfVisualObjectCollection VisualObjects 
		{ 
			get
			{
				return m_visualObjects;
			} 
			internal set 
			{ 
				m_visualObjects = value;
			} 
		}

		public PdfPoint[] FormXObjectCorners 
		{ 
			get
			{
				return m_corners;
			} 
			internal set 
			{ 
				m_corners = value;
			} 
		}

		public PdfGroupXObject TransparencyGroup 
		{ 
			get
			{
				return m_transparencyGroup;
			} 
			internal set 
			{ 
				m_transparencyGroup = value;
			} 
		}

		#endregion 

		#region Private Fields

		private string m_formxobjectID = null;
		private double m_width = 0;
		private double m_height = 0;
		private PdfVisualObjectCollection m_visualObjects = null;
		private PdfPoint[] m_corners = null;
		private PdfGroupXObject m_transparencyGroup = null;

		#endregion 
	} 
}

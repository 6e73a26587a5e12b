/*
 * Describes a path found in page content: its segments, fill mode, pen, brush and whether it acts
 * as a clipping path. ToString and ToContentStreamString both walk PathItems in order and append
 * each item's text followed by CRLF, so the result has one line per segment plus a trailing line
 * break.
 */
using System.Text;

using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.Content
{
	public class PdfPathVisualObject : PdfVisualObject
	{
		#region Constructors
		internal PdfPathVisualObject()
		{
		}
		#endregion 

		#region Public Properties

		public PdfPathItemCollection PathItems 
		{ 
			get
			{
				return m_pathItemCollection;
			} 
			internal set 
			{ 
				m_pathItemCollection = value;
			} 
		}

		public PdfFillMode FillMode
		{
			get
			{
				return m_fillMode;
			}
			internal set
			{
				m_fillMode = value;
			}
		}

		public PdfPen Pen 
		{ 
			get
			{
				return m_pen;
			} 
			internal set 
			{ 
				m_pen = value;
			} 
		}

		public PdfBrush Brush 
		{ 
			get
			{
				return m_brush;
			} 
			internal set 
			{ 
				m_brush = value;
			} 
		}

		public bool IsClippingPath
		{
			get
			{
				return m_clip;
			}
			internal set
			{
				m_clip = value;
			}
		}

		#endregion 

		#region Public Methods

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();

			// PathItems must be set before either method runs, because Count is read on the
			// collection directly.
			for (int i = 0; i < m_pathItemCollection.Count; i++)
			{
				sb.Append(m_pathItemCollection[i].ToString() + "\r\n");
			}

			return sb.ToString();
		}

		#endregion

		#region Internal Methods

		/// <summary>
		/// Emits only the path-construction operators of the items; no stroke, fill or clip
		/// operator is appended here.
		/// </summary>
		internal string ToContentStreamString()
		{
			StringBuilder sb = new StringBuilder();

			for (int i = 0; i < m_pathItemCollection.Count; i++)
			{
				sb.Append(m_pathItemCollection[i].ToContentStreamString() + "\r\n");
			}

			return sb.ToString();
		}
		#endregion 

		#region Private Fields

		private PdfPathItemCollection m_pathItemCollection = null;
		private PdfFillMode m_fillMode;
		private PdfPen m_pen = null;
		private PdfBrush m_brush = null;
		private bool m_clip = false;

		#endregion 
	}
}

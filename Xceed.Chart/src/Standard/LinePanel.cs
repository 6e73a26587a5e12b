/*
 * A panel that previews a line pattern by drawing one-pixel vertical strokes across its paint
 * rectangle. Each column is drawn or skipped according to a 16-bit mask that repeats every 16
 * pixels. The stroke height is the line width, centered vertically. The LinePattern and LineWidth
 * setters repaint the panel.
 */
using System.Drawing;

namespace Xceed.Chart.Standard
{
	/////////////////////////////////////////////////////////////////////////////////////
	/// <summary>
	/// A panel that previews a line pattern.
	/// </summary>	
	/////////////////////////////////////////////////////////////////////////////////////
	internal class LinePanel : BasePanel
	{
		protected Color m_cLineColor;
		/// <summary>
		/// Bit n of the mask controls every column whose offset from the left edge is n modulo 16.
		/// </summary>
		protected ushort m_nLinePattern;
		protected int m_nLineWidth;

		///////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// The LinePanel constructor
		/// </summary>
		///////////////////////////////////////////////////////////////////////////////

		public LinePanel(ImageSelector imageSelector, Color cLineColor, 
			ushort nLinePattern, int nLineWidth, int nDistanceFromBorder) :
			base(imageSelector, nDistanceFromBorder)
		{
			m_cLineColor = cLineColor;
			m_nLinePattern = nLinePattern;
			m_nLineWidth = nLineWidth;
		}

		public Color LineColor
		{
			get
			{
				return m_cLineColor;
			}
			set
			{	
				m_cLineColor = value;
			}
		}

		public ushort LinePattern
		{
			get
			{
				return m_nLinePattern;
			}
			set
			{	
				m_nLinePattern = value;
				Invalidate();
			}
		}

		public int LineWidth
		{
			get
			{
				return m_nLineWidth;
			}
			set
			{	
				m_nLineWidth = value;
				Invalidate();
			}
		}

		///////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Required for painting the Line Panel.   This does the painting.
		/// </summary>
		///////////////////////////////////////////////////////////////////////////////
		public override void OnPanelPaintContents(Graphics graphics)
		{
			Rectangle nRectangle = GetPaintRectangle();
			
			// This centers the stroke vertically. For example, a top of 0, a bottom of 20 and a
			// width of 4 give nTop 8 and nBottom 12.
			int nTop = (nRectangle.Top + nRectangle.Bottom - m_nLineWidth) / 2;
			int nBottom = nTop + m_nLineWidth;

			Pen nPen = new Pen(m_cLineColor, 1);

			for (int i = 0, j = nRectangle.Left; j < nRectangle.Right; i++, j++)
			{
				// The bit index wraps at 16, so with pattern 0x00FF the first 8 columns are drawn,
				// the next 8 skipped, and so on across the panel.
				i %= 16;
				
				bool bShouldPaint = (((1 << i) & m_nLinePattern) !=0);				

				if (bShouldPaint)
				{
					graphics.DrawLine(nPen, j, nTop, j, nBottom);
				}
			}

			nPen.Dispose();
		}
	}
}

/*
 * Holds metrics for a font whose widths sit in an array indexed directly by character code, 256
 * entries unless the setter supplies another array.
 */
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.Pcl
{
	internal class Type1FontMetrics : PdfFontMetrics
	{
		private int[] m_metrics;

		internal Type1FontMetrics(string name, double ascent, double descent, double leading, double capHeignt, double xHeignt, double stemV, double stemH, double averageWidth, double maxWidth, double[] bBox) : base(name, ascent, descent, leading, capHeignt, xHeignt, stemV, stemH, averageWidth, maxWidth, bBox)
		{
			m_metrics = new int[byte.MaxValue + 1];
		}

		internal int[] Metrics
		{
			get
			{
				return m_metrics;
			}
			set
			{
				m_metrics = value;
			}
		}

		/// <summary>
		/// Codes outside the array, whether negative or past its end, give 0 instead of throwing.
		/// </summary>
		internal override int GetCharWidth(int value)
		{
			if (value >= 0 && value < m_metrics.Length)
			{
				return m_metrics[value];
			}
			return 0;
		}
	}
}

/*
 * Holds metrics for a font whose widths sit in a sparse map from character code to width, with a
 * default for codes the map lacks; GetFontMetrics fills both from /W and /DW.
 */
using System.Collections.Generic;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.Pcl
{
	internal class Type0FontMetrics : PdfFontMetrics
	{
		private Dictionary<int, double> m_metrics;
		private double m_default;

		internal Type0FontMetrics(string name, double ascent, double descent, double leading, double capHeignt, double xHeignt, double stemV, double stemH, double averageWidth, double maxWidth, double[] bBox) : base(name, ascent, descent, leading, capHeignt, xHeignt, stemV, stemH, averageWidth, maxWidth, bBox)
		{
			m_metrics = new Dictionary<int, double>();
		}

		internal Dictionary<int, double> Metrics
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

		internal double DefaultWidth
		{
			get
			{
				return m_default;
			}
			set
			{
				m_default = value;
			}
		}

		/// <summary>
		/// Unlisted codes fall back to DefaultWidth, and the result is truncated toward zero, so
		/// 499.7 becomes 499.
		/// </summary>
		internal override int GetCharWidth(int value)
		{
			double r = 0;
			if (!m_metrics.TryGetValue(value, out r))
			{
				r = m_default;
			}
			return (int)r;
		}
	}
}

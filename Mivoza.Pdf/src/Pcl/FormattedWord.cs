using System.Collections.Generic;
using Mivoza.Pdf.Graphics.FormattedContent;

namespace Mivoza.Pdf.Pcl
{
	internal class FormattedWord : PdfFormattedBlock
	{
		List<PdfFormattedTextBlock> m_blocks;

		internal FormattedWord()
		{
			m_blocks = new List<PdfFormattedTextBlock>();
		}

		internal List<PdfFormattedTextBlock> Blocks
		{
			get { return m_blocks; }
		}

		internal string Text
		{
			get
			{
				string text = "";

				// With a single block its text is returned directly. With several blocks the texts
				// are joined in order, and with none the result is an empty string.
				if (m_blocks.Count == 1)
				{
					text = m_blocks[0].Text;
				}
				else
				{
					for (int i = 0; i < m_blocks.Count; i++)
					{
						text += m_blocks[i].Text;
					}
				}

				return text;
			}
		}

		internal override double Width
		{
			get
			{
				double width = 0;

				// The total is the sum over all held text blocks, and it is zero when the node is
				// empty.
				for (int i = 0; i < m_blocks.Count; i++)
				{
					width += m_blocks[i].Width;
				}

				return width;
			}
		}

		public virtual string TestActivity()
		{
			return Text;
		}
	}
}

/*
 * List of wrapped lines; TotalHeight sums line heights only, without the spacing that
 * PdfFormattedContent.Height adds.
 */
using System.Collections.ObjectModel;

namespace Mivoza.Pdf.Pcl
{
	class FormattedLineCollection : Collection<FormattedLine>
	{
		internal FormattedLineCollection()
			: base()
		{ }

		internal double TotalHeight
		{
			get
			{
				double height = 0;
				for (int i = 0; i < this.Count; i++)
					height += this[i].Height;
				return height;
			}
		}

	}
}

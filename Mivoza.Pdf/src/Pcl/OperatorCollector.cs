using System.Collections.Generic;
using Mivoza.Pdf.Actions;
using Mivoza.Pdf.Annotations;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Operators;
using Mivoza.Pdf.Imaging;
using Mivoza.Pdf.Transforms;

namespace Mivoza.Pdf.Pcl
{
	/// <summary>
	/// Collects the content stream operators of a page.
	/// </summary>
	internal class OperatorCollector : PdfPageTransform
	{
		/// <summary>
		/// Receives every operator on the page, in parse order.
		/// </summary>
		private PdfContentStreamOperatorCollection operators;

		internal OperatorCollector()
		{
			operators = new PdfContentStreamOperatorCollection();
		}

		internal PdfContentStreamOperatorCollection Operators
		{
			get
			{
				return operators;
			}
		}

		/// <summary>
		/// Replaces the base pass. Each Contents stream is parsed in order by one parser, and the
		/// end of parsing is signalled once, after the last stream. Contents is read when it is a
		/// single stream or an array, and non-stream entries are skipped.
		/// </summary>
		internal override void TransformPage()
		{
			transformedStreams.Push(new PdfBlockStream());
			outputOperators = new List<PdfContentStreamOperator>();

			Setup();

			object contentsEntry = context.ContentStreamContainer[PdfNames.Contents];
			PdfCosArray contents = contentsEntry as PdfCosArray;
			PdfCosStream singleContent = contentsEntry as PdfCosStream;
			if (contents != null || singleContent != null)
			{
				PageTransformParser contentParser = new PageTransformParser(this);
				contentParser.Context = this.context;

				if (singleContent != null)
				{
					contentParser.ParseContent(singleContent.DecodedStream, false, false);
				}

				for (int i = 0; contents != null && i < contents.Length; i++)
				{
					PdfCosStream content = contents[i] as PdfCosStream;
					if (content != null)
					{
						contentParser.ParseContent(content.DecodedStream, false, false);
					}
				}

				contentParser.HandleEndParsing();
			}

			CleanUp();
		}

		protected override void TransformOperator(PdfContentStreamOperator input, List<PdfContentStreamOperator> output)
		{
			//all operators are redirected to operator list.
			operators.Add(input);
			// Form XObject display operators are also passed to output, so the base transform
			// still sees them.
			PdfDisplayFormXObjectOperator displayOperator = input as PdfDisplayFormXObjectOperator;
			if (displayOperator != null)
			{
				output.Add(displayOperator);
			}
		}
	}
}

/*
 * Base class for link targets, holding the COS array that is written for the destination. The
 * default array is [null /XYZ 0 792 1]: no page yet, and an XYZ view with left 0, top 792 and zoom
 * 1.
 */
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Destinations
{
	public abstract class PdfDestination
	{
		private PdfCosArray cosArray;

		protected PdfDestinationType type;

		public PdfDestination()
		{
			this.cosArray = new PdfCosArray();
			this.cosArray.Add(PdfCosNull.Instance);
			this.cosArray.Add(PdfNames.XYZ);
			this.cosArray.Add(new PdfCosNumber(0.0));
			this.cosArray.Add(new PdfCosNumber(792.0));
			this.cosArray.Add(new PdfCosNumber(1.0));
		}

		internal PdfCosArray CosArray
		{
			get
			{
				return this.cosArray;
			}
			set
			{
				this.cosArray = value;
			}
		}

		public PdfDestinationType Type
		{
			get
			{
				return this.type;
			}
		}
	}
}

/*
 * Represents a destination reached by name. It keeps the name object and a dictionary whose D
 * entry holds the target array, and it clears the array inherited from the base class. The
 * Destination setter writes the target's array into that dictionary, and the internal constructor
 * rebuilds the target from an existing D entry.
 */
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Destinations
{
	public class PdfNamedDestination : PdfDestination
	{
		private PdfCosDictionary dic;

		private PdfCosObject name;

		private PdfDestination destination;

		public PdfNamedDestination()
		{
			base.CosArray = null;
			// When no name is given, the text of the current tick count is used.
			this.name = new PdfCosString(DateTime.Now.Ticks.ToString());
			this.dic = new PdfCosDictionaryContainer();
			this.type = PdfDestinationType.NamedDestination;
		}

		public PdfNamedDestination(string name)
		{
			if (name == null || name.Trim() == "")
			{
				throw new ArgumentNullException("name");
			}
			base.CosArray = null;
			this.name = new PdfCosString(name);
			this.dic = new PdfCosDictionaryContainer();
			this.type = PdfDestinationType.NamedDestination;
		}

		internal PdfNamedDestination(PdfCosDictionary dic)
		{
			base.CosArray = null;
			this.dic = dic;
			PdfCosArray pdfCosArray = dic[PdfNames.D] as PdfCosArray;
			if (pdfCosArray != null)
			{
				// A number in the first slot gives a page-number destination; anything else, such
				// as a page reference, gives a direct one.
				if (pdfCosArray[0] is PdfCosNumber)
				{
					this.destination = new PdfPageNumberDestination(pdfCosArray);
				}
				else
				{
					this.destination = new PdfPageDirectDestination(pdfCosArray);
				}
			}
			this.type = PdfDestinationType.NamedDestination;
		}

		internal PdfCosDictionary Dic
		{
			get
			{
				return this.dic;
			}
		}

		internal PdfCosObject NameObj
		{
			get
			{
				return this.name;
			}
			set
			{
				this.name = value;
			}
		}

		public string Name
		{
			get
			{
				string result = "";
				// Only string and name objects yield text; any other kind gives "", and the setter
				// then changes nothing.
				switch (this.name.Type)
				{
				case PdfCosObjectType.String:
					result = (this.name as PdfCosString).Value;
					break;
				case PdfCosObjectType.Name:
					result = (this.name as PdfCosName).Value;
					break;
				}
				return result;
			}
			set
			{
				if (string.IsNullOrEmpty(value))
				{
					throw new ArgumentNullException("Name");
				}
				switch (this.name.Type)
				{
				case PdfCosObjectType.String:
					(this.name as PdfCosString).Value = value;
					break;
				case PdfCosObjectType.Name:
					(this.name as PdfCosName).Value = value;
					break;
				}
			}
		}

		public PdfDestination Destination
		{
			get
			{
				return this.destination;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("Destination");
				}
				this.destination = value;
				// Keeps the dictionary's D entry in step with the new target.
				this.dic[PdfNames.D] = this.destination.CosArray;
			}
		}
	}
}

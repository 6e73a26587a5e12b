/*
 * Abstract System.IO.Stream base, hidden from editor completion, whose added members do nothing
 * until a subclass overrides them.
 */
using System;
using ComponentModel = System.ComponentModel;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Core
{
	[ComponentModel.EditorBrowsable(ComponentModel.EditorBrowsableState.Never)]
	public abstract class PdfStream : System.IO.Stream
	{
		public PdfStream() : base()
		{
		}

		public virtual int Peek()
		{
			// -1 matches Stream.ReadByte's end-of-data value.
			return -1;
		}

		public virtual void WriteTo(System.IO.Stream stream)
		{

		}

		public virtual PdfStream Clone()
		{
			throw new NotSupportedException();
		}
	}
}

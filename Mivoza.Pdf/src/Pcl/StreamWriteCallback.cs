using System.IO;

namespace Mivoza.Pdf.Pcl
{
	/// <summary>
	/// This delegate receives the source stream, a SaveContext and an object number.
	/// </summary>
	internal delegate void StreamWriteCallback(Stream sourceStream, SaveContext saveContext, long objectNumber);
}

/*
 * Tells element nodes from text nodes; Element is 0 and Text is 1.
 */
namespace Mivoza.Pdf.Core.Xml
{
	internal enum XmlNodeType
	{
		Element,
		Text
	}
}

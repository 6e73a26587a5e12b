/*
 * Node whose text is written verbatim with WriteRaw, with no escaping, tags or child output.
 */
namespace Mivoza.Pdf.Core.Xml
{
	internal class XmlRawNode : global::Mivoza.Pdf.Core.Xml.XmlNode
	{
		internal XmlRawNode(string content) : base(new global::Mivoza.Pdf.Core.Xml.XmlName("raw"))
		{
			this.Content = content;
		}
		internal override void Save(System.Xml.XmlWriter xtw)
		{
			xtw.WriteRaw(this.Content);
		}
	}
}

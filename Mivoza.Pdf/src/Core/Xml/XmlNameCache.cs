/*
 * Hands out one shared XmlName per distinct string, creating it on first request, so nodes loaded
 * together reuse name instances; Clear drops them all. An empty string still throws through the
 * XmlName constructor.
 */
using System.Collections.Generic;

namespace Mivoza.Pdf.Core.Xml
{
	internal class XmlNameCache
	{
		private Dictionary<string, global::Mivoza.Pdf.Core.Xml.XmlName> cache;
		internal XmlNameCache()
		{
			this.cache = new System.Collections.Generic.Dictionary<string, global::Mivoza.Pdf.Core.Xml.XmlName>();
		}
		internal global::Mivoza.Pdf.Core.Xml.XmlName GetName(string name)
		{
			global::Mivoza.Pdf.Core.Xml.XmlName xmlName = null;
			if (this.cache.ContainsKey(name))
			{
				xmlName = this.cache[name];
			}
			else
			{
				xmlName = new global::Mivoza.Pdf.Core.Xml.XmlName(name);
				this.cache[name] = xmlName;
			}
			return xmlName;
		}
		internal void Clear()
		{
			this.cache.Clear();
		}
	}
}

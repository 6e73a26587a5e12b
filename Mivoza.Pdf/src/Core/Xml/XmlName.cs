/*
 * Holds a non-empty qualified name and splits it at its first colon into Prefix and LocalName,
 * e.g. "xmlns:svg" gives "xmlns" and "svg", while "rect" gives "" and "rect". Equality and hashing
 * use the full string, so separately created instances with the same text act as the same
 * dictionary key.
 */
using System;

namespace Mivoza.Pdf.Core.Xml
{
	internal class XmlName
	{
		private string value;
		internal XmlName(string value)
		{
			this.Value = value;
		}
		internal string Value
		{
			get
			{
				return this.value;
			}
			set
			{
				if (string.IsNullOrEmpty(value))
				{
					throw new System.ArgumentNullException("Value");
				}
				this.value = value;
			}
		}
		internal string Prefix
		{
			get
			{
				string result = "";
				int colonIndex = this.value.IndexOf(":");
				if (colonIndex != -1)
				{
					result = this.value.Substring(0, colonIndex);
				}
				return result;
			}
		}
		internal string LocalName
		{
			get
			{
				string localName = this.value;
				int colonIndex = this.value.IndexOf(":");
				if (colonIndex != -1)
				{
					localName = this.value.Substring(colonIndex + 1);
				}
				return localName;
			}
		}
		public override int GetHashCode()
		{
			return this.value.GetHashCode();
		}
		public override bool Equals(object obj)
		{
			bool result = false;
			global::Mivoza.Pdf.Core.Xml.XmlName xmlName = obj as global::Mivoza.Pdf.Core.Xml.XmlName;
			if (xmlName != null)
			{
				result = this.value.Equals(xmlName.Value);
			}
			return result;
		}
		public override string ToString()
		{
			return this.value;
		}
	}
}

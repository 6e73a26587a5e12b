/*
 * Represents an element or a text node in the tree built by XmlDocument. Elements carry
 * attributes, a child list and a namespace key; text nodes carry only their content. Content and
 * Style are shortcuts over the first text child and the inline style attribute, SelectNodes finds
 * descendants by exact names one level at a time, and Save writes the subtree through an
 * XmlWriter, resolving prefixes from xmlns attributes on the node or its ancestors.
 */
using System;
using System.Collections.Generic;

namespace Mivoza.Pdf.Core.Xml
{
	internal class XmlNode
	{
		private global::Mivoza.Pdf.Core.Xml.XmlDocument document;
		private global::Mivoza.Pdf.Core.Xml.XmlName name;
		private global::Mivoza.Pdf.Core.Xml.XmlNodeType type;
		private string content;
		/// <summary>
		/// Key of this node's own xmlns:prefix attribute, set by UpdateNamespace; the URI itself
		/// stays in attributes and Save looks it up there.
		/// </summary>
		private global::Mivoza.Pdf.Core.Xml.XmlName xmlNamespace;
		private System.Collections.Generic.Dictionary<global::Mivoza.Pdf.Core.Xml.XmlName, string> attributes;
		/// <summary>
		/// Built on the first read of Style and then kept, so later edits to the style attribute do
		/// not change it.
		/// </summary>
		private System.Collections.Generic.Dictionary<string, string> style;
		private global::Mivoza.Pdf.Core.Xml.XmlNode parentNode;
		private System.Collections.Generic.List<global::Mivoza.Pdf.Core.Xml.XmlNode> childNodes;
		internal XmlNode(global::Mivoza.Pdf.Core.Xml.XmlName name)
		{
			this.Name = name;
			this.childNodes = new System.Collections.Generic.List<global::Mivoza.Pdf.Core.Xml.XmlNode>();
			this.type = global::Mivoza.Pdf.Core.Xml.XmlNodeType.Element;
		}
		internal global::Mivoza.Pdf.Core.Xml.XmlDocument Document
		{
			get
			{
				return this.document;
			}
			set
			{
				this.document = value;
			}
		}
		internal global::Mivoza.Pdf.Core.Xml.XmlName Name
		{
			get
			{
				return this.name;
			}
			set
			{
				if (value == null)
				{
					throw new System.ArgumentNullException("Name");
				}
				this.name = value;
			}
		}
		internal global::Mivoza.Pdf.Core.Xml.XmlNodeType Type
		{
			get
			{
				return this.type;
			}
			set
			{
				this.type = value;
			}
		}
		internal string Content
		{
			get
			{
				if (this.type == global::Mivoza.Pdf.Core.Xml.XmlNodeType.Text)
				{
					return this.content;
				}
				// Only the first text child counts: for <p>a<b/>c</p> the result is "a", and it is
				// "" when there is no text child.
				string result = "";
				for (int i = 0; i < this.childNodes.Count; i++)
				{
					if (this.childNodes[i].Type == global::Mivoza.Pdf.Core.Xml.XmlNodeType.Text)
					{
						result = this.childNodes[i].Content;
						break;
					}
				}
				return result;
			}
			set
			{
				if (this.type == global::Mivoza.Pdf.Core.Xml.XmlNodeType.Text)
				{
					this.content = value;
					return;
				}
				global::Mivoza.Pdf.Core.Xml.XmlNode textNode = null;
				for (int i = 0; i < this.childNodes.Count; i++)
				{
					if (this.childNodes[i].Type == global::Mivoza.Pdf.Core.Xml.XmlNodeType.Text)
					{
						textNode = this.childNodes[i];
						break;
					}
				}
				if (textNode == null)
				{
					textNode = new global::Mivoza.Pdf.Core.Xml.XmlNode(new global::Mivoza.Pdf.Core.Xml.XmlName("text"));
					textNode.Type = global::Mivoza.Pdf.Core.Xml.XmlNodeType.Text;
					textNode.Document = this.document;
					this.childNodes.Add(textNode);
				}
				textNode.Content = value;
			}
		}
		internal global::Mivoza.Pdf.Core.Xml.XmlName XmlNamespace
		{
			get
			{
				return this.xmlNamespace;
			}
			set
			{
				this.xmlNamespace = value;
			}
		}
		internal System.Collections.Generic.Dictionary<global::Mivoza.Pdf.Core.Xml.XmlName, string> Attributes
		{
			get
			{
				// Created on first read, so this getter never returns null, and reading it leaves
				// an empty dictionary on the node.
				if (this.attributes == null)
				{
					this.attributes = new System.Collections.Generic.Dictionary<global::Mivoza.Pdf.Core.Xml.XmlName, string>();
				}
				return this.attributes;
			}
			set
			{
				this.attributes = value;
			}
		}
		internal System.Collections.Generic.Dictionary<string, string> Style
		{
			get
			{
				// Reads the field, not the property, so a node without attributes returns null
				// without allocating; null also comes back when there is no style attribute, and
				// parsing is tried again on the next read.
				if (this.style == null && this.attributes != null)
				{
					string styleText = null;
					if (this.attributes.TryGetValue(new global::Mivoza.Pdf.Core.Xml.XmlName("style"), out styleText))
					{
						this.style = new System.Collections.Generic.Dictionary<string, string>();
						// "color: red; font-size: 12pt;" becomes {color: red, font-size: 12pt},
						// and the empty piece after the last ';' is skipped.
						string[] declarations = styleText.Split(new char[]
						{
							';'
						});
						string key = "";
						for (int i = 0; i < declarations.Length; i++)
						{
							string[] pair = declarations[i].Split(new char[]
							{
								':'
							});
							key = pair[0].Trim();
							if (key != "")
							{
								this.style[key] = pair[1].Trim();
							}
						}
					}
				}
				return this.style;
			}
		}
		internal global::Mivoza.Pdf.Core.Xml.XmlNode ParentNode
		{
			get
			{
				return this.parentNode;
			}
			set
			{
				this.parentNode = value;
			}
		}
		internal System.Collections.Generic.List<global::Mivoza.Pdf.Core.Xml.XmlNode> ChildNodes
		{
			get
			{
				return this.childNodes;
			}
			set
			{
				this.childNodes = value;
			}
		}
		/// <summary>
		/// Searches only this node's own attributes for xmlns:&lt;prefix&gt; matching the element's
		/// prefix. An unprefixed name has prefix "", and a plain xmlns attribute also has prefix
		/// "", not "xmlns", so unprefixed elements never get a key here; Save reads xmlns for them
		/// directly.
		/// </summary>
		internal void UpdateNamespace()
		{
			string prefix = this.name.Prefix;
			if (this.attributes != null)
			{
				foreach (System.Collections.Generic.KeyValuePair<global::Mivoza.Pdf.Core.Xml.XmlName, string> current in this.attributes)
				{
					if (current.Key.Prefix == "xmlns" && current.Key.LocalName == prefix)
					{
						this.xmlNamespace = current.Key;
						break;
					}
				}
			}
		}
		internal global::Mivoza.Pdf.Core.Xml.XmlNode SelectSingleNode(params string[] nodePath)
		{
			System.Collections.Generic.List<global::Mivoza.Pdf.Core.Xml.XmlNode> nodes = this.SelectNodes(nodePath);
			if (nodes.Count <= 0)
			{
				return null;
			}
			return nodes[0];
		}
		/// <summary>
		/// Splits the path on '/', so "head/meta" becomes ["head", "meta"], then returns the first
		/// match that carries attributeName, comparing attributeValue exactly unless it is null; a
		/// null attributeName returns the first match.
		/// </summary>
		internal global::Mivoza.Pdf.Core.Xml.XmlNode SelectSingleNode(string path, string attributeName, string attributeValue)
		{
			global::Mivoza.Pdf.Core.Xml.XmlNode result = null;
			string[] nodePath = path.Split(new char[]
			{
				'/'
			});
			System.Collections.Generic.List<global::Mivoza.Pdf.Core.Xml.XmlNode> nodes = this.SelectNodes(nodePath);
			if (attributeName == null)
			{
				result = ((nodes.Count > 0) ? nodes[0] : null);
			}
			else
			{
				global::Mivoza.Pdf.Core.Xml.XmlName key = new global::Mivoza.Pdf.Core.Xml.XmlName(attributeName);
				for (int i = 0; i < nodes.Count; i++)
				{
					if (nodes[i].Attributes != null && nodes[i].Attributes.ContainsKey(key) && (attributeValue == null || nodes[i].Attributes[key] == attributeValue))
					{
						result = nodes[i];
						break;
					}
				}
			}
			return result;
		}
		/// <summary>
		/// Matches one name per level, starting from this node's children, and keeps every match at
		/// each level, so ("body", "p") returns all p children of all body children in document
		/// order. Names are compared as full strings, so "svg:rect" never matches "rect". A step
		/// that finds nothing, or an empty path, yields an empty list rather than this node.
		/// </summary>
		internal System.Collections.Generic.List<global::Mivoza.Pdf.Core.Xml.XmlNode> SelectNodes(params string[] nodePath)
		{
			System.Collections.Generic.List<global::Mivoza.Pdf.Core.Xml.XmlNode> currentLevel = new System.Collections.Generic.List<global::Mivoza.Pdf.Core.Xml.XmlNode>();
			currentLevel.Add(this);
			System.Collections.Generic.List<global::Mivoza.Pdf.Core.Xml.XmlNode> nextLevel = new System.Collections.Generic.List<global::Mivoza.Pdf.Core.Xml.XmlNode>();
			for (int i = 0; i < nodePath.Length; i++)
			{
				for (int j = 0; j < currentLevel.Count; j++)
				{
					for (int k = 0; k < currentLevel[j].ChildNodes.Count; k++)
					{
						if (currentLevel[j].ChildNodes[k].Name.Value == nodePath[i])
						{
							nextLevel.Add(currentLevel[j].ChildNodes[k]);
						}
					}
				}
				if (nextLevel.Count == 0)
				{
					break;
				}
				if (i != nodePath.Length - 1)
				{
					currentLevel = nextLevel;
					nextLevel = new System.Collections.Generic.List<global::Mivoza.Pdf.Core.Xml.XmlNode>();
				}
			}
			return nextLevel;
		}
		/// <summary>
		/// Text nodes write only their escaped content, while elements wrap their content and
		/// children in start and end tags.
		/// </summary>
		internal virtual void Save(System.Xml.XmlWriter xtw)
		{
			if (this.type == global::Mivoza.Pdf.Core.Xml.XmlNodeType.Element)
			{
				int colonIndex = this.name.Value.IndexOf(':');
				if (colonIndex != -1)
				{
					string prefix = this.name.Prefix;
					string localName = this.name.LocalName;
					if (this.xmlNamespace != null)
					{
						// xmlNamespace is a key of this node's own attributes, so the URI comes
						// from there.
						string publicId = this.attributes[this.xmlNamespace];
						xtw.WriteStartElement(prefix, localName, publicId);
					}
					else
					{
						string publicId = "";
						global::Mivoza.Pdf.Core.Xml.XmlName key = new global::Mivoza.Pdf.Core.Xml.XmlName("xmlns:" + prefix);
						// Walks up to the root, whose ParentNode is null; when no ancestor
						// declares the prefix, an empty namespace is passed.
						for (global::Mivoza.Pdf.Core.Xml.XmlNode ancestor = this.parentNode; ancestor != null; ancestor = ancestor.parentNode)
						{
							if (ancestor.Attributes != null && ancestor.Attributes.ContainsKey(key))
							{
								publicId = ancestor.Attributes[key];
								break;
							}
						}
						xtw.WriteStartElement(prefix, localName, publicId);
					}
				}
				else
				{
					string defaultNamespace = null;
					if (this.attributes != null)
					{
						this.attributes.TryGetValue(new global::Mivoza.Pdf.Core.Xml.XmlName("xmlns"), out defaultNamespace);
					}
					xtw.WriteStartElement(this.name.Value, defaultNamespace);
				}
				if (this.attributes != null)
				{
					foreach (System.Collections.Generic.KeyValuePair<global::Mivoza.Pdf.Core.Xml.XmlName, string> current in this.attributes)
					{
						// This is a reference comparison, which works because xmlNamespace is the
						// very key instance taken from this dictionary. That attribute is skipped
						// because WriteStartElement has already declared the namespace.
						if (this.xmlNamespace == null || current.Key != this.xmlNamespace)
						{
							colonIndex = current.Key.Value.IndexOf(':');
							if (colonIndex != -1)
							{
								string prefix = current.Key.Value.Substring(0, colonIndex);
								string attributeLocalName = current.Key.Value.Substring(colonIndex + 1);
								// A null namespace leaves the writer to resolve the prefix from
								// the declarations in scope.
								xtw.WriteAttributeString(prefix, attributeLocalName, null, current.Value);
							}
							else
							{
								xtw.WriteAttributeString(current.Key.Value, current.Value);
							}
						}
					}
				}
			}
			if (!string.IsNullOrEmpty(this.content))
			{
				xtw.WriteString(this.content);
			}
			for (int i = 0; i < this.childNodes.Count; i++)
			{
				this.childNodes[i].Save(xtw);
			}
			if (this.type == global::Mivoza.Pdf.Core.Xml.XmlNodeType.Element)
			{
				xtw.WriteEndElement();
			}
		}
		public override string ToString()
		{
			if (this.type == global::Mivoza.Pdf.Core.Xml.XmlNodeType.Element)
			{
				return this.name.Value;
			}
			return this.content;
		}
	}
}

/*
 * Parses XML into a tree of XmlNode objects and writes such a tree back out, pulling the text of
 * style elements into the Css map instead of the tree. Load reads the root through LoadRootNode,
 * then walks the rest of the input with a stack whose top is the parent of each new node. Names
 * come from a cache that lives only for the length of one load.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

namespace Mivoza.Pdf.Core.Xml
{
	internal class XmlDocument
	{
		private XmlNode root;
		/// <summary>
		/// Selector to declarations, e.g. "p" maps to {"color": "red"}; null until a style block is
		/// parsed, and a repeated selector replaces the earlier entry.
		/// </summary>
		private Dictionary<string, Dictionary<string, string>> css;
		private bool inStyle;
		private XmlNameCache nameCache;
		internal XmlDocument()
		{
		}
		internal XmlNode Root
		{
			get
			{
				return this.root;
			}
			set
			{
				this.root = value;
			}
		}
		internal Dictionary<string, Dictionary<string, string>> Css
		{
			get
			{
				return this.css;
			}
			set
			{
				this.css = value;
			}
		}
		internal void Save(Stream stream)
		{
			// The declaration is written by hand and the writer is told to omit its own, so it
			// appears exactly once.
			global::Mivoza.Pdf.Pcl.ContentStreamWriter.WriteString(stream, "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n");
			System.Xml.XmlWriterSettings settings = new System.Xml.XmlWriterSettings
			{
				Encoding = System.Text.Encoding.UTF8,
				OmitXmlDeclaration = true
			};
			System.Xml.XmlWriter xmlWriter = System.Xml.XmlWriter.Create(stream, settings);
			this.root.Save(xmlWriter);
			xmlWriter.Flush();
		}
		internal void Load(Stream stream)
		{
			this.nameCache = new global::Mivoza.Pdf.Core.Xml.XmlNameCache();
			Stack<global::Mivoza.Pdf.Core.Xml.XmlNode> stack = new Stack<global::Mivoza.Pdf.Core.Xml.XmlNode>();
			System.Xml.XmlReaderSettings settings = new System.Xml.XmlReaderSettings
			{
				DtdProcessing = System.Xml.DtdProcessing.Ignore
			};
			System.Xml.XmlReader xmlReader = global::System.Xml.XmlReader.Create(stream, settings);
			// Leaves the reader on the root element, so the first Read below moves into its
			// content.
			LoadRootNode(xmlReader);
			stack.Push(this.root);
			global::Mivoza.Pdf.Core.Xml.XmlNode parent = null;
			// Comments, processing instructions and whitespace-only nodes match no branch and are
			// dropped.
			while (xmlReader.Read())
			{
				parent = stack.Peek();
				if (xmlReader.NodeType == System.Xml.XmlNodeType.Element)
				{
					global::Mivoza.Pdf.Core.Xml.XmlName name = this.nameCache.GetName(xmlReader.Name);
					// A non-empty style element gets no node and is never pushed; it only turns on
					// CSS parsing for its CDATA or text. An empty <style/> is kept as a normal node.
					if (name.Value == "style" && !xmlReader.IsEmptyElement)
					{
						this.inStyle = true;
					}
					else
					{
						global::Mivoza.Pdf.Core.Xml.XmlNode element = new global::Mivoza.Pdf.Core.Xml.XmlNode(name);
						element.Document = this;
						element.ParentNode = parent;
						element.ChildNodes = new System.Collections.Generic.List<global::Mivoza.Pdf.Core.Xml.XmlNode>();
						if (xmlReader.HasAttributes)
						{
							LoadNodeAttributes(xmlReader, element);
						}
						element.UpdateNamespace();
						parent.ChildNodes.Add(element);
						// An empty element produces no EndElement, so pushing it would leave the
						// stack out of step with the pops.
						if (!xmlReader.IsEmptyElement)
						{
							stack.Push(element);
						}
					}
				}
				else if (xmlReader.NodeType == global::System.Xml.XmlNodeType.Text && !this.inStyle)
				{
					global::Mivoza.Pdf.Core.Xml.XmlNode textNode = new global::Mivoza.Pdf.Core.Xml.XmlNode(this.nameCache.GetName("text"));
					textNode.Type = global::Mivoza.Pdf.Core.Xml.XmlNodeType.Text;
					textNode.Document = this;
					textNode.ParentNode = parent;
					// Text such as "  Hello  " is stored as "Hello".
					textNode.Content = xmlReader.Value.Trim();
					parent.ChildNodes.Add(textNode);
				}
				else
				{
					if (xmlReader.NodeType == System.Xml.XmlNodeType.EndElement)
					{
						if (xmlReader.Name == "style")
						{
							this.inStyle = false;
							// The style element was never pushed, so its end tag must not pop.
							continue;
						}
						stack.Pop();
						if (stack.Count != 0)
						{
							continue;
						}
						// Popping the root empties the stack, and anything after the root's end
						// tag is not read.
						break;
					}
					else if ((xmlReader.NodeType == System.Xml.XmlNodeType.CDATA || xmlReader.NodeType == System.Xml.XmlNodeType.Text) && this.inStyle)
					{
						if (this.css == null)
						{
							this.css = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, string>>();
						}
						// For "p { color: red; } h1 { margin: 0 }" the split gives ["p ", " color:
						// red; ", " h1 ", " margin: 0 ", ""], so even indexes are selectors and
						// the following odd ones their bodies; the loop bound skips the trailing
						// piece.
						string[] rules = xmlReader.Value.Split(new char[]
						{
							'{',
							'}'
						});
						for (int i = 0; i < rules.Length - 1; i += 2)
						{
							System.Collections.Generic.Dictionary<string, string> dictionary = new System.Collections.Generic.Dictionary<string, string>();
							string[] declarations = rules[i + 1].Split(new char[]
							{
								';'
							});
							string key = "";
							for (int j = 0; j < declarations.Length; j++)
							{
								string[] pair = declarations[j].Split(new char[]
								{
									':'
								});
								key = pair[0].Trim();
								// An empty key comes from the piece after a trailing ';'.
								if (key != "")
								{
									dictionary[key] = pair[1].Trim();
								}
							}
							this.css[rules[i].Trim()] = dictionary;
						}
					}
				}
			}
			this.nameCache.Clear();
			this.nameCache = null;
		}
		/// <summary>
		/// Moves the reader to the first element and makes it the root, with its attributes. The
		/// loop in finally steps past non-element nodes; if there is no element at all, the
		/// reader's empty name makes XmlName throw. The root keeps a null ParentNode, which ends
		/// the ancestor walk in XmlNode.Save.
		/// </summary>
		private void LoadRootNode(System.Xml.XmlReader xmlReader)
		{
			System.Xml.XmlNodeType xmlNodeType = System.Xml.XmlNodeType.None;
			try
			{
				xmlNodeType = xmlReader.MoveToContent();
			}
			finally
			{
				while (xmlNodeType != System.Xml.XmlNodeType.Element)
				{
					if (!xmlReader.Read())
					{
						break;
					}
					xmlNodeType = xmlReader.NodeType;
				}
				global::Mivoza.Pdf.Core.Xml.XmlName name = this.nameCache.GetName(xmlReader.Name);
				this.root = new global::Mivoza.Pdf.Core.Xml.XmlNode(name);
				this.root.ChildNodes = new System.Collections.Generic.List<global::Mivoza.Pdf.Core.Xml.XmlNode>();
				if (xmlReader.HasAttributes)
				{
					LoadNodeAttributes(xmlReader, this.root);
				}
			}
			this.root.UpdateNamespace();
			this.root.Document = this;
		}
		private void LoadNodeAttributes(System.Xml.XmlReader xmlReader, global::Mivoza.Pdf.Core.Xml.XmlNode node)
		{
			node.Attributes = new System.Collections.Generic.Dictionary<global::Mivoza.Pdf.Core.Xml.XmlName, string>();
			while (xmlReader.MoveToNextAttribute())
			{
				global::Mivoza.Pdf.Core.Xml.XmlName key = this.nameCache.GetName(xmlReader.Name);
				node.Attributes[key] = xmlReader.Value;
			}
			// Returns the reader from the last attribute to the element, so the caller's
			// IsEmptyElement check reads the element and not an attribute.
			xmlReader.MoveToElement();
		}
	}
}

/*
 * Reads an XFDF document from a stream into a flat list of field names and values, plus the href
 * of its f element. XFdfFileReader loads the XML and passes it to XFdfParser. The parser builds a
 * tree from nested field elements, then flattens it so that each leaf becomes one entry named by
 * the dot-joined path of its ancestors. The Text property and the validated flag are not involved
 * in parsing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Mivoza.Pdf.Core.Xml;
using Mivoza.Pdf.Core;

//<exclude>
namespace Mivoza.Pdf.Pcl
//</exclude>
{
    /// <summary>
    /// In the flattened result, Name holds the full dotted name and Children is not set. In the
    /// intermediate tree, Children holds the nested field elements.
    /// </summary>
    internal class XFdfField
    {
        #region Construction
        internal XFdfField(string name, string value)
        {
            this.name = name;
            this.value = value;
        }
        #endregion
        /// <summary>
        /// Retrieves the name of the field.
        /// </summary>
        public string Name
        {
            get { return this.name; }
            internal set { this.name = value; }
        }
        /// <summary>
        /// Retrieves string value associated with the node.
        /// </summary>
        public string Value
        {
            get { return this.value; }
            internal set { this.value = value; }
        }
        /// <summary>
        /// Retrieves collection of sub nodes.
        /// </summary>
        internal XFdfFieldCollection Children
        {
            get { return this.children; }
            set { this.children = value; }
        }

        #region Fields
        private string name;
        private string value;
        private XFdfFieldCollection children;
        #endregion
    }

    /// <summary>
    /// The owner argument is not stored; the parser passes null.
    /// </summary>
    internal sealed class XFdfFieldCollection : System.Collections.Generic.List<XFdfField>
    {
        internal XFdfFieldCollection(XFdfFileReader owner)
        {

        }
    }

    internal class XFdfFileReader
    {
        #region Construction
        internal XFdfFileReader()
        {
            this.text = "";
        }

        /// <summary>
        /// Loading happens at construction, so a malformed stream throws from the constructor. This
        /// constructor does not dispose the stream.
        /// </summary>
        internal XFdfFileReader(Stream stream)
        {
            this.text = "";
            this.Load(stream);
        }
        #endregion
        internal string Text
        {
            get { return this.text; }
            set { this.text = value; }
        }
        internal string Href
        {
            get { return this.href; }
        }
        internal XFdfFieldCollection Fields
        {
            get { return this.fields; }
        }
        internal static XFdfFileReader Read(Stream stream)
        {
            return Read("", stream);
        }
        /// <summary>
        /// The finally block disposes the stream after success or failure whenever fileName is not
        /// null. That includes the one-argument overload, which passes "". Passing null leaves the
        /// stream open. The catch only rethrows the original exception.
        /// </summary>
        internal static XFdfFileReader Read(string fileName, Stream stream)
        {
            XFdfFileReader reader = new XFdfFileReader();

            try
            {
                reader.Load(stream);
            }
            catch
            {
                throw;
            }
            finally
            {
                if (fileName != null)
                    stream.Dispose();
            }

            return reader;
        }

        #region Overrides
        /// <summary>
        /// ProcessProject and CloneReference only affect the validated flag. Fields, Href and Text
        /// are unchanged.
        /// </summary>
        public void ProcessProject()
        {
            CloneReference(true);
        }

        protected void CloneReference(bool validate)
        {
            if (!this.validated && text != "")
                this.validated = true;
        }

        /// <summary>
        /// Each call replaces Fields and Href. Either stays null when the document has no fields or
        /// f element.
        /// </summary>
        protected void Load(Stream stream)
        {
            XmlDocument xmlDoc = new XmlDocument();

            xmlDoc.Load(stream);

            XFdfParser xmlLayout = new XFdfParser(xmlDoc);
            xmlLayout.Parse();

            this.fields = xmlLayout.Fields;
            this.href = xmlLayout.Href;           

            xmlDoc = null;
        }
        #endregion

        #region Invisible
        private string text;
        private string href;
        private XFdfFieldCollection fields;
        private bool validated = true;
        #endregion
    }

    internal class XFdfParser
    {
        #region Construction
        internal XFdfParser(XmlDocument document)
        {
            this.document = document;
        }
        #endregion
        #region Properties
        internal XFdfFieldCollection Fields
        {
            get { return this.fields; }
        }
        internal string Href
        {
            get { return this.href; }
        }
        #endregion
        #region Methods
        /// <summary>
        /// Only direct children of the root named f and fields are examined. The href value is
        /// trimmed of surrounding whitespace.
        /// </summary>
        internal void Parse()
        {
            XmlNode rootNode = this.document.Root;

            XmlNode fileNode = rootNode.SelectSingleNode("f");
            XmlName hrefAttr = new XmlName("href");

            if (fileNode != null && fileNode.Attributes[hrefAttr] != null)
            {
                this.href = fileNode.Attributes[hrefAttr].Trim();
            }

            XmlNode fieldsNode = rootNode.SelectSingleNode("fields");

            if (fieldsNode != null)
            {
                this.fields = this.ParseFields(fieldsNode.ChildNodes);
            }
        }

        private XFdfFieldCollection ParseFields(List<XmlNode> nodes)
        {
            XFdfFieldCollection toolbox = this.ReadFieldTree(nodes);
            toolbox = this.Flatten(toolbox);
            return toolbox;
        }
        /// <summary>
        /// Each node's name attribute is trimmed before use. Nodes without a non-empty name are
        /// dropped together with everything nested under them.
        /// </summary>
        private XFdfFieldCollection ReadFieldTree(List<XmlNode> nodes)
        {
            XFdfFieldCollection options = new XFdfFieldCollection(null);
            XmlName nameAttr = new XmlName("name");

            for (int i = 0; i < nodes.Count; i++)
            {
                string fieldName = "";
                string fieldValue = "";
                XmlNode node = nodes[i];

                if (node.Attributes[nameAttr] != null)
                {
                    fieldName = node.Attributes[nameAttr].Trim();
                }

                if (fieldName.Length > 0)
                {
                    XFdfField field = new XFdfField(fieldName, fieldValue);
                    options.Add(field);
                    List<XmlNode> childNodes = node.SelectNodes("field");

                    // A node with nested field elements takes its content from those children
                    // only. A value element is read only for leaves. A leaf without one keeps the
                    // empty string.
                    if (childNodes.Count > 0)
                    {
                        field.Children = this.ReadFieldTree(childNodes);
                    }
                    else
                    {
                        XmlNode valueNode = node.SelectSingleNode("value");
                        if (valueNode != null)
                        {
                            field.Value = valueNode.Content;
                        }
                    }
                }
            }

            return options;
        }

        /// <summary>
        /// For example, a field "a" containing "b" with value 1 and "c" with no value flattens to
        /// "a.b" = "1" and "a.c" = "". Entries keep document order, and duplicate names are kept.
        /// </summary>
        private XFdfFieldCollection Flatten(XFdfFieldCollection tree)
        {
            XFdfFieldCollection flatList = new XFdfFieldCollection(null);

            for (int i = 0; i < tree.Count; i++)
            {
                this.AddLeaves(flatList, tree[i].Name, tree[i]);
            }

            return flatList;
        }

        /// <summary>
        /// The recursion is depth-first, appending each child's name to the path. Only fields with
        /// no children, or an empty child list, produce an entry.
        /// </summary>
        private void AddLeaves(XFdfFieldCollection flatList, string fullName, XFdfField field)
        {
            int i;
            if (field.Children != null && field.Children.Count > 0)
            {
                for (i = 0; i < field.Children.Count; i++)
                {
                    this.AddLeaves(flatList, fullName + "." + field.Children[i].Name, field.Children[i]);
                }

                return;
            }

            XFdfField item = new XFdfField(fullName, field.Value);
            flatList.Add(item);
        }
        #endregion

        #region Invisible
        private XmlDocument document;
        private XFdfFieldCollection fields;
        private string href;
        #endregion
    }
}

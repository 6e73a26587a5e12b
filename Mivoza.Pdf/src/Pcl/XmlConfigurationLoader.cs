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
    /// A named node of exported field data, holding either a value or child nodes.
    /// </summary>
    internal class MenuProvider
    {
        #region Construction
        internal MenuProvider(string name, string value)
        {
            this.name = name;
            this.value = value;
        }
        #endregion
        /// <summary>
        /// Retrieves the name of the field.
        /// </summary>
        public string SearchContext
        {
            get { return this.name; }
            internal set { this.name = value; }
        }
        /// <summary>
        /// Retrieves string value associated with the node.
        /// </summary>
        public string AttachOptions
        {
            get { return this.value; }
            internal set { this.value = value; }
        }
        /// <summary>
        /// Retrieves collection of sub nodes.
        /// </summary>
        internal FileFactory UncheckNode
        {
            get { return this.children; }
            set { this.children = value; }
        }

        #region Fields
        private string name;
        private string value;
        private FileFactory children;
        #endregion
    }

    internal sealed class FileFactory : System.Collections.Generic.List<MenuProvider>
    {
        internal FileFactory(IconLoader owner)
        {

        }
    }

    internal class IconLoader
    {
        #region Construction
        internal IconLoader()
        {
            this.text = "";
        }

        internal IconLoader(Stream stream)
        {
            this.text = "";
            this.EnableXmlFile(stream);
        }
        #endregion
        internal string AttachOptions
        {
            get { return this.text; }
            set { this.text = value; }
        }
        internal string UncheckNode
        {
            get { return this.href; }
        }
        internal FileFactory SearchPath
        {
            get { return this.fields; }
        }
        /// <summary>
        /// The stream is disposed after reading unless a null file name is passed, so callers give
        /// up the stream unless they pass null.
        /// </summary>
        internal static IconLoader ListDeployment(Stream stream)
        {
            return ListDeployment("", stream);
        }
        internal static IconLoader ListDeployment(string fileName, Stream stream)
        {
            IconLoader reader = new IconLoader();

            try
            {
                reader.EnableXmlFile(stream);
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
        public void ProcessProject()
        {
            CloneReference(true);
        }

        protected void CloneReference(bool validate)
        {
            if (!this.validated && text != "")
                this.validated = true;
        }

        protected void EnableXmlFile(Stream stream)
        {
            XmlDocument xmlDoc = new XmlDocument();

            xmlDoc.Load(stream);

            NodeLayout xmlLayout = new NodeLayout(xmlDoc);
            xmlLayout.UncheckNode();

            this.fields = xmlLayout.SearchContext;
            this.href = xmlLayout.AttachOptions;           

            xmlDoc = null;
        }
        #endregion

        #region Invisible
        private string text;
        private string href;
        private FileFactory fields;
        private bool validated = true;
        #endregion
    }

    internal class NodeLayout
    {
        #region Construction
        internal NodeLayout(XmlDocument document)
        {
            this.document = document;
        }
        #endregion
        #region Properties
        internal FileFactory SearchContext
        {
            get { return this.fields; }
        }
        internal string AttachOptions
        {
            get { return this.href; }
        }
        #endregion
        #region Methods
        internal void UncheckNode()
        {
            XmlNode rootNode = this.document.Root;

            XmlNode fileNode = rootNode.SelectSingleNode("f");
            XmlName hrefAttr = new XmlName("href");

            // The href attribute of the f element is kept, trimmed, when it exists.
            if (fileNode != null && fileNode.Attributes[hrefAttr] != null)
            {
                this.href = fileNode.Attributes[hrefAttr].Trim();
            }

            XmlNode fieldsNode = rootNode.SelectSingleNode("fields");

            if (fieldsNode != null)
            {
                this.fields = this.SearchPath(fieldsNode.ChildNodes);
            }
        }

        private FileFactory SearchPath(List<XmlNode> nodes)
        {
            FileFactory toolbox = this.ListDeployment(nodes);
            toolbox = this.ProcessProject(toolbox);
            return toolbox;
        }
        /// <summary>
        /// Nodes without a name attribute, or with one that is blank after trimming, are skipped
        /// together with all their children.
        /// </summary>
        private FileFactory ListDeployment(List<XmlNode> nodes)
        {
            FileFactory options = new FileFactory(null);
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
                    MenuProvider field = new MenuProvider(fieldName, fieldValue);
                    options.Add(field);
                    List<XmlNode> childNodes = node.SelectNodes("field");

                    // A node with field children is a group, and its own value element is never
                    // read.
                    if (childNodes.Count > 0)
                    {
                        field.UncheckNode = this.ListDeployment(childNodes);
                    }
                    else
                    {
                        XmlNode valueNode = node.SelectSingleNode("value");
                        if (valueNode != null)
                        {
                            field.AttachOptions = valueNode.Content;
                        }
                    }
                }
            }

            return options;
        }

        /// <summary>
        /// Turns the nested tree into a flat list of leaves with dotted full names, such as a.b.c.
        /// </summary>
        private FileFactory ProcessProject(FileFactory tree)
        {
            FileFactory flatList = new FileFactory(null);

            for (int i = 0; i < tree.Count; i++)
            {
                this.CloneReference(flatList, tree[i].SearchContext, tree[i]);
            }

            return flatList;
        }

        private void CloneReference(FileFactory flatList, string fullName, MenuProvider field)
        {
            int i;
            // Only leaves are added, so a group name appears only as a prefix of its descendants.
            if (field.UncheckNode != null && field.UncheckNode.Count > 0)
            {
                for (i = 0; i < field.UncheckNode.Count; i++)
                {
                    this.CloneReference(flatList, fullName + "." + field.UncheckNode[i].SearchContext, field.UncheckNode[i]);
                }

                return;
            }

            MenuProvider item = new MenuProvider(fullName, field.AttachOptions);
            flatList.Add(item);
        }
        #endregion

        #region Invisible
        private XmlDocument document;
        private FileFactory fields;
        private string href;
        #endregion
    }
}

/*
 * Keeps a document's XMP metadata packet in a COS stream and rewrites it from the document
 * information. The Metadata property reads and replaces the raw packet as UTF-8 text.
 * UpdateFromDocumentInformation parses the current packet and ensures an x:xmpmeta root with an
 * rdf:RDF child. It then finds or creates rdf:Description nodes for the dc, pdf and xmp prefixes
 * and fills them from the information object. When PdfaEnabled is set, it also inserts or
 * refreshes PDF/A identification and extension-schema declarations. Finally it serializes the tree
 * back over the stream between xpacket instructions. Small helpers find a child or list item by
 * name or field value and append one when none matches.
 */
using System;
using System.Collections.Generic;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Xml;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf
{
    #region PdfXmpMetadata

    public class PdfXmpMetadata
    {
        /// <summary>
        /// Raw XMP inserted when no pdfaExtension description exists yet. It declares extension
        /// schemas for the pdf, xmpMM and pdfaid prefixes, followed by a second description whose
        /// {0} and {1} receive PdfaPart and PdfaConformance through string.Format. Because the
        /// whole text goes through string.Format, any literal brace added here would need doubling.
        /// </summary>
        const string PdfAExtensionTemplate = "<rdf:Description rdf:about=\"\"\r\n    xmlns:pdfaExtension=\"http://www.aiim.org/pdfa/ns/extension/\"    xmlns:pdfaSchema=\"http://www.aiim.org/pdfa/ns/schema#\"    xmlns:pdfaProperty=\"http://www.aiim.org/pdfa/ns/property#\">\r\n<pdfaExtension:schemas>\r\n   <rdf:Bag>\r\n      <rdf:li rdf:parseType=\"Resource\">\r\n         <pdfaSchema:namespaceURI>http://ns.adobe.com/pdf/1.3/</pdfaSchema:namespaceURI>\r\n         <pdfaSchema:prefix>pdf</pdfaSchema:prefix>\r\n         <pdfaSchema:schema>Adobe PDF Schema</pdfaSchema:schema>\r\n         <pdfaSchema:property>\r\n            <rdf:Seq>\r\n               <rdf:li rdf:parseType=\"Resource\">\r\n                  <pdfaProperty:category>internal</pdfaProperty:category>\r\n                  <pdfaProperty:description>A name object indicating whether the document has been modified to include trapping information</pdfaProperty:description>\r\n                  <pdfaProperty:name>Trapped</pdfaProperty:name>\r\n                  <pdfaProperty:valueType>Text</pdfaProperty:valueType>\r\n               </rdf:li>\r\n            </rdf:Seq>\r\n         </pdfaSchema:property>\r\n      </rdf:li>\r\n      <rdf:li rdf:parseType=\"Resource\">\r\n         <pdfaSchema:namespaceURI>http://ns.adobe.com/xap/1.0/mm/</pdfaSchema:namespaceURI>\r\n         <pdfaSchema:prefix>xmpMM</pdfaSchema:prefix>\r\n         <pdfaSchema:schema>XMP Media Management Schema</pdfaSchema:schema>\r\n         <pdfaSchema:property>\r\n            <rdf:Seq>\r\n               <rdf:li rdf:parseType=\"Resource\">\r\n                  <pdfaProperty:category>internal</pdfaProperty:category>\r\n                  <pdfaProperty:description>UUID based identifier for specific incarnation of a document</pdfaProperty:description>\r\n                  <pdfaProperty:name>InstanceID</pdfaProperty:name>\r\n                  <pdfaProperty:valueType>URI</pdfaProperty:valueType>\r\n               </rdf:li>\r\n            </rdf:Seq>\r\n         </pdfaSchema:property>\r\n      </rdf:li>\r\n      <rdf:li rdf:parseType=\"Resource\">\r\n         <pdfaSchema:namespaceURI>http://www.aiim.org/pdfa/ns/id/</pdfaSchema:namespaceURI>\r\n         <pdfaSchema:prefix>pdfaid</pdfaSchema:prefix>\r\n         <pdfaSchema:schema>PDF/A ID Schema</pdfaSchema:schema>\r\n         <pdfaSchema:property>\r\n            <rdf:Seq>\r\n               <rdf:li rdf:parseType=\"Resource\">\r\n                  <pdfaProperty:category>internal</pdfaProperty:category>\r\n                  <pdfaProperty:description>Part of PDF/A standard</pdfaProperty:description>\r\n                  <pdfaProperty:name>part</pdfaProperty:name>\r\n                  <pdfaProperty:valueType>Integer</pdfaProperty:valueType>\r\n               </rdf:li>\r\n               <rdf:li rdf:parseType=\"Resource\">\r\n                  <pdfaProperty:category>internal</pdfaProperty:category>\r\n                  <pdfaProperty:description>Amendment of PDF/A standard</pdfaProperty:description>\r\n                  <pdfaProperty:name>amd</pdfaProperty:name>\r\n                  <pdfaProperty:valueType>Text</pdfaProperty:valueType>\r\n               </rdf:li>\r\n               <rdf:li rdf:parseType=\"Resource\">\r\n                  <pdfaProperty:category>internal</pdfaProperty:category>\r\n                  <pdfaProperty:description>Conformance level of PDF/A standard</pdfaProperty:description>\r\n                  <pdfaProperty:name>conformance</pdfaProperty:name>\r\n                  <pdfaProperty:valueType>Text</pdfaProperty:valueType>\r\n               </rdf:li>\r\n            </rdf:Seq>\r\n         </pdfaSchema:property>\r\n      </rdf:li>\r\n   </rdf:Bag>\r\n</pdfaExtension:schemas>\r\n</rdf:Description>\r\n<rdf:Description rdf:about=\"\" xmlns:pdfaid=\"http://www.aiim.org/pdfa/ns/id/\">\r\n    <pdfaid:part>{0}</pdfaid:part>\r\n    <pdfaid:conformance>{1}</pdfaid:conformance>\r\n</rdf:Description>\r\n";

        /// <summary>
        /// The stream is the only store of the packet; every read, replace and update works on its
        /// InternalStream or DecodedStream.
        /// </summary>
        PdfCosStream metadataStream;
        bool pdfaEnabled;
        string pdfaPart;
        string pdfaConformance;

        /// <summary>
        /// A new stream is typed /Metadata with subtype /XML and starts with PDF/A part "1",
        /// conformance "B". The PDF/A output itself stays off until PdfaEnabled is set.
        /// </summary>
        public PdfXmpMetadata()
        {
            metadataStream = new PdfCosStream();
            this.metadataStream[PdfNames.Type] = PdfNames.Metadata;
            this.metadataStream[PdfNames.Subtype] = PdfNames.XML;
            metadataStream.InternalStream = new PdfBlockStream();
            pdfaPart = "1";
            pdfaConformance = "B";
        }
        /// <summary>
        /// Wraps an existing stream as is. PdfaPart and PdfaConformance stay null here, so the
        /// template path would format them as empty text unless they are assigned first.
        /// </summary>
        internal PdfXmpMetadata(PdfCosStream stream)
        {
            metadataStream = stream;
        }
        internal PdfCosStream MetadataStream
        {
            get
            {
                return metadataStream;
            }
        }
        /// <summary>
        /// When true, UpdateFromDocumentInformation adds or refreshes the PDF/A identification in the packet.
        /// </summary>
        internal bool PdfaEnabled
        {
            get
            {
                return pdfaEnabled;
            }
            set
            {
                pdfaEnabled = value;
            }
        }
        /// <summary>
        /// Written verbatim as pdfaid:part; no check is made on the value.
        /// </summary>
        internal string PdfaPart
        {
            get
            {
                return pdfaPart;
            }
            set
            {
                pdfaPart = value;
            }
        }
        /// <summary>
        /// Written verbatim as pdfaid:conformance.
        /// </summary>
        internal string PdfaConformance
        {
            get
            {
                return pdfaConformance;
            }
            set
            {
                pdfaConformance = value;
            }
        }
        public string Metadata
        {
            get
            {
                // Reads through the decoded stream, so a filtered stream yields its plain bytes,
                // which are then read as UTF-8.
                byte[] data = (metadataStream.DecodedStream as PdfBlockStream).ToArray();
                string metadata = System.Text.Encoding.UTF8.GetString(data, 0, data.Length);
                return metadata;
            }
            set
            {
                // Null is treated as empty, leaving a zero-length stream.
                if (value == null)
                    value = "";
                byte[] data = System.Text.Encoding.UTF8.GetBytes(value);
                // The new bytes are stored unfiltered, so any earlier Filter entry is dropped;
                // otherwise readers would try to decode plain text.
                metadataStream[PdfNames.Filter] = null;
                // Truncating first keeps a shorter packet from leaving a tail of the old one.
                metadataStream.InternalStream.SetLength(0);
                metadataStream.InternalStream.Write(data, 0, data.Length);
            }
        }
        /// <summary>
        /// Updates the packet in place and keeps nodes it does not manage. Title, description,
        /// creator, keywords, producer, creator tool and dates are overwritten on each call.
        /// </summary>
        internal void UpdateFromDocumentInformation(PdfDocumentInformation info)
        {
            // xmlFile becomes the output tree. copyInfo holds the parsed old content until it is
            // either adopted as the tree or wrapped under a new root.
            XmlDocument xmlFile = new XmlDocument();
            XmlDocument copyInfo = new XmlDocument();
            // Any exception in this block is caught and discarded, so callers see no error. The
            // stream keeps whatever had been written by then.
            try
            {
                XmlNameCache nameCache = new XmlNameCache();
                // An empty stream skips parsing, and a fresh packet is built from scratch.
                if (this.metadataStream.InternalStream.Length > 0)
                {
                    copyInfo.Load(this.metadataStream.DecodedStream);
                    // Only the local name is checked, so an xmpmeta root with any prefix is
                    // adopted. Nulling copyInfo stops the wrap step below from adding it a second
                    // time.
                    if (copyInfo.Root != null && copyInfo.Root.Name.LocalName == "xmpmeta")
                    {
                        xmlFile = copyInfo;
                        copyInfo = null;
                    }
                }
                // Root is still missing when the stream was empty or its root was not xmpmeta. For
                // example, a stream whose root is a bare rdf:RDF gets a new x:xmpmeta placed above
                // it, and that rdf:RDF is then found by the lookup below.
                if (xmlFile.Root == null)
                {
                    xmlFile.Root = new XmlNode(nameCache.GetName("x:xmpmeta"));
                    xmlFile.Root.Attributes = new Dictionary<XmlName, string>();
                    xmlFile.Root.Attributes[nameCache.GetName("xmlns:x")] = "adobe:ns:meta";
                    // This toolkit attribute is set only on a newly created root; an adopted root
                    // keeps its own attributes.
                    xmlFile.Root.Attributes[nameCache.GetName("x:xmptk")] = "Adobe XMP Cos 4.2.1-c041";
                    xmlFile.Root.XmlNamespace = nameCache.GetName("xmlns:x");
                    if ((copyInfo != null) && (copyInfo.Root != null))
                    {
                        // Links run both ways: the child is added to the list, and its ParentNode
                        // back-reference is set separately.
                        xmlFile.Root.ChildNodes.Add(copyInfo.Root);
                        copyInfo.Root.ParentNode = xmlFile.Root;
                        copyInfo = null;
                    }
                }
                XmlNode root = xmlFile.Root;
                XmlNode rdfNode;
                // When no rdf:RDF is found under the root, one is created that declares the rdf
                // namespace itself.
                rdfNode = root.SelectSingleNode("rdf:RDF");
                if (rdfNode == null)
                {
                    rdfNode = new XmlNode(nameCache.GetName("rdf:RDF"));
                    rdfNode.Attributes = new Dictionary<XmlName, string>();
                    rdfNode.Attributes[nameCache.GetName("xmlns:rdf")] = "http://www.w3.org/1999/02/22-rdf-syntax-ns#";
                    rdfNode.XmlNamespace = nameCache.GetName("xmlns:rdf");
                    xmlFile.Root.ChildNodes.Add(rdfNode);
                    rdfNode.ParentNode = xmlFile.Root;
                }
                // The description is chosen by the namespace declaration passed as the second
                // argument. A newly created one also gets dc:format set to application/pdf, which
                // later updates do not touch.
                XmlNode dcNode = rdfNode.SelectSingleNode("rdf:Description", "xmlns:dc", null);
                if (dcNode == null)
                {
                    dcNode = new XmlNode(nameCache.GetName("rdf:Description"));
                    dcNode.Attributes = new Dictionary<XmlName, string>();
                    dcNode.Attributes[nameCache.GetName("rdf:about")] = "";
                    dcNode.Attributes[nameCache.GetName("xmlns:dc")] = "http://purl.org/dc/elements/1.1/";
                    rdfNode.ChildNodes.Add(dcNode);
                    dcNode.ParentNode = rdfNode;
                    XmlNode formatNode = new XmlNode(nameCache.GetName("dc:format"));
                    formatNode.Content = "application/pdf";
                    dcNode.ChildNodes.Add(formatNode);
                    formatNode.ParentNode = dcNode;
                }
                // Each description is found or created before its update method runs, so the
                // update methods never receive null.
                UpdateDublinCore(dcNode, nameCache, info);
                XmlNode pdfNode = rdfNode.SelectSingleNode("rdf:Description", "xmlns:pdf", null);
                if (pdfNode == null)
                {
                    pdfNode = new XmlNode(nameCache.GetName("rdf:Description"));
                    pdfNode.Attributes = new Dictionary<XmlName, string>();
                    pdfNode.Attributes[nameCache.GetName("rdf:about")] = "";
                    pdfNode.Attributes[nameCache.GetName("xmlns:pdf")] = "http://ns.adobe.com/pdf/1.3/";
                    rdfNode.ChildNodes.Add(pdfNode);
                    pdfNode.ParentNode = rdfNode;
                }
                UpdatePdfProperties(pdfNode, nameCache, info);
                XmlNode xmpNode = rdfNode.SelectSingleNode("rdf:Description", "xmlns:xmp", null);
                if (xmpNode == null)
                {
                    xmpNode = new XmlNode(nameCache.GetName("rdf:Description"));
                    xmpNode.Attributes = new Dictionary<XmlName, string>();
                    xmpNode.Attributes[nameCache.GetName("rdf:about")] = "";
                    xmpNode.Attributes[nameCache.GetName("xmlns:xmp")] = "http://ns.adobe.com/xap/1.0/";
                    rdfNode.ChildNodes.Add(xmpNode);
                    xmpNode.ParentNode = rdfNode;
                }
                UpdateXmpBasic(xmpNode, nameCache, info);
                // PDF/A data is touched only when enabled. Without it, an existing extension or
                // pdfaid description is left unchanged.
                if (this.pdfaEnabled)
                {
                    XmlNode extensionNode = rdfNode.SelectSingleNode("rdf:Description", "xmlns:pdfaExtension", null);
                    if (extensionNode != null)
                    {
                        // The separate pdfaid description that the template creates is removed,
                        // and the identification is rewritten on the extension node instead. The
                        // inequality test stops the extension node itself from being deleted once
                        // it also declares xmlns:pdfaid, which happens after its first refresh.
                        XmlNode pdfaIdNode = rdfNode.SelectSingleNode("rdf:Description", "xmlns:pdfaid", null);
                        if (pdfaIdNode != null && pdfaIdNode != extensionNode)
                        {
                            rdfNode.ChildNodes.Remove(pdfaIdNode);
                        }
                        UpdatePdfAExtension(extensionNode, nameCache);
                    }
                    else
                    {
                        // With the defaults this produces <pdfaid:part>1</pdfaid:part> and
                        // <pdfaid:conformance>B</pdfaid:conformance>. XmlRawNode carries the text
                        // into the output as it is.
                        string pdfaExtension = string.Format(PdfAExtensionTemplate, this.pdfaPart, this.pdfaConformance);
                        extensionNode = new XmlRawNode(pdfaExtension);
                        rdfNode.ChildNodes.Add(extensionNode);
                        extensionNode.ParentNode = rdfNode;
                    }
                }
                // Same reasoning as the Metadata setter: the packet is rewritten unfiltered, from
                // an empty stream.
                this.metadataStream[PdfNames.Filter] = null;
                this.metadataStream.InternalStream.SetLength(0L);
                // The header is written straight to the stream before the XML writer is created,
                // so it comes before the root element.
                ContentStreamWriter.WriteString(this.metadataStream.InternalStream, "<?xpacket begin=\"\" id=\"W5M0MpCehiHzreSzNTczkc9d\"?>\r\n");
                System.Xml.XmlWriterSettings xmlSettings = new System.Xml.XmlWriterSettings();
                xmlSettings.Encoding = System.Text.Encoding.UTF8;
                xmlSettings.Indent = true;
                // With character checking off, content such as titles can hold characters that are
                // invalid in XML without the writer throwing. The declaration is omitted because
                // the packet opens with the xpacket instruction instead.
                xmlSettings.CheckCharacters = false;
                xmlSettings.OmitXmlDeclaration = true;
                System.Xml.XmlWriter output = System.Xml.XmlWriter.Create(this.metadataStream.InternalStream, xmlSettings);
                xmlFile.Root.Save(output);
                // The writer buffers its output, so it must be flushed before the trailer goes
                // onto the same stream; otherwise the trailer could land inside or before the XML.
                output.Flush();
                ContentStreamWriter.WriteString(this.metadataStream.InternalStream, "\r\n<?xpacket end=\"w\"?>");
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Fills the Dublin Core description. Title and description are rebuilt as rdf:Alt lists
        /// with one x-default entry, and creator is rebuilt as an rdf:Seq holding the single
        /// author. Subject is rewritten only when keywords are present.
        /// </summary>
        void UpdateDublinCore(XmlNode description, XmlNameCache nameCache, PdfDocumentInformation info)
        {
            XmlNode titleNode;
            titleNode = description.SelectSingleNode("dc:title");
            if (titleNode == null)
            {
                titleNode = new XmlNode(nameCache.GetName("dc:title"));
                description.ChildNodes.Add(titleNode);
                titleNode.ParentNode = description;
            }
            // Clearing drops every earlier alternative, including entries in other languages.
            titleNode.ChildNodes.Clear();
            XmlNode containerNode = new XmlNode(nameCache.GetName("rdf:Alt"));
            titleNode.ChildNodes.Add(containerNode);
            containerNode.ParentNode = titleNode;
            XmlNode itemNode = new XmlNode(nameCache.GetName("rdf:li"));
            containerNode.ChildNodes.Add(itemNode);
            itemNode.ParentNode = containerNode;
            itemNode.Attributes = new Dictionary<XmlName, string>();
            itemNode.Attributes[nameCache.GetName("xml:lang")] = "x-default";
            itemNode.Content = info.Title;
            XmlNode descriptionNode;
            descriptionNode = description.SelectSingleNode("dc:description");
            if (descriptionNode == null)
            {
                descriptionNode = new XmlNode(nameCache.GetName("dc:description"));
                description.ChildNodes.Add(descriptionNode);
                descriptionNode.ParentNode = description;
            }
            descriptionNode.ChildNodes.Clear();
            containerNode = new XmlNode(nameCache.GetName("rdf:Alt"));
            descriptionNode.ChildNodes.Add(containerNode);
            containerNode.ParentNode = descriptionNode;
            itemNode = new XmlNode(nameCache.GetName("rdf:li"));
            containerNode.ChildNodes.Add(itemNode);
            itemNode.ParentNode = containerNode;
            itemNode.Attributes = new Dictionary<XmlName, string>();
            itemNode.Attributes[nameCache.GetName("xml:lang")] = "x-default";
            itemNode.Content = info.Subject;
            string[] keywords;
            // info.Keywords is dereferenced here, so it must not be null. When it is empty, an
            // existing dc:subject stays as it was.
            if (info.Keywords.Length > 0)
            {
                XmlNode subjectNode;
                subjectNode = description.SelectSingleNode("dc:subject");
                if (subjectNode == null)
                {
                    subjectNode = new XmlNode(nameCache.GetName("dc:subject"));
                    description.ChildNodes.Add(subjectNode);
                    subjectNode.ParentNode = description;
                }
                subjectNode.ChildNodes.Clear();
                XmlNode bagNode = new XmlNode(nameCache.GetName("rdf:Bag"));
                subjectNode.ChildNodes.Add(bagNode);
                bagNode.ParentNode = subjectNode;
                // Commas and semicolons both separate keywords, and each entry is trimmed. "pdf;
                // report,draft" gives pdf, report and draft, while "a,,b" gives an empty middle
                // item.
                keywords = info.Keywords.Split(new char[] { ',', ';' });
                for (int idx = 0; idx < keywords.Length; idx++)
                {
                    itemNode = new XmlNode(nameCache.GetName("rdf:li"));
                    bagNode.ChildNodes.Add(itemNode);
                    itemNode.ParentNode = bagNode;
                    itemNode.Content = keywords[idx].Trim();
                }
            }
            XmlNode creatorNode;
            creatorNode = description.SelectSingleNode("dc:creator");
            if (creatorNode == null)
            {
                creatorNode = new XmlNode(nameCache.GetName("dc:creator"));
                description.ChildNodes.Add(creatorNode);
                creatorNode.ParentNode = description;
            }
            // Only one author entry is written, so the whole Author string becomes a single item.
            creatorNode.ChildNodes.Clear();
            containerNode = new XmlNode(nameCache.GetName("rdf:Seq"));
            creatorNode.ChildNodes.Add(containerNode);
            containerNode.ParentNode = creatorNode;
            itemNode = new XmlNode(nameCache.GetName("rdf:li"));
            containerNode.ChildNodes.Add(itemNode);
            itemNode.ParentNode = containerNode;
            itemNode.Content = info.Author;
        }
        /// <summary>
        /// pdf:Keywords takes the unsplit keyword string, unlike dc:subject. Both this node and
        /// pdf:Producer are reused when present and created otherwise.
        /// </summary>
        void UpdatePdfProperties(XmlNode description, XmlNameCache nameCache, PdfDocumentInformation info)
        {
            XmlNode keywordsNode;
            keywordsNode = description.SelectSingleNode("pdf:Keywords");
            if (keywordsNode == null)
            {
                keywordsNode = new XmlNode(nameCache.GetName("pdf:Keywords"));
                description.ChildNodes.Add(keywordsNode);
                keywordsNode.ParentNode = description;
            }
            keywordsNode.Content = info.Keywords;
            XmlNode producerNode;
            producerNode = description.SelectSingleNode("pdf:Producer");
            if (producerNode == null)
            {
                producerNode = new XmlNode(nameCache.GetName("pdf:Producer"));
                description.ChildNodes.Add(producerNode);
                producerNode.ParentNode = description;
            }
            producerNode.Content = info.Producer;
        }
        /// <summary>
        /// The dates are formatted by PdfStringConverter.FormatXmpDate before they are stored.
        /// </summary>
        void UpdateXmpBasic(XmlNode description, XmlNameCache nameCache, PdfDocumentInformation info)
        {
            XmlNode creatorToolNode;
            creatorToolNode = description.SelectSingleNode("xmp:CreatorTool");
            if (creatorToolNode == null)
            {
                creatorToolNode = new XmlNode(nameCache.GetName("xmp:CreatorTool"));
                description.ChildNodes.Add(creatorToolNode);
                creatorToolNode.ParentNode = description;
            }
            // Creator is stored as xmp:CreatorTool, not as a Dublin Core creator.
            creatorToolNode.Content = info.Creator;
            XmlNode createDateNode;
            createDateNode = description.SelectSingleNode("xmp:CreateDate");
            if (createDateNode == null)
            {
                createDateNode = new XmlNode(nameCache.GetName("xmp:CreateDate"));
                description.ChildNodes.Add(createDateNode);
                createDateNode.ParentNode = description;
            }
            createDateNode.Content = PdfStringConverter.FormatXmpDate(info.CreationDate);
            XmlNode modifyDateNode;
            modifyDateNode = description.SelectSingleNode("xmp:ModifyDate");
            if (modifyDateNode == null)
            {
                modifyDateNode = new XmlNode(nameCache.GetName("xmp:ModifyDate"));
                description.ChildNodes.Add(modifyDateNode);
                modifyDateNode.ParentNode = description;
            }
            modifyDateNode.Content = PdfStringConverter.FormatXmpDate(info.ModifyDate);
        }
        /// <summary>
        /// Refreshes an existing extension description. It declares the pdfaid, pdfaSchema and
        /// pdfaProperty prefixes on it and writes part and conformance as its own children. It only
        /// makes sure a pdfaExtension:schemas child exists, without changing that child's contents.
        /// </summary>
        void UpdatePdfAExtension(XmlNode description, XmlNameCache nameCache)
        {
            SetNamespace(description, "pdfaid", "http://www.aiim.org/pdfa/ns/id/", nameCache);
            SetNamespace(description, "pdfaSchema", "http://www.aiim.org/pdfa/ns/schema#", nameCache);
            SetNamespace(description, "pdfaProperty", "http://www.aiim.org/pdfa/ns/property#", nameCache);
            SetChildContent(description, "pdfaid:part", pdfaPart, nameCache);
            SetChildContent(description, "pdfaid:conformance", pdfaConformance, nameCache);
            GetOrAddChild(description, "pdfaExtension:schemas", nameCache);
        }
        /// <summary>
        /// Either way the attribute ends up holding namespaceUri; it is written only when it is
        /// missing or differs.
        /// </summary>
        void SetNamespace(XmlNode node, string prefix, string namespaceUri, XmlNameCache nameCache)
        {
            XmlName attributeName = nameCache.GetName("xmlns:" + prefix);
            if (node.Attributes.ContainsKey(attributeName))
            {
                string currentUri = node.Attributes[attributeName];
                if (currentUri != namespaceUri)
                {
                    node.Attributes[attributeName] = namespaceUri;
                }
            }
            else
            {
                node.Attributes[attributeName] = namespaceUri;
            }
        }
        /// <summary>
        /// Returns the first existing child with that name, or appends a new one with no content.
        /// </summary>
        XmlNode GetOrAddChild(XmlNode parent, string name, XmlNameCache nameCache)
        {
            XmlNode child;
            child = parent.SelectSingleNode(name);
            if (child == null)
            {
                child = new XmlNode(nameCache.GetName(name));
                parent.ChildNodes.Add(child);
            }
            return child;
        }
        /// <summary>
        /// Overwrites whatever content the child had; repeated calls never add a second child of
        /// the same name.
        /// </summary>
        XmlNode SetChildContent(XmlNode parent, string name, string content, XmlNameCache nameCache)
        {
            XmlNode child;
            child = GetOrAddChild(parent, name, nameCache);
            child.Content = content;
            return child;
        }
        /// <summary>
        /// Makes sure schemasNode has an rdf:Bag child, then refreshes the pdf, xmpMM and pdfaid
        /// schema entries inside it. Each entry is matched by its namespace URI, so calling it
        /// again does not duplicate entries.
        /// </summary>
        void UpdateExtensionSchemas(XmlNode schemasNode, XmlNameCache nameCache)
        {
            XmlNode bagNode = GetOrAddChild(schemasNode, "rdf:Bag", nameCache);
            UpdatePdfSchemaDescription(bagNode.ChildNodes, nameCache);
            UpdateMediaManagementSchemaDescription(bagNode.ChildNodes, nameCache);
            UpdatePdfAIdSchemaDescription(bagNode.ChildNodes, nameCache);
        }
        /// <summary>
        /// Declares the pdf schema, listing Trapped as a Text property.
        /// </summary>
        void UpdatePdfSchemaDescription(List<XmlNode> schemas, XmlNameCache nameCache)
        {
            XmlNode schemaNode = FindOrAddItem(schemas, "pdfaSchema:namespaceURI", "http://ns.adobe.com/pdf/1.3/", nameCache);
            SetChildContent(schemaNode, "pdfaSchema:namespaceURI", "http://ns.adobe.com/pdf/1.3/", nameCache);
            SetChildContent(schemaNode, "pdfaSchema:prefix", "pdf", nameCache);
            SetChildContent(schemaNode, "pdfaSchema:schema", "Adobe PDF Schema", nameCache);
            XmlNode propertyNode = GetOrAddChild(schemaNode, "pdfaSchema:property", nameCache);
            XmlNode seqNode = GetOrAddChild(propertyNode, "rdf:Seq", nameCache);
            UpdatePropertyDescription(seqNode.ChildNodes, "Trapped", "internal", "A name object indicating whether the document has been modified to include trapping information", "Text", nameCache);
        }
        /// <summary>
        /// Declares the xmpMM schema, listing InstanceID as a URI property.
        /// </summary>
        void UpdateMediaManagementSchemaDescription(List<XmlNode> schemas, XmlNameCache nameCache)
        {
            XmlNode schemaNode = FindOrAddItem(schemas, "pdfaSchema:namespaceURI", "http://ns.adobe.com/xap/1.0/mm/", nameCache);
            SetChildContent(schemaNode, "pdfaSchema:namespaceURI", "http://ns.adobe.com/xap/1.0/mm/", nameCache);
            SetChildContent(schemaNode, "pdfaSchema:prefix", "xmpMM", nameCache);
            SetChildContent(schemaNode, "pdfaSchema:schema", "XMP Media Management Schema", nameCache);
            XmlNode propertyNode = GetOrAddChild(schemaNode, "pdfaSchema:property", nameCache);
            XmlNode seqNode = GetOrAddChild(propertyNode, "rdf:Seq", nameCache);
            UpdatePropertyDescription(seqNode.ChildNodes, "InstanceID", "internal", "UUID based identifier for specific incarnation of a document", "URI", nameCache);
        }
        /// <summary>
        /// Declares the pdfaid schema with its part, amd and conformance properties.
        /// </summary>
        void UpdatePdfAIdSchemaDescription(List<XmlNode> schemas, XmlNameCache nameCache)
        {
            XmlNode schemaNode = FindOrAddItem(schemas, "pdfaSchema:namespaceURI", "http://www.aiim.org/pdfa/ns/id/", nameCache);
            SetChildContent(schemaNode, "pdfaSchema:namespaceURI", "http://www.aiim.org/pdfa/ns/id/", nameCache);
            SetChildContent(schemaNode, "pdfaSchema:prefix", "pdfaid", nameCache);
            SetChildContent(schemaNode, "pdfaSchema:schema", "PDF/A ID Schema", nameCache);
            XmlNode propertyNode = GetOrAddChild(schemaNode, "pdfaSchema:property", nameCache);
            XmlNode seqNode = GetOrAddChild(propertyNode, "rdf:Seq", nameCache);
            UpdatePropertyDescription(seqNode.ChildNodes, "part", "internal", "Part of PDF/A standard", "Integer", nameCache);
            UpdatePropertyDescription(seqNode.ChildNodes, "amd", "internal", "Amendment of PDF/A standard", "Text", nameCache);
            UpdatePropertyDescription(seqNode.ChildNodes, "conformance", "internal", "Conformance level of PDF/A standard", "Text", nameCache);
        }
        /// <summary>
        /// The property is matched by its pdfaProperty:name, and all four fields are then
        /// rewritten, so stale descriptions or types are corrected in place.
        /// </summary>
        void UpdatePropertyDescription(List<XmlNode> properties, string name, string category, string description, string valueType, XmlNameCache nameCache)
        {
            XmlNode propertyNode = FindOrAddItem(properties, "pdfaProperty:name", name, nameCache);
            SetChildContent(propertyNode, "pdfaProperty:category", category, nameCache);
            SetChildContent(propertyNode, "pdfaProperty:description", description, nameCache);
            SetChildContent(propertyNode, "pdfaProperty:name", name, nameCache);
            SetChildContent(propertyNode, "pdfaProperty:valueType", valueType, nameCache);
        }
        /// <summary>
        /// Linear scan that takes the first item whose named child holds exactly fieldValue; the
        /// comparison is an ordinal, case-sensitive string equality. If none matches, a new
        /// resource item is appended and returned empty for the caller to fill.
        /// </summary>
        XmlNode FindOrAddItem(List<XmlNode> items, string fieldName, string fieldValue, XmlNameCache nameCache)
        {
            XmlNode result = null;
            for (int idx = 0; idx < items.Count; idx++)
            {
                XmlNode item = items[idx];
                XmlNode field;
                field = item.SelectSingleNode(fieldName);
                if (field != null && field.Content == fieldValue)
                {
                    result = items[idx];
                    break;
                }
            }
            if (result == null)
            {
                result = AddResourceItem(items, nameCache);
            }
            return result;
        }
        /// <summary>
        /// rdf:parseType Resource makes RDF read the item's child elements as properties of one
        /// unnamed resource.
        /// </summary>
        XmlNode AddResourceItem(List<XmlNode> items, XmlNameCache nameCache)
        {
            XmlNode item = new XmlNode(nameCache.GetName("rdf:li"));
            item.Attributes[nameCache.GetName("rdf:parseType")] = "Resource";
            items.Add(item);
            return item;
        }
    }

    #endregion PdfXmpMetadata
}

/*
 * Manages a PDF document's fillable form through the catalog's AcroForm dictionary, creating that
 * dictionary with an empty Fields array when the catalog has none. New fields are merged into the
 * Fields tree by matching /T names level by level. Removing a field detaches its dictionary and
 * prunes parents left with no kids. ResetForm rebuilds the field collection from the COS tree,
 * links each widget to the page whose Annots array holds it, and clears modified flags. Form data
 * is imported and exported as FDF, XFDF or XML, always walking the same Fields tree. Flattening
 * writes fields into the pages and then swaps in an empty AcroForm dictionary.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Text;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Xml;
using XmlNode = Mivoza.Pdf.Core.Xml.XmlNode;
using XmlDocument = Mivoza.Pdf.Core.Xml.XmlDocument;

using Mivoza.Pdf.Pcl;
namespace Mivoza.Pdf.Forms
{
	/// <summary>
	/// Represents the PDF fillable form.
	/// </summary>
	public class PdfForm
	{
		/// <summary>
		/// Starts as an empty dictionary in the constructor; this class only stores it and exposes
		/// it through StyleSheetData.
		/// </summary>
		private Dictionary<string, object> styleSheetData; 

        private bool automaticLinefeeds;
        /// <summary>
        /// The catalog's AcroForm dictionary; every lookup, registration, removal and export reads
        /// its Fields array, and ResetFormCollection replaces it with a new one.
        /// </summary>
        private PdfCosDictionary acroFormDictionary;
        private PdfFixedDocument document;
        /// <summary>
        /// The form-level field collection; ResetForm clears it and refills it from the COS Fields
        /// array.
        /// </summary>
        private PdfFieldCollection childElements;
        private PdfCalculatedFieldCollection calculatedFields;

		#region Constructors (1) 


        internal PdfForm(PdfFixedDocument document, PdfCosDictionary cosDocumentCatalog)
		{
            this.document = document;
            // The as cast gives null both when the catalog has no AcroForm entry and when that
            // entry is not a dictionary.
            this.acroFormDictionary = (cosDocumentCatalog[PdfNames.AcroForm] as PdfCosDictionary);
            
            // The new dictionary is stored back into the catalog, so a new document gets a Fields
            // array for RegisterField and the exports to use.
            if (this.acroFormDictionary == null)
            {
                this.acroFormDictionary = new PdfCosDictionaryContainer();
                this.acroFormDictionary[PdfNames.Fields] = new PdfCosArray();

                cosDocumentCatalog[PdfNames.AcroForm] = this.acroFormDictionary;
            }
            this.childElements = new PdfFieldCollection(this);
            this.calculatedFields = new PdfCalculatedFieldCollection(this);

            styleSheetData = new Dictionary<string, object>();
        }

		#endregion Constructors 

		#region Properties (7) 

        internal bool AutomaticLinefeeds
        {
            get { return automaticLinefeeds; }
            set { automaticLinefeeds = value; }
        }

        internal Dictionary<string, object> StyleSheetData
        {
            get { return styleSheetData; }
            set { styleSheetData = value; }
        }

        internal PdfCosDictionary CosDictionary
        {
            get { return acroFormDictionary; }
            set { acroFormDictionary = value; }
        }

        internal PdfFixedDocument Document
        {
            get { return document; }
        }
		/// <summary>
		/// Gets form fields collection
		/// </summary>
		public PdfFieldCollection Fields
		{
            get { return childElements; }
		}
		/// <summary>
		/// Gets form calculated fields collection.
		/// </summary>
		public PdfCalculatedFieldCollection CalculatedFields
		{
            get { return calculatedFields; }
		}
		/// <summary>
		/// Gets or sets a Boolean value indicating whether to display the content of the widget annotations of the form fields - true, if viewers should regenerate icons of the widget annotations. Otherwise - false.
		/// </summary>
		public bool NeedAppearances
		{ 
			get 
			{
                
                // An absent /NeedAppearances entry reads as false; the setter always writes an
                // explicit boolean object.
                return acroFormDictionary.GetKeyValueAsBool("/NeedAppearances", false);
			}
			set
			{
                acroFormDictionary[PdfNames.NeedAppearances] = new PdfCosBoolean(value);
			}
		}

		#endregion Properties 

		#region Methods 

        /// <summary>
        /// When a field with this name already exists, the new field's widgets move onto it and no
        /// new COS node is added. Otherwise the new field's ancestor dictionaries are matched by /T
        /// against the Fields tree, and the first level with no match is attached there.
        /// </summary>
        internal void RegisterField(PdfField field, string name)
        {
            PdfField existingField;

            if (childElements[name] != null)
            {
                existingField = childElements[name];
                existingField.SeparateWidget();

                field.SeparateWidget();

                for (int i = 0; i < field.Widgets.Count; i++)
                {
                    // Each widget's link to the new field is cleared before it is added to the
                    // existing field's widget list.
                    field.Widgets[i].Field = null;

                    existingField.Widgets.Add(field.Widgets[i]);
                }
            }
            else
            {
                PdfCosDictionary nodeGroup = null;

                PdfCosArray cosFields = acroFormDictionary[PdfNames.Fields] as PdfCosArray;
                // The list runs from the root ancestor down: tokens[0] is checked against the
                // top-level Fields array, and each later token is matched one Kids level deeper.
                List<PdfCosDictionary> tokens = field.AncestorDictionaries;

                // If the root ancestor dictionary is already in the top-level array, nothing more
                // is done.
                if (cosFields.IndexOf(tokens[0]) == -1)
                {
                    for (int i = 0; i < tokens.Count; i++)
                    {
                        bool node = false; 

                        string token = tokens[i].GetKeyValueAsString("/T", "");
                        // Example: a new field "a.b" has ancestors [a, b], and "a" already exists
                        // at the top level. At i=0, "a" matches, nodeGroup becomes the existing
                        // "a" and the search moves into its Kids. At i=1, "b" has no match, so "b"
                        // is parented to the existing "a" and added to its Kids.
                        for (int j = 0; j < cosFields.Length; j++)
                        {
                            PdfCosDictionary cosField = cosFields[j] as PdfCosDictionary;
                            string cosToken = cosField.GetKeyValueAsString("/T", "");
                            if (cosToken == token)
                            {
                                node = true;
                                nodeGroup = cosField;
                                cosFields = nodeGroup[PdfNames.Kids] as PdfCosArray;
                                break;
                            }
                        }
                        if (node)
                        {
                            // The full name already exists as a node. PdfFieldFactory.GetWidget is
                            // called on both dictionaries, then each entry in the new dictionary's
                            // Kids is appended to the existing node's Kids and reparented to it.
                            if (i +1 == tokens.Count)
                            {
                                PdfFieldFactory.GetWidget(nodeGroup);
                                PdfFieldFactory.GetWidget(tokens[i]); 

                                PdfCosArray nodeFields = nodeGroup[PdfNames.Kids] as PdfCosArray;
                                PdfCosArray fieldFields = tokens[i][PdfNames.Kids] as PdfCosArray;

                                for (int j = 0; j < fieldFields.Length; j ++)
                                {
                                    PdfCosDictionary  fK = fieldFields[j] as PdfCosDictionary;
                                    nodeFields.Add(fK);

                                    fK[PdfNames.Parent] = nodeGroup;
                                }
                            }
                        }
                        else
                        {
                            // At the top level (no match yet) Parent is cleared; deeper down, the
                            // dictionary is parented to the last matched node.
                            if (nodeGroup != null)
                            {
                                tokens[i][PdfNames.Parent] = nodeGroup;
                            }
                            else
                            {
                                tokens[i][PdfNames.Parent] = null;
                            }

                            cosFields.Add(tokens[i]);

                            // The walk ends at the first unmatched level; deeper tokens are not
                            // visited.
                            return;
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Walks up from the field's dictionary, unlinking each node from its parent's Kids. It
        /// stops at the first parent that still has other kids. Example: for a.b.c where b holds
        /// only c, c leaves b's Kids, b is now empty and leaves a's Kids, and if a still holds d
        /// the walk stops there. If the walk reaches a node with no parent, that node is removed
        /// from the top-level Fields array.
        /// </summary>
        internal void RemoveField(PdfField field)
        {
            PdfCosDictionary parentCosField = field.FieldDictionary;
            PdfCosDictionary parent = parentCosField[PdfNames.Parent] as PdfCosDictionary;
            while (parent != null)
            {
                PdfCosArray siblings = parent[PdfNames.Kids] as PdfCosArray;
                if (siblings == null)
                {
                    break;
                }

                // The Parent link is cleared before the node is taken out of the sibling array, so
                // the detached dictionary no longer points into the tree.
                parentCosField[PdfNames.Parent] = null;

                siblings.Remove(parentCosField);

                // A parent that still has kids is kept. Setting parentCosField to null skips the
                // top-level removal below.
                if (siblings.Length > 0)
                {
                    parentCosField = null;

                    break;
                }


                // The parent is now empty, so it becomes the next node to unlink.
                parentCosField = parent;
                parent = parentCosField[PdfNames.Parent] as PdfCosDictionary;
            }

            // This also covers a top-level field whose dictionary never had a Parent: the loop
            // body does not run and the field is removed directly.
            if (parentCosField != null)
            {
                PdfCosArray fields = CosDictionary[PdfNames.Fields] as PdfCosArray;
                fields.Remove(parentCosField);
            }
        }

        /// <summary>
        /// Rebuilds the form's object model from the COS Fields tree, then ties each widget to its
        /// page.
        /// </summary>
        internal void ResetForm()
        {
            if (acroFormDictionary == null)
                return;

            childElements.Clear();

            PdfCosArray el = acroFormDictionary[PdfNames.Fields] as PdfCosArray;

            for (int i = 0; i < el.Length; i++)
            {
                PdfCosDictionary cosField = el[i] as PdfCosDictionary;

                // Top-level entries with no /Parent get the AcroForm dictionary as their Parent,
                // and their modified flag is cleared.
                if (cosField != null && cosField[PdfNames.Parent] == null)
                {
                    cosField[PdfNames.Parent] = acroFormDictionary;

                    cosField.IsModified = false;
                }
            }

            if (el != null)
            {
                // The collection cleared above is refilled from the top-level array by
                // PdfFieldFactory.AddFields.
                PdfFieldFactory.AddFields(el, childElements);
            }

            for (int i = 0; i < childElements.Count; i++)
            {
                PdfField field = childElements[i];

                field.Form = this;


                // Each widget is looked up in every page's Annots array in page order, and the
                // first page containing its annotation dictionary wins. Example: a widget listed
                // only on the third page is found at k=2; the field is added to Pages[2].Fields
                // and the widget's Page is set. A widget found on no page keeps index -1 and is
                // left unassigned.
                for (int j = 0; j < field.Widgets.Count; j++)
                {
                    int index = -1;

                    for (int k = 0; k < document.Pages.Count; k++)
                    {
                        PdfCosDictionary pageCosDictionary = document.Pages[k].ContentStreamContainer;

                        PdfCosArray annotations = pageCosDictionary[PdfNames.Annots] as PdfCosArray;

                        if (annotations == null)
                            continue;
                        if (annotations.IndexOf(field.Widgets[j].AnnotationDictionary) != -1)
                        {
                            index = k;

                            break;
                        }
                    }

                    if (index >= 0)
                    {
                        document.Pages[index].Fields.AddInternal(field);

                        field.Widgets[j].Page = document.Pages[index];
                    }
                }
            }

            // After the rebuild, the whole Fields tree, including kids and normal appearances, is
            // marked unmodified.
            el = acroFormDictionary[PdfNames.Fields] as PdfCosArray;

            MarkField(el, false);
        }

        /// <summary>
        /// Drops all fields by replacing the AcroForm dictionary with a fresh one holding an empty
        /// Fields array and storing it in the catalog. The old field dictionaries are no longer
        /// reachable through AcroForm.
        /// </summary>
        internal void ResetFormCollection()
        {
            childElements.Clear();

            acroFormDictionary = new PdfCosDictionaryContainer();
            acroFormDictionary[PdfNames.Fields] = new PdfCosArray();

            document.File.Catalog[PdfNames.AcroForm] = acroFormDictionary;
        }

        /// <summary>
        /// Recursively sets the modified flag on every dictionary in the array and in all nested
        /// Kids. For each one with an /AP dictionary, SetModified is called on it; of its entries,
        /// only /N has its flag set directly.
        /// </summary>
        internal void MarkField(PdfCosArray cosFields, bool flag )
        {
            for (int j = 0; j < cosFields.Length; j++)
            {
                PdfCosDictionary cosField = cosFields[j] as PdfCosDictionary;

                if (cosField != null)
                {
                    cosField.IsModified = flag;

                    PdfCosArray kids = cosField[PdfNames.Kids] as PdfCosArray;
                    if (kids != null)
                    {
                        MarkField(kids, flag);
                    }

                    PdfCosDictionary ap = cosField[PdfNames.AP] as PdfCosDictionary;

                    if (ap != null)
                    {
                        ap.SetModified(flag);

                        PdfCosDictionary cosDictionary = ap[PdfNames.N] as PdfCosDictionary;

                        if (cosDictionary != null)
                        {
                            cosDictionary.IsModified = flag;

                            cosDictionary.SetModified(flag);
                        }
                    }
                }
            }

          
        }
		#region Import data


		/// <summary>
		/// Imports the form data into the opened document.
		/// </summary>
		/// <param name="stream">The stream containing imported form data.</param> 
		/// <param name="dataFormat">The format of imported form data.</param> 
		public void ImportData(Stream stream, PdfFormDataFormat dataFormat)
		{
			// The three checks are independent. A format matching none of them imports nothing and
			// raises no error.
			if (dataFormat == PdfFormDataFormat.FDF)
			{
                FdfFileReader reader = FdfFileReader.Parse(stream);
				this.ImportFdfData(reader);
			}
			if (dataFormat == PdfFormDataFormat.XFDF)
			{
                XFdfFileReader reader = XFdfFileReader.Read(stream);
				this.ImportXFdfData(reader);
			}
			if (dataFormat == PdfFormDataFormat.XML)
			{
				ImportXmlData(stream);
			}
		}

        /// <summary>
        /// FDF fields are matched by full name; names with no field in the form are skipped. An
        /// exception from one field is swallowed, so the remaining fields still import.
        /// </summary>
        internal void ImportFdfData(FdfFileReader reader)
        {
            for (int i = 0; i < reader.Fields.Count; i++)
            {
                FdfField fdfField = reader.Fields[i];
                PdfField field = this.Fields[fdfField.FullName];
                if (field != null)
                {
                    try
                    {
                        field.ImportFdfData(fdfField);
                    }
                    catch
                    { }
                }
            }
        }

        internal void ImportXFdfData(XFdfFileReader reader)
        {
            XFdfFieldCollection xFdfFields = reader.Fields;
            if (xFdfFields != null)
            {
                for (int i = 0; i < xFdfFields.Count; i++)
                {
                    // XFDF entries are matched by Name, with the same skip-and-swallow handling as
                    // the FDF import.
                    PdfField field = this.Fields[xFdfFields[i].Name];
                    if (field != null)
                    {
                        try
                        {
                            field.ImportXfdfData(xFdfFields[i]);
                        }
                        catch
                        { }
                    }
                }
            }
        }

        private void ImportXmlData(Stream stream)
        {   XmlDocument doc = new XmlDocument();
            doc.Load(stream);

            // Only a document whose root element is named "fields" is accepted.
            if (doc.Root.Name.Value != "fields")
                throw new ArgumentException("The XML form data stream is not valid");

            ImportXmlNodes(doc.Root.ChildNodes);
        }

        /// <summary>
        /// Visits every node at every depth. For each one it builds a dotted field name from the
        /// node's ancestors up to the "fields" root and imports the node's Content into the field
        /// with that name.
        /// </summary>
        private void ImportXmlNodes(List<XmlNode> nodes)
        {
            // The attribute read here is the one AddXmlField writes for names that cannot be XML
            // element names.
            XmlName xfdfOriginalAttribName = new XmlName("xfdf:original");

            for (int i =0; i < nodes.Count; i++)
            {
                string value = nodes[i].Content;

                XmlNode parentNode = nodes[i].ParentNode;
                string fieldName = "";

                // The name comes from the ancestors, not the node itself. Example: for a node
                // whose parent chain is b, then a, then fields, the first pass gives "b" and the
                // second gives "a.b". Each ancestor contributes its xfdf:original attribute when
                // it is non-empty, otherwise its element name.
                while (parentNode.Name.Value != "fields")
                {
                    if (fieldName.Length > 0)
                    {
                        fieldName = "." + fieldName;
                    }
                    if (parentNode.Attributes[xfdfOriginalAttribName] != null &&
                        parentNode.Attributes[xfdfOriginalAttribName] != "")
                    {
                        fieldName = parentNode.Attributes[xfdfOriginalAttribName] + fieldName;
                    }
                    else 
                    {
                        fieldName = parentNode.Name.Value + fieldName;
                    }
                    parentNode = parentNode.ParentNode;
                }

                // A direct child of the root has an empty name here and is imported only if a
                // field is found under "".
                PdfField field = this.Fields[fieldName];
                if (field != null)
                {
                    try
                    {                       
                        field.ImportValue(value);
                    }
                    catch
                    { }
                }

                // Recursion continues into children whether or not a field matched, so nested
                // elements are always visited.
                if (nodes[i].ChildNodes != null)
                {
                    ImportXmlNodes(nodes[i].ChildNodes);
                }
            }
        }

		#endregion Import data
		#region Export data


		/// <summary>
		/// Exports the form data into the stream.
		/// </summary>
		/// <param name="stream">The stream where the form data will be saved.</param> 
		/// <param name="format">The format for exported form data.</param>
		/// <param name="pdfFileName">The path to the file containing the form. Required only for the "FDF" or "XFDF" format.</param>
		public void ExportData(Stream stream, PdfFormDataFormat format, string pdfFileName)
		{
            // pdfFileName is used only by the FDF and XFDF writers; the XML export ignores it.
            if (format == PdfFormDataFormat.FDF)
			{
				this.ExportFdfData(stream, pdfFileName);
			}
            if (format == PdfFormDataFormat.XFDF)
			{
				this.ExportXFdfData(stream, pdfFileName);
			}
            if (format == PdfFormDataFormat.XML)
			{
				ExportXmlData(stream);
			}
		}

        /// <summary>
        /// Writes a single indirect object numbered 1. Its /FDF dictionary holds the file name, the
        /// document ID and a copy of the field tree, followed by a trailer whose Root points at
        /// that object.
        /// </summary>
        private void ExportFdfData(Stream stream, string pdfFileName)
        {
            SaveContext st = new SaveContext(0, stream, new NullSecurityHandler(), false);
            ContentStreamWriter.WriteString(stream, "%FDF-1.2\n");

            PdfCosDictionaryContainer fdf = new PdfCosDictionaryContainer();
            fdf.AssignObjectNumber(st, 1);

            PdfCosDictionary cosDictionary = new PdfCosDictionary();
            cosDictionary[PdfNames.F] = new PdfCosString(pdfFileName);
            PdfCosArray idsArr = new PdfCosArray();
            // The document ID hex string is written unchanged as a raw object and used for both
            // entries of the /ID array.
            RawCosObject time = new RawCosObject(PdfStringConverter.ToHexString(this.document.ID));
            idsArr.Add(time);
            idsArr.Add(time);
            cosDictionary[PdfNames.ID] = idsArr;

            PdfCosArray fieldsArr = new PdfCosArray();
            cosDictionary[PdfNames.Fields] = fieldsArr;

            // When the AcroForm dictionary has no Fields array, the FDF still gets an empty
            // /Fields array.
            PdfCosArray fieldsCollection = this.acroFormDictionary[PdfNames.Fields] as PdfCosArray;
            if (fieldsCollection != null)
            {
                for (int i = 0; i < fieldsCollection.Length; i++)
                {
                    PdfCosDictionary field = fieldsCollection[i] as PdfCosDictionary;

                    AddFdfField(fieldsArr, field);
                }
            }

            fdf[PdfNames.FDF] = cosDictionary;
            fdf.Write(st, 1);

            ContentStreamWriter.WriteString(stream, "trailer\n<</Root 1 0 R>>\n");

            stream.Flush();
        }

        /// <summary>
        /// Only dictionaries with a /T entry are exported. A dictionary without one is skipped
        /// together with all of its kids. A named node with no /V is still written, with just its
        /// name and any kids.
        /// </summary>
        private void AddFdfField(PdfCosArray fdfArray, PdfCosDictionary cosDictionary)
        {
            PdfCosObject fieldName = cosDictionary[PdfNames.T];
            if (fieldName != null)
            {
                PdfCosDictionary fdfFieldDict = new PdfCosDictionary();
                fdfFieldDict[PdfNames.T] = fieldName;
              
                PdfCosArray cosKids = cosDictionary[PdfNames.Kids] as PdfCosArray;
                if (cosKids != null)
                {
                    PdfCosArray fieldKidsArray = new PdfCosArray();
                    fdfFieldDict[PdfNames.Kids] = fieldKidsArray;
                    for (int i = 0; i < cosKids.Length; i++)
                    {
                        PdfCosDictionary field = cosKids[i] as PdfCosDictionary;
                        this.AddFdfField(fieldKidsArray, field);
                    }
                }

                PdfCosObject cosValue = cosDictionary[PdfNames.V];
                if (cosValue != null)
                {
                    // The /V object is placed in the new dictionary as-is, without being converted
                    // to a string.
                    fdfFieldDict[PdfNames.V] = cosValue;
                }
                fdfArray.Add(fdfFieldDict);
            }
        }

        private void ExportXFdfData(Stream stream, string pdfFileName)
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Encoding = System.Text.Encoding.UTF8;
            XmlWriter xmlWriter = XmlWriter.Create(stream, settings);

            xmlWriter.WriteStartDocument();

            xmlWriter.WriteStartElement("xfdf", "http://ns.adobe.com/xfdf/");
            xmlWriter.WriteAttributeString("xmlns", "http://ns.adobe.com/xfdf/");
            xmlWriter.WriteStartElement("f");
            xmlWriter.WriteAttributeString("href", pdfFileName);
            xmlWriter.WriteEndElement();       
            xmlWriter.WriteStartElement("ids");

            string id = PdfStringConverter.ToHexString(this.document.ID);
            // Strips the first and last characters of the hex string before writing it as an
            // attribute value; the FDF export writes the full string.
            id = id.Substring(1, id.Length - 2);
            // The same ID is written for both original and modified.
            xmlWriter.WriteAttributeString("original", id);
            xmlWriter.WriteAttributeString("modified", id);

            xmlWriter.WriteEndElement();

            xmlWriter.WriteStartElement("fields");

            PdfCosArray cosFields = this.acroFormDictionary[PdfNames.Fields] as PdfCosArray;
            if (cosFields != null)
            {
                for (int i = 0; i < cosFields.Length; i++)
                {
                    PdfCosDictionary cosField = cosFields[i] as PdfCosDictionary;

                    AddXFdfField(xmlWriter, cosField);
                }
            }

            xmlWriter.WriteEndElement();

            xmlWriter.WriteEndElement();

            xmlWriter.Flush();
        }

        /// <summary>
        /// Writes a field element when the node has a name or has kids, so an unnamed node with
        /// kids appears with an empty name attribute. Kids are written before the node's own value
        /// element.
        /// </summary>
        private void AddXFdfField(XmlWriter xfdfWriter, PdfCosDictionary cosDictionary)
        {
            string fieldName = cosDictionary.GetKeyValueAsString("/T", "");
            string value = cosDictionary.GetKeyValueAsString("/V", "");
            PdfCosArray cosKids = cosDictionary[PdfNames.Kids] as PdfCosArray;
            if (fieldName != "" || cosKids != null)
            {
                xfdfWriter.WriteStartElement("field");
                xfdfWriter.WriteAttributeString("name", fieldName);
                if (cosKids != null)
                {
                    for (int i = 0; i < cosKids.Length; i++)
                    {
                        PdfCosDictionary field = cosKids[i] as PdfCosDictionary;
                        this.AddXFdfField(xfdfWriter, field);
                    }
                }

                if (value != "")
                {
                    xfdfWriter.WriteStartElement("value");
                    // A value whose string form starts with "/" is treated as a PDF name: the
                    // slash is removed and the rest goes through PdfUtils.UnescapeName. Example:
                    // "/Yes" is written as "Yes".
                    if (value.StartsWith("/"))
                    {
                        value = value.Substring(1);
                        value = PdfUtils.UnescapeName(value);
                    }
                    xfdfWriter.WriteString(value); 

                    xfdfWriter.WriteEndElement();
                }

                xfdfWriter.WriteEndElement();
            }
        }

        private void ExportXmlData(Stream stream)
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Encoding = System.Text.Encoding.UTF8;
            XmlWriter xfdfWriter = XmlWriter.Create(stream, settings);

            xfdfWriter.WriteStartDocument();

            xfdfWriter.WriteStartElement("fields");

            PdfCosArray cosFields = this.acroFormDictionary[PdfNames.Fields] as PdfCosArray;
            if (cosFields != null)
            {
                for (int i = 0; i < cosFields.Length; i++)
                {
                    PdfCosDictionary cosField = cosFields[i] as PdfCosDictionary;

                    AddXmlField(xfdfWriter, cosField);
                }
            }

            xfdfWriter.WriteEndElement();

            xfdfWriter.Flush();
        }
        
        /// <summary>
        /// Each named node becomes an element that contains its kids' elements followed by its
        /// value as text. Nodes without /T are skipped together with their kids.
        /// </summary>
        private void AddXmlField(XmlWriter xfdfWriter, PdfCosDictionary cosDictionary)
        {
            string fieldName = cosDictionary.GetKeyValueAsString("/T", "");
            string value = cosDictionary.GetKeyValueAsString("/V", "");
            PdfCosArray cosKids = cosDictionary[PdfNames.Kids] as PdfCosArray;
            if (fieldName != "")
            {
                // Names that cannot stand as XML element names become a "field" element with an
                // xfdf:original attribute, which ImportXmlNodes reads back. Example: "1st" starts
                // with a digit and "First Name" changes under EncodeLocalName, so both take this
                // form; "Name" is written as its own element.
                if (char.IsDigit(fieldName[0]) || XmlConvert.EncodeLocalName(fieldName) != fieldName)
                {
                    xfdfWriter.WriteStartElement("field");
                    xfdfWriter.WriteAttributeString("xfdf", "original", "http://ns.adobe.com/xfdf/", fieldName);
                }
                else 
                { 
                    xfdfWriter.WriteStartElement(fieldName); 
                }

                if (cosKids != null)
                {
                    for (int i = 0; i < cosKids.Length; i++)
                    {
                        PdfCosDictionary field = cosKids[i] as PdfCosDictionary;
                        this.AddXmlField(xfdfWriter, field);
                    }
                }

                if (value != "")
                {
                    if (value.StartsWith("/"))
                    {
                        value = value.Substring(1);
                        value = PdfUtils.UnescapeName(value);
                    }
                    xfdfWriter.WriteString(value);
                }
   
                xfdfWriter.WriteEndElement();
            }
        }
		#endregion Export data
        #region Flatten

		/// <summary>
		/// Flattens all form fields in the opened document.
		/// </summary>
		public void FlattenFields()
		{
            // Every page saves its fields first, while the form still exists; only then is the
            // AcroForm dictionary replaced.
            for (int i = 0; i < this.Document.Pages.Count; i++)
            {
                this.Document.Pages[i].SaveFields();
            }

            ResetFormCollection();
		}
		/// <summary>
		/// Flattens the specified field.
		/// </summary>
		/// <param name="field">The field to flatten.</param>
		public void FlattenField(PdfField field)
		{
            // Widgets are flattened from last to first, so indexes that have not been visited yet
            // stay valid if Flatten removes a widget from the list. The field itself is not
            // removed from the form here.
            for (int i = field.Widgets.Count - 1; i >= 0; i--)
            {
                field.Widgets[i].Flatten();
            }
		}


		#endregion Flatten
		#endregion Methods 
	}
}

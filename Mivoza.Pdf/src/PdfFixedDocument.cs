/*
 * Wraps a newly created or parsed PDF file as an editable document. InitDocument reads the catalog
 * into typed collections and properties such as pages, outline, form, name-tree entries, actions,
 * optional content and metadata, loading only what the feature set given at construction allows.
 * Property setters write straight back into the catalog dictionary. Collections are flushed into
 * the catalog by the Register, Update and Build steps that Save and EndSave run in a fixed order
 * before the file is written. InsertFile merges another file into this one, shifting its page
 * references by the insertion offset, and BeginSave must run before EndSave, which reuses the
 * context it stores.
 */
using System;
using System.IO;
using Mivoza.Pdf.Actions;
using Mivoza.Pdf.Annotations;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Security;
using Mivoza.Pdf.Destinations;
using Mivoza.Pdf.Forms;
using Mivoza.Pdf.Graphics.OptionalContent;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf
{
    /// <summary>
    /// Represents fixed document.
    /// </summary>
    public class PdfFixedDocument : PdfDocument
    {
        /// <summary>
        /// Context returned by pdfFile.BeginSave and consumed by EndSave; it stays null until
        /// BeginSave runs, so EndSave depends on that call order.
        /// </summary>
        private SaveContext _saveTask;
        /// <summary>
        /// Feature set passed when opening from a stream. It is null for a new document or when
        /// none was given; then InitDocument loads everything through a default set and Save writes
        /// a full file rather than an incremental one.
        /// </summary>
        private PdfDocumentFeatures _documentFeatures;
        /// <summary>
        /// Value handed to incremental saves and to BeginSave: 1 by default, or the loader's xref
        /// entry count when a feature set was supplied.
        /// </summary>
        private long _seed;
        /// <summary>
        /// Snapshot of the loaded file's objects indexed by object number, filled at the end of
        /// InitDocument; slots whose xref entry is null stay null, and the array stays null for a
        /// new document.
        /// </summary>
        private PdfCosObject[] _encryptObjects;
        private PdfVersionExtension _versionExtension;
        /// <summary>
        /// Null when the feature set disables pages, which is why UpdatePages and
        /// InitOptionalContentProperties test it before use.
        /// </summary>
        private PdfPageCollection _pages;
        /// <summary>
        /// Built only when the outline feature is enabled; InsertFile and UpdateOutlines read it
        /// through the Outline property.
        /// </summary>
        private PdfOutlineItemCollection _outline;
        private PdfForm _form;
        private PdfNamedDestinationCollection _namedDestinations;
        /// <summary>
        /// Null when the JavaScript feature is disabled; UpdateJavaScriptBlocks then leaves the
        /// catalog untouched.
        /// </summary>
        private PdfJavaScriptBlockCollection _javaScriptBlocks;
        /// <summary>
        /// Null when the attachment feature is disabled; UpdateFileAttachments then does nothing.
        /// </summary>
        private PdfDocumentFileAttachmentCollection _fileAttachments;
        private PdfOutputIntentCollection _outputIntents;
        private PdfPageLabelingRangeCollection _pageLabelingRanges;
        /// <summary>
        /// Null when the catalog had no OCProperties dictionary and none was assigned; InsertFile
        /// merges another file's display tree only when this is set.
        /// </summary>
        private PdfOptionalContentProperties _optionalContentProperties;
        private PdfXmpMetadata _xmpMetadata;
        private PdfAction _openAction;
        private PdfJavaScriptAction _beforeCloseAction;
        private PdfJavaScriptAction _beforeSaveAction;
        private PdfJavaScriptAction _afterSaveAction;
        private PdfJavaScriptAction _beforePrintAction;
        private PdfJavaScriptAction _afterPrintAction;
        private PdfDocumentInformation _documentInformation;
        private PdfViewerPreferences _viewerPreferences;

        /// <summary>
        /// Initializes a new instance of a PdfFixedDocument class.
        /// </summary>
        public PdfFixedDocument()
        {
            // A new PdfFile is used here, and InitDocument tests pdfFile.Loader for null before
            // building the object snapshot.
            pdfFile = new PdfFile();
            InitDocument(pdfFile);
        }

        /// <summary>
        /// Initializes a new instance of a PdfFixedDocument class from specified stream containing PDF file.
        /// </summary>
        /// <param name="stream">Stream containing PDF file.</param>
        public PdfFixedDocument(Stream stream)
            :
            this(stream, null, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of a PdfFixedDocument class from specified stream containing PDF file and document features.
        /// </summary>
        /// <param name="stream">Stream containing PDF file.</param>
        /// <param name="documentFeatures">Document features.</param>
        public PdfFixedDocument(Stream stream, PdfDocumentFeatures documentFeatures)
            :
            this(stream, null, documentFeatures)
        {
        }

        /// <summary>
        /// Initializes a new instance of a PdfFixedDocument class from specified stream containing PDF file and password.
        /// </summary>
        /// <param name="stream">Stream containing PDF file.</param>
        /// <param name="password">User or owner password.</param>
        public PdfFixedDocument(Stream stream, string password)
            :
            this(stream, password, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of a PdfFixedDocument class from specified stream containing PDF file, password and document features.
        /// </summary>
        /// <param name="stream">Stream containing PDF file.</param>
        /// <param name="password">User or owner password.</param>
        /// <param name="documentFeatures">Document features.</param>
        public PdfFixedDocument(Stream stream, string password, PdfDocumentFeatures documentFeatures)
        {
            // The feature set goes to the file parser as well as to the field below.
            pdfFile = new PdfFile(stream, password, documentFeatures);
            // This must be stored before InitDocument runs, because InitDocument reads it to
            // choose what to load and to set the save seed, and Save reads it to pick full or
            // incremental output.
            _documentFeatures = documentFeatures;
            InitDocument(pdfFile);
        }

        /// <summary>
        /// Appends another pdf file pages and outlines at the end of the document. Use DocumentFeatures in PdfFixedDocument constructor to determine which features should be imported from other file.
        /// </summary>
        /// <param name="stream">Stream containing other PDF file.</param>
        public void AppendFile(Stream stream)
        {
            // Appending means inserting at the current ends of the page list and of the top-level
            // outline; with 4 pages and 2 outline items, the new pages start at index 4 and the
            // new outline items at index 2.
            InsertFile(this.Pages.Count, this.Outline.Count, stream);
        }

        /// <summary>
        /// Inserts pdf file pages and outlines in the current document at specified indexes. Use DocumentFeatures in PdfFixedDocument constructor to determine which features should be imported from other file.
        /// </summary>
        /// <param name="pageIndex">Page index.</param>
        /// <param name="outlineIndex">Outline index.</param>
        /// <param name="stream">Stream containing other PDF file.</param>
        public void InsertFile(int pageIndex, int outlineIndex, Stream stream)
        {
            // The other file is opened with this stream alone, so no password or feature set is
            // passed to it.
            PdfFile file = new PdfFile(stream);

            PdfPage page = null;

            // Page i of the other file lands at pageIndex + i. The pages have to be in this.Pages
            // before BuildPageLinkActions runs, because it reads the inserted pages by that
            // offset.
            for (int i = 0; i < file.PageCount; i++)
            {
                page = file.LoadPage(i, true);
                this.Pages.Insert(pageIndex + i, page);
            }

            // Outlines and named destinations are pulled out of the other file before any
            // remapping, so both can be rewritten against this document's page list.
            PdfOutlineItemCollection outlines = file.ExtractOutlines();

            PdfNamedDestinationCollection destinations = file.ExtractNamedDestinations(true);

            // Page numbers in the other file count from its own first page. Adding pageIndex maps
            // them into this document, so page 2 inserted at index 3 becomes page 5. This shift
            // must happen before the link and outline passes, which copy these destinations by
            // name.
            for (int i = 0; i < destinations.Count; i++)
            {
                PdfPageNumberDestination pageNumberDestination = destinations[i].Destination as PdfPageNumberDestination;
                if (pageNumberDestination != null)
                {
                    pageNumberDestination.PageNumber = pageNumberDestination.PageNumber + pageIndex;
                }
            }

            // Links and outline entries are rewritten while the outline items are still detached;
            // only then are they inserted into this document's outline.
            BuildPageLinkActions(this, pageIndex, file.PageCount, destinations);
            BuildOutlineActions(this, pageIndex, outlines, destinations);

            // Top-level items keep their relative order starting at outlineIndex, and their
            // children come along with them.
            for (int i = 0; i < outlines.Count; i++)
            {
                this.Outline.Insert(i + outlineIndex, outlines[i]);
            }

            // JavaScript

            PdfJavaScriptBlockCollection javaScriptBlocks = file.ExtractJavaScriptFragments();

            // Counter for building a unique suffix; it is reset for each incoming item.
            int idx = 0;

            for (int i = 0; i < javaScriptBlocks.Count; i++)
            {
                idx = 0;

                // Names must be unique in the document's collection. An incoming block whose name
                // already exists gets an underscore and counter appended until the lookup finds
                // nothing, while a name with no clash is added unchanged.
                if (this.JavaScriptBlocks[javaScriptBlocks[i].Name] != null)
                {
                    javaScriptBlocks[i].Name = javaScriptBlocks[i].Name + "_" + idx.ToString();

                    while (this.JavaScriptBlocks[javaScriptBlocks[i].Name] != null)
                    {
                        idx++;
                        javaScriptBlocks[i].Name = javaScriptBlocks[i].Name + "_" + idx.ToString();
                    }
                }

                this.JavaScriptBlocks.Add(javaScriptBlocks[i]);
            }

            // File attachments

            PdfDocumentFileAttachmentCollection documentFileAttachments = file.ExtractFileAttachments();
 
            for (int i = 0; i < documentFileAttachments.Count; i++)
            {
                idx = 0;

                // Attachments use the same renaming scheme, keyed by the embedded file name
                // instead of the block name.
                if (this.FileAttachments[documentFileAttachments[i].EmbeddedFileName.Value] != null)
                {
                    documentFileAttachments[i].EmbeddedFileName.Value = documentFileAttachments[i].EmbeddedFileName.Value + "_" + idx.ToString();

                    while (this.FileAttachments[documentFileAttachments[i].EmbeddedFileName.Value] != null)
                    {
                        idx++;
                        documentFileAttachments[i].EmbeddedFileName.Value = documentFileAttachments[i].EmbeddedFileName.Value + "_" + idx.ToString();
                    }
                }

                this.FileAttachments.Add(documentFileAttachments[i]);
            }

            // Optional content groups

            if (this._optionalContentProperties != null && file.Loader.OptionalContentProperties != null)
            {
                // Runs only when both documents have optional content properties. The D entry is
                // the default configuration, and its Order array describes the display tree that
                // is merged here.
                PdfCosDictionary defaultConfiguration = file.Loader.OptionalContentProperties[PdfNames.D] as PdfCosDictionary;
                if (defaultConfiguration != null)
                {
                    PdfCosArray order = defaultConfiguration[PdfNames.Order] as PdfCosArray;
                    if (order != null)
                    {
                        // Temporary root that only gathers the top-level nodes; it is never added
                        // itself, since its children are moved one by one into this document's
                        // display tree.
                        PdfOptionalContentDisplayTreeNode rootNode = new PdfOptionalContentDisplayTreeNode("dummy");
                        ExtractDisplayTree(rootNode, order);
                        for (int i = 0; i < rootNode.Nodes.Count; i++)
                        {
                            this._optionalContentProperties.DisplayTree.Nodes.Add(rootNode.Nodes[i]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Turns an Order array into display tree nodes. A reference becomes a group node, a string
        /// becomes a label node, and a nested array becomes the children of the node created most
        /// recently at this level, or of parentNode if none has been created yet. For example, [A,
        /// [B, C], D] yields A with children B and C, followed by D.
        /// </summary>
        private void ExtractDisplayTree(PdfOptionalContentDisplayTreeNode parentNode, PdfCosArray order)
        {
            PdfOptionalContentDisplayTreeNode node = parentNode;
            for (int i = 0; i < order.Length; i++)
            {
                PdfCosReference groupReference = order[i] as PdfCosReference;
                if (groupReference != null)
                {
                    // A reference is matched by comparing its object number with the original
                    // object number of each group in this document's group list; a reference that
                    // matches no group adds no node.
                    for (int j = 0; j < this._optionalContentProperties.CosOCGs.Count; j++)
                    {
                        if ((this._optionalContentProperties.CosOCGs[j].CosDictionary as PdfCosDictionaryContainer).OriginalObjectNumber == groupReference.ObjectNumber)
                        {
                            // Tracking the latest node is what lets a following nested array
                            // attach beneath this group.
                            node = new PdfOptionalContentDisplayTreeNode(this._optionalContentProperties.CosOCGs[j]);
                            parentNode.Nodes.Add(node);
                        }
                    }
                }
                else
                {
                    PdfCosString displayString = order[i] as PdfCosString;
                    if (displayString != null)
                    {
                        // Label strings become text-only nodes and also become the parent for a
                        // nested array that follows.
                        node = new PdfOptionalContentDisplayTreeNode(displayString.Value);
                        parentNode.Nodes.Add(node);
                    }
                    else
                    {
                        PdfCosArray childOrder = order[i] as PdfCosArray;
                        if (childOrder != null)
                        {
                            // Recursion builds the subtree under the current node, so Order arrays
                            // of any depth are handled.
                            ExtractDisplayTree(node, childOrder);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rewrites link annotations on the newly inserted pages so they point into this document.
        /// A named destination is replaced with the destination stored under that name in the
        /// inserted file's collection; that destination has already been shifted by pageIndex. An
        /// unknown name is left as it is. A page-number destination becomes a direct destination
        /// bound to a page object. When a link has no destination of its own, the same rules apply
        /// to its GoTo action.
        /// </summary>
        private void BuildPageLinkActions(PdfFixedDocument document, int pageIndex, int pageCount, PdfNamedDestinationCollection pageNamedDestinations)
        {
            for (int i = 0; i < pageCount; i++)
            {
                // Only pages pageIndex through pageIndex + pageCount - 1 are visited, so links
                // already in this document keep their destinations.
                PdfAnnotationCollection annotations = this.Pages[i + pageIndex].Annotations;
                for (int j = 0; j < annotations.Count; j++)
                {
                    PdfLinkAnnotation linkAnnotation = annotations[j] as PdfLinkAnnotation;
                    if (linkAnnotation != null)
                    {
                        if (linkAnnotation.Destination != null)
                        {
                            if (linkAnnotation.Destination.Type == PdfDestinationType.NamedDestination)
                            {
                                // The lookup uses the name from the link itself; a missing name
                                // returns null and the link keeps its named destination.
                                PdfNamedDestination namedDestination = pageNamedDestinations[(linkAnnotation.Destination as PdfNamedDestination).Name];
                                if (namedDestination != null)
                                {
                                    linkAnnotation.Destination = namedDestination.Destination;
                                }
                            }
                            else if (linkAnnotation.Destination.Type == PdfDestinationType.PageNumberDestination)
                            {
                                PdfPageNumberDestination pageNumberDestination = linkAnnotation.Destination as PdfPageNumberDestination;
                                // The entries of the old destination array are copied into a new
                                // array, so the new direct destination does not share the array
                                // object of the page-number destination.
                                PdfCosArray array = new PdfCosArray();
                                for (int j2 = 0; j2 < pageNumberDestination.CosArray.Length; j2++)
                                {
                                    array.Add(pageNumberDestination.CosArray[j2]);
                                }
                                PdfPageDirectDestination pageDirectDestination = null;
                                // The target is offset by pageIndex and bound only when it falls
                                // inside the page list. Otherwise the destination becomes null:
                                // with pageIndex 3, PageNumber 6 and 8 pages, 9 is not below 8, so
                                // the link loses its destination.
                                if (pageIndex + pageNumberDestination.PageNumber < document.Pages.Count)
                                {
                                    pageDirectDestination = new PdfPageDirectDestination(array);
                                    pageDirectDestination.Page = document.Pages[pageIndex + pageNumberDestination.PageNumber];
                                }
                                linkAnnotation.Destination = pageDirectDestination;
                            }
                        }
                        else
                        {
                            // This branch handles links whose target is given by a GoTo action
                            // instead of a direct destination.
                            PdfGoToAction goToAction = linkAnnotation.Action as PdfGoToAction;
                            if (goToAction != null && goToAction.Destination != null)
                            {
                                if (goToAction.Destination.Type == PdfDestinationType.NamedDestination)
                                {
                                    PdfNamedDestination namedDestination = pageNamedDestinations[(goToAction.Destination as PdfNamedDestination).Name];
                                    if (namedDestination != null)
                                    {
                                        goToAction.Destination = namedDestination.Destination;
                                    }
                                }
                                else if (goToAction.Destination.Type == PdfDestinationType.PageNumberDestination)
                                {
                                    PdfPageNumberDestination pageNumberDestination = goToAction.Destination as PdfPageNumberDestination;
                                    PdfCosArray array = new PdfCosArray();
                                    for (int j2 = 0; j2 < pageNumberDestination.CosArray.Length; j2++)
                                    {
                                        array.Add(pageNumberDestination.CosArray[j2]);
                                    }
                                    PdfPageDirectDestination pageDirectDestination = null;
                                    // The GoTo case applies the same bound: a target past the last
                                    // page leaves the action with a null destination.
                                    if (pageIndex + pageNumberDestination.PageNumber < document.Pages.Count)
                                    {
                                        pageDirectDestination = new PdfPageDirectDestination(array);
                                        pageDirectDestination.Page = document.Pages[pageIndex + pageNumberDestination.PageNumber];
                                    }
                                    goToAction.Destination = pageDirectDestination;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies the same remapping as BuildPageLinkActions to outline items and, recursively, to
        /// their descendants. Named destinations are resolved through the inserted file's
        /// collection. Page-number destinations become direct destinations bound to
        /// document.Pages[pageIndex + PageNumber], and the item's GoTo action is used when the item
        /// has no destination of its own.
        /// </summary>
        private void BuildOutlineActions(PdfFixedDocument document, int pageIndex, PdfOutlineItemCollection outlines, PdfNamedDestinationCollection pageNamedDestinations)
        {
            for (int i = 0; i < outlines.Count; i++)
            {
                if (outlines[i].Destination != null)
                {
                    if (outlines[i].Destination.Type == PdfDestinationType.NamedDestination)
                    {
                        PdfNamedDestination namedDestination = pageNamedDestinations[(outlines[i].Destination as PdfNamedDestination).Name];
                        if (namedDestination != null)
                        {
                            outlines[i].Destination = namedDestination.Destination;
                        }
                    }
                    else if (outlines[i].Destination.Type == PdfDestinationType.PageNumberDestination)
                    {
                        PdfPageNumberDestination pageNumberDestination = outlines[i].Destination as PdfPageNumberDestination;
                        PdfCosArray array = new PdfCosArray();
                        for (int j = 0; j < pageNumberDestination.CosArray.Length; j++)
                        {
                            array.Add(pageNumberDestination.CosArray[j]);
                        }
                        PdfPageDirectDestination pageDirectDestination = new PdfPageDirectDestination(array);
                        pageDirectDestination.Page = document.Pages[pageIndex + pageNumberDestination.PageNumber];
                        outlines[i].Destination = pageDirectDestination;
                    }
                }
                else
                {
                    PdfGoToAction goToAction = outlines[i].Action as PdfGoToAction;
                    if (goToAction != null && goToAction.Destination != null)
                    {
                        if (goToAction.Destination.Type == PdfDestinationType.NamedDestination)
                        {
                            PdfNamedDestination namedDestination = pageNamedDestinations[(goToAction.Destination as PdfNamedDestination).Name];
                            if (namedDestination != null)
                            {
                                goToAction.Destination = namedDestination.Destination;
                            }
                        }
                        else if (goToAction.Destination.Type == PdfDestinationType.PageNumberDestination)
                        {
                            PdfPageNumberDestination pageNumberDestination = goToAction.Destination as PdfPageNumberDestination;
                            PdfCosArray array = new PdfCosArray();
                            for (int j = 0; j < pageNumberDestination.CosArray.Length; j++)
                            {
                                array.Add(pageNumberDestination.CosArray[j]);
                            }
                            PdfPageDirectDestination pageDirectDestination = new PdfPageDirectDestination(array);
                            pageDirectDestination.Page = document.Pages[pageIndex + pageNumberDestination.PageNumber];
                            goToAction.Destination = pageDirectDestination;
                        }
                    }
                }

                // Children are handled with the same offset and name collection, because they came
                // from the same inserted file.
                if (outlines[i].Items.Count > 0)
                {
                    BuildOutlineActions(document, pageIndex, outlines[i].Items, pageNamedDestinations);
                }
            }
        }

        /// <summary>
        /// Exposes the pending save context to other code in the assembly while a begun save is in
        /// progress.
        /// </summary>
        internal SaveContext SaveTask { get { return this._saveTask; } }

        /// <summary>
        /// Gets or sets PDF version.
        /// </summary>
        public PdfVersion PdfVersion
        {
            // Reads the catalog Version name as a string, with a missing key giving an empty
            // string. Only the eight listed names map to a version: "/1.5" yields Version15, while
            // a missing entry or any other name yields Unknown.
            get
            {
                PdfVersion version = PdfVersion.Unknown;

                string versionValue = this.pdfFile.Catalog.GetKeyValueAsString("/Version", "");
                switch (versionValue)
                {
                    case "/1.0": version = PdfVersion.Version10; break;

                    case "/1.1": version = PdfVersion.Version11; break;

                    case "/1.2": version = PdfVersion.Version12; break;

                    case "/1.3": version = PdfVersion.Version13; break;

                    case "/1.4": version = PdfVersion.Version14; break;

                    case "/1.5": version = PdfVersion.Version15; break;

                    case "/1.6": version = PdfVersion.Version16; break;

                    case "/1.7": version = PdfVersion.Version17; break;
                }

                return version;
            }
            set
            {
                // Unknown has no catalog name to write, so it is rejected instead of being stored.
                if (value == PdfVersion.Unknown)
                {
                    throw new ArgumentOutOfRangeException("PdfVersion", "PdfVersion cannot be set to unknown.");
                }

                // "/1.4" is kept for any enum value that the switch below does not list.
                string version = "/1.4";

                switch (value)
                {
                    case PdfVersion.Version10: version = "/1.0"; break;

                    case PdfVersion.Version11: version = "/1.1"; break;

                    case PdfVersion.Version12: version = "/1.2"; break;

                    case PdfVersion.Version13: version = "/1.3"; break;

                    case PdfVersion.Version14: version = "/1.4"; break;

                    case PdfVersion.Version15: version = "/1.5"; break;

                    case PdfVersion.Version16: version = "/1.6"; break;

                    case PdfVersion.Version17: version = "/1.7"; break;
                }

                // Replaces the catalog Version entry, which the getter reads back.
                this.pdfFile.Catalog[PdfNames.Version] = new PdfCosName(version);
            }
        }

        /// <summary>
        /// Gets or sets extension to existing PDF standard.
        /// </summary>
        public PdfVersionExtension VersionExtension 
        { 
            get
            {
                return this._versionExtension;
            }
            set
            {
                // Assigning the same instance again does nothing, which also avoids rewriting the
                // catalog.
                if (!object.ReferenceEquals(this._versionExtension, value))
                {
                    this._versionExtension = value;

                    if (this._versionExtension != null)
                    {
                        // The Extensions dictionary is created on first use, so a catalog without
                        // extensions can still take one.
                        PdfCosDictionary extensions = this.pdfFile.Catalog[PdfNames.Extensions] as PdfCosDictionary;
                        if (extensions == null)
                        {
                            extensions = new PdfCosDictionary();
                            this.pdfFile.Catalog[PdfNames.Extensions] = extensions;
                        }

                        // An existing entry keeps its own dictionary and any other keys, and only
                        // the extension level and base version are copied into it. When the entry
                        // is missing, the extension's own dictionary is inserted, so later changes
                        // to that object appear in the catalog.
                        PdfCosDictionary extension = extensions[PdfNames.ADBE] as PdfCosDictionary;
                        if (extension == null)
                        {
                            extensions[PdfNames.ADBE] = this._versionExtension.CosDictionary;    
                        }
                        else
                        {
                            extension[PdfNames.ExtensionLevel] = this._versionExtension.CosDictionary[PdfNames.ExtensionLevel];
                            extension[PdfNames.BaseVersion] = this._versionExtension.CosDictionary[PdfNames.BaseVersion];
                        }
                    }
                    else
                    {
                        // Clearing removes only the extension level and base version keys; the
                        // Extensions dictionary and the entry dictionary stay in the catalog.
                        PdfCosDictionary extensions = this.pdfFile.Catalog[PdfNames.Extensions] as PdfCosDictionary;
                        if (extensions != null)
                        {
                            PdfCosDictionary extension = extensions[PdfNames.ADBE] as PdfCosDictionary;
                            if (extension != null)
                            {
                                extension[PdfNames.ExtensionLevel] = null;
                                extension[PdfNames.BaseVersion] = null;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets read-only document pages.
        /// </summary>
        public PdfPageCollection Pages { get { return this._pages; } }

        /// <summary>
        /// Gets document outline (bookmarks).
        /// </summary>
        public PdfOutlineItemCollection Outline { get { return this._outline; } }

        /// <summary>
        /// Gets document form.
        /// </summary>
        public PdfForm Form { get { return this._form; } }

        /// <summary>
        /// Gets named destinations.
        /// </summary>
        public PdfNamedDestinationCollection NamedDestinations { get { return this._namedDestinations; } }

        /// <summary>
        /// Gets JavaScript blocks associated with document.
        /// </summary>
        public PdfJavaScriptBlockCollection JavaScriptBlocks { get { return this._javaScriptBlocks; } }

        /// <summary>
        /// Gets file attachments associated with document (not annotation file attachments).
        /// </summary>
        public PdfDocumentFileAttachmentCollection FileAttachments { get { return _fileAttachments; } }

        /// <summary>
        /// Gets or sets document output intents.
        /// </summary>
        public PdfOutputIntentCollection OutputIntents 
        {
            get
            {
                return this._outputIntents;
            }
            set
            {
                this._outputIntents = value;
                // The catalog holds the collection's own array, so later changes to the collection
                // reach the file. Null removes the entry.
                if (this._outputIntents != null)
                {
                    this.pdfFile.Catalog[PdfNames.OutputIntents] = this._outputIntents.CosArray;
                }
                else
                {
                    this.pdfFile.Catalog[PdfNames.OutputIntents] = null;
                }
            }
        }

        /// <summary>
        /// Gets document page label groups.
        /// </summary>
        public PdfPageLabelingRangeCollection PageLabelingRanges 
        { get { return this._pageLabelingRanges; } }

        /// <summary>
        /// Gets or sets document optional content properties.
        /// </summary>
        public PdfOptionalContentProperties OptionalContentProperties 
        { 
            get
            {
                return this._optionalContentProperties;
            }
            set
            {
                // The catalog entry is the properties' underlying dictionary.
                // UpdateOptionalContent rewrites its default configuration at save time, or drops
                // it when no groups exist.
                this._optionalContentProperties = value;

                if (this._optionalContentProperties != null)
                {
                    this.pdfFile.Catalog[PdfNames.OCProperties] = this._optionalContentProperties.CosOptionalContentProperties;
                }
                else
                {
                    this.pdfFile.Catalog[PdfNames.OCProperties] = null;
                }
            }
        }

        /// <summary>
        /// Gets or sets document XMP metadata catalog.
        /// </summary>
        public PdfXmpMetadata XmpMetadata
        {
            get
            {
                return this._xmpMetadata;
            }
            set
            {
                // The catalog Metadata entry is the XMP stream itself. BuildDocumentInformation
                // refreshes that stream from DocumentInformation during a save.
                this._xmpMetadata = value;
                if (this._xmpMetadata != null)
                {
                    this.pdfFile.Catalog[PdfNames.Metadata] = this._xmpMetadata.MetadataStream;
                }
                else
                {
                    this.pdfFile.Catalog[PdfNames.Metadata] = null;
                }
            }
        }

        /// <summary>
        /// Gets or sets action to be performed when document is open.
        /// </summary>
        public PdfAction OpenAction
        {
            get
            {
                return this._openAction;
            }
            set
            {
                // The open action's underlying dictionary becomes the catalog OpenAction entry;
                // null removes the entry.
                this._openAction = value;
                if (this._openAction != null)
                {
                    this.pdfFile.Catalog[PdfNames.OpenAction] = this._openAction.CosAction;
                }
                else
                {
                    this.pdfFile.Catalog[PdfNames.OpenAction] = null;
                }
            }
        }

        /// <summary>
        /// Gets or sets action to be performed before document is closed from current user interface.
        /// </summary>
        public PdfJavaScriptAction BeforeCloseAction
        {
            get
            {
                return this._beforeCloseAction;
            }
            set
            {
                // The five JavaScript event properties each map to one key of the catalog AA
                // dictionary: WC here, then WS, DS, WP and DP in the properties below.
                this._beforeCloseAction = value;
                this.UpdateAdditionalAction(PdfNames.WC, this._beforeCloseAction);
            }
        }

        /// <summary>
        /// Gets or sets action to be performed before document is saved from current user interface.
        /// </summary>
        public PdfJavaScriptAction BeforeSaveAction
        {
            get
            {
                return this._beforeSaveAction;
            }
            set
            {
                this._beforeSaveAction = value;
                this.UpdateAdditionalAction(PdfNames.WS, this._beforeSaveAction);
            }
        }

        /// <summary>
        /// Gets or sets action to be performed afeter document is saved from current user interface.
        /// </summary>
        public PdfJavaScriptAction AfterSaveAction
        {
            get
            {
                return this._afterSaveAction;
            }
            set
            {
                this._afterSaveAction = value;
                this.UpdateAdditionalAction(PdfNames.DS, this._afterSaveAction);
            }
        }

        /// <summary>
        /// Gets or sets action to performed before document is printed from current user interface.
        /// </summary>
        public PdfJavaScriptAction BeforePrintAction
        {
            get
            {
                return this._beforePrintAction;
            }
            set
            {
                this._beforePrintAction = value;
                this.UpdateAdditionalAction(PdfNames.WP, this._beforePrintAction);
            }
        }

        /// <summary>
        /// Gets or sets action to performed after document is printed from current user interface.
        /// </summary>
        public PdfJavaScriptAction AfterPrintAction
        {
            get
            {
                return this._afterPrintAction;
            }
            set
            {
                this._afterPrintAction = value;
                this.UpdateAdditionalAction(PdfNames.DP, this._afterPrintAction);
            }
        }

        /// <summary>
        /// Gets or sets document information.
        /// </summary>
        public PdfDocumentInformation DocumentInformation
        { 
            get
            {
                return this._documentInformation;
            }
            set
            {
                // Reassigning the same instance is ignored. Otherwise the file's Info dictionary
                // follows the new object.
                if (!object.ReferenceEquals(this._documentInformation, value))
                {
                    this._documentInformation = value;

                    if (this._documentInformation != null)
                    {
                        this.pdfFile.Info = this._documentInformation.InformationDictionary;
                    }
                    else
                    {
                        // Clearing the information also removes the catalog Metadata entry, not
                        // only the Info dictionary.
                        this.pdfFile.Info = null;
                        this.pdfFile.Catalog[PdfNames.Metadata] = null;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets viewer preferences.
        /// </summary>
        public PdfViewerPreferences ViewerPreferences
                        {
            get
            {
                return this._viewerPreferences;
            }
            set
            {
                // Reassigning the same instance is ignored; null removes the ViewerPreferences
                // entry from the catalog.
                if (!object.ReferenceEquals(this._viewerPreferences, value))
                {
                    this._viewerPreferences = value;
                    if (this._viewerPreferences != null)
                    {
                        this.pdfFile.Catalog[PdfNames.ViewerPreferences] = this._viewerPreferences.CosDictionary;
                    }
                    else
                    {
                        this.pdfFile.Catalog[PdfNames.ViewerPreferences] = null;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value that determines how the document should be displayed when present.
        /// </summary>
        public PdfDisplayMode DisplayMode
        {
            get
            {
                PdfDisplayMode displayMode = PdfDisplayMode.UseNone;
                // A missing PageMode counts as UseNone, and an unrecognized name also falls
                // through to UseNone.
                string mode = this.pdfFile.Catalog.GetKeyValueAsString("/PageMode", "/UseNone");
                if (mode == "/UseNone")
                {
                    displayMode = PdfDisplayMode.UseNone;
                }
                else if (mode == "/UseOutlines")
                {
                    displayMode = PdfDisplayMode.UseOutlines;
                }
                else if (mode == "/UseThumbs")
                {
                    displayMode = PdfDisplayMode.UseThumbs;
                }
                else if (mode == "/FullScreen")
                {
                    displayMode = PdfDisplayMode.FullScreen;
                }
                else if (mode == "/UseOC")
                {
                    displayMode = PdfDisplayMode.UseOC;
                }
                else if (mode == "/UseAttachments")
                {
                    displayMode = PdfDisplayMode.UseAttachments;
                }

                return displayMode;
            }
            set
            {
                // The comparison goes through the getter, so setting the mode already in effect
                // writes nothing; that includes UseNone when the key is absent.
                if (this.DisplayMode != value)
                {
                    // The enum member name with a leading slash becomes the PDF name, so
                    // UseOutlines is written as "/UseOutlines"; the enum names must match the PDF
                    // names exactly.
                    this.pdfFile.Catalog[PdfNames.PageMode] = new PdfCosName("/" + value.ToString());
                }
            }
        }

        /// <summary>
        /// Gets or sets a value that determines page layout of the document  when present.
        /// </summary>
        public PdfPageLayout PageLayout
        {
            get
            {
                PdfPageLayout pageLayout = PdfPageLayout.SinglePage;
                // A missing PageLayout counts as SinglePage, and an unrecognized name also falls
                // through to SinglePage.
                string layout = this.pdfFile.Catalog.GetKeyValueAsString("/PageLayout", "/SinglePage");
                if (layout == "/SinglePage")
                {
                    pageLayout = PdfPageLayout.SinglePage;
                }
                else if (layout == "/OneColumn")
                {
                    pageLayout = PdfPageLayout.OneColumn;
                }
                else if (layout == "/TwoColumnLeft")
                {
                    pageLayout = PdfPageLayout.TwoColumnLeft;
                }
                else if (layout == "/TwoColumnRight")
                {
                    pageLayout = PdfPageLayout.TwoColumnRight;
                }
                else if (layout == "/TwoPageLeft")
                {
                    pageLayout = PdfPageLayout.TwoPageLeft;
                }
                else if (layout == "/TwoPageRight")
                {
                    pageLayout = PdfPageLayout.TwoPageRight;
                }

                return pageLayout;
            }
            set
            {
                // Like DisplayMode, this writes only when the value differs from what the getter
                // reports, using the enum name with a leading slash, such as "/TwoPageLeft".
                if (this.PageLayout != value)
                {
                    this.pdfFile.Catalog[PdfNames.PageLayout] = new PdfCosName("/" + value.ToString());
                }
            }
        }

        /// <summary>
        /// Adds or removes one event entry of the catalog AA dictionary. The dictionary is created
        /// when the first action is set and removed once clearing leaves it with a count of zero.
        /// For example, if WC is the only entry, setting it and then clearing it leaves the catalog
        /// with no AA key.
        /// </summary>
        private void UpdateAdditionalAction(PdfCosName eventName, PdfAction eventAction)
        {
            PdfCosDictionary additionalEvents = null;
            if (eventAction != null)
            {
                additionalEvents = this.pdfFile.Catalog[PdfNames.AA] as PdfCosDictionary;
                if (additionalEvents == null)
                {
                    additionalEvents = new PdfCosDictionary();
                    this.pdfFile.Catalog[PdfNames.AA] = additionalEvents;
                }

                // The entry holds the action's own dictionary, so later edits to the action object
                // are reflected in the file.
                additionalEvents[eventName] = eventAction.CosAction;
            }
            else
            {
                additionalEvents = this.pdfFile.Catalog[PdfNames.AA] as PdfCosDictionary;
                if (additionalEvents != null)
                {
                    // After the entry is set to null, the count check below drops an AA dictionary
                    // that has become empty.
                    additionalEvents[eventName] = null;
                    if (additionalEvents.Count == 0)
                    {
                        this.pdfFile.Catalog[PdfNames.AA] = null;
                    }
                }
            }
        }

        /// <summary>
        /// Asks every loaded page to write its annotation objects back into its page dictionary. It
        /// runs last in the save sequence and is skipped when pages were not loaded.
        /// </summary>
        internal void UpdatePages()
        {
            if (this._pages != null)
            {
                for (int i = 0; i < this.Pages.Count; i++)
                {
                    this.Pages[i].SaveAnnotations();
                }
            }
        }

        /// <summary>
        /// Runs before saving. It clears the Parent entry of each top-level field in the form's
        /// Fields array and folds every field's own default resources into the form's DR
        /// dictionary, then stores the merged result back as the form's DR.
        /// </summary>
        private void RegisterFormContext()
        {
            if (this.Form != null)
            {
                PdfCosDictionary formDefaultResources = this.Form.CosDictionary[PdfNames.DR] as PdfCosDictionary;

                if (this.Form != null)
                {
                    PdfCosArray fields = this.Form.CosDictionary[PdfNames.Fields] as PdfCosArray;
                    if (fields != null)
                    {
                        for (int i = 0; i < fields.Length; i++)
                        {
                            PdfCosDictionary cosField = fields[i] as PdfCosDictionary;
                            if (cosField != null)
                            {
                                // Clearing Parent would mark the field as modified, so the flag is
                                // captured and restored; this edit alone does not count as a
                                // change.
                                bool cloned = cosField.IsModified;
                                cosField[PdfNames.Parent] = null;
                                cosField.IsModified = cloned;

                                PdfCosDictionary fieldResources = cosField[PdfNames.DR] as PdfCosDictionary;
                                if (fieldResources != null)
                                {
                                    // Each merge result feeds the next. After all fields are
                                    // visited, formDefaultResources holds what MergeResources
                                    // built from the form's DR and every field DR in array order.
                                    formDefaultResources = PdfPageTransformTools.MergeResources(formDefaultResources, fieldResources);
                                }
                            }
                        }
                    }

                    this.Form.CosDictionary[PdfNames.DR] = formDefaultResources;
                }
            }
        }

        /// <summary>
        /// Writes the JavaScript blocks into the catalog's Names/JavaScript tree as one flat Names
        /// array. The intermediate dictionaries are created when missing. An empty or unloaded
        /// collection leaves the catalog as it is.
        /// </summary>
        private void UpdateJavaScriptBlocks()
        {
            if (this._javaScriptBlocks != null && this._javaScriptBlocks.Count > 0)
            {
                PdfCosDictionary names = this.pdfFile.Catalog[PdfNames.Names] as PdfCosDictionary;
                if (names == null)
                {
                    names = new PdfCosDictionary();
                    this.pdfFile.Catalog[PdfNames.Names] = names;
                }

                PdfCosDictionary js = names[PdfNames.JavaScript] as PdfCosDictionary;
                if (js == null)
                {
                    js = new PdfCosDictionaryContainer();
                    names[PdfNames.JavaScript] = js;
                }

                // Blocks are sorted by name before their array is written, because name tree
                // leaves in PDF keep their keys in sorted order.
                this._javaScriptBlocks.SortByName();
                js[PdfNames.Names] = this._javaScriptBlocks.CosArray;
            }
        }

        /// <summary>
        /// Writes named destinations into the catalog's Names/Dests tree as one flat sorted Names
        /// array, creating the dictionaries when missing. It does nothing when the collection is
        /// empty or was not loaded.
        /// </summary>
        private void UpdateNamedDestinations()
        {
            if (this._namedDestinations != null && this._namedDestinations.Count > 0)
            {
                PdfCosDictionary names = this.pdfFile.Catalog[PdfNames.Names] as PdfCosDictionary;
                if (names == null)
                {
                    names = new PdfCosDictionary();
                    this.pdfFile.Catalog[PdfNames.Names] = names;
                }

                PdfCosDictionary dests = names[PdfNames.Dests] as PdfCosDictionary;
                if (dests == null)
                {
                    dests = new PdfCosDictionaryContainer();
                    names[PdfNames.Dests] = dests;
                }

                this._namedDestinations.Sort();
                dests[PdfNames.Names] = this._namedDestinations.NamesArray;
                // Kids is cleared so that readers use only the flat Names array and not a separate
                // hierarchy of child nodes.
                dests[PdfNames.Kids] = null;
            }
        }

        /// <summary>
        /// Writes the attachment collection into the catalog's Names/EmbeddedFiles tree. It also
        /// runs when the collection is empty but the catalog already has an EmbeddedFiles entry, so
        /// removing every attachment writes an empty Names array instead of leaving the old one. It
        /// is skipped when attachments were not loaded.
        /// </summary>
        protected override void UpdateFileAttachments()
        {
            PdfCosDictionary names = this.pdfFile.Catalog[PdfNames.Names] as PdfCosDictionary;
            if (this._fileAttachments != null && (this._fileAttachments.Count > 0 || (names != null && names[PdfNames.EmbeddedFiles] != null)))
            {
                if (names == null)
                {
                    names = new PdfCosDictionary();
                    this.pdfFile.Catalog[PdfNames.Names] = names;
                }

                PdfCosDictionary embeddedFiles = names[PdfNames.EmbeddedFiles] as PdfCosDictionary;
                if (embeddedFiles == null)
                {
                    embeddedFiles = new PdfCosDictionaryContainer();
                    names[PdfNames.EmbeddedFiles] = embeddedFiles;
                }

                // Attachments are sorted by name to keep the name tree ordered, then Kids is
                // cleared so the flat Names array is the only source of entries.
                this._fileAttachments.SortByName();
                embeddedFiles[PdfNames.Kids] = null;
                embeddedFiles[PdfNames.Names] = this._fileAttachments.CosArray;
            }
        }

        private void UpdateOutlines()
        {
            PdfCosDictionary outlines = this.pdfFile.Catalog[PdfNames.Outlines] as PdfCosDictionary;
            // The "/Source:MIVOZA.Pdf" marker exists only on an outline root that InitOutlines
            // created because the input had none, so only that synthesized root is reconsidered
            // here; an outline read from the input file is left in place even when the collection
            // is empty.
            if (outlines != null && outlines["/Source:MIVOZA.Pdf"] != null)
            {
                // The catalog's modified flag is saved and restored, so dropping the synthesized
                // root or its marker does not by itself mark the catalog as changed.
                bool cloned = this.pdfFile.Catalog.IsModified;
                // The synthesized root is kept when items were added to it. In both cases the
                // marker key is removed, so it is never written out.
                if (this.Outline.Count == 0)
                {
                    this.pdfFile.Catalog[PdfNames.Outlines] = null;
                }
                outlines["/Source:MIVOZA.Pdf"] = null;
                this.pdfFile.Catalog.IsModified = cloned;
            }
        }

        /// <summary>
        /// Removes the PageLabels entry when the document has no labeling ranges, restoring the
        /// catalog's modified flag so that the removal alone is not counted as a change.
        /// </summary>
        private void UpdatePageLabeling()
        {
            if (this._pageLabelingRanges.Count == 0)
            {
                bool cloned = this.pdfFile.Catalog.IsModified;
                this.pdfFile.Catalog[PdfNames.PageLabels] = null;
                this.pdfFile.Catalog.IsModified = cloned;
            }
        }

        private void BuildDocumentInformation()
        {
            // The XMP stream is refreshed from the information dictionary only when both exist, so
            // documents without XMP keep none.
            if (this._xmpMetadata != null && this._documentInformation != null)
            {
                this._xmpMetadata.UpdateFromDocumentInformation(this._documentInformation);
            }
        }

        /// <summary>
        /// Rebuilds the default optional content configuration from the groups. Each group is added
        /// to the on or off list by its default state, and locked groups are also added to the list
        /// of locked groups. Groups with non-default view, print or export states are collected,
        /// and the display tree is written as the Order array. Without any group, the OCProperties
        /// entry is removed and the catalog's modified flag is cleared.
        /// </summary>
        private void UpdateOptionalContent()
        {
            if (this._optionalContentProperties != null && this._optionalContentProperties.CosOCGs.Count > 0)
            {
                PdfCosArray ocgOn = new PdfCosArray();
                PdfCosArray ocgOff = new PdfCosArray();
                
                PdfCosArray ocg = new PdfCosArray();

                for (int i = 0; i < this._optionalContentProperties.CosOCGs.Count; i++)
                {
                    // These lists are appended to on every run of this method.
                    if (this._optionalContentProperties.CosOCGs[i].DefaultState == PdfOptionalContentGroupDefaultState.On)
                    {
                        this._optionalContentProperties.OnGroupList.Add(this._optionalContentProperties.CosOCGs[i]);
                    }
                    else
                    {
                        this._optionalContentProperties.OffGroupList.Add(this._optionalContentProperties.CosOCGs[i]);
                    }

                    if (this._optionalContentProperties.CosOCGs[i].Locked)
                    {
                        this._optionalContentProperties.InGroupList.Add(this._optionalContentProperties.CosOCGs[i]);
                    }

                    // A group whose visibility state is not VisibleWhenOn goes into the View usage
                    // entry. The print and export checks below do the same against
                    // PrintWhenVisible and ExportWhenVisible.
                    if (this._optionalContentProperties.CosOCGs[i].VisibilityState != PdfOptionalContentGroupVisibilityState.VisibleWhenOn)
                    {
                        ocgOn.Add(this._optionalContentProperties.CosOCGs[i].CosDictionary);
                    }

                    if (this._optionalContentProperties.CosOCGs[i].PrintState != PdfOptionalContentGroupPrintState.PrintWhenVisible)
                    {
                        ocgOff.Add(this._optionalContentProperties.CosOCGs[i].CosDictionary);
                    }

                    if (this._optionalContentProperties.CosOCGs[i].ExportState != PdfOptionalContentGroupExportState.ExportWhenVisible)
                    {
                        ocg.Add(this._optionalContentProperties.CosOCGs[i].CosDictionary);
                    }
                }

                // The default configuration dictionary D is read from the properties and used
                // without a null check.
                PdfCosDictionary defaultGroup = this._optionalContentProperties.CosOptionalContentProperties[PdfNames.D] as PdfCosDictionary;

                // The Order array is regenerated from the display tree, so changes to the tree
                // replace whatever order the file had.
                defaultGroup[PdfNames.Order] = this._optionalContentProperties.DisplayTree.Nodes.ToCosArray();

                PdfCosArray states = null;
                // An AS array is created only when at least one group needs a usage entry;
                // otherwise any existing AS entry is left as it is.
                if (ocgOn.Length > 0 || ocgOff.Length > 0 || ocg.Length > 0)
                {
                    states = new PdfCosArray();
                    defaultGroup[PdfNames.AS] = states;
                }

                // Each usage application dictionary names its event, lists its groups and repeats
                // the event as its one Category. For example, a single group with a non-default
                // print state yields AS containing one dictionary with Event Print, OCGs [group]
                // and Category [Print].
                if (ocgOn.Length > 0)
                {
                    PdfCosArray state = new PdfCosArray();
                    state.Add(PdfNames.View);
                    PdfCosDictionary onGroup = new PdfCosDictionary();
                    onGroup[PdfNames.Event] = PdfNames.View;
                    onGroup[PdfNames.OCGs] = ocgOn;
                    onGroup[PdfNames.Category] = state;

                    states.Add(onGroup);
                }

                if (ocgOff.Length > 0)
                {
                    PdfCosArray state = new PdfCosArray();
                    state.Add(PdfNames.Print);
                    PdfCosDictionary offGroup = new PdfCosDictionary();
                    offGroup[PdfNames.Event] = PdfNames.Print;
                    offGroup[PdfNames.OCGs] = ocgOff;
                    offGroup[PdfNames.Category] = state;

                    states.Add(offGroup);
                }

                if (ocg.Length > 0)
                {
                    PdfCosArray state = new PdfCosArray();
                    state.Add(PdfNames.Export);
                    PdfCosDictionary exGroup = new PdfCosDictionary();
                    exGroup[PdfNames.Event] = PdfNames.Export;
                    exGroup[PdfNames.OCGs] = ocg;
                    exGroup[PdfNames.Category] = state;

                    states.Add(exGroup);
                }

            }
            else
            {
                this.pdfFile.Catalog[PdfNames.OCProperties] = null;
                this.pdfFile.Catalog.IsModified = false;
            }
        }

        /// <summary>
        /// Flushes the document's collections into the catalog and pages in a fixed order, sets up
        /// encryption keys, then writes the file. The form context and the name trees are
        /// registered before the optional content and XMP refresh. Page annotations are saved last
        /// so that all catalog changes are in place before the write.
        /// </summary>
        public override void Save(Stream stream, PdfSecurityHandler securityHandler)
        {
            RegisterFormContext();
            UpdateOutlines();
            UpdatePageLabeling();
            UpdateJavaScriptBlocks();
            UpdateNamedDestinations();
            UpdateFileAttachments();
            UpdateOptionalContent();
            BuildDocumentInformation();
            UpdatePages();

            // A standard security handler is given the document id as UID and computes its keys
            // before the file is written, because those keys are needed while the objects are
            // written.
            PdfStandardSecurityHandler sh = securityHandler as PdfStandardSecurityHandler;
            if (sh != null)
            {
                sh.UID = id;
                sh.ComputeKeys(null);
            }

            // A document created new, or opened without a feature set, is written in full.
            // Otherwise the output is incremental and uses _seed.
            if (_documentFeatures == null)
            {
                pdfFile.Save(stream, id, securityHandler);
            }
            else
            {
                pdfFile.SaveIncremental(stream, id, securityHandler, _seed);
            }

            SaveModifiedPages(stream, false);
        }

        /// <summary>
        /// Begins saving process.
        /// </summary>
        /// <param name="stream">Strem where document will be saved.</param>
        public void BeginSave(Stream stream)
        {
            // Begins a save with no security handler.
            BeginSave(stream, null);
        }

        /// <summary>
        /// Begins saving process.
        /// </summary>
        /// <param name="stream">Strem where document will be saved.</param>
        /// <param name="securityHandler">Document security handler.</param>
        public void BeginSave(Stream stream, PdfSecurityHandler securityHandler)
        {
            // Keys are derived from the document id before the file starts writing, as in Save.
            PdfStandardSecurityHandler sh = securityHandler as PdfStandardSecurityHandler;
            if (sh != null)
            {
                sh.UID = id;
                sh.ComputeKeys(null);
            }
            // The seed is passed whether or not a feature set was given, unlike Save, which uses
            // it only for incremental output.
            _saveTask = pdfFile.BeginSave(stream, securityHandler, _seed);
        }

        /// <summary>
        /// Finishes saving process.
        /// </summary>
        public void EndSave()
        {
            // Runs the same flush sequence as Save, but at the end of the save, so changes made
            // between BeginSave and EndSave are included.
            RegisterFormContext();
            UpdateOutlines();
            UpdatePageLabeling();
            UpdateJavaScriptBlocks();
            UpdateNamedDestinations();
            UpdateFileAttachments();
            UpdateOptionalContent();
            BuildDocumentInformation();
            UpdatePages();

            // Completes the write started by BeginSave and relies on the stored context; calling
            // this without BeginSave has no context to finish.
            pdfFile.EndSave(_saveTask, id);

            SaveModifiedPages(_saveTask.OutputStream, false);
        }

        /// <summary>
        /// Gets the number of objects in document body.
        /// </summary>
        /// <returns>Number of objects.</returns>
        public int GetCosObjectCount()
        {
            // The count is the length of the xref snapshot and includes null slots, so it can
            // exceed the number of real objects. A new document reports 0.
            int count = 0;
            if (this._encryptObjects != null)
            {
                count = this._encryptObjects.Length;
            }

            return count;
        }

        /// <summary>
        /// Gets the object by number.
        /// </summary>
        /// <param name="objectNumber">Object number.</param>
        /// <returns>Null or requested object.</returns>
        public PdfCosObject GetCosObjectByNumber(uint objectNumber)
        {
            PdfCosObject obj = null;
            // Object numbers at or past the snapshot length yield null, as does any number on a
            // new document; a number inside the range can still map to a null slot.
            if (this._encryptObjects != null && objectNumber < this._encryptObjects.Length)
            {
                obj = this._encryptObjects[objectNumber];
            }

            return obj;
        }

        #region Analisys

        /// <summary>
        /// Initializes document.
        /// </summary>
        /// <param name="file">PDF file.</param>
        protected override void InitDocument(PdfFile file)
        {
            // The base class initializes first, so the catalog and the document id are in place
            // before the steps below read them.
            base.InitDocument(file);

            // The document adopts the security handler of the parsed file.
            this.securityHandler = file.SecurityHandler;

            // Document wide features
            // ~~~~~~~~~~~~~~~~~~

            PdfDocumentFeatures features = _documentFeatures ?? new PdfDocumentFeatures(true);

            // Perms is removed from the catalog both before the loading steps and again after
            // them.
            file.Catalog[PdfNames.Perms] = null;

            // Pages
            // ~~~~~
            if (features.EnablePages)
            {
                // Page loading takes the graphics, annotation and form-field flags, so a disabled
                // feature leaves that part of each page unread.
                _pages = new PdfPageCollection(this, features.EnablePageGraphics, features.EnablePageAnnotations, features.EnableDocumentFormFields);
            }

            // Extensions
            // ~~~~~~~~~~
            InitExtensions();

            // Outline
            // ~~~~~~~
            if (features.EnableDocumentOutline)
            {
                // InitOutlines must run after the pages exist, because it binds outline
                // destinations to page objects.
                InitOutlines();
            }

            // Forms
            // ~~~~~
            if (features.EnablePages && features.EnableDocumentFormFields)
            {
                // Forms are loaded only when pages are loaded too.
                InitForms(file.Catalog);
            }

            // Links
            // ~~~~~
            if (features.EnablePages && features.EnablePageAnnotations)
            {
                // Link binding needs both pages and their annotations.
                InitLinks();
            }

            // File Attachments
            // ~~~~~~~~~~~~~~~~

            if (features.EnableDocumentFileAttachments)
            {
                // Attachments, named destinations and JavaScript each load only when their feature
                // is enabled; otherwise their collections stay null.
                InitFileAttachments();
            }

            // Named Destinations
            // ~~~~~~~~~~~~~~~~~~

            if (features.EnableDocumentNamedDestinations)
            {
                InitNamedDestinations();
            }

            // JavaScript
            // ~~~~~~~~~~

            if (features.EnableDocumentJavaScriptFragments)
            {
                InitJavaScriptFragments();
            }

            // Page labeling
            // ~~~~~~~~~~~~~

            InitPageLabelingRanges();

            // Document Actions
            // ~~~~~~~~~~~~~~~~

            InitDocumentActions();

            // OutputIntents
            // ~~~~~~~~~~~~~

            InitOutputIntents();

            // Optional content
            // ~~~~~~~~~~~~~~~~

            InitOptionalContentProperties();

            // Document Information
            // ~~~~~~~~~~~~~~~~~~~~

            InitDocumentInformation();

            // After Perms is removed a second time, the catalog's modified flag is cleared, so
            // edits made while loading do not count as modifications.
            pdfFile.Catalog[PdfNames.Perms] = null;
            pdfFile.Catalog.IsModified = false;

            // Seed 1 is used for new documents and for files opened without a feature set.
            _seed = 1L;

            if (_documentFeatures != null)
            {
                // A feature set is only stored by the stream constructor, so a parsed file's
                // loader exists here. The seed becomes its xref entry count.
                _seed = pdfFile.Loader.XrefEntryCount;
            }

            if (pdfFile.Loader != null)
            {
                // The snapshot mirrors the loader's xref array one slot per entry, keeping each
                // entry's object.
                this._encryptObjects = new PdfCosObject[pdfFile.Loader.XrefEntries.Length];

                for (int i = 0; i < this._encryptObjects.Length; i++)
                {
                    if (pdfFile.Loader.XrefEntries[i] != null)
                    {
                        this._encryptObjects[i] = pdfFile.Loader.XrefEntries[i].CosObject;
                    }
                }
            }
        }

        /// <summary>
        /// Wraps an existing extension entry of the Extensions dictionary. When the catalog has
        /// none, VersionExtension stays null until it is set.
        /// </summary>
        private void InitExtensions()
        {
            PdfCosDictionary extensions = this.pdfFile.Catalog[PdfNames.Extensions] as PdfCosDictionary;
            if (extensions != null)
            {
                PdfCosDictionary extension = extensions[PdfNames.ADBE] as PdfCosDictionary;
                if (extension != null)
                {
                    this._versionExtension = new PdfVersionExtension(extension);
                }
            }
        }

        /// <summary>
        /// For each page, calls ConvertAnnotationToField and then binds link targets that refer to
        /// page dictionaries to this document's page objects. The first element of a destination
        /// array is taken as the page dictionary. An index of -1 means the dictionary is not one of
        /// the loaded pages, and the link is left unbound.
        /// </summary>
        private void InitLinks()
        {
            for (int i = 0; i < this._pages.Count; i++)
            {
                this._pages[i].ConvertAnnotationToField();
                PdfAnnotationCollection annotations = this._pages[i].Annotations;
                for (int j = 0; j < annotations.Count; j++)
                {
                    PdfLinkAnnotation linkAnnotation = annotations[j] as PdfLinkAnnotation;
                    if (linkAnnotation != null)
                    {
                        PdfGoToAction goToAction = linkAnnotation.Action as PdfGoToAction;
                        // Named GoTo destinations are skipped here, because they are resolved by
                        // name rather than by a page dictionary.
                        if (goToAction != null && goToAction.Destination != null && goToAction.Destination.Type != PdfDestinationType.NamedDestination)
                        {
                            PdfCosDictionary dictionary = goToAction.Destination.CosArray[0] as PdfCosDictionary;
                            if (dictionary != null)
                            {
                                int documentPageIndex = this._pages.IndexOfPageDictionary(dictionary);
                                if (documentPageIndex != -1 && documentPageIndex < this._pages.Count)
                                {
                                    (goToAction.Destination as PdfPageDirectDestination).Page = this._pages[documentPageIndex];
                                }
                            }
                        }
                        else
                        {
                            // This branch covers links whose action is not a GoTo, GoTo actions
                            // with no destination and named GoTo destinations; it looks at the
                            // link's own direct destination.
                            PdfPageDirectDestination pageDirectDestination = linkAnnotation.Destination as PdfPageDirectDestination;
                            if (pageDirectDestination != null)
                            {
                                PdfCosDictionary dictionary = pageDirectDestination.CosArray[0] as PdfCosDictionary;
                                if (dictionary != null)
                                {
                                    int documentPageIndex = this._pages.IndexOfPageDictionary(dictionary);
                                    if (documentPageIndex != -1 && documentPageIndex < this._pages.Count)
                                    {
                                        pageDirectDestination.Page = this._pages[documentPageIndex];
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the outline collection. When the catalog has an Outlines dictionary, items are
        /// loaded from its First entry. Otherwise an empty root is created with Count 0 and the
        /// marker key, and UpdateOutlines later uses that marker to drop or keep the root.
        /// </summary>
        private void InitOutlines()
        {
            this._outline = new PdfOutlineItemCollection(null);
            this._outline.Document = this;

            PdfCosDictionary outlines = this.pdfFile.Catalog[PdfNames.Outlines] as PdfCosDictionary;
            if (outlines != null)
            {
                PdfCosDictionary first = outlines[PdfNames.First] as PdfCosDictionary;
                InitOutlines(first, this._outline);
                // Loading the items may mark the root as modified, so the flag is reset to keep an
                // unchanged outline from counting as edited.
                outlines.IsModified = false;
            }
            else
            {
                outlines = new PdfCosDictionaryContainer();
                outlines[PdfNames.Type] = PdfNames.Outlines;
                outlines[PdfNames.Count] = new PdfCosNumber(0d);
                outlines["/Source:MIVOZA.Pdf"] = new PdfCosBoolean(true);
                outlines.IsModified = false;
                this.pdfFile.Catalog[PdfNames.Outlines] = outlines;
            }
        }

        /// <summary>
        /// Walks one level of the outline as a linked list through Next and descends into each
        /// item's First entry recursively. Each item's direct destination, or that of its GoTo
        /// action, is bound to the page whose dictionary it references.
        /// </summary>
        private void InitOutlines(PdfCosDictionary outline, PdfOutlineItemCollection parent)
        {
            while (outline != null)
            {
                // Next is read before the item is created and added, and the loop moves to it only
                // after the children are processed.
                PdfCosDictionary next = outline[PdfNames.Next] as PdfCosDictionary;

                PdfOutlineItem pdfOutlineItem = new PdfOutlineItem(outline);
                parent.Add(pdfOutlineItem);

                // Adding a child can mark the parent's dictionary as modified, so the flag is
                // reset to keep loading from counting as a change.
                if (parent.Parent != null)
                {
                    parent.Parent.OutlineDictionary.IsModified = false;
                }

                // Pages are matched by reference against each page's ContentStreamContainer. The
                // first match wins, and with no match Page stays unset.
                PdfPageDirectDestination pageDirectDestination = pdfOutlineItem.Destination as PdfPageDirectDestination;
                if (pageDirectDestination != null)
                {
                    PdfCosDictionary dictionary = pageDirectDestination.CosArray[0] as PdfCosDictionary;
                    if (dictionary != null)
                    {
                        for (int i = 0; i < this.Pages.Count; i++)
                        {
                            if (dictionary == this.Pages[i].ContentStreamContainer)
                            {
                                pageDirectDestination.Page = this.Pages[i];
                                break;
                            }
                        }
                    }
                }
                else
                {
                    PdfGoToAction pdfGoToAction = pdfOutlineItem.Action as PdfGoToAction;
                    if (pdfGoToAction != null)
                    {
                        pageDirectDestination = pdfGoToAction.Destination as PdfPageDirectDestination;
                        if (pageDirectDestination != null)
                        {
                            PdfCosDictionary dictionary = pageDirectDestination.CosArray[0] as PdfCosDictionary;
                            if (dictionary != null)
                            {
                                for (int i = 0; i < this.Pages.Count; i++)
                                {
                                    if (dictionary == this.Pages[i].ContentStreamContainer)
                                    {
                                        pageDirectDestination.Page = this.Pages[i];
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }

                InitOutlines(outline[PdfNames.First] as PdfCosDictionary, pdfOutlineItem.Items);

                outline = next;
                // The item's modified flag is cleared only after its children are loaded, because
                // adding them can set it.
                pdfOutlineItem.OutlineDictionary.IsModified = false;
            }
        }

        private void InitForms(PdfCosDictionary catalog)
        {
            // The form is reset right after it is built from the catalog.
            this._form = new PdfForm(this, catalog);
            this._form.ResetForm();
        }

        private void InitJavaScriptFragments()
        {
            this._javaScriptBlocks = new PdfJavaScriptBlockCollection(pdfFile.Catalog);
        }

        /// <summary>
        /// Loads named destinations from the catalog and binds each direct destination to a page.
        /// The page dictionary's original object number is mapped to a page index through the
        /// loader, and a negative index means the object is not a page, which leaves the
        /// destination unbound.
        /// </summary>
        private void InitNamedDestinations()
        {
            this._namedDestinations = new PdfNamedDestinationCollection(pdfFile.Catalog, false);
            for (int i = 0; i < this._namedDestinations.Count; i++)
            {
                PdfPageDirectDestination pageDirectDestination = this._namedDestinations[i].Destination as PdfPageDirectDestination;
                if (pageDirectDestination != null)
                {
                    PdfCosDictionaryContainer dictionary = pageDirectDestination.CosArray[0] as PdfCosDictionaryContainer;
                    if (dictionary != null)
                    {
                        int documentPageIndex = pdfFile.Loader.GetPageIndex(dictionary.OriginalObjectNumber);
                        if (documentPageIndex >= 0)
                        {
                            pageDirectDestination.Page = this.Pages[documentPageIndex];
                        }
                    }
                }
            }
        }

        private void InitFileAttachments()
        {
            // The catalog AF entry is replaced with a new empty array before the attachment
            // collection reads the catalog.
            PdfCosArray afArray = new PdfCosArray();

            pdfFile.Catalog["/AF"] = afArray;

            _fileAttachments = new PdfDocumentFileAttachmentCollection(pdfFile.Catalog);
        }

        private void InitPageLabelingRanges()
        {
            this._pageLabelingRanges = new PdfPageLabelingRangeCollection(pdfFile.Catalog);
        }

        /// <summary>
        /// Recreates the open action and the five JavaScript event actions from the catalog. An
        /// OpenAction entry that is not a dictionary leaves _openAction null. An AA entry whose
        /// action is not a JavaScript action also ends up null, because of the as cast.
        /// </summary>
        private void InitDocumentActions()
        {
            PdfCosDictionary openAction = this.pdfFile.Catalog[PdfNames.OpenAction] as PdfCosDictionary;
            if (openAction != null)
            {
                this._openAction = PdfAction.CreateAction(openAction);
            }

            PdfCosDictionary additionalActions = this.pdfFile.Catalog[PdfNames.AA] as PdfCosDictionary;
            if (additionalActions != null)
            {
                PdfCosDictionary javaScriptAction = additionalActions[PdfNames.WC] as PdfCosDictionary;
                if (javaScriptAction != null)
                {
                    this._beforeCloseAction = PdfAction.CreateAction(javaScriptAction) as PdfJavaScriptAction;
                }

                javaScriptAction = additionalActions[PdfNames.WS] as PdfCosDictionary;
                if (javaScriptAction != null)
                {
                    this._beforeSaveAction = PdfAction.CreateAction(javaScriptAction) as PdfJavaScriptAction;
                }

                javaScriptAction = additionalActions[PdfNames.DS] as PdfCosDictionary;
                if (javaScriptAction != null)
                {
                    this._afterSaveAction = PdfAction.CreateAction(javaScriptAction) as PdfJavaScriptAction;
                }

                javaScriptAction = additionalActions[PdfNames.WP] as PdfCosDictionary;
                if (javaScriptAction != null)
                {
                    this._beforePrintAction = PdfAction.CreateAction(javaScriptAction) as PdfJavaScriptAction;
                }

                javaScriptAction = additionalActions[PdfNames.DP] as PdfCosDictionary;
                if (javaScriptAction != null)
                {
                    this._afterPrintAction = PdfAction.CreateAction(javaScriptAction) as PdfJavaScriptAction;
                }
            }
        }

        private void InitDocumentInformation()
        {
            // Each of the three parts below is wrapped only when its catalog or trailer entry
            // exists; otherwise its property stays null.
            if (this.pdfFile.Info != null)
            {
                this._documentInformation = new PdfDocumentInformation(this.pdfFile.Info);
            }

            PdfCosDictionary viewerPreferences = this.pdfFile.Catalog[PdfNames.ViewerPreferences] as PdfCosDictionary;
            if (viewerPreferences != null)
            {
                this._viewerPreferences = new PdfViewerPreferences(viewerPreferences);
            }

            PdfCosStream cosStream = this.pdfFile.Catalog[PdfNames.Metadata] as PdfCosStream;
            if (cosStream != null)
            {
                this._xmpMetadata = new PdfXmpMetadata(cosStream);
            }
        }

        /// <summary>
        /// Wraps the catalog's OCProperties and links each page to the groups its resources use.
        /// Every entry of a page's Resources/Properties dictionary whose Type is /OCG is looked up
        /// among the document's groups and added to that page's group list. Entries of other types,
        /// and groups that are not found, are skipped.
        /// </summary>
        private void InitOptionalContentProperties()
        {
            PdfCosDictionary optcProperties = this.pdfFile.Catalog[PdfNames.OCProperties] as PdfCosDictionary;
            if (optcProperties != null)
            {
                this._optionalContentProperties = new PdfOptionalContentProperties(optcProperties);

                for (int i = 0; this._pages != null && i < this._pages.Count; i++)
                {
                    PdfCosDictionary pageResources = this._pages[i].CosDictionary[PdfNames.Resources] as PdfCosDictionary;
                    if (pageResources != null)
                    {
                        PdfCosDictionary pageProperties = pageResources[PdfNames.Properties] as PdfCosDictionary;
                        if (pageProperties != null)
                        {
                            // Inserting into a page's group list is allowed only while this
                            // loading loop runs; it is switched off again after the page's
                            // properties are processed.
                            this._pages[i].OptionalContentGroups.AllowInsert = true;
                            string[] keys = pageProperties.Keys;
                            foreach (string key in keys)
                            {
                                PdfCosDictionary optc = pageProperties[key] as PdfCosDictionary;
                                if (optc != null)
                                {
                                    string type = optc.GetKeyValueAsString(PdfNames.Type, "");
                                    if (type == "/OCG")
                                    {
                                        PdfOptionalContentGroup optionalContentGroup = this._optionalContentProperties.CosOCGs.GetOptionalContentGroupForCosObject(optc);
                                        if (optionalContentGroup != null)
                                        {
                                            this._pages[i].OptionalContentGroups.Add(optionalContentGroup);
                                        }
                                    }
                                }
                            }
                            this._pages[i].OptionalContentGroups.AllowInsert = false;
                        }
                    }
                }
            }
        }

        private void InitOutputIntents()
        {
            // Output intents are wrapped only when the catalog holds an OutputIntents array;
            // otherwise the property stays null until it is assigned.
            PdfCosArray outputIntents = this.pdfFile.Catalog[PdfNames.OutputIntents] as PdfCosArray;
            if (outputIntents != null)
            {
                this._outputIntents = new PdfOutputIntentCollection(outputIntents);
            }
        }

        private void SaveModifiedPages(Stream stream, bool incremental)
        {
        }

        #endregion
    }
}

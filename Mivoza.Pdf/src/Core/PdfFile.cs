/*
 * Opens a PDF from a stream through a PdfFileLoader, exposes its pages, objects, outlines,
 * destinations and other catalog parts, and writes the in-memory catalog back out as a full file
 * or as an incremental update. Each path that opens a stream reads the stored cross-reference data
 * first and falls back to rebuilding it from the stream's starting position. Only then does it
 * load the security handler, catalog and the rest, after which the constructors copy the loader's
 * catalog, info dictionary and handler into fields. Extraction methods call into m_loader as
 * needed and turn destinations that reference page objects into page-number destinations. Saving
 * numbers the info dictionary, encryption dictionary and catalog containers, writes them, then
 * writes a cross-reference table or stream and a trailer, with m_startxref carrying the earlier
 * cross-reference offset into the incremental paths.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Mivoza.Pdf.Annotations;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core.Security;
using Mivoza.Pdf.Destinations;
using Mivoza.Pdf.Actions;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Core
{
    //Do not use native implementation because on some platforms (Windows Phone) Random constructor is based on current Ticks.
    //The GetCurrentTicks call is very slow.
    //Replacing GetCurrentTicks() with DateTime.Now.Ticks is also very slow.
    //And DateTime.Now.Ticks cannot be used multiple times because result is very similar for much nested calls.
    //First we use initial value based on System.Guid, then we fix this value and feed Random through usage 
    //of some calculated constant. This is very fast operation and it also works for nested calls.

    /// <summary>
    /// Represents PDF file instance.
    /// </summary>
    public class PdfFile
    {
        /// <summary>
        /// Seeded once per instance by CreateRandom; WriteObjects draws from it the first argument
        /// of the SaveContext it creates.
        /// </summary>
        System.Random m_random;

        /// <summary>
        /// Earlier cross-reference offset, set only by the feature-driven constructor and negated
        /// when that cross-reference was a stream; it stays 0 otherwise, and EndSave and
        /// SaveIncremental pass it to WriteTrailer as prev.
        /// </summary>
        long m_startxref;
        /// <summary>
        /// Root catalog, taken from the loader after parsing or built empty by the parameterless
        /// constructor; it is the source of every container that the save methods number and write.
        /// </summary>
        Mivoza.Pdf.Pcl.CatalogDictionary m_catalog;
        /// <summary>
        /// Document information dictionary; it may be null, in which case
        /// ExtractDocumentInformation returns null and no /Info entry is written.
        /// </summary>
        PdfCosDictionaryContainer m_info;
        /// <summary>
        /// Encryption dictionary for output: WriteObjects and BeginSave replace it with a fresh one
        /// from the given handler or set it to null, and WriteTrailer adds /Encrypt only when it is
        /// set.
        /// </summary>
        PdfCosDictionaryContainer m_encrypt;

        /// <summary>
        /// Handler the loader built while processing the password; GetCosObjectByNumber passes it
        /// to LoadObject whenever an object has to be read.
        /// </summary>
        PdfSecurityHandler m_securityHandler;

        /// <summary>
        /// Parser state for the opened stream; every extraction method and PageCount read it, and
        /// the parameterless constructor leaves it unset until the Loader property assigns it.
        /// </summary>
        Pcl.PdfFileLoader m_loader;

        /// <summary>
        /// Opens PDF file represented by input stream.
        /// </summary>
        /// <param name="stream">Input stream encapsulating PDF file.</param>
        /// <exception cref="PdfFileEncryptedException">File is encrypted with password.</exception>
        /// <exception cref="PdfFileNotSupportedException">File is not supported due too old format or corruption.</exception>
        /// <exception cref="ArgumentException">Exception parameters cause this exception.</exception>
        public PdfFile(Stream stream)
            : this(stream, null)
        {
        }

        /// <summary>
        /// Opens encrypted PDF file represented by input stream.
        /// </summary>
        /// <param name="stream">Input stream encapsulating PDF file.</param>
        /// <param name="password">Password to open encrypted PDF file.</param>
        /// <exception cref="PdfFilePasswordException">Supplied password is not valid.</exception>
        /// <exception cref="PdfFileNotSupportedException">File is not supported due too old format or corruption.</exception>
        /// <exception cref="PdfFileEncryptionAlgorithmNotSupportedException">File encryption algorithm is not suppoted.</exception>
        /// <exception cref="ArgumentException">Exception parameters cause this exception.</exception>
        public PdfFile(Stream stream, string password)
        {
            // Only ParseFile runs here, so the CleanPath, LoadAllObjects and ResolveAllReferences
            // passes that Load adds are skipped, and later reads go through m_loader as each
            // extraction method needs them.
            ParseFile(stream, password);

            // These fields are copied only after parsing because ParseFile replaces m_loader; when
            // cross-references could be neither read nor rebuilt they receive whatever the loader
            // holds without its load steps.
            m_catalog = this.m_loader.Catalog;
            m_info = this.m_loader.Info;
            m_securityHandler = this.m_loader.SecurityHandler;

            m_random = CreateRandom();
        }

        /// <summary>
        /// Builds a document with no loader: a catalog whose /Pages node is an empty page tree with
        /// /Count 0, and a /Version name "/1.4" whose leading slash WriteHeader strips to write
        /// "1.4".
        /// </summary>
        internal PdfFile()
        {
            var pages = new PdfCosDictionaryContainer();
            pages[PdfNames.Type] = PdfNames.Pages;
            pages[PdfNames.Count] = new PdfCosNumber(0);

            m_catalog = new Pcl.CatalogDictionary();
            m_catalog[PdfNames.Type] = PdfNames.Catalog;
            m_catalog[PdfNames.Version] = new PdfCosName("/1.4");
            m_catalog[PdfNames.Pages] = pages;

            m_random = CreateRandom();
        }

        /// <summary>
        /// With features null the file goes through Load and m_startxref stays 0; otherwise
        /// LoadWithFeatures loads only the requested parts, and its result, the signed
        /// cross-reference offset, is kept for later incremental saves.
        /// </summary>
        internal PdfFile(Stream stream, string password, PdfDocumentFeatures features)
        {
            if (features != null)
            {
                m_startxref = LoadWithFeatures(stream, password, features);
            }
            else
            {
                Load(stream, password);
            }

            m_catalog = this.m_loader.Catalog;
            m_info = this.m_loader.Info;
            m_securityHandler = this.m_loader.SecurityHandler;

            m_random = CreateRandom();
        }

        /// <summary>
        /// Returns encryption algorithm used in PDF file.
        /// </summary>
        /// <param name="stream">Input stream encapsulating PDF file.</param>
        /// <returns>PDF file encryption algorithm.</returns>
        public static PdfEncryptionAlgorithm GetPdfFileEncryptionAlgorithm(Stream stream, out int keySize)
        {
            // Opens a separate loader on the stream, calls VerifyPassword with an empty password
            // and option 0, and then classifies loader.SecurityHandler by its runtime type;
            // keySize stays 0 unless the handler is the RC4 or AES one.
            PdfEncryptionAlgorithm encAlg = PdfEncryptionAlgorithm.None;

            keySize = 0;

            // The starting position is both the base for RebuildCrossReferences and the place the
            // stream is put back to, so the caller finds the stream where it left it.
            long startPosition = stream.Position;

            PdfFileLoader loader = new PdfFileLoader(stream);

            bool fileLoaded = loader.ReadCrossReferences();

            if (!fileLoaded)
                fileLoaded = loader.RebuildCrossReferences(startPosition);

            // The result of VerifyPassword is ignored; only the handler left on the loader is
            // examined. When the file could not be loaded the call is skipped.
            if (fileLoaded)
                loader.VerifyPassword("", 0);

            //reset postion
            stream.Position = startPosition;

            // A null handler gives None, and a handler of any type other than the three checked
            // gives Unknown.
            if (loader.SecurityHandler != null)
            {
                // A NullSecurityHandler handler is the pass-through handler used elsewhere for
                // unencrypted output, so it is reported as no encryption.
                if (loader.SecurityHandler is NullSecurityHandler)
                    encAlg = PdfEncryptionAlgorithm.None;
                else if (loader.SecurityHandler is PdfRc4SecurityHandler)
                {
                    encAlg = PdfEncryptionAlgorithm.RC4;
                    keySize = (loader.SecurityHandler as PdfRc4SecurityHandler).KeySize;
                }
                else if (loader.SecurityHandler is PdfAesSecurityHandler)
                {
                    encAlg = PdfEncryptionAlgorithm.AES;
                    keySize = (loader.SecurityHandler as PdfAesSecurityHandler).KeySize;
                }
                else
                    encAlg = PdfEncryptionAlgorithm.Unknown;
            }

            return encAlg;
        }

        /// <summary>
        /// Returns information whether PDF file is encrypted.
        /// </summary>
        /// <param name="stream">Input stream encapsulating PDF file.</param>
        /// <returns>True if file is encrypted, False otherwise.</returns>
        public static bool IsPdfFileEncrypted(Stream stream)
        {
            int keySize = 0;
            // Every result other than None counts as encrypted, Unknown included; the key size is
            // discarded.
            return (GetPdfFileEncryptionAlgorithm(stream, out keySize) == PdfEncryptionAlgorithm.None) ? false : true;
        }

        /// <summary>
        /// Returns information whether PDF file can be open and read with user password (can be zero-length either).
        /// </summary>
        /// <param name="stream">Input stream encapsulating PDF file.</param>
        /// <param name="password">Password to validate.</param>
        /// <returns>True or False</returns>
        public static bool IsPdfFileUserPassword(Stream stream, string password)
        {
            // The user check passes option 1 and the owner check passes 2; CheckPassword forwards
            // the value unchanged to VerifyPassword.
            return CheckPassword(stream, password, 1);
        }

        /// <summary>
        /// Returns information whether PDF file can be open and read with owner password.
        /// </summary>
        /// <param name="stream">Input stream encapsulating PDF file.</param>
        /// <param name="password">Password to validate.</param>
        /// <returns>True or False</returns>
        public static bool IsPdfFileOwnerPassword(Stream stream, string password)
        {
            return CheckPassword(stream, password, 2);
        }

        /// <summary>
        /// Loads cross-references the same way as GetPdfFileEncryptionAlgorithm, returns false when
        /// neither reading nor rebuilding succeeds, and otherwise returns VerifyPassword's answer
        /// for the given option.
        /// </summary>
        private static bool CheckPassword(Stream stream, string password, int options)
        {
            bool ok = false;

            long startPosition = stream.Position;

            PdfFileLoader loader = new PdfFileLoader(stream);

            bool fileLoaded = loader.ReadCrossReferences();

            if (!fileLoaded)
                fileLoaded = loader.RebuildCrossReferences(startPosition);

            if (fileLoaded)
                ok = loader.VerifyPassword(password, options);

            // Restored on a normal return so the caller can open the same stream again from its
            // original position.
            stream.Position = startPosition;

            return ok;
        }

        /// <summary>
        /// Returns objects count in PDF file including free objects.
        /// </summary>
        /// <returns>Objects count.</returns>
        public int GetCosObjectCount()
        {
            // Counts xref slots, so free and unused object numbers are included, and the highest
            // number GetCosObjectByNumber can return something for is this value minus one.
            return m_loader.XrefEntries.Length;
        }

        /// <summary>
        /// Returns PDF file COS object by object number.
        /// </summary>
        /// <param name="objectNumber">COS object number.</param>
        /// <returns>COS object.</returns>
        public PdfCosObject GetCosObjectByNumber(uint objectNumber)
        {

            // Objects are loaded lazily and cached on their XrefEntry, so a second call for the
            // same number returns the cached instance without parsing again; numbers past the
            // table and empty slots give null.
            PdfCosObject returnValue = null;

            if (objectNumber < m_loader.XrefEntries.Length)
            {
                XrefEntry xref = m_loader.XrefEntries[objectNumber];

                if (xref != null)
                {
                    if (xref.CosObject != null)
                    {
                        returnValue = xref.CosObject;
                    }
                    else
                    {
                        // Generation 0 is assumed for the lookup, and m_securityHandler is passed
                        // to LoadObject together with the reference.
                        PdfCosReference cachedCosObject = new PdfCosReference((int)objectNumber, 0);
                        returnValue = m_loader.LoadObject(cachedCosObject, m_securityHandler);

                        xref.CosObject = returnValue;
                    }
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Extracts file document information.
        /// </summary>
        /// <returns>Document information.</returns>
        public PdfDocumentInformation ExtractDocumentInformation()
        {
            // Gives null when the file has no info dictionary, not an empty information object.
            PdfDocumentInformation result = null;

            if (m_info != null)
                result = new PdfDocumentInformation(m_info);

            return result;
        }

        /// <summary>
        /// Extracts page content from file.
        /// </summary>
        /// <param name="pageNumber">File page numbers, starts from 1.</param>
        /// <returns>PDF page content.</returns>
        public PdfPageContent ExtractPageContent(int pageNumber)
        {
            PdfCosDictionary pageDictionary = this.m_loader.LoadPageContent(pageNumber);
            PdfPageContent result = new PdfPageContent(pageDictionary);
            return result;
        }

        /// <summary>
        /// Collects the /Name of each entry in the page's /Resources /Properties dictionary whose
        /// /Type is /OCG, in key order, skipping entries that are not dictionaries or have another
        /// type. A missing /Name adds an empty string, and the result is null rather than an empty
        /// array when nothing matches or the page has no resources or properties.
        /// </summary>
        public string[] ExtractPageOptionalContentGroupNames(int pageNumber)
        {
            PdfCosDictionary pageDictionary = m_loader.LoadPage(pageNumber, true, false);

            List<string> ocNames = new List<string>();

            PdfCosDictionary resourcesDictionary = pageDictionary[PdfNames.Resources] as PdfCosDictionary;
            if (resourcesDictionary != null)
            {
                PdfCosDictionary propertiesDictionary = resourcesDictionary[PdfNames.Properties] as PdfCosDictionary;
                if (propertiesDictionary != null)
                {
                    string[] keys = propertiesDictionary.Keys;

                    foreach (string key in keys)
                    {
                        PdfCosDictionary value = propertiesDictionary[key] as PdfCosDictionary;
                        if (value != null)
                        {
                            string type = value.GetKeyValueAsString(PdfNames.Type, "");
                            if (type == "/OCG")
                            {
                                string name = value.GetKeyValueAsString(PdfNames.Name, "");
                                ocNames.Add(name);
                            }
                        }
                    }
                }
            }

            return (ocNames.Count > 0) ? ocNames.ToArray() : null;
        }

        /// <summary>
        /// Rebuilds a page holding only the content of the optional content group named ocgName:
        /// each content stream is fed to one LayerContentExtractor, its output is Flate-compressed
        /// into a new stream, and a new dictionary receives that stream, the extractor's resources
        /// and the page's /MediaBox, /CropBox and /Rotate. Returns null when the page has no
        /// content stream or the extractor produced no bytes.
        /// </summary>
        public PdfPageOptionalContent ExtractPageOptionalContentGroup(int pageNumber, string ocgName)
        {
            PdfPageOptionalContent result = null;

            PdfCosDictionary pageDictionary = this.m_loader.LoadPageContent(pageNumber);

            PdfCosArray stmArray = pageDictionary[PdfNames.Contents] as PdfCosArray;

            // /Contents may be a single stream or an array of streams; a single stream is wrapped
            // in a one-element array so the loop below handles both, and any other value leaves
            // stmArray null and the result null.
            if (stmArray == null)
            {
                PdfCosStream stm = pageDictionary[PdfNames.Contents] as PdfCosStream;
                if (stm != null)
                {
                    stmArray = new PdfCosArray();
                    stmArray.Add(stm);
                }
            }

            if (stmArray != null)
            {
                LayerContentExtractor parser = new LayerContentExtractor();

                parser.LayerName = ocgName;
                parser.Context = pageDictionary;
                
                // All streams feed the same extractor in array order, and HandleEndParsing is
                // called once after the last one; array elements that are not streams are skipped.
                for (int i = 0; i < stmArray.Length; i++)
                {
                    PdfCosStream stm = stmArray[i] as PdfCosStream;

                    if (stm != null)
                    {
                        // The InternalStream position is saved and put back after the parse,
                        // whatever reading DecodedStream does to it.
                        long position = stm.InternalStream.Position;

                        parser.ParseContent(stm.DecodedStream, false, false);

                        stm.InternalStream.Position = position;
                    }
                }

                parser.HandleEndParsing();

                if (parser.Output.Length > 0)
                {
                    // Rewound to the beginning before it is compressed.
                    parser.Output.Position = 0;

                    PdfCosStream newMemStm = new PdfCosStream();
                    newMemStm.InternalStream = StreamFilters.EncodeFlate(parser.Output);
                    newMemStm[PdfNames.Filter] = PdfNames.FlateDecode;

                    PdfCosDictionary dict = new PdfCosDictionary();
                    dict[PdfNames.Contents] = newMemStm;
                    dict[PdfNames.Resources] = parser.Resources;
                    dict[PdfNames.MediaBox] = pageDictionary[PdfNames.MediaBox];
                    dict[PdfNames.CropBox] = pageDictionary[PdfNames.CropBox];
                    dict[PdfNames.Rotate] = pageDictionary[PdfNames.Rotate];

                    result = new PdfPageOptionalContent(dict);
                }
            }

            return result;
        }

        /// <summary>
        /// Extracts page content collection from file.
        /// </summary>
        /// <param name="fromPage">File starting page number, starts from 1.</param>
        /// <param name="toPage">File ending page number, starts from 1.</param>
        /// <returns>PDF page content collection.</returns>
        public PdfPageContent[] ExtractPageContent(int fromPage, int toPage)
        {
            // Both bounds are inclusive and each page goes through ExtractPageContent; when
            // fromPage is greater than toPage the loop does not run and an empty array is
            // returned.
            List<PdfPageContent> returnValue = new List<PdfPageContent>();

            for (int i = fromPage; i <= toPage; i++)
            {
                PdfPageContent pageContent = ExtractPageContent(i);
                returnValue.Add(pageContent);
            }

            return returnValue.ToArray();
        }

        /// <summary>
        /// Extracts page from file.
        /// </summary>
        /// <param name="pageNumber">File page number, starts from 1.</param>
        /// <returns>PDF page.</returns>
        public PdfPage ExtractPage(int pageNumber)
        {
            // Public callers get addRef false.
            return LoadPage(pageNumber, false);
        }

        /// <summary>
        /// Extracts page information from file.
        /// </summary>
        /// <param name="pageNumber">File page number, starts from 1.</param>
        /// <returns>PDF page information.</returns>
        public PdfPageInfo ExtractPageInfo(int pageNumber)
        {
            // Uses LoadPage(pageNumber, false, false), unlike ExtractPage which passes true as the
            // second flag, and builds no PdfPage, so no annotation conversion or destination
            // rewriting happens.
            PdfCosDictionary pageDictionary = m_loader.LoadPage(pageNumber, false, false);
            PdfPageInfo pageInfo = new PdfPageInfo(pageDictionary);
            return pageInfo;
        }

        /// <summary>
        /// Extracts page from file.
        /// </summary>
        /// <param name="pageNumber">File page number, starts from 1.</param>
        /// <param name="addRef">Predefined by closeAllPages argument value.</param>
        /// <returns>New PDF page.</returns>
        internal PdfPage LoadPage(int pageNumber, bool addRef)
        {
            // The loaded dictionary is wrapped and then processed in a fixed order: annotations
            // converted to fields, link destinations rewritten to page numbers, annotations
            // converted to streams, and guides read with the loader's optional content properties.
            PdfCosDictionary pageDictionary = m_loader.LoadPage(pageNumber, true, addRef);
            PdfPage page = new PdfPage(pageDictionary as PdfCosDictionaryContainer, true, true, true);

            page.ConvertAnnotationToField();

            RewriteLinkDestinations(page);

            page.ConvertAnnotationToStream();
            page.ReadGuides(this.m_loader.OptionalContentProperties);

            return page;
        }

        /// <summary>
        /// For each link annotation, replaces a destination that points at a page object with one
        /// that holds a page index. The link's own destination is tried first, and a GoTo action's
        /// destination only when the link's is not a PdfPageDirectDestination. The first array
        /// element must be a reference that GetPageIndex maps to 0 or more, otherwise nothing
        /// changes; for example, if GetPageIndex returns 3, that element becomes the number 3 and
        /// the array is wrapped in a PdfPageNumberDestination.
        /// </summary>
        void RewriteLinkDestinations(PdfPage page)
        {
            for (int i = 0; i < page.Annotations.Count; i++)
            {
                if (page.Annotations[i].Type == PdfAnnotationType.Link)
                {
                    PdfLinkAnnotation link = page.Annotations[i] as PdfLinkAnnotation;
                    PdfPageDirectDestination dest = link.Destination as PdfPageDirectDestination;
                    if (dest != null)
                    {
                        PdfCosReference cos = dest.CosArray[0] as PdfCosReference;
                        if (cos != null)
                        {
                            int pageNum = this.m_loader.GetPageIndex(cos.ObjectNumber);
                            if (pageNum >= 0)
                            {
                                // The first element is replaced in the existing array, which is
                                // then handed to the new destination.
                                dest.CosArray[0] = new PdfCosNumber(pageNum);
                                PdfPageNumberDestination newDest = new PdfPageNumberDestination(dest.CosArray);
                                link.Destination = newDest;
                                dest = null;
                            }
                        }
                    }
                    else
                    {
                        // Reached only when the link's destination is not a direct page
                        // destination.
                        PdfGoToAction action = link.Action as PdfGoToAction;
                        if (action != null)
                        {
                            dest = action.Destination as PdfPageDirectDestination;
                            if (dest != null)
                            {
                                PdfCosReference cos = dest.CosArray[0] as PdfCosReference;
                                if (cos != null)
                                {
                                    int pageNum = this.m_loader.GetPageIndex(cos.ObjectNumber);
                                    if (pageNum >= 0)
                                    {
                                        dest.CosArray[0] = new PdfCosNumber(pageNum);
                                        PdfPageNumberDestination newDest = new PdfPageNumberDestination(dest.CosArray);
                                        action.Destination = newDest;
                                        dest = null;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Extracts document JavaScript fragments.
        /// </summary>
        /// <returns>Javascript fragment collection.</returns>
        public PdfJavaScriptBlockCollection ExtractJavaScriptFragments()
        {
            // LoadJavaScript runs first, and the collection is then built from m_catalog.
            this.m_loader.LoadJavaScript();

            PdfJavaScriptBlockCollection jsCollection = new PdfJavaScriptBlockCollection(m_catalog);

            return jsCollection;
        }

        /// <summary>
        /// Extracts document named destinations.
        /// </summary>
        /// <returns>Named destination collection.</returns>
        public PdfNamedDestinationCollection ExtractNamedDestinations()
        {
            // Fast lookup is off in this overload.
            return ExtractNamedDestinations(false);
        }

        /// <summary>
        /// Extracts document named destinations.
        /// </summary>
        /// <returns>Named destination collection.</returns>
        public PdfNamedDestinationCollection ExtractNamedDestinations(bool enableFastLookup)
        {
            // Loads the named destinations, builds the collection with the lookup flag, and then
            // rewrites each destination whose first element is a page reference to a page-number
            // destination as RewriteLinkDestinations does; actions are not examined here, and
            // unresolved references are left as they are.
            this.m_loader.LoadNamedDestinations();
            PdfNamedDestinationCollection destsCollection = new PdfNamedDestinationCollection(m_catalog, enableFastLookup);

            for (int i = 0; i < destsCollection.Count; i++)
            {
                PdfPageDirectDestination dest = destsCollection[i].Destination as PdfPageDirectDestination;
                if (dest != null)
                {
                    PdfCosReference cos = dest.CosArray[0] as PdfCosReference;
                    if (cos != null)
                    {
                        int pageNum = this.m_loader.GetPageIndex(cos.ObjectNumber);
                        if (pageNum >= 0)
                        {
                            dest.CosArray[0] = new PdfCosNumber(pageNum);
                            PdfPageNumberDestination newDest = new PdfPageNumberDestination(dest.CosArray);
                            destsCollection[i].Destination = newDest;
                            dest = null;
                        }
                    }
                }
            }

            return destsCollection;
        }

        /// <summary>
        /// Extracts file attachments.
        /// </summary>
        /// <returns>File attachments collection.</returns>
        public PdfDocumentFileAttachmentCollection ExtractFileAttachments()
        {
            // LoadEmbeddedFiles runs before the attachment collection is built from m_catalog.
            this.m_loader.LoadEmbeddedFiles();

            PdfDocumentFileAttachmentCollection attachments = new PdfDocumentFileAttachmentCollection(this.m_catalog);

            return attachments;
        }

        /// <summary>
        /// Extracts document outlines.
        /// </summary>
        public PdfOutlineItemCollection ExtractOutlines()
        {
            // A temporary PdfFixedDocument supplies an empty outline collection to fill;
            // afterwards the collection's Document is cleared so it is returned without an owner.
            PdfFixedDocument fixDoc = new PdfFixedDocument();

            // With no outline dictionary the empty collection is returned.
            PdfCosDictionary outlinesDict = this.m_loader.LoadOutlines();

            if (outlinesDict != null)
            {
                PdfCosDictionary firstItemDict = outlinesDict[PdfNames.First] as PdfCosDictionary;
                // The walk starts at /First, so the outline root itself does not become an item.
                ExtractOutlines(firstItemDict, fixDoc.Outline);
            }

            PdfOutlineItemCollection returnValue = fixDoc.Outline;
            returnValue.Document = null;
            fixDoc = null;

            return returnValue;
        }

        /// <summary>
        /// Walks one level of the outline tree as a /Next chain, adding one item per dictionary and
        /// recursing into /First for its children, so sibling order is kept and recursion depth
        /// follows nesting depth. Each item's destination, or else its GoTo action's destination,
        /// is rewritten to a page number the same way as for link annotations. The loop stops when
        /// /Next is missing or not a dictionary.
        /// </summary>
        void ExtractOutlines(PdfCosDictionary item, PdfOutlineItemCollection outlines)
        {
            PdfCosDictionary nextItemDict = null;
            while (item != null)
            {
                nextItemDict = item[PdfNames.Next] as PdfCosDictionary;

                PdfOutlineItem outlineItem = new PdfOutlineItem(item);
                outlines.Add(outlineItem);

                PdfPageDirectDestination dest = outlineItem.Destination as PdfPageDirectDestination;
                if (dest != null)
                {
                    PdfCosReference cos = dest.CosArray[0] as PdfCosReference;
                    if (cos != null)
                    {
                        int pageNum = this.m_loader.GetPageIndex(cos.ObjectNumber);
                        if (pageNum >= 0)
                        {
                            dest.CosArray[0] = new PdfCosNumber(pageNum);
                            PdfPageNumberDestination newDest = new PdfPageNumberDestination(dest.CosArray);
                            outlineItem.Destination = newDest;
                            dest = null;
                        }
                    }
                }
                else
                {
                    PdfGoToAction action = outlineItem.Action as PdfGoToAction;
                    if (action != null)
                    {
                        dest = action.Destination as PdfPageDirectDestination;
                        if (dest != null)
                        {
                            PdfCosReference cos = dest.CosArray[0] as PdfCosReference;
                            if (cos != null)
                            {
                                int pageNum = this.m_loader.GetPageIndex(cos.ObjectNumber);
                                if (pageNum >= 0)
                                {
                                    dest.CosArray[0] = new PdfCosNumber(pageNum);
                                    PdfPageNumberDestination newDest = new PdfPageNumberDestination(dest.CosArray);
                                    action.Destination = newDest;
                                    dest = null;
                                }
                            }
                        }
                    }
                }

                ExtractOutlines(item[PdfNames.First] as PdfCosDictionary, outlineItem.Items);

                item = nextItemDict;
            }
        }

        internal CatalogDictionary Catalog
        {
            get { return m_catalog; }
        }

        internal PdfCosDictionaryContainer Info
        {
            get { return m_info; }
            set { m_info = value; }
        }

        internal PdfCosDictionaryContainer Encrypt
        {
            get { return m_encrypt; }
            set { m_encrypt = value; }
        }

        /// <summary>
        /// Returns file security handler (if specified file was loaded with password).
        /// </summary>
        public PdfSecurityHandler SecurityHandler
        {
            // Null unless the loader set one; the parameterless constructor never sets it.
            get { return m_securityHandler; }
        }

        /// <summary>
        /// Lets a PdfFile built by the parameterless constructor receive a loader, which PageCount
        /// and the extraction methods read.
        /// </summary>
        internal Pcl.PdfFileLoader Loader
        {
            get { return this.m_loader; }
            set { this.m_loader = value; }
        }

        /// <summary>
        /// Returns file page count.
        /// </summary>
        public int PageCount
        {
            // Read from the loader, so m_loader must be set.
            get { return this.m_loader.PageCount; }
        }

        //See comments about new System.Random() in top of the file.
        System.Random CreateRandom()
        {
            // The GUID bytes scramble the current ticks: each nonzero byte multiplies the value,
            // and zero bytes are skipped so a single zero cannot reduce the product to 0. Overflow
            // wraps in C#'s default unchecked context; for bytes 3, 0 and 2 and ticks 5 the
            // product is 5 × 3 × 2 = 30.
            byte[] tmp = (Guid.NewGuid()).ToByteArray();
            long ticks = DateTime.Now.Ticks;

            int i = 0;
            for (i = 0; i < tmp.Length; i++)
            {
                if (tmp[i] != 0)
                    ticks *= tmp[i];
            }

            // The low and high 32 bits are cast to int and added, and that sum, which can also
            // wrap, is the seed. Example: ticks 0x0000000200000005 gives 5 and 2, so the seed is
            // 7.
            int _seed1 = (int)ticks;
            int _seed2 = (int)((ticks >> 32) & 0xFFFFFFFFL);

            System.Random random = new System.Random(_seed1 + _seed2);

            return random;
        }

        /// <summary>
        /// Full load: runs ParseFile and then CleanPath, LoadAllObjects and ResolveAllReferences on
        /// the same loader in that order; it is used when no features are given and, unlike
        /// LoadWithFeatures, leaves m_startxref at 0.
        /// </summary>
        void Load(Stream stream, string password)
        {
            //Parse file.
            ParseFile(stream, password);

            //Close all page dictionaries.
            this.m_loader.CleanPath();

            //Asign table commands.
            this.m_loader.LoadAllObjects();

            //Asign protection helper.
            this.m_loader.ResolveAllReferences();
        }

        /// <summary>
        /// The load steps run in a fixed order. Decryption must be set up by LoadSecurityHandler before any
        /// object is read, and repair must run before the cross-references are used.
        /// </summary>
        void ParseFile(Stream stream, string password)
        {
            // The loader starts at the stream's current position, which is also the base for
            // RebuildCrossReferences when the stored cross-references cannot be read.
            long startPosition = stream.Position;

            // A new loader replaces any earlier one, so each call parses from scratch.
            m_loader = new Pcl.PdfFileLoader(stream);

            bool fileLoaded = this.m_loader.ReadCrossReferences();

            if (!fileLoaded)
                fileLoaded = this.m_loader.RebuildCrossReferences(startPosition);

            // When neither reading nor rebuilding works, none of the later steps run and this
            // method returns normally; the constructors then copy whatever catalog, info and
            // handler the loader holds.
            if (fileLoaded)
            {
                //Check password.
                this.m_loader.LoadSecurityHandler(password);

                //Try repair if file is corrupted.
                this.m_loader.LoadCatalog();

                //Assign image xrefs.
                this.m_loader.LoadInfo();

                //Assign encoding tables.
                this.m_loader.LoadOptionalContentProperties();

                //Assign file roots and protection handlers.
                this.m_loader.LoadPageTreeRoot();

                //Assign saving.
                this.m_loader.BuildPage();
            }
        }

        /// <summary>
        /// Loads the parts of the file that the feature flags ask for and returns the offset of the
        /// cross-reference data, negated for a cross-reference stream, or 0 when the file could not
        /// be loaded. The security handler, catalog and info are loaded in every case; then each
        /// catalog key is loaded or skipped by its flag, and finally each page's entries are
        /// resolved when pages are enabled. Example: a cross-reference stream at offset 5120 gives
        /// -5120.
        /// </summary>
        long LoadWithFeatures(Stream stream, string password, PdfDocumentFeatures features)
        {
            long startPosition = stream.Position;

            m_loader = new Pcl.PdfFileLoader(stream);

            long startxref = 0;

            bool fileLoaded = this.m_loader.ReadCrossReferences();

            if (!fileLoaded)
                fileLoaded = this.m_loader.RebuildCrossReferences(startPosition);

            if (fileLoaded)
            {
                // The sign records the cross-reference kind in the same long; EndSave and
                // SaveIncremental test m_startxref < 0, and WriteTrailer writes the absolute value
                // as /Prev.
                startxref = this.m_loader.XrefOffset;
                if (this.m_loader.IsXrefStream)
                    startxref = -startxref;

                //Check password.
                this.m_loader.LoadSecurityHandler(password);

                //Try repair if file is corrupted.
                this.m_loader.LoadCatalog();

                //Assign image xrefs.
                this.m_loader.LoadInfo();

                // Without pages enabled the /Pages key below is skipped as well, so no part of the
                // page tree is loaded.
                if (features.EnablePages)
                {
                    //Assign file roots.
                    this.m_loader.LoadPageTreeRoot();

                    //Close all page dictionaries.
                    this.m_loader.CleanPath();
                }

                // Each catalog key is handled once; inside the switch, continue moves to the next
                // key, which has the same effect as break here because nothing follows the switch.
                string[] dictKeys = this.m_loader.Catalog.Keys;
                foreach (string key in dictKeys)
                {
                    switch (key)
                    {
                        case "/Pages":
                            if (!features.EnablePages)
                                continue;

                            this.m_loader.LoadCatalogEntry(key);
                            break;

                        case "/Outlines":
                            if (!features.EnableDocumentOutline)
                                continue;

                            this.m_loader.LoadCatalogEntry("/Outlines");
                            break;

                        case "/AcroForm":
                            if (!features.EnableDocumentFormFields)
                                continue;

                            this.m_loader.LoadCatalogEntry("/AcroForm");
                            break;

                        // The /Names entry itself is not loaded; each enabled name tree is
                        // requested by its own key instead, and nothing is loaded for /Names when
                        // none of the four flags is set.
                        case "/Names":
                            if (features.EnableDocumentJavaScriptFragments)
                                this.m_loader.LoadCatalogEntry("/JavaScripts");

                            if (features.EnableDocumentFileAttachments)
                                this.m_loader.LoadCatalogEntry("/EmbeddedFiles");

                            if (features.EnableDocumentNamedDestinations)
                                this.m_loader.LoadCatalogEntry("/Dests");

                            if (features.EnableDocumentThreads)
                                this.m_loader.LoadCatalogEntry("/Threads");

                            break;

                        case "/StructTreeRoot":
                            if (!features.EnableDocumentStructureTree)
                                continue;

                            this.m_loader.LoadCatalogEntry("/StructTreeRoot");

                            break;

                        // Any catalog key not listed above is loaded without a flag check.
                        default:
                            this.m_loader.LoadCatalogEntry(key);
                            break;
                    }
                }

                // Per-page resources depend on the page dictionaries loaded above, so this loop
                // must run after LoadPageTreeRoot and CleanPath.
                if (features.EnablePages)
                {
                    //Assign encoding tables.
                    for (int i = 0; i < this.m_loader.PageCount; ++i)
                    {
                        // Page indexes here run from 0 to PageCount - 1, and the annotation and
                        // graphics flags are passed through for each page.
                        this.m_loader.ResolvePageEntries(i, features.EnablePageAnnotations, features.EnablePageGraphics);
                    }
                }

                //Needless to say the decode status will be reset during creation of PDF structure.
                this.m_loader.Catalog.IsModified = false;
            }

            // 0 when the file could not be loaded.
            return startxref;

        }

        /// <summary>
        /// Writes a complete file in four steps, header, objects, a classic cross-reference table
        /// and a trailer, passing prev 0 so no /Prev is written and the trailer is a dictionary.
        /// fileId must hold at least 16 bytes.
        /// </summary>
        internal void Save(Stream stream, byte[] fileId, PdfSecurityHandler securityHandler)
        {
            WriteHeader(stream);
            SaveContext tbl = WriteObjects(stream, securityHandler);
            long resolvedXref = WriteCrossReferenceTable(tbl);
            WriteTrailer(tbl, resolvedXref, 0, fileId);
        }

        /// <summary>
        /// Takes the catalog's /Version name, "/1.4" if absent, and drops its first character, the
        /// slash, so "/1.7" is written as "1.7".
        /// </summary>
        void WriteHeader(Stream stream)
        {
            string ver = m_catalog.GetKeyValueAsString("/Version", "/1.4");
            ver = ver.Substring(1);
            Pcl.ContentStreamWriter.WriteHeader(stream, ver);
        }

        /// <summary>
        /// Numbers objects from 1 in a fixed order, the info dictionary, then a new encryption
        /// dictionary when security is given, then each container the catalog collects, and then
        /// sizes the offset table and writes them in the same order. A missing handler is replaced
        /// by NullSecurityHandler so the context has a handler, and m_encrypt is cleared in that
        /// case.
        /// </summary>
        SaveContext WriteObjects(Stream stream, PdfSecurityHandler security)
        {
            PdfSecurityHandler secCtx = security ?? new NullSecurityHandler();
            SaveContext tbl = new SaveContext(m_random.Next(), stream, secCtx, false);

            long objNum = 1;

            tbl.NextObjectNumber = objNum;

            if (m_info != null)
                objNum = m_info.AssignObjectNumber(tbl, objNum);

            if (security != null)
            {
                m_encrypt = security.CreateEncryptDictionary();
                objNum = m_encrypt.AssignObjectNumber(tbl, objNum);
            }
            else
                m_encrypt = null;

            // Only the keys are used; the bool values are not read here.
            Dictionary<IIndirectObject, bool> commands = m_catalog.CollectContainers();

            foreach (KeyValuePair<IIndirectObject, bool> item in commands)
            {
                objNum = item.Key.AssignObjectNumber(tbl, objNum);
            }

            // The slot count is one more than the number of objects numbered from NextObjectNumber
            // on, so that index 0 stays free. Example: numbering 1..9 leaves objNum at 10, giving
            // 10 slots.
            tbl.ObjectOffsets = new long[objNum - tbl.NextObjectNumber + 1];

            if (m_info != null)
                m_info.WriteTo(tbl, m_info.ObjectNumber);

            if (m_encrypt != null)
            {
                // The encryption dictionary is written with a NullSecurityHandler swapped in,
                // because PDF does not encrypt the strings of the encryption dictionary itself;
                // the real handler is restored before the other objects are written.
                PdfSecurityHandler securityHandler = tbl.SecurityHandler;
                tbl.SecurityHandler = new NullSecurityHandler();
                m_encrypt.WriteTo(tbl, m_encrypt.ObjectNumber);
                tbl.SecurityHandler = securityHandler;
            }

            foreach (KeyValuePair<IIndirectObject, bool> item in commands)
            {
                // Each container is written under the number AssignObjectNumber gave it above.
                item.Key.Write(tbl, item.Key.Number);
            }

            return tbl;
        }

        /// <summary>
        /// Writes one section covering object numbers 0 to ObjectOffsets.Length - 1 and returns the
        /// position where "xref" begins, which becomes the startxref value. Object 0 is the
        /// free-list head with generation 65535, every other slot is written as in use with
        /// generation 0, and each entry is 20 bytes including CR LF; an offset of 1234 is written
        /// as "0000001234 00000 n".
        /// </summary>
        long WriteCrossReferenceTable(SaveContext gen)
        {

            long startxref = gen.OutputStream.Position;

            string tmp = string.Format(CultureInfo.InvariantCulture, "xref\n0 {0}\n", gen.ObjectOffsets.Length);

            Pcl.ContentStreamWriter.WriteString(gen.OutputStream, tmp);

            Pcl.ContentStreamWriter.WriteString(gen.OutputStream, "0000000000 65535 f\r\n");

            long i = 1;
            for (i = 1; i < gen.ObjectOffsets.Length; i++)
            {
                tmp = string.Format(CultureInfo.InvariantCulture, "{0:0000000000} 00000 n\r\n", gen.ObjectOffsets[i]);
                Pcl.ContentStreamWriter.WriteString(gen.OutputStream, tmp);
            }

            return startxref;
        }

        /// <summary>
        /// Writes the trailer and the startxref footer. The first 16 bytes of fileId become an
        /// uppercase hex string used for both /ID elements, with a byte of 10 written as "0A". In
        /// the stream form no "trailer" keyword is written; the stream itself carries /Root, /Size,
        /// /Encrypt, /Prev and /ID, and BuildCrossReferenceStream sets /Info on it.
        /// </summary>
        void WriteTrailer(SaveContext gen, long startxref, long prev, byte[] fileId)
        {

            string fileKey = string.Format(CultureInfo.InvariantCulture,
                "<{0:X02}{1:X02}{2:X02}{3:X02}{4:X02}{5:X02}{6:X02}{7:X02}{8:X02}{9:X02}{10:X02}{11:X02}{12:X02}{13:X02}{14:X02}{15:X02}>",
                fileId[0], fileId[1], fileId[2], fileId[3], fileId[4], fileId[5], fileId[6], fileId[7],
                fileId[8], fileId[9], fileId[10], fileId[11], fileId[12], fileId[13], fileId[14], fileId[15]);

            PdfCosArray arr = new PdfCosArray();
            arr.Add(new Pcl.RawCosObject(fileKey));
            arr.Add(new Pcl.RawCosObject(fileKey));

            // A prev of zero or more means a classic trailer dictionary, and a negative prev means
            // a cross-reference stream. The sign is the one recorded by LoadWithFeatures, and the
            // absolute value is the real offset.
            if (prev >= 0)
            {
                Pcl.ContentStreamWriter.WriteString(gen.OutputStream, "trailer\n");

                PdfCosDictionary trailer = new PdfCosDictionary();
                // /Size is the length of the offset table, one more than the highest object number
                // it covers.
                trailer[PdfNames.Size] = new PdfCosNumber(gen.ObjectOffsets.Length);
                trailer[PdfNames.Root] = m_catalog;
                if (m_info != null)
                    trailer[PdfNames.Info] = m_info;
                if (m_encrypt != null)
                    trailer[PdfNames.Encrypt] = m_encrypt;
                if (prev != 0)
                    trailer[PdfNames.Prev] = new PdfCosNumber(Math.Abs(prev));
                trailer[PdfNames.ID] = arr;

                trailer.WriteTo(gen, 0);
            }
            else
            {
                PdfCosStream stream = BuildCrossReferenceStream(gen);
                stream[PdfNames.Root] = m_catalog;
                stream[PdfNames.Size] = new PdfCosNumber(gen.ObjectOffsets.Length);
                if (m_encrypt != null)
                    stream[PdfNames.Encrypt] = m_encrypt;
                if (prev != 0)
                    stream[PdfNames.Prev] = new PdfCosNumber(Math.Abs(prev));
                stream[PdfNames.ID] = arr;

                stream.WriteTo(gen, 0);
            }

            // startxref is the position the cross-reference writer returned, which is where the
            // table or stream starts.
            Pcl.ContentStreamWriter.WriteString(gen.OutputStream, "\nstartxref\n");
            Pcl.ContentStreamWriter.WriteNumbers(gen.OutputStream, startxref);
            Pcl.ContentStreamWriter.WriteString(gen.OutputStream, "\n%%EOF\n");
        }

        /// <summary>
        /// First half of a two-step save that EndSave finishes with the returned context. A
        /// startref of 1 means the output begins a new file, so the header is written and false is
        /// passed as the context's last argument; any other value writes no header and passes true.
        /// The page tree is numbered from startref, and m_encrypt is replaced or cleared here but
        /// only numbered and written in EndSave.
        /// </summary>
        internal SaveContext BeginSave(Stream stream, PdfSecurityHandler security, long startref)
        {
            bool assignMembers = true;

            if (startref == 1)
            {
                WriteHeader(stream);
                assignMembers = false;
            }

            if (security != null)
            {
                m_encrypt = security.CreateEncryptDictionary();
            }
            else
                m_encrypt = null;

            // This context takes its first argument from a new Random instead of m_random.
            Random rnd = new Random();
            PdfSecurityHandler secCtx = security ?? new NullSecurityHandler();
            SaveContext gen = new SaveContext(rnd.Next(), stream, secCtx, assignMembers);

            PdfCosDictionaryContainer pages = m_catalog[PdfNames.Pages] as PdfCosDictionaryContainer;

            // The page tree is numbered first, and the returned value becomes the next free object
            // number for EndSave.
            startref = pages.AssignObjectNumber(gen, startref);

            gen.NextObjectNumber = startref;

            return gen;
        }

        /// <summary>
        /// Numbers the info dictionary, encryption dictionary and catalog containers from the
        /// number BeginSave left in NextObjectNumber, grows the offset table to cover them, and
        /// writes them in that order. It then writes a sparse or a full cross-reference section and
        /// the trailer, with m_startxref as prev.
        /// </summary>
        internal void EndSave(SaveContext gen, byte[] fileId)
        {
            long objNum = gen.NextObjectNumber;

            if (m_info != null)
                objNum = m_info.AssignObjectNumber(gen, objNum);

            if (m_encrypt != null)
                objNum = m_encrypt.AssignObjectNumber(gen, objNum);

            Dictionary<IIndirectObject, bool> commands = m_catalog.CollectContainers();

            foreach (KeyValuePair<IIndirectObject, bool> item in commands)
            {
                objNum = item.Key.AssignObjectNumber(gen, objNum);
            }

            // objNum is one past the last number assigned, so objNum - 1 is the highest slot
            // needed; numbers up to 24 leave objNum at 25 and ask for capacity 24.
            gen.EnsureObjectOffsetsCapacity(objNum - 1);

            if (m_info != null)
                m_info.WriteTo(gen, m_info.ObjectNumber);

            if (m_encrypt != null)
            {
                PdfSecurityHandler securityHandler = gen.SecurityHandler;
                // As in WriteObjects, the encryption dictionary is written without encryption and
                // the handler is restored afterwards.
                gen.SecurityHandler = new NullSecurityHandler();
                m_encrypt.WriteTo(gen, m_encrypt.ObjectNumber);
                gen.SecurityHandler = securityHandler;
            }

            foreach (KeyValuePair<IIndirectObject, bool> item in commands)
            {
                item.Key.Write(gen, item.Key.Number);
            }

            long resolvedXref = 0;
            // The mode flag on the SaveContext decides between a sparse incremental table and a
            // dense full table.
            if (gen.IsIncremental)
            {
                // With a negative m_startxref, free is true, so the incremental writer only
                // records the position and WriteTrailer writes the cross-reference stream there.
                resolvedXref = WriteIncrementalCrossReferenceTable(gen, m_startxref < 0);
            }
            else
            {
                resolvedXref = WriteCrossReferenceTable(gen);
            }
            WriteTrailer(gen, resolvedXref, m_startxref, fileId);
        }

        /// <summary>
        /// Appends an update to the end of an existing file: a newline, the objects numbered from
        /// the startxref argument, a sparse cross-reference section, and a trailer whose /Prev is
        /// the absolute value of m_startxref. The startxref argument is used as the first object
        /// number to assign.
        /// </summary>
        internal void SaveIncremental(Stream stream, byte[] fileId, PdfSecurityHandler security, long startxref)
        {
            stream.Seek(0, SeekOrigin.End);
            // The newline keeps the first appended object from running into the last byte of the
            // existing file.
            stream.WriteByte((byte)'\n');

            SaveContext tbl = WriteIncrementalObjects(stream, security, startxref);

            long x = WriteIncrementalCrossReferenceTable(tbl, m_startxref < 0);

            WriteTrailer(tbl, x, m_startxref, fileId);
        }

        /// <summary>
        /// Numbers the info dictionary and catalog containers from the given number, sizes the
        /// offset table to the next free number and writes them; the encryption dictionary is
        /// neither numbered nor written here. Slots that no write fills stay 0, and both sparse
        /// writers skip zero slots; starting at 40 with two objects numbered gives 42 slots, or 43
        /// when the source used a cross-reference stream.
        /// </summary>
        SaveContext WriteIncrementalObjects(Stream stream, PdfSecurityHandler security, long startxref)
        {
            System.Random rnd = new Random();

            PdfSecurityHandler secCtx = security ?? new NullSecurityHandler();
            SaveContext gen = new SaveContext(rnd.Next(), stream, secCtx, true);
            gen.NextObjectNumber = startxref;

            if (m_info != null)
            {
                startxref = m_info.AssignObjectNumber(gen, startxref);
            }

            Dictionary<IIndirectObject, bool> commands = m_catalog.CollectContainers();

            foreach (KeyValuePair<IIndirectObject, bool> item in commands)
            {
                startxref = item.Key.AssignObjectNumber(gen, startxref);
            }

            // NextObjectNumber now points past the last assigned number, which is the number
            // BuildCrossReferenceStream gives its stream.
            gen.NextObjectNumber = startxref;

            // A negative m_startxref means the original file used a cross-reference stream, so one
            // extra slot is reserved for the stream object that BuildCrossReferenceStream numbers later.
            if (m_startxref < 0)
                ++startxref;

            gen.ObjectOffsets = new long[startxref];

            if (m_info != null)
                m_info.WriteTo(gen, m_info.ObjectNumber);

            foreach (KeyValuePair<IIndirectObject, bool> item in commands)
            {
                item.Key.Write(gen, item.Key.Number);
            }

            return gen;
        }

        /// <summary>
        /// Writes only runs of consecutive nonzero offsets, each as a "first count" subsection
        /// header followed by its entries, and returns the position where the section begins. When
        /// free is true nothing is written, and the returned position is where WriteTrailer then
        /// puts the cross-reference stream.
        /// </summary>
        long WriteIncrementalCrossReferenceTable(SaveContext gen, bool free)
        {
            long startxref = gen.OutputStream.Position;
            if (!free)
            {
                Pcl.ContentStreamWriter.WriteString(gen.OutputStream, "xref" + "\n");
                for (int i = 1; i < gen.ObjectOffsets.Length; i++)
                {
                    if (gen.ObjectOffsets[i] != 0)
                    {
                        int num = 0;
                        // Counts the run that starts at i; it ends at the first zero slot or at
                        // the end of the table.
                        for (int j = i; j < gen.ObjectOffsets.Length && gen.ObjectOffsets[j] != 0; j++)
                        {
                            num++;
                        }

                        string tmp = string.Format(CultureInfo.InvariantCulture, "{0} {1}\n", i, num);
                        Pcl.ContentStreamWriter.WriteString(gen.OutputStream, tmp);

                        for (int j = i; j < i + num; j++)
                        {
                            tmp = string.Format(CultureInfo.InvariantCulture, "{0:0000000000} 00000 n\r\n", gen.ObjectOffsets[j]);
                            Pcl.ContentStreamWriter.WriteString(gen.OutputStream, tmp);
                        }

                        // Adding num plus the loop's own increment passes over the zero slot that
                        // ended the run, which needs no check. Example: nonzero slots 5, 6, 7 and
                        // 10 give "5 3" with three entries, i moves on to 9, and then "10 1".
                        i += num;
                    }
                }

                // "xref\n" is 5 bytes, so an advance of 5 or less means no subsection was written,
                // and an empty "0 0" subsection is added so the section is not bare.
                if (gen.OutputStream.Position - startxref <= 5)
                {
                    Pcl.ContentStreamWriter.WriteString(gen.OutputStream, "0 0\n");
                }
            }
            return startxref;
        }

        /// <summary>
        /// Builds a cross-reference stream covering the same runs of nonzero offsets as
        /// WriteIncrementalCrossReferenceTable. Each entry is 6 bytes: type 1, a 4-byte big-endian offset and generation
        /// 0, which matches the /W [1 4 1] entry set below.
        /// </summary>
        PdfCosStream BuildCrossReferenceStream(SaveContext gen)
        {
            PdfCosArray arr = new PdfCosArray();
            PdfBlockStream memStm = new PdfBlockStream();

            for (int i = 1; i < gen.ObjectOffsets.Length; i++)
            {
                if (gen.ObjectOffsets[i] != 0)
                {
                    int num = 0;
                    for (int j = i; j < gen.ObjectOffsets.Length && gen.ObjectOffsets[j] != 0; j++)
                    {
                        num++;
                    }

                    // /Index gets one start and count pair per run, in the same order as the
                    // entries in the stream data.
                    arr.Add(new PdfCosNumber(i));
                    arr.Add(new PdfCosNumber(num));

                    for (int j = i; j < i + num; j++)
                    {
                        // Example: an offset of 70000, which is 0x11170, is stored as the bytes 01
                        // 00 01 11 70 00.
                        memStm.WriteByte(1);
                        long refer = gen.ObjectOffsets[j];
                        memStm.WriteByte((byte)((refer >> 24) & 0xff));
                        memStm.WriteByte((byte)((refer >> 16) & 0xff));
                        memStm.WriteByte((byte)((refer >> 8) & 0xff));
                        memStm.WriteByte((byte)(refer & 0xff));
                        memStm.WriteByte(0);
                    }

                    // Same skip as in WriteIncrementalCrossReferenceTable: the slot after the run
                    // is zero and is passed over.
                    i += num;
                }
            }

            PdfCosStream stream = new PdfCosStream();
            // The stream itself takes the next object number, and NextObjectNumber moves forward past
            // it.
            gen.NextObjectNumber = stream.AssignObjectNumber(gen, gen.NextObjectNumber);
            stream.InternalStream = StreamFilters.EncodeFlate(memStm);

            stream[PdfNames.Filter] = PdfNames.FlateDecode;
            stream[PdfNames.Type] = PdfNames.XRef;
            stream[PdfNames.W] = new PdfCosArray(new double[] { 1, 4, 1 });
            stream[PdfNames.Index] = arr;

            // A cross-reference stream's dictionary doubles as the trailer, so /Info is set here,
            // and WriteTrailer adds the other trailer keys.
            if (m_info != null)
                stream[PdfNames.Info] = m_info;

            return stream;
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;

using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Exceptions;
using Mivoza.Pdf.Core.Security;

namespace Mivoza.Pdf.Pcl
{
    /// <summary>
    /// Reads the PDF structure from a seekable stream and caches objects in m_xrefEntries as they
    /// are loaded. ReadCrossReferences or RebuildCrossReferences must run first, because most
    /// methods index m_trailers[0] and m_xrefEntries. LoadCatalog must run before the catalog and
    /// page methods. LoadPageTreeRoot sets the page count that every page index check uses.
    /// </summary>
    internal class PdfFileLoader
    {
        private ReadAheadStream m_document;
        private PdfObjectParser m_parser;
        private PdfSecurityHandler m_security;
        private long m_xrefOffset;
        private bool m_streamXref;
        private List<PdfCosStream> m_trailers;
        private CatalogDictionary m_documentRoot;
        private PdfCosDictionary m_ocProperties;
        private PdfCosDictionaryContainer m_info;
        private XrefEntry[] m_xrefEntries;
        private List<PdfCosObject> m_pageList;
        private List<long> m_pageObjectNumbers;
        private int m_pageCount;
        /// <summary>
        /// This scratch buffer is shared by every parse call, including nested LoadObject calls.
        /// Anything read into it must be used before the next parse overwrites it.
        /// </summary>
        private byte[] m_buffer = new byte[65536];
        /// <summary>
        /// Holds the offsets of xref sections already read, so a /Prev or /XrefStm chain that loops
        /// back ends instead of recursing forever.
        /// </summary>
        private HashSet<long> m_parsedXrefOffsets = new HashSet<long>();

        internal PdfFileLoader(Stream source)
        {
            this.m_document = new ReadAheadStream(source);
            this.m_parser = new PdfObjectParser(this.m_document);
            this.m_trailers = new List<PdfCosStream>();
            this.m_pageList = new List<PdfCosObject>();
            this.m_pageObjectNumbers = new List<long>();
        }

        /// <summary>
        /// When /Encrypt is present, the trailer must have /ID with a string as its first element.
        /// </summary>
        internal void LoadSecurityHandler(string userPassword)
        {
            // The encrypt dictionary is read with the null handler first, since it cannot be
            // decrypted with a handler that depends on it.
            this.m_security = new NullSecurityHandler();
            // m_trailers[0] is the newest trailer: the one startxref points to, or the last one
            // found during a rebuild.
            PdfCosReference encryptReference = this.m_trailers[0]["/Encrypt"] as PdfCosReference;
            if (encryptReference != null)
            {
                PdfCosDictionaryContainer encryptDictionary = this.LoadObject(encryptReference, this.m_security) as PdfCosDictionaryContainer;
                if (encryptDictionary != null)
                {
                    this.ResolveTree(encryptDictionary, false);
                    PdfCosArray IDArray = this.m_trailers[0]["/ID"] as PdfCosArray;
                    byte[] id = (IDArray[0] as PdfCosString).BinaryValue;
                    this.m_security = PdfStandardSecurityHandler.CreateWithPassword(encryptDictionary, id, userPassword);
                    // The parser needs the handler so that later strings and streams are decrypted
                    // as they are read.
                    this.m_parser.SecurityHandler = this.m_security;
                }
            }
        }

        /// <summary>
        /// Returns true when there is no /Encrypt reference or no encrypt dictionary. A
        /// permissionFlags value of 1 checks the user password and 2 checks the owner password; any
        /// other value returns true.
        /// </summary>
        internal bool VerifyPassword(string password, int permissionFlags)
        {
            bool security = true;
            this.m_security = new NullSecurityHandler();

            PdfCosReference encryptReference = this.m_trailers[0]["/Encrypt"] as PdfCosReference;
            if (encryptReference != null)
            {
                PdfCosDictionaryContainer encryptDictionary = this.LoadObject(encryptReference, this.m_security) as PdfCosDictionaryContainer;
                if (encryptDictionary != null)
                {
                    this.ResolveTree(encryptDictionary, false);
                    PdfCosArray IDArray = this.m_trailers[0]["/ID"] as PdfCosArray;
                    byte[] id = (IDArray[0] as PdfCosString).BinaryValue;

                    byte[] userKey, userUnencryptedBytes, userValidationSalt, userKeySalt;
                    byte[] ownerKey;
                    this.m_security = PdfStandardSecurityHandler.ReadEncryptDictionary(encryptDictionary, id, password, out userKey, out userUnencryptedBytes, out userValidationSalt, out userKeySalt, out ownerKey);
                    switch (permissionFlags)
                    {
                        case 1: security = (this.m_security as PdfStandardSecurityHandler).IsUserPasswordValid(userKey, userUnencryptedBytes); break;
                        case 2: security = (this.m_security as PdfStandardSecurityHandler).IsOwnerPasswordValid(userKey, userUnencryptedBytes); break;
                    }
                }
            }
            return security;
        }

        internal void LoadCatalog()
        {
            PdfCosReference rootReference = this.m_trailers[0][PdfNames.Root] as PdfCosReference;
            if (rootReference == null)
            {
                throw new PdfInvalidDataException("Root entry is missing in file trailer.");
            }

            // Uses the current m_security, so the security handler must already be loaded for
            // encrypted files.
            PdfCosDictionaryContainer rootDictionary = this.LoadObject(rootReference, this.m_security) as PdfCosDictionaryContainer;
            if (rootDictionary == null)
            {
                throw new PdfInvalidDataException("Root object is missing in Pdf file.");
            }

            this.m_documentRoot = new CatalogDictionary(rootDictionary);
            this.m_documentRoot.SourceObjectNumber = rootDictionary.SourceObjectNumber;
            this.m_documentRoot.OriginalObjectNumber = rootDictionary.SourceObjectNumber;
            // Replacing the cached object makes later LoadObject calls for the root return this
            // catalog instance.
            this.m_xrefEntries[rootDictionary.SourceObjectNumber].CosObject = this.m_documentRoot;
        }

        internal void LoadOptionalContentProperties()
        {
            // Each entry may be direct or indirect. Resolved objects are written back so later
            // readers find the object and not the reference.
            this.m_ocProperties = this.m_documentRoot[PdfNames.OCProperties] as PdfCosDictionary;
            if (this.m_ocProperties == null)
            {
                PdfCosReference rootReference = this.m_documentRoot[PdfNames.OCProperties] as PdfCosReference;
                if (rootReference != null)
                {
                    this.m_ocProperties = this.LoadObject(rootReference, this.m_security) as PdfCosDictionary;
                }
            }

            if (this.m_ocProperties != null)
            {
                PdfCosDictionary d = this.m_ocProperties[PdfNames.D] as PdfCosDictionary;
                if (d == null)
                {
                    PdfCosReference defaultReference = this.m_ocProperties[PdfNames.D] as PdfCosReference;
                    if (defaultReference != null)
                    {
                        d = this.LoadObject(defaultReference, this.m_security) as PdfCosDictionary;
                        if (d != null)
                        {
                            this.m_ocProperties[PdfNames.D] = d;
                        }
                    }
                }

                if (d != null)
                {
                    PdfCosArray on = d[PdfNames.ON] as PdfCosArray;
                    if (on == null)
                    {
                        PdfCosReference onReference = d[PdfNames.ON] as PdfCosReference;
                        if (onReference != null)
                        {
                            on = this.LoadObject(onReference, this.m_security) as PdfCosArray;
                            if (on != null)
                            {
                                d[PdfNames.ON] = on;
                            }
                        }
                    }

                    PdfCosArray off = d[PdfNames.OFF] as PdfCosArray;
                    if (off == null)
                    {
                        PdfCosReference offReference = d[PdfNames.OFF] as PdfCosReference;
                        if (offReference != null)
                        {
                            off = this.LoadObject(offReference, this.m_security) as PdfCosArray;
                            if (off != null)
                            {
                                d[PdfNames.OFF] = off;
                            }
                        }
                    }

                    PdfCosArray locked = d[PdfNames.Locked] as PdfCosArray;
                    if (locked == null)
                    {
                        PdfCosReference onReference = d[PdfNames.Locked] as PdfCosReference;
                        if (onReference != null)
                        {
                            locked = this.LoadObject(onReference, this.m_security) as PdfCosArray;
                            if (locked != null)
                            {
                                d[PdfNames.Locked] = locked;
                            }
                        }
                    }
                }
            }
        }

        internal void LoadInfo()
        {
            PdfCosReference infoReference = this.m_trailers[0][PdfNames.Info] as PdfCosReference;
            if (infoReference != null)
            {
                this.m_info = this.LoadObject(infoReference, this.m_security) as PdfCosDictionaryContainer;
            }
        }

        /// <summary>
        /// QuoteFile resolves the kids of intermediate nodes. The page list it builds is then
        /// cleared, and ResolveSolution rebuilds it. LoadPageTreeRoot must have run first, so that
        /// /Pages is a dictionary rather than a reference.
        /// </summary>
        internal void CleanPath()
        {
            PdfCosDictionary d = this.m_documentRoot[PdfNames.Pages] as PdfCosDictionary;
            this.QuoteFile(d);
            this.m_pageList.Clear();
            this.ResolveSolution(d);
        }

        internal PdfCosDictionary LoadPageTreeRoot()
        {
            // Load root pages object.
            PdfCosReference rootPagesReference = this.m_documentRoot[PdfNames.Pages] as PdfCosReference;
            if (rootPagesReference == null)
            {
                throw new PdfInvalidDataException("Pages entry is missing in document catalog.");
            }

            PdfCosDictionaryContainer rootPagesDictionary = null;
            PdfCosObject cosObject = this.LoadObject(rootPagesReference, this.m_security);
            // Either a plain dictionary or a container is accepted. Any other type, or a failed
            // load, throws.
            if (cosObject == null || (cosObject.Type != PdfCosObjectType.Dictionary && cosObject.Type != PdfCosObjectType.Cos))
            {
                throw new PdfInvalidDataException("Pages object is missing in Pdf file.");
            }

            if (cosObject.Type == PdfCosObjectType.Dictionary)
            {
                // Wraps a plain dictionary so it carries its object number like other loaded
                // objects.
                rootPagesDictionary = new PdfCosDictionaryContainer(cosObject as PdfCosDictionary);
                rootPagesDictionary.SourceObjectNumber = rootPagesReference.ObjectNumber;
                rootPagesDictionary.OriginalObjectNumber = rootPagesReference.ObjectNumber;
            }
            else
            {
                rootPagesDictionary = cosObject as PdfCosDictionaryContainer;
            }

            // Optimize reference.
            this.m_documentRoot[PdfNames.Pages] = rootPagesDictionary;

            // Calculate page count.
            if (rootPagesDictionary[PdfNames.Count] != null && rootPagesDictionary[PdfNames.Count].Type == PdfCosObjectType.IndirectReference)
            {
                // An indirect /Count is loaded and stored in place, so the integer read below sees
                // a number.
                PdfCosObject pageCountObject = this.LoadObject(rootPagesDictionary[PdfNames.Count] as PdfCosReference, this.m_security);
                rootPagesDictionary[PdfNames.Count] = pageCountObject;
            }

            // A missing /Count gives 0 pages, and then every page index check throws.
            this.m_pageCount = rootPagesDictionary.GetKeyValueAsInteger("/Count", 0);
            return rootPagesDictionary;
        }

        /// <summary>
        /// Uses a temporary /Visited key to mark nodes on the current path, so a cycle in /Kids
        /// stops. A node whose kid count equals its /Count is treated as a parent of leaves, and
        /// its kids are listed without being loaded. For example, /Count 3 with 3 kids is listed,
        /// while /Count 5 with 2 kids is descended.
        /// </summary>
        private void QuoteFile(PdfCosDictionary pageTreeNode)
        {
            if (pageTreeNode["/Visited"] != null)
            {
                return;
            }

            // The marker is set before recursion, so entering this node again through a cycle
            // returns at once.
            pageTreeNode["/Visited"] = PdfCosNull.Instance;
            PdfCosArray kidsArray = pageTreeNode[PdfNames.Kids] as PdfCosArray;
            if (kidsArray == null)
            {
                PdfCosReference kidsReference = pageTreeNode[PdfNames.Kids] as PdfCosReference;
                if (kidsReference != null)
                {
                    kidsArray = this.LoadObject(kidsReference, this.m_security) as PdfCosArray;
                }
            }

            int pagesCount = pageTreeNode.GetKeyValueAsInteger("/Count", 0);
            if (kidsArray != null)
            {
                if (kidsArray.Length != pagesCount)
                {
                    // Resolve kids of intermediate nodes.
                    for (int i = 0; i < kidsArray.Length; i++)
                    {
                        PdfCosReference kidReference = kidsArray[i] as PdfCosReference;
                        if (kidReference != null)
                        {
                            PdfCosObject kid = this.LoadObject(kidReference, this.m_security);
                            if (kid != null)
                            {
                                kidsArray[i] = kid;
                                this.QuoteFile(kid as PdfCosDictionaryContainer);
                            }
                        }
                    }

                    // Swapping references for objects in place does not count as an edit.
                    kidsArray.IsModified = false;
                }
                else
                {
                    for (int i = 0; i < kidsArray.Length; i++)
                    {
                        this.m_pageList.Add(kidsArray[i]);
                    }
                }
            }

            // The marker is removed and the modified flag reset, so the temporary key leaves no
            // trace on the node.
            pageTreeNode.RemoveKey("/Visited");
            pageTreeNode.IsModified = false;
        }

        /// <summary>
        /// Walks the page tree depth first and appends each leaf, meaning a node without /Kids, to
        /// m_pageList in document order. The leaf's object number goes to m_pageObjectNumbers at
        /// the same index. Kids that do not load as dictionaries are removed.
        /// </summary>
        private void ResolveSolution(PdfCosDictionary pageTreeNode)
        {
            if (pageTreeNode["/Visited"] != null)
            {
                return;
            }

            pageTreeNode["/Visited"] = PdfCosNull.Instance;
            PdfCosArray kidsArray = pageTreeNode[PdfNames.Kids] as PdfCosArray;
            if (kidsArray == null)
            {
                PdfCosReference kidsReference = pageTreeNode[PdfNames.Kids] as PdfCosReference;
                if (kidsReference != null)
                {
                    kidsArray = this.LoadObject(kidsReference, this.m_security) as PdfCosArray;
                }
            }

            PdfCosReference parentReference = pageTreeNode[PdfNames.Parent] as PdfCosReference;
            if (parentReference != null)
            {
                pageTreeNode[PdfNames.Parent] = this.LoadObject(parentReference, this.m_security);
            }

            if (kidsArray != null)
            {
                for (int i = 0; i < kidsArray.Length; i++)
                {
                    PdfCosDictionary kid = kidsArray[i] as PdfCosDictionary;
                    if (kid == null)
                    {
                        PdfCosReference kidReference = kidsArray[i] as PdfCosReference;
                        if (kidReference != null)
                        {
                            kid = this.LoadObject(kidReference, this.m_security) as PdfCosDictionary;
                        }
                    }

                    if (kid != null)
                    {
                        kidsArray[i] = kid;
                        this.ResolveSolution(kid as PdfCosDictionaryContainer);
                    }
                    else
                    {
                        // Remove broken kid and update page counts up the tree.
                        kidsArray.RemoveAt(i);
                        // Steps back so the element that moved into slot i after the removal is
                        // not skipped.
                        i--;
                        PdfCosDictionary node = pageTreeNode;
                        while (node != null)
                        {
                            int pagesCount = node.GetKeyValueAsInteger(PdfNames.Count, 0);
                            // A /Count of 0 is left alone, so counts never go negative. For
                            // example, a node with /Count 4 becomes 3, and the same change repeats
                            // at each ancestor.
                            if (pagesCount != 0)
                            {
                                pagesCount--;
                                node[PdfNames.Count] = new PdfCosNumber((double)pagesCount);
                            }

                            PdfCosDictionary parent = node[PdfNames.Parent] as PdfCosDictionary;
                            if (parent == null)
                            {
                                PdfCosReference nodeParentReference = node[PdfNames.Parent] as PdfCosReference;
                                if (nodeParentReference != null)
                                {
                                    parent = this.LoadObject(nodeParentReference, this.m_security) as PdfCosDictionary;
                                }
                            }

                            // Climbs through /Parent, loading it when it is indirect, until a node
                            // has no parent that can be loaded.
                            node = parent;
                        }
                    }
                }

                kidsArray.IsModified = false;
            }
            else
            {
                this.m_pageList.Add(pageTreeNode);
                // m_pageObjectNumbers must stay parallel to m_pageList, because GetPageIndex
                // relies on their shared positions.
                this.m_pageObjectNumbers.Add((pageTreeNode as PdfCosDictionaryContainer).OriginalObjectNumber);
            }

            pageTreeNode.RemoveKey("/Visited");
            pageTreeNode.IsModified = false;
        }

        internal void BuildPage()
        {
            PdfCosDictionary pages = this.m_documentRoot[PdfNames.Pages] as PdfCosDictionary;
            this.BuildPage(pages);
        }

        /// <summary>
        /// Resolves the kids below this node through ResolveSolution, which appends to both page
        /// lists. Nothing is cleared first, so each call adds entries.
        /// </summary>
        private void BuildPage(PdfCosDictionary pageTreeNode)
        {
            if (pageTreeNode["/Visited"] != null)
            {
                return;
            }

            pageTreeNode["/Visited"] = PdfCosNull.Instance;
            PdfCosArray kidsArray = pageTreeNode[PdfNames.Kids] as PdfCosArray;
            if (kidsArray == null)
            {
                PdfCosReference kidsReference = pageTreeNode[PdfNames.Kids] as PdfCosReference;
                if (kidsReference != null)
                {
                    kidsArray = this.LoadObject(kidsReference, this.m_security) as PdfCosArray;
                }
            }

            if (kidsArray != null)
            {
                for (int i = 0; i < kidsArray.Length; i++)
                {
                    PdfCosDictionary kid = kidsArray[i] as PdfCosDictionary;
                    if (kid == null)
                    {
                        PdfCosReference kidReference = kidsArray[i] as PdfCosReference;
                        if (kidReference != null)
                        {
                            kid = this.LoadObject(kidReference, this.m_security) as PdfCosDictionary;
                        }
                    }

                    if (kid != null)
                    {
                        kidsArray[i] = kid;
                        this.ResolveSolution(kid as PdfCosDictionaryContainer);
                    }
                }

                kidsArray.IsModified = false;
            }
            else
            {
                this.m_pageObjectNumbers.Add((pageTreeNode as PdfCosDictionaryContainer).OriginalObjectNumber);
            }

            pageTreeNode.RemoveKey("/Visited");
            pageTreeNode.IsModified = false;
        }

        /// <summary>
        /// Loads every xref entry that is not cached yet. In-use objects are parsed at their
        /// offset. Objects in object streams are loaded by unpacking the container. Free entries
        /// become PdfCosNull.
        /// </summary>
        internal void LoadAllObjects()
        {
            // Load all objects that are not loaded yet.
            for (int i = 0; i < this.m_xrefEntries.Length; i++)
            {
                XrefEntry entry = this.m_xrefEntries[i];
                if (entry != null && entry.CosObject == null)
                {
                    switch (entry.EntryType)
                    {
                        case 'n':
                            {
                                this.m_document.Seek(entry.Offset, SeekOrigin.Begin);
                                entry.CosObject = this.m_parser.ParseIndirectObject(this.m_buffer);
                                PdfCosStream stream = entry.CosObject as PdfCosStream;
                                if (stream != null && stream.DataOffset > 0 && stream.InternalStream == null)
                                {
                                    PdfCosReference lengthReference = stream[PdfNames.Length] as PdfCosReference;
                                    if (lengthReference != null)
                                    {
                                        PdfCosNumber length = this.LoadObject(lengthReference, this.m_security) as PdfCosNumber;
                                        if (length == null)
                                        {
                                            // Estimate length from image size.
                                            int width = stream.GetKeyValueAsInteger(PdfNames.Width, 0);
                                            int height = stream.GetKeyValueAsInteger(PdfNames.Height, 0);
                                            // If the length object cannot be loaded, the length is
                                            // estimated as width × height × 3. For example, 100 ×
                                            // 50 gives 15000 bytes.
                                            length = new PdfCosNumber((double)(width * height * 3));
                                        }

                                        this.m_document.Seek(stream.DataOffset, SeekOrigin.Begin);
                                        stream.InternalStream = this.m_parser.ReadStreamData((int)length.Value, (int)stream.SourceObjectNumber, (int)stream.GenerationNumber, this.m_security, this.m_buffer);
                                    }
                                }

                                break;
                            }

                        case 'o':
                            {
                                // For type 'o' entries, Offset holds the object number of the
                                // containing object stream, and generation 0 is assumed.
                                PdfCosReference objectReference = new PdfCosReference((int)entry.Offset, 0);
                                PdfCosStream objectStream = this.LoadObject(objectReference, this.m_security) as PdfCosStream;
                                this.LoadObjectStream(objectStream, i);
                                break;
                            }

                        case 'f':
                            entry.CosObject = PdfCosNull.Instance;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Returns false when the header is missing, startxref is not found, a section fails to
        /// parse, or any in-use offset falls outside [0, file length).
        /// </summary>
        internal bool ReadCrossReferences()
        {
            bool result = false;
            if (this.HasPdfHeader())
            {
                this.m_xrefOffset = this.FindStartXref();
                // An offset of 0 counts as not found, as does the -1 returned when no startxref
                // exists.
                if (this.m_xrefOffset > 0 && this.ReadXrefSections(this.m_buffer, this.m_xrefOffset))
                {
                    // Ensure that all object offsets are within the file.
                    result = true;
                    for (int i = 0; i < m_xrefEntries.Length; i++)
                    {
                        if (m_xrefEntries[i] != null && m_xrefEntries[i].EntryType == 'n')
                        {
                            if (m_xrefEntries[i].Offset < 0 || m_xrefEntries[i].Offset >= this.m_document.Length)
                            {
                                result = false;
                                break;
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Grows the table only, never shrinks it, and keeps existing entries in place.
        /// </summary>
        private void EnsureXrefEntries(long entryCount)
        {
            if (m_xrefEntries == null)
            {
                m_xrefEntries = new XrefEntry[entryCount];
                return;
            }

            if (entryCount > m_xrefEntries.Length)
            {
                XrefEntry[] tempEntries = new XrefEntry[entryCount];
                Array.Copy(m_xrefEntries, 0, tempEntries, 0, m_xrefEntries.Length);
                m_xrefEntries = tempEntries;
            }
        }

        internal bool HasPdfHeader()
        {
            this.m_document.Seek(0, SeekOrigin.Begin);
            // The header signature is searched for in the first 1024 bytes read, so some leading
            // bytes before %PDF- are tolerated.
            this.m_document.Read(this.m_buffer, 0, 1024);
            byte[] headerSignature = new byte[] { (byte)'%', (byte)'P', (byte)'D', (byte)'F', (byte)'-' };
            int offset = PdfUtils.IndexOf(this.m_buffer, 0, headerSignature);
            return offset >= 0;
        }

        internal long FindStartXref()
        {
            byte[] buffer = new byte[4096];
            long startxrefOffset = -1;

            // Only the last 4096 bytes are scanned. Files shorter than that are scanned from
            // offset 0.
            long position = this.m_document.Length < buffer.Length ? 0 : this.m_document.Length - buffer.Length;
            this.m_document.Seek(position, SeekOrigin.Begin);
            int read = this.m_document.Read(buffer, 0, buffer.Length);
            if (read > 0)
            {
                byte[] startxrefString = new byte[] { (byte)'s', (byte)'t', (byte)'a', (byte)'r', (byte)'t', (byte)'x', (byte)'r', (byte)'e', (byte)'f' };
                // The scan runs backward, so the last startxref in the tail wins. That is the one
                // an incremental update appends.
                for (int i = read - startxrefString.Length; i >= 0; i--)
                {
                    if (PdfUtils.RangeEquals(buffer, i, startxrefString, 0, startxrefString.Length))
                    {
                        // Skips the 9 bytes of the keyword.
                        i = i + 9; // 9 is length of startxref string

                        // Navigate to start of xref table.
                        while (PdfUtils.IsWhiteSpace(buffer[i]) && i < read)
                        {
                            i++;
                        }

                        int startPosition = i;

                        // Navigate to the end of number.
                        while (buffer[i] >= (byte)'0' && buffer[i] <= (byte)'9' && i < read)
                        {
                            i++;
                        }

                        startxrefOffset = (long)PdfStringConverter.ParseNumber(buffer, startPosition, i - startPosition);
                        break;
                    }
                }
            }

            return startxrefOffset;
        }

        /// <summary>
        /// Reads the section at offset, then its /XrefStm, then its /Prev. Entries are filled only
        /// when empty, so for each object number the first section read, the newest, decides. An
        /// offset already read returns true.
        /// </summary>
        internal bool ReadXrefSections(byte[] buffer, long offset)
        {
            // Skip a section that has already been parsed.
            if (!this.m_parsedXrefOffsets.Add(offset))
            {
                return true;
            }

            // Parse table at current offset.
            if (this.ReadXrefSection(buffer, offset))
            {
                // Check for hybrid xref stream reference.
                PdfCosStream sectionTrailer = this.m_trailers[this.m_trailers.Count - 1];
                // A missing key gives -1, and only positive offsets are followed.
                long prev = (long)sectionTrailer.GetKeyValueAsNumber("/XrefStm", -1);
                if (prev > 0 && !this.ReadXrefSections(buffer, prev))
                {
                    return false;
                }

                // Check for previous xref table or stream.
                prev = (long)sectionTrailer.GetKeyValueAsNumber("/Prev", -1);
                if (prev > 0 && !this.ReadXrefSections(buffer, prev))
                {
                    return false;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Dispatches on the first byte after any whitespace: 'x' means a classic table, and a
        /// digit means an xref stream object such as "12 0 obj". Any other byte gives false.
        /// </summary>
        internal bool ReadXrefSection(byte[] buffer, long offset)
        {
            bool result = false;
            this.m_document.Seek(offset, SeekOrigin.Begin);

            // Skip white space.
            int read = this.m_document.ReadByte();
            while (PdfUtils.IsWhiteSpace(read))
            {
                read = this.m_document.ReadByte();
            }

            // Steps back one byte so the table or stream parser sees the byte that was peeked.
            this.m_document.Seek(-1, SeekOrigin.Current);
            if (read == (byte)'x')
            {
                result = this.ReadXrefTable(buffer);
            }
            else if (read >= (byte)'0' && read <= (byte)'9')
            {
                result = this.ReadXrefStream(buffer);
            }

            return result;
        }

        private bool ReadXrefTable(byte[] buffer)
        {
            ////32-89 PDF32000_2008.pdf - 7.5.4 Cross-Reference Table
            byte[] xrefString = new byte[] { (byte)'x', (byte)'r', (byte)'e', (byte)'f' };
            // The first line must contain "xref"; otherwise the section is rejected.
            this.m_document.ReadLine(buffer);
            int bufferLength = PdfUtils.IndexOf(buffer, 0, xrefString);
            if (bufferLength == -1)
            {
                return false;
            }

            TokenType token;
            while (true)
            {
                this.m_parser.Lexer.SkipWhiteSpace();
                int peek = this.m_document.Peek();

                // Check if reached end of xref table.
                if (peek < (byte)'0' || peek > (byte)'9')
                {
                    // Subsections end at the first token that does not start with a digit, which
                    // is expected to be the trailer keyword.
                    break;
                }

                // Get starting object number.
                bufferLength = this.m_parser.Lexer.NextToken(buffer, out token);
                if (token != TokenType.INDIR_NUMERIC)
                {
                    return false;
                }

                int objectNumber = (int)PdfStringConverter.ParseNumber(buffer, 0, bufferLength);

                // Get number of objects in section.
                bufferLength = this.m_parser.Lexer.NextToken(buffer, out token);
                if (token != TokenType.INDIR_NUMERIC)
                {
                    return false;
                }

                int objectCount = (int)PdfStringConverter.ParseNumber(buffer, 0, bufferLength);
                // Rejects negative values and ranges that would pass int.MaxValue. For example,
                // start 2147483000 with count 1000 is refused.
                if (objectNumber < 0 || objectCount < 0 || (long)objectNumber + objectCount > int.MaxValue)
                {
                    return false;
                }

                // Ensure that m_xrefs array has proper length.
                this.EnsureXrefEntries(objectNumber + objectCount);

                for (int i = objectNumber; i < objectNumber + objectCount; i++)
                {
                    // Get object stream offset.
                    bufferLength = this.m_parser.Lexer.NextToken(buffer, out token);
                    if (token != TokenType.INDIR_NUMERIC)
                    {
                        return false;
                    }

                    long offset = (long)PdfStringConverter.ParseNumber(buffer, 0, bufferLength);

                    // Get generation number.
                    bufferLength = this.m_parser.Lexer.NextToken(buffer, out token);
                    if (token != TokenType.INDIR_NUMERIC)
                    {
                        return false;
                    }

                    int generationNumber = (int)PdfStringConverter.ParseNumber(buffer, 0, bufferLength);

                    // Get status - 'n' or 'f'.
                    bufferLength = this.m_parser.Lexer.NextToken(buffer, out token);
                    // The status is the first byte of the token. The token type is not checked.
                    char status = (char)buffer[0];

                    // Check for first object and its status 'f'.
                    if (offset == 0 && generationNumber == 65535 && status == 'f' && i == 1)
                    {
                        // An entry that is free, has generation 65535 and offset 0, and sits at
                        // object 1 is moved to slot 0, and the following entries are numbered from
                        // 1.
                        i = 0;
                    }

                    // Existing entries are kept, because sections read earlier are newer.
                    if (this.m_xrefEntries[i] == null)
                    {
                        this.m_xrefEntries[i] = new XrefEntry(offset, generationNumber, status);
                    }
                }
            }

            bufferLength = this.m_parser.Lexer.NextToken(buffer, out token);
            if (token != TokenType.TRAILER)
            {
                return false;
            }

            bufferLength = this.m_parser.Lexer.NextToken(buffer, out token);
            if (token != TokenType.BEG_DICT)
            {
                return false;
            }

            PdfCosDictionary dictionary = this.m_parser.ParseDictionary(buffer, 0, 0);
            if (dictionary == null)
            {
                return false;
            }

            // The trailer dictionary is stored as a stream so table trailers and xref stream
            // trailers share one list.
            PdfCosStream trailer = dictionary.ToStream();
            this.m_trailers.Add(trailer);
            return true;
        }

        internal bool ReadXrefStream(byte[] buffer)
        {
            bool result = false;
            PdfCosStream trailer = this.m_parser.ParseIndirectObject(buffer) as PdfCosStream;
            if (trailer != null)
            {
                // This is set once any xref stream section is read, including the /XrefStm part of
                // a hybrid file.
                this.m_streamXref = true;
                this.m_trailers.Add(trailer);

                int size = trailer.GetKeyValueAsInteger("/Size", 0);
                if (size < 0)
                {
                    return false;
                }

                this.EnsureXrefEntries(size);

                if (trailer.SourceObjectNumber >= this.m_xrefEntries.Length)
                {
                    // The table must also cover the xref stream's own object number, even when
                    // /Size is smaller.
                    this.EnsureXrefEntries(trailer.SourceObjectNumber + 1);
                }

                PdfCosArray wArray = trailer["/W"] as PdfCosArray;
                if (wArray != null)
                {
                    // The /W entries are field widths in bytes. For example, [1 2 1] gives 4 bytes
                    // per entry.
                    int type = wArray.GetElementAsInteger(0);
                    int offset1 = wArray.GetElementAsInteger(1);
                    int offset2 = wArray.GetElementAsInteger(2);

                    PdfBlockStream xrefTable = trailer.DecodedStream as PdfBlockStream;
                    PdfCosArray indexArray = trailer["/Index"] as PdfCosArray;
                    if (indexArray == null)
                    {
                        // Without /Index, a single subsection covers objects 0 through Size-1.
                        result = this.ReadXrefStreamEntries(xrefTable, 0, size, type, offset1, offset2);
                    }
                    else
                    {
                        // /Index holds pairs of start object and count. The first subsection that
                        // fails stops the loop.
                        for (int i = 0; i < indexArray.Length; i += 2)
                        {
                            int start = indexArray.GetElementAsInteger(i);
                            int entryCount = indexArray.GetElementAsInteger(i + 1);
                            result = this.ReadXrefStreamEntries(xrefTable, start, entryCount, type, offset1, offset2);
                            if (!result)
                            {
                                break;
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Each field is read big-endian. For example, with /W [1 2 1] the bytes 01 0A 3F 00 give
        /// type 1, offset 0x0A3F = 2623, and generation 0. For type 2, field 2 is the containing
        /// stream's object number and field 3 is stored as the generation.
        /// </summary>
        internal bool ReadXrefStreamEntries(PdfBlockStream table, int objectNumber, int objectsCount, int type, int offset1, int offset2)
        {
            // The whole range must fit in the current table. A range past its end rejects the
            // subsection.
            if (objectNumber < 0 || objectsCount < 0 || (long)objectNumber + objectsCount > this.m_xrefEntries.Length)
            {
                return false;
            }

            int readByte;
            int i1 = 0, i2 = 0, i3 = 0;

            // Parse xref table (stream).
            // 7.5.8.2 Cross-Reference Stream Data.
            for (int i = objectNumber; i < objectNumber + objectsCount; i++)
            {
                i1 = 0;
                i3 = i2 = i1;

                readByte = 0;

                // Read field 1.
                while (readByte < type)
                {
                    i1 = (i1 << 8) + table.ReadByte();
                    readByte++;
                }

                // Read field 2.
                readByte = 0;
                while (readByte < offset1)
                {
                    i2 = (i2 << 8) + table.ReadByte();
                    readByte++;
                }

                // Read field 3.
                readByte = 0;
                while (readByte < offset2)
                {
                    i3 = (i3 << 8) + table.ReadByte();
                    readByte++;
                }

                // Entries already set come from newer sections and are kept.
                if (this.m_xrefEntries[i] == null)
                {
                    // Type defaults to 1 when field 1 is absent.
                    int entryTypeValue = type != 0 ? i1 : 1;
                    char entryType;
                    switch (entryTypeValue)
                    {
                        case 0: entryType = 'f'; break;
                        case 1: entryType = 'n'; break;
                        case 2: entryType = 'o'; break;
                        default: entryType = '\0'; break;
                    }

                    // A zero-width field reads no bytes, so its value defaults to 0.
                    long offset = offset1 != 0 ? i2 : 0;
                    int generationNumber = offset2 != 0 ? i3 : 0;

                    this.m_xrefEntries[i] = new XrefEntry(offset, generationNumber, entryType);
                }
            }

            return true;
        }

        /// <summary>
        /// Returns the cached object, or parses it on first use and caches it. Object 0, numbers
        /// outside the table, and entries that are missing or of unknown type all give null. The
        /// reference's generation number is not compared.
        /// </summary>
        internal PdfCosObject LoadObject(PdfCosReference cosReference, PdfSecurityHandler securityHandler)
        {
            PdfCosObject cosObject = null;

            long registerContext = cosReference.ObjectNumber;
            if (registerContext > 0 && registerContext < this.m_xrefEntries.Length)
            {
                XrefEntry entry = this.m_xrefEntries[registerContext];
                if (entry != null)
                {
                    cosObject = entry.CosObject;
                    if (cosObject == null)
                    {
                        switch (entry.EntryType)
                        {
                            case 'n':
                                {
                                    this.m_document.Seek(entry.Offset, SeekOrigin.Begin);
                                    cosObject = this.m_parser.ParseIndirectObject(this.m_buffer);
                                    PdfCosStream stream = cosObject as PdfCosStream;
                                    // This handles a stream whose data was not read during parsing
                                    // and whose /Length is an indirect reference.
                                    if (stream != null && stream.DataOffset > 0 && stream.InternalStream == null)
                                    {
                                        PdfCosReference lengthReference = stream[PdfNames.Length] as PdfCosReference;
                                        if (lengthReference != null)
                                        {
                                            PdfCosNumber length = this.LoadObject(lengthReference, securityHandler) as PdfCosNumber;
                                            if (length != null)
                                            {
                                                // The seek is needed because loading the length
                                                // object moved the read position.
                                                this.m_document.Seek(stream.DataOffset, SeekOrigin.Begin);
                                                stream.InternalStream = this.m_parser.ReadStreamData((int)length.Value, (int)stream.SourceObjectNumber, (int)stream.GenerationNumber, securityHandler, this.m_buffer);
                                            }
                                        }
                                    }

                                    break;
                                }

                            case 'o':
                                {
                                    PdfCosReference objectReference = new PdfCosReference((int)entry.Offset, 0);
                                    PdfCosStream objectStream = this.LoadObject(objectReference, securityHandler) as PdfCosStream;
                                    // Unpacking the container caches every object it holds. The
                                    // requested one is then read back from its entry.
                                    this.LoadObjectStream(objectStream, (int)registerContext);
                                    cosObject = this.m_xrefEntries[registerContext].CosObject;

                                    // Check if decoded object is dictionary.
                                    if (cosObject is PdfCosDictionary dictionary)
                                    {
                                        // Dictionaries from object streams are wrapped so they
                                        // carry their object number, like directly parsed ones.
                                        PdfCosDictionaryContainer dictionaryContainer = new PdfCosDictionaryContainer(dictionary);
                                        dictionaryContainer.SourceObjectNumber = registerContext;
                                        dictionaryContainer.OriginalObjectNumber = registerContext;
                                        this.m_xrefEntries[registerContext].CosObject = dictionaryContainer;
                                        cosObject = dictionaryContainer;
                                    }

                                    break;
                                }

                            case 'f':
                                cosObject = PdfCosNull.Instance;
                                break;
                        }

                        // Storing null is the same as not loaded, so a failed load is tried again
                        // on the next call.
                        entry.CosObject = cosObject;
                    }
                }
            }

            return cosObject;
        }

        /// <summary>
        /// The header holds /N pairs of object number and offset, with offsets relative to /First.
        /// For example, with /First 20 the pair (12, 35) puts object 12 at byte 55 of the decoded
        /// data.
        /// </summary>
        private void LoadObjectStream(PdfCosStream objectStream, int objectNumber)
        {
            // Decode object stream and cache objects described in it.
            int count = objectStream.GetKeyValueAsInteger("/N", 0);
            int first = objectStream.GetKeyValueAsInteger("/First", 0);
            // /N is bounded by the table size, so the two header arrays cannot exceed it.
            if (count < 0 || count > this.m_xrefEntries.Length)
            {
                throw new PdfInvalidDataException(string.Format("Object count {0} is out of range (0..{1})", count, this.m_xrefEntries.Length));
            }

            int[] numbers = new int[count];
            int[] offsets = new int[count];

            PdfBlockStream decodedStream = objectStream.DecodedStream as PdfBlockStream;
            PdfObjectParser objectStreamParser = new PdfObjectParser(decodedStream);
            TokenType token = TokenType.NULL;
            for (int i = 0; i < count; i++)
            {
                int length = objectStreamParser.Lexer.NextToken(this.m_buffer, out token);
                if (token == TokenType.INDIR_NUMERIC)
                {
                    numbers[i] = (int)PdfStringConverter.ParseNumber(this.m_buffer, 0, length);
                }

                length = objectStreamParser.Lexer.NextToken(this.m_buffer, out token);
                if (token == TokenType.INDIR_NUMERIC)
                {
                    offsets[i] = (int)PdfStringConverter.ParseNumber(this.m_buffer, 0, length);
                }
            }

            for (int i = 0; i < count; i++)
            {
                // A header token that was not numeric leaves 0 here, which is rejected together
                // with numbers outside 1..Length-1.
                if (numbers[i] < 1 || numbers[i] >= this.m_xrefEntries.Length)
                {
                    throw new PdfInvalidDataException(string.Format("Object {0} is out of range (1..{1})", numbers[i], this.m_xrefEntries.Length - 1));
                }

                decodedStream.Seek(first + offsets[i], SeekOrigin.Begin);
                PdfCosObject cosObject = objectStreamParser.ParseCompressedObject(this.m_buffer, numbers[i]);
                // An object is cached only if its xref entry says it lives in this stream. A newer
                // entry that points elsewhere is left untouched.
                if (this.m_xrefEntries[numbers[i]].EntryType == 'o' && this.m_xrefEntries[numbers[i]].Offset == objectStream.SourceObjectNumber)
                {
                    this.m_xrefEntries[numbers[i]].CosObject = cosObject;
                }
            }
        }

        /// <summary>
        /// Replaces each indirect reference in cached dictionaries and arrays with the loaded
        /// object. A reference that cannot be resolved becomes PdfCosNull. The switch tests a
        /// value's type before replacement, so loaded objects are not descended from here, and each
        /// is handled through its own entry instead.
        /// </summary>
        internal void ResolveAllReferences()
        {
            for (int i = 0; i < this.m_xrefEntries.Length; i++)
            {
                if (this.m_xrefEntries[i] != null && this.m_xrefEntries[i].CosObject != null)
                {
                    switch (this.m_xrefEntries[i].CosObject.Type)
                    {
                        case PdfCosObjectType.Cos:
                        case PdfCosObjectType.Dictionary:

                            // Replace all references with references to actual objects.
                            this.ResolveReferences(this.m_xrefEntries[i].CosObject as PdfCosDictionary);
                            break;

                        case PdfCosObjectType.Array:

                            // Replace all references with references to actual objects.
                            this.ResolveReferences(this.m_xrefEntries[i].CosObject as PdfCosArray);
                            break;
                    }
                }
            }
        }

        private void ResolveReferences(PdfCosDictionary dictionary)
        {
            string[] keys = dictionary.Keys;
            foreach (string key in keys)
            {
                switch (dictionary[key].Type)
                {
                    case PdfCosObjectType.IndirectReference:
                        PdfCosObject newObject = this.LoadObject(dictionary[key] as PdfCosReference, this.m_security);
                        if (newObject == null)
                        {
                            newObject = PdfCosNull.Instance;
                        }

                        dictionary[key] = newObject;
                        break;

                    case PdfCosObjectType.Dictionary:
                        this.ResolveReferences(dictionary[key] as PdfCosDictionary);
                        break;

                    case PdfCosObjectType.Array:
                        this.ResolveReferences(dictionary[key] as PdfCosArray);
                        break;
                }
            }
        }

        private void ResolveReferences(PdfCosArray array)
        {
            for (int i = 0; i < array.Length; i++)
            {
                switch (array[i].Type)
                {
                    case PdfCosObjectType.IndirectReference:
                        PdfCosObject newObject = this.LoadObject(array[i] as PdfCosReference, this.m_security);
                        if (newObject == null)
                        {
                            newObject = PdfCosNull.Instance;
                        }

                        array[i] = newObject;
                        break;

                    case PdfCosObjectType.Dictionary:
                        this.ResolveReferences(array[i] as PdfCosDictionary);
                        break;

                    case PdfCosObjectType.Array:
                        this.ResolveReferences(array[i] as PdfCosArray);
                        break;
                }
            }
        }

        /// <summary>
        /// Looks the name up in the catalog first, then in /Names. The resolved value is written
        /// back into whichever dictionary held it, and containers are resolved in full.
        /// </summary>
        internal void LoadCatalogEntry(string name)
        {
            PdfCosDictionary dictionary = this.m_documentRoot;

            PdfCosObject element = dictionary[name];
            if (element == null)
            {
                PdfCosDictionary namesDictionary = dictionary[PdfNames.Names] as PdfCosDictionary;
                if (namesDictionary == null)
                {
                    PdfCosReference namesReference = this.m_documentRoot[PdfNames.Names] as PdfCosReference;
                    if (namesReference != null)
                    {
                        namesDictionary = this.LoadObject(namesReference, this.m_security) as PdfCosDictionary;
                        if (namesDictionary != null)
                        {
                            this.m_documentRoot[PdfNames.Names] = namesDictionary;
                        }
                    }
                }

                if (namesDictionary != null)
                {
                    dictionary = namesDictionary;
                    element = dictionary[name];
                }
            }

            if (element != null && element.Type == PdfCosObjectType.IndirectReference)
            {
                element = this.LoadObject(element as PdfCosReference, this.m_security);
            }

            if (element != null)
            {
                dictionary[name] = element;
                if (element.Type == PdfCosObjectType.Cos || element.Type == PdfCosObjectType.Dictionary || element.Type == PdfCosObjectType.Array)
                {
                    this.ResolveTree(element, false);
                }
            }
        }

        internal PdfCosDictionary LoadOutlines()
        {
            // The page tree kids are resolved before the outline tree is walked.
            this.QuoteFile(this.m_documentRoot[PdfNames.Pages] as PdfCosDictionary);

            PdfCosDictionary outlines = this.m_documentRoot[PdfNames.Outlines] as PdfCosDictionary;
            if (outlines == null)
            {
                PdfCosReference outlinesReference = this.m_documentRoot[PdfNames.Outlines] as PdfCosReference;
                if (outlinesReference != null)
                {
                    outlines = this.LoadObject(outlinesReference, this.m_security) as PdfCosDictionary;
                }
            }

            if (outlines != null)
            {
                this.ResolveTree(outlines, true);
            }

            return outlines;
        }

        /// <summary>
        /// Resolves /Names and its /JavaScript tree, writing each resolved level back into its
        /// parent. The tree is detached from its object numbers by ResolveTree.
        /// </summary>
        internal void LoadJavaScript()
        {
            PdfCosDictionary names = this.m_documentRoot[PdfNames.Names] as PdfCosDictionary;
            if (names == null)
            {
                PdfCosReference namesReference = this.m_documentRoot[PdfNames.Names] as PdfCosReference;
                if (namesReference != null)
                {
                    names = this.LoadObject(namesReference, this.m_security) as PdfCosDictionary;
                    if (names != null)
                    {
                        this.m_documentRoot[PdfNames.Names] = names;
                    }
                }
            }

            if (names != null)
            {
                PdfCosDictionary javaScript = names[PdfNames.JavaScript] as PdfCosDictionary;
                if (javaScript == null)
                {
                    PdfCosReference javaScriptReference = names[PdfNames.JavaScript] as PdfCosReference;
                    if (javaScriptReference != null)
                    {
                        javaScript = this.LoadObject(javaScriptReference, this.m_security) as PdfCosDictionary;
                    }
                }

                if (javaScript != null)
                {
                    names[PdfNames.JavaScript] = javaScript;
                    this.ResolveTree(javaScript, true);
                }
            }
        }

        internal void LoadEmbeddedFiles()
        {
            PdfCosDictionary names = this.m_documentRoot[PdfNames.Names] as PdfCosDictionary;
            if (names == null)
            {
                PdfCosReference namesReference = this.m_documentRoot[PdfNames.Names] as PdfCosReference;
                if (namesReference != null)
                {
                    names = this.LoadObject(namesReference, this.m_security) as PdfCosDictionary;
                    if (names != null)
                    {
                        this.m_documentRoot[PdfNames.Names] = names;
                    }
                }
            }

            if (names != null)
            {
                PdfCosDictionary embeddedFiles = names[PdfNames.EmbeddedFiles] as PdfCosDictionary;
                if (embeddedFiles == null)
                {
                    PdfCosReference embeddedFilesReference = names[PdfNames.EmbeddedFiles] as PdfCosReference;
                    if (embeddedFilesReference != null)
                    {
                        embeddedFiles = this.LoadObject(embeddedFilesReference, this.m_security) as PdfCosDictionary;
                    }
                }

                if (embeddedFiles != null)
                {
                    names[PdfNames.EmbeddedFiles] = embeddedFiles;
                    this.ResolveTree(embeddedFiles, true);
                }
            }
        }

        internal void LoadNamedDestinations()
        {
            PdfCosDictionary names = this.m_documentRoot[PdfNames.Names] as PdfCosDictionary;
            if (names == null)
            {
                PdfCosReference namesReference = this.m_documentRoot[PdfNames.Names] as PdfCosReference;
                if (namesReference != null)
                {
                    names = this.LoadObject(namesReference, this.m_security) as PdfCosDictionary;
                    if (names != null)
                    {
                        this.m_documentRoot[PdfNames.Names] = names;
                    }
                }
            }

            if (names != null)
            {
                PdfCosDictionary dests = names[PdfNames.Dests] as PdfCosDictionary;
                if (dests == null)
                {
                    PdfCosReference destsReference = names[PdfNames.Dests] as PdfCosReference;
                    if (destsReference != null)
                    {
                        dests = this.LoadObject(destsReference, this.m_security) as PdfCosDictionary;
                    }
                }

                if (dests != null)
                {
                    names[PdfNames.Dests] = dests;
                    this.ResolveTree(dests, true);
                }
            }
        }

        /// <summary>
        /// The key list is a snapshot, so assigning keys during the loop does not change what is
        /// iterated. A `continue` inside the switch moves to the next key.
        /// </summary>
        internal PdfCosDictionary ResolvePageEntries(int pageNumber, bool disconnectAnnotations, bool disconnectContents)
        {
            if (pageNumber < 0 || pageNumber >= this.m_pageCount)
            {
                throw new ArgumentOutOfRangeException(nameof(pageNumber));
            }

            PdfCosDictionary page = this.FindPage(pageNumber);
            string[] keys = page.Keys;
            for (int i = 0; i < keys.Length; i++)
            {
                switch (keys[i])
                {
                    // Resolve annotations.
                    case "/Annots":
                        if (!disconnectAnnotations) continue;
                        this.ResolveTree(page[PdfNames.Annots], false);
                        break;

                    // Wrap single content stream reference into array.
                    case "/Contents":
                        if (!disconnectContents) continue;

                        PdfCosObject contentObject = page[PdfNames.Contents];
                        if (contentObject.Type != PdfCosObjectType.IndirectReference) continue;

                        PdfCosReference contentRef = contentObject as PdfCosReference;
                        long offset = contentRef.ObjectNumber;
                        contentObject = this.LoadObject(contentRef, this.m_security);
                        if (contentObject.Type != PdfCosObjectType.Cos)
                        {
                            continue;
                        }

                        // Clearing the cache entry makes the next load parse the content stream
                        // from the file again. The page then refers to it through a one-element
                        // /Contents array.
                        this.m_xrefEntries[offset].CosObject = null;
                        PdfCosArray contentsArray = new PdfCosArray();
                        contentsArray.Add(contentRef);
                        page[PdfNames.Contents] = contentsArray;
                        break;

                    // Inline resources.
                    case "/Resources":
                        PdfCosObject resources = page[PdfNames.Resources];
                        if (resources.Type == PdfCosObjectType.IndirectReference)
                        {
                            resources = this.LoadObject(resources as PdfCosReference, this.m_security);
                        }

                        if (resources == null)
                        {
                            continue;
                        }

                        page[PdfNames.Resources] = resources;
                        PdfCosDictionary resDict = resources as PdfCosDictionary;

                        // Only the first level of each resource category is resolved. Entries
                        // inside /Font, /XObject and the others stay references.
                        PdfCosReference fontReference = resDict[PdfNames.Font] as PdfCosReference;
                        if (fontReference != null)
                        {
                            resDict[PdfNames.Font] = this.LoadObject(fontReference, this.m_security);
                        }

                        PdfCosReference XObjectReference = resDict[PdfNames.XObject] as PdfCosReference;
                        if (XObjectReference != null)
                        {
                            resDict[PdfNames.XObject] = this.LoadObject(XObjectReference, this.m_security);
                        }

                        PdfCosReference colorSpaceReference = resDict[PdfNames.ColorSpace] as PdfCosReference;
                        if (colorSpaceReference != null)
                        {
                            resDict[PdfNames.ColorSpace] = this.LoadObject(colorSpaceReference, this.m_security);
                        }

                        PdfCosReference patternReference = resDict[PdfNames.Pattern] as PdfCosReference;
                        if (patternReference != null)
                        {
                            resDict[PdfNames.Pattern] = this.LoadObject(patternReference, this.m_security);
                        }

                        PdfCosReference shadingReference = resDict[PdfNames.Shading] as PdfCosReference;
                        if (shadingReference != null)
                        {
                            resDict[PdfNames.Shading] = this.LoadObject(shadingReference, this.m_security);
                        }

                        PdfCosReference propertiesReference = resDict[PdfNames.Properties] as PdfCosReference;
                        if (propertiesReference != null)
                        {
                            resDict[PdfNames.Properties] = this.LoadObject(propertiesReference, this.m_security);
                        }

                        // Inlining resources is not counted as an edit.
                        resDict.IsModified = false;
                        break;

                    // Load values.
                    default:
                        PdfCosObject entry = page[keys[i]];
                        if (entry.Type == PdfCosObjectType.IndirectReference)
                        {
                            entry = this.LoadObject(entry as PdfCosReference, this.m_security);
                            page[keys[i]] = entry;
                        }

                        break;
                }
            }

            page.IsModified = false;
            return page;
        }

        /// <summary>
        /// With detachPage and no shareEntries, the work uses copies of the xref entries, so
        /// objects loaded or changed while copying stay out of the shared cache. The original table
        /// is restored before returning.
        /// </summary>
        internal PdfCosDictionary LoadPage(int pageNumber, bool detachPage, bool shareEntries)
        {
            if (pageNumber < 0 || pageNumber >= this.m_pageCount)
            {
                throw new ArgumentOutOfRangeException(nameof(pageNumber));
            }

            XrefEntry[] originalEntries = this.m_xrefEntries;
            if (detachPage && !shareEntries)
            {
                // Work on a copy of the cross-reference entries.
                XrefEntry[] entries = new XrefEntry[this.m_xrefEntries.Length];
                for (int i = 0; i < entries.Length; i++)
                {
                    if (this.m_xrefEntries[i] != null)
                    {
                        entries[i] = new XrefEntry(this.m_xrefEntries[i]);
                    }
                }

                this.m_xrefEntries = entries;
            }

            PdfCosDictionary page = this.FindPage(pageNumber);
            // Resources are inherited before the copy, so the copy contains them.
            this.InheritResources(page);
            if (detachPage)
            {
                long originalObjectNumber = (page as PdfCosDictionaryContainer).OriginalObjectNumber;
                page = PageDictionaryCopier.CopyPage(page);
                (page as PdfCosDictionaryContainer).OriginalObjectNumber = originalObjectNumber;
                // Passing true clears the source object numbers of the containers in the copy.
                this.ResolveTree(page, true);
            }

            // Boxes are inherited onto the page being returned, which is the copy when detaching.
            // Only array values are inherited.
            this.InheritAttribute(page, PdfNames.MediaBox);
            this.InheritAttribute(page, PdfNames.CropBox);
            this.InheritAttribute(page, PdfNames.TrimBox);
            this.InheritAttribute(page, PdfNames.BleedBox);
            this.InheritAttribute(page, PdfNames.ArtBox);

            this.m_xrefEntries = originalEntries;
            return page;
        }

        /// <summary>
        /// Builds a new dictionary with only the boxes, /Rotate, /Contents and /Resources, and
        /// resolves it without object numbers.
        /// </summary>
        internal PdfCosDictionary LoadPageContent(int pageNumber)
        {
            if (pageNumber < 0 || pageNumber >= this.m_pageCount)
            {
                throw new ArgumentOutOfRangeException(nameof(pageNumber));
            }

            PdfCosDictionary page = this.FindPage(pageNumber);
            this.InheritAttribute(page, PdfNames.MediaBox);
            this.InheritAttribute(page, PdfNames.CropBox);
            PdfCosDictionary summaryPage = new PdfCosDictionary();
            summaryPage[PdfNames.MediaBox] = page[PdfNames.MediaBox];
            summaryPage[PdfNames.CropBox] = page[PdfNames.CropBox];
            summaryPage[PdfNames.Rotate] = page[PdfNames.Rotate];
            summaryPage[PdfNames.Contents] = page[PdfNames.Contents];
            summaryPage[PdfNames.Resources] = page[PdfNames.Resources];

            this.ResolveTree(summaryPage, true);
            this.InheritAttribute(summaryPage, PdfNames.MediaBox);
            this.InheritAttribute(summaryPage, PdfNames.CropBox);

            return summaryPage;
        }

        /// <summary>
        /// Rebuilds the table by tokenizing the whole file from offset and recording every "num gen
        /// obj". When an object number appears more than once, the later position overwrites the
        /// earlier one. The highest object number sets the table size.
        /// </summary>
        internal bool RebuildCrossReferences(long offset)
        {
            //// Load xref table or stream
            this.m_document.Position = offset;
            long xrefOffset = this.m_document.Position;

            // Parse file header.
            this.m_document.Read(this.m_buffer, 0, 1024);
            this.m_document.Position = xrefOffset;

            // Parse file header.
            byte[] headerSignature = new byte[] { (byte)'%', (byte)'P', (byte)'D', (byte)'F', (byte)'-' };
            int headerOffset = PdfUtils.IndexOf(this.m_buffer, 0, headerSignature);
            if (headerOffset >= 0)
            {
                // Skips the 8 bytes of a header such as "%PDF-1.7".
                this.m_document.Position = xrefOffset + headerOffset + 8;
            }

            PdfCosObject encrypt = null;
            PdfCosObject id = null;
            PdfCosObject root = null;
            PdfCosObject info = null;
            PdfCosObject prev = null;
            long currentXrefOffset = 0;
            long localObjectOffset = 0;
            long size = 0;
            long localSize = 0;
            long localGenerationNumber = 0;
            long localObjectGenerationNumber = 0;
            List<long[]> entries = new List<long[]>();
            TokenType token;
            int bufferLength = 0;
            do
            {
                currentXrefOffset = this.m_document.Position;
                bufferLength = this.m_parser.Lexer.NextToken(this.m_buffer, out token);
                if (token == TokenType.INDIR_NUMERIC)
                {
                    // The last two numeric tokens and the start of the earlier one are kept. At
                    // "obj", localObjectOffset holds the object number, localSize the generation,
                    // and localGenerationNumber the token's position.
                    localGenerationNumber = localObjectGenerationNumber;
                    localObjectOffset = localSize;
                    localObjectGenerationNumber = currentXrefOffset;
                    localSize = (int)PdfStringConverter.ParseNumber(this.m_buffer, 0, bufferLength);
                }

                if (token == TokenType.BEG_INDIR_OBJ)
                {
                    // The entry layout is {object number, generation, position}. For example, "12
                    // 0 obj" at byte 500 gives {12, 0, 500}. The position is taken before lexing,
                    // so it may point at whitespace before the number.
                    long[] entry = new long[] { localObjectOffset, localSize, localGenerationNumber };
                    entries.Add(entry);

                    if (localObjectOffset > size)
                    {
                        size = localObjectOffset;
                    }

                    // Parse trailer.
                    PdfCosDictionary trailerDictionary = this.ReadTrailer(ref encrypt, ref id);
                    if (trailerDictionary != null)
                    {
                        string dictType = trailerDictionary.GetKeyValueAsString(PdfNames.Type, string.Empty);
                        if (dictType == "/XRef")
                        {
                            if (trailerDictionary[PdfNames.Encrypt] != null)
                            {
                                encrypt = trailerDictionary[PdfNames.Encrypt];
                            }

                            if (trailerDictionary[PdfNames.ID] != null)
                            {
                                id = trailerDictionary[PdfNames.ID];
                            }

                            if (trailerDictionary[PdfNames.Root] != null)
                            {
                                root = trailerDictionary[PdfNames.Root];
                            }

                            if (trailerDictionary[PdfNames.Info] != null)
                            {
                                info = trailerDictionary[PdfNames.Info];
                            }

                            if (trailerDictionary[PdfNames.Prev] != null)
                            {
                                prev = trailerDictionary[PdfNames.Prev];
                            }

                            PdfCosStream stream = new PdfCosStream();
                            stream[PdfNames.Size] = new PdfCosNumber((double)(size + 1));
                            stream[PdfNames.Root] = root;
                            stream[PdfNames.Encrypt] = encrypt;
                            stream[PdfNames.Info] = info;
                            stream[PdfNames.Prev] = prev;
                            stream[PdfNames.ID] = id;
                            // Inserting at index 0 makes the last trailer found m_trailers[0].
                            // Each trailer carries the values gathered so far.
                            this.m_trailers.Insert(0, stream);
                        }
                    }
                }

                if (token == TokenType.BEG_DICT)
                {
                    // A dictionary that is not inside an object, such as the one after the trailer
                    // keyword.
                    PdfCosDictionary streamObject = this.m_parser.ParseDictionary(this.m_buffer, 0, 0);
                    if (streamObject[PdfNames.Encrypt] != null)
                    {
                        encrypt = streamObject[PdfNames.Encrypt];
                    }

                    if (streamObject[PdfNames.ID] != null)
                    {
                        id = streamObject[PdfNames.ID];
                    }

                    if (streamObject[PdfNames.Root] != null)
                    {
                        root = streamObject[PdfNames.Root];
                    }

                    if (streamObject[PdfNames.Info] != null)
                    {
                        info = streamObject[PdfNames.Info];
                    }

                    if (streamObject[PdfNames.Prev] != null)
                    {
                        prev = streamObject[PdfNames.Prev];
                    }

                    PdfCosStream stream = new PdfCosStream();
                    stream[PdfNames.Size] = new PdfCosNumber((double)(size + 1));
                    stream[PdfNames.Root] = root;
                    stream[PdfNames.Encrypt] = encrypt;
                    stream[PdfNames.Info] = info;
                    stream[PdfNames.Prev] = prev;
                    stream[PdfNames.ID] = id;
                    this.m_trailers.Insert(0, stream);
                }

                if (token == TokenType.UNKNOWN)
                {
                    // A token that cannot be recognized is skipped one byte at a time to get back
                    // in sync.
                    this.m_document.ReadByte();
                }
            }
            while (token != TokenType.EOF);

            this.EnsureXrefEntries(size + 1);
            for (int i = 0; i < entries.Count; i++)
            {
                long[] entry = entries[i];
                localObjectOffset = entry[0];
                localSize = entry[1];
                localGenerationNumber = entry[2];
                // The XrefEntry arguments are the position, the generation, and 'n'.
                this.m_xrefEntries[localObjectOffset] = new XrefEntry(localGenerationNumber, (int)localSize, 'n');
            }

            // Add first dummy entry.
            this.m_xrefEntries[0] = new XrefEntry(0, 65536, 'f');
            return true;
        }

        /// <summary>
        /// Parses the dictionary that follows "obj" and moves the position past any stream data. It
        /// returns null when no dictionary follows. The encrypt and ID outputs are set only for
        /// /Type /XRef.
        /// </summary>
        private PdfCosDictionary ReadTrailer(ref PdfCosObject encryptRef, ref PdfCosObject idArrayRef)
        {
            TokenType token;
            long length = 0;
            long streamDataOffset = 0;
            PdfCosDictionary trailerDictionary = null;
            this.m_parser.Lexer.NextToken(this.m_buffer, out token);
            if (token == TokenType.BEG_DICT)
            {
                // Parse trailer dictionary.
                trailerDictionary = this.m_parser.ParseDictionary(this.m_buffer, 0, 0);
                if (trailerDictionary == null)
                {
                    throw new PdfInvalidDataException("Cannot parse dictionary.");
                }

                string dictType = trailerDictionary.GetKeyValueAsString("/Type", string.Empty);
                if (dictType == "/XRef")
                {
                    if (trailerDictionary[PdfNames.Encrypt] != null)
                    {
                        encryptRef = trailerDictionary[PdfNames.Encrypt];
                    }

                    if (trailerDictionary[PdfNames.ID] != null)
                    {
                        idArrayRef = trailerDictionary[PdfNames.ID];
                    }
                }

                length = trailerDictionary.GetKeyValueAsInteger("/Length", 0);
                if (length == 0 && trailerDictionary[PdfNames.Length] is PdfCosReference)
                {
                    // An indirect /Length is not known here. Setting it to 1 forces the endstream
                    // check and the keyword search below.
                    length++;
                }
            }

            // Skip data.
            while (token != TokenType.BEG_INDIR_STREAM && token != TokenType.END_INDIR_OBJ && token != TokenType.UNKNOWN && token != TokenType.EOF)
            {
                this.m_parser.Lexer.NextToken(this.m_buffer, out token);
            }

            if (token == TokenType.BEG_INDIR_STREAM)
            {
                // Skip EOL char.
                int read = this.m_document.ReadByte();
                // After "stream", a CR LF pair or a single byte is consumed as the line end.
                if (read == 13)
                {
                    read = this.m_document.Peek();
                    if (read == 10)
                    {
                        this.m_document.ReadByte();
                    }
                }

                streamDataOffset = this.m_document.Position;

                // Find endstream keyword.
                if (length > 0)
                {
                    // First tries the declared length. If endstream is not there, the data is
                    // scanned byte by byte.
                    this.m_document.Position = streamDataOffset + length;
                    this.m_parser.Lexer.NextToken(this.m_buffer, out token);
                    if (token != TokenType.ENDSTREAM)
                    {
                        this.m_document.Position = streamDataOffset;
                        byte[] endstreamString = new byte[] { (byte)'e', (byte)'n', (byte)'d', (byte)'s', (byte)'t', (byte)'r', (byte)'e', (byte)'a', (byte)'m' };
                        byte[] endobjectString = new byte[] { (byte)'e', (byte)'n', (byte)'d', (byte)'o', (byte)'b', (byte)'j' };
                        // The 6-byte window compares the first 6 bytes of each keyword, so
                        // "endstr" matches endstream and "endobj" matches endobj.
                        int minimalTokenLength = endobjectString.Length;
                        this.m_document.Read(this.m_buffer, 0, minimalTokenLength);
                        while (!PdfUtils.RangeEquals(this.m_buffer, 0, endstreamString, 0, minimalTokenLength) && !PdfUtils.RangeEquals(this.m_buffer, 0, endobjectString, 0, minimalTokenLength))
                        {
                            read = this.m_document.ReadByte();
                            if (read == -1)
                            {
                                break;
                            }

                            for (int i = 0; i < minimalTokenLength - 1; i++)
                            {
                                this.m_buffer[i] = this.m_buffer[i + 1];
                            }

                            this.m_buffer[minimalTokenLength - 1] = (byte)read;
                        }

                        length = this.m_document.Position - streamDataOffset - minimalTokenLength;
                    }
                }
            }

            return trailerDictionary;
        }

        /// <summary>
        /// Rebuilds the catalog wrapper from the cached root object, which must already be loaded.
        /// </summary>
        internal void UpdateTreeNode()
        {
            PdfCosDictionary trailer = this.m_trailers[0];
            if (trailer[PdfNames.Root] is PdfCosReference rootTreeReference)
            {
                XrefEntry entry = this.m_xrefEntries[rootTreeReference.ObjectNumber];
                this.m_documentRoot = new CatalogDictionary(entry.CosObject as PdfCosDictionary);
            }
        }

        /// <summary>
        /// Copies an array-valued attribute from the nearest ancestor that has one. Only one of the
        /// two walks runs, depending on whether /Parent is a reference or a dictionary.
        /// </summary>
        private void InheritAttribute(PdfCosDictionary dictionary, PdfCosName name)
        {
            if (dictionary[name] == null)
            {
                PdfCosArray parentObject = null;
                if (dictionary[PdfNames.Parent] != null)
                {
                    // Navigate tree.
                    PdfCosReference parentReference = dictionary[PdfNames.Parent] as PdfCosReference;
                    while (parentReference != null)
                    {
                        // This walk uses cached objects only. A parent that is not cached stops
                        // the search.
                        XrefEntry xrefEntry = this.m_xrefEntries[parentReference.ObjectNumber];
                        if (xrefEntry == null)
                        {
                            break;
                        }

                        PdfCosDictionary parentDictionary = xrefEntry.CosObject as PdfCosDictionary;
                        if (parentDictionary == null)
                        {
                            break;
                        }

                        parentObject = parentDictionary[name] as PdfCosArray;
                        if (parentObject != null)
                        {
                            break;
                        }

                        parentReference = parentDictionary[PdfNames.Parent] as PdfCosReference;
                    }

                    PdfCosDictionary parent = dictionary[PdfNames.Parent] as PdfCosDictionary;
                    while (parent != null)
                    {
                        parentObject = parent[name] as PdfCosArray;
                        if (parentObject == null)
                        {
                            PdfCosReference mediaBoxReference = parent[name] as PdfCosReference;
                            if (mediaBoxReference != null)
                            {
                                // Get media box from one of parents.
                                XrefEntry xrefEntry = this.m_xrefEntries[mediaBoxReference.ObjectNumber];
                                if (xrefEntry == null)
                                {
                                    break;
                                }

                                if (xrefEntry.CosObject == null)
                                {
                                    // An indirect box value is loaded and cached in its xref
                                    // entry.
                                    xrefEntry.CosObject = this.LoadObject(mediaBoxReference, this.m_security) as PdfCosArray;
                                }

                                parentObject = xrefEntry.CosObject as PdfCosArray;
                            }
                        }

                        if (parentObject != null)
                        {
                            break;
                        }

                        parent = parent[PdfNames.Parent] as PdfCosDictionary;
                    }
                }

                if (parentObject != null)
                {
                    dictionary[name] = parentObject;
                }
            }
        }

        /// <summary>
        /// Same walk as InheritAttribute, but only a /Resources dictionary held directly on an
        /// ancestor is inherited. An indirect one there is not followed.
        /// </summary>
        private void InheritResources(PdfCosDictionary dictionary)
        {
            if (dictionary[PdfNames.Resources] == null)
            {
                PdfCosDictionary resourcesDict = null;
                if (dictionary[PdfNames.Parent] != null)
                {
                    // Navigate tree.
                    PdfCosReference parentReference = dictionary[PdfNames.Parent] as PdfCosReference;
                    while (parentReference != null)
                    {
                        XrefEntry xrefEntry = this.m_xrefEntries[parentReference.ObjectNumber];
                        if (xrefEntry == null)
                        {
                            break;
                        }

                        PdfCosDictionary parentDictionary = xrefEntry.CosObject as PdfCosDictionary;
                        if (parentDictionary == null)
                        {
                            break;
                        }

                        resourcesDict = parentDictionary[PdfNames.Resources] as PdfCosDictionary;
                        if (resourcesDict != null)
                        {
                            break;
                        }

                        parentReference = parentDictionary[PdfNames.Parent] as PdfCosReference;
                    }

                    PdfCosDictionary parent = dictionary[PdfNames.Parent] as PdfCosDictionary;
                    while (parent != null)
                    {
                        resourcesDict = parent[PdfNames.Resources] as PdfCosDictionary;
                        if (resourcesDict != null)
                        {
                            break;
                        }

                        parent = parent[PdfNames.Parent] as PdfCosDictionary;
                    }
                }

                if (resourcesDict != null)
                {
                    dictionary[PdfNames.Resources] = resourcesDict;
                }
            }
        }

        internal PdfObjectParser Parser
        {
            get
            {
                return this.m_parser;
            }
        }

        internal PdfSecurityHandler SecurityHandler
        {
            get
            {
                return this.m_security;
            }
        }

        internal long XrefOffset
        {
            get
            {
                return this.m_xrefOffset;
            }
        }

        internal bool IsXrefStream
        {
            get
            {
                return this.m_streamXref;
            }
        }

        internal CatalogDictionary Catalog
        {
            get
            {
                return this.m_documentRoot;
            }
        }

        internal PdfCosDictionary OptionalContentProperties
        {
            get
            {
                return this.m_ocProperties;
            }
        }

        internal PdfCosDictionaryContainer Info
        {
            get
            {
                return this.m_info;
            }
        }

        internal XrefEntry[] XrefEntries
        {
            get
            {
                return this.m_xrefEntries;
            }
        }

        internal List<PdfCosObject> PageList
        {
            get
            {
                return this.m_pageList;
            }
        }

        internal int PageCount
        {
            get
            {
                return this.m_pageCount;
            }
        }

        internal long XrefEntryCount
        {
            get
            {
                return this.m_xrefEntries.Length;
            }
        }

        /// <summary>
        /// Returns -1 when the object number is not a page.
        /// </summary>
        internal int GetPageIndex(long objectNumber)
        {
            return this.m_pageObjectNumbers.IndexOf(objectNumber);
        }

        /// <summary>
        /// Walks the tree depth first and uses /Count to skip whole subtrees. For example, with
        /// kids A (/Count 3) and B (/Count 2), page 4 skips A, sets the counter to 3, and returns
        /// B's second leaf.
        /// </summary>
        internal PdfCosDictionary FindPage(int pageNumber)
        {
            if (pageNumber < 0 || pageNumber >= this.m_pageCount)
            {
                throw new ArgumentOutOfRangeException(nameof(pageNumber));
            }

            // Get root page tree node.
            PdfCosDictionary rootPageTreeNode = this.m_documentRoot[PdfNames.Pages] as PdfCosDictionary;
            PdfCosArray pageTreeNodes = new PdfCosArray();
            pageTreeNodes.Add(rootPageTreeNode);

            int currentPageNumber = 0;
            PdfCosDictionary page = this.FindPage(rootPageTreeNode, pageNumber, ref currentPageNumber);
            return page;
        }

        private PdfCosDictionary FindPage(PdfCosDictionary pageTreeNode, int pageNumber, ref int currentPageNumber)
        {
            // A node is a page if its /Type is /Page or it has no /Kids.
            if (pageTreeNode.GetKeyValueAsString("/Type", string.Empty) == "/Page" || pageTreeNode[PdfNames.Kids] == null)
            {
                // Page tree node is actually page.
                if (pageNumber == currentPageNumber)
                {
                    return pageTreeNode;
                }
            }

            // Get count.
            int pagesCount = pageTreeNode.GetKeyValueAsInteger("/Count", 1);
            // A leaf has no /Count, so the default of 1 moves the counter past a leaf that is not
            // the target.
            if (pageNumber >= currentPageNumber && pageNumber < currentPageNumber + pagesCount)
            {
                // Page tree node is within page range.
                PdfCosArray kidsArray = pageTreeNode[PdfNames.Kids] as PdfCosArray;
                if (kidsArray == null)
                {
                    PdfCosReference kidsReference = pageTreeNode[PdfNames.Kids] as PdfCosReference;
                    if (kidsReference != null)
                    {
                        kidsArray = this.LoadObject(kidsReference, this.m_security) as PdfCosArray;
                    }
                }

                if (kidsArray == null)
                {
                    return null;
                }

                PdfCosDictionary kidPageTreeNode = null;
                for (int i = 0; i < kidsArray.Length; i++)
                {
                    kidPageTreeNode = kidsArray[i] as PdfCosDictionary;
                    if (kidPageTreeNode == null)
                    {
                        PdfCosReference kidReference = kidsArray[i] as PdfCosReference;
                        if (kidReference != null)
                        {
                            kidPageTreeNode = this.LoadObject(kidReference, this.m_security) as PdfCosDictionary;
                        }
                    }

                    kidPageTreeNode = this.FindPage(kidPageTreeNode, pageNumber, ref currentPageNumber);
                    if (kidPageTreeNode != null)
                    {
                        return kidPageTreeNode;
                    }
                }
            }
            else
            {
                currentPageNumber = currentPageNumber + pagesCount;
            }

            return null;
        }

        /// <summary>
        /// Resolves references in place using an explicit stack instead of recursion. A /Page or
        /// /Pages container reached from a dictionary is put back as a reference and not descended.
        /// From an array, only /Page is excluded. A value already stored as a container is not
        /// pushed, so objects resolved earlier are not visited again.
        /// </summary>
        private void ResolveTree(PdfCosObject rootCosObject, bool removeReference)
        {
            Stack<PdfCosObject> cosObjects = new Stack<PdfCosObject>();
            cosObjects.Push(rootCosObject);
            Dictionary<PdfCosDictionaryContainer, bool> discoveredDictionaryContainers = new Dictionary<PdfCosDictionaryContainer, bool>();

            while (cosObjects.Count > 0)
            {
                PdfCosObject cosObject = cosObjects.Pop();
                switch (cosObject.Type)
                {
                    case PdfCosObjectType.Cos:
                    case PdfCosObjectType.Dictionary:
                        if (cosObject.Type == PdfCosObjectType.Cos)
                        {
                            // With removeReference, each container visited has its object number
                            // cleared to 0 and is marked modified.
                            if (removeReference)
                            {
                                (cosObject as PdfCosDictionaryContainer).SourceObjectNumber = 0;
                                (cosObject as PdfCosDictionaryContainer).IsModified = true;
                            }
                        }

                        PdfCosDictionary dictionary = cosObject as PdfCosDictionary;
                        string[] keys = dictionary.Keys;
                        for (int i = 0; i < keys.Length; i++)
                        {
                            cosObject = dictionary[keys[i]];
                            PdfCosObjectType objectType = cosObject.Type;
                            if (objectType == PdfCosObjectType.IndirectReference)
                            {
                                // Replace reference with object.
                                cosObject = this.LoadObject(cosObject as PdfCosReference, this.m_security);
                                if (cosObject != null)
                                {
                                    // Actually store object instead of reference.
                                    PdfCosObject reference = dictionary[keys[i]];
                                    objectType = cosObject.Type;
                                    dictionary[keys[i]] = cosObject;
                                    // Prevent cyclic structures.
                                    if (cosObject.Type == PdfCosObjectType.Cos)
                                    {
                                        cosObject = cosObject as PdfCosDictionaryContainer;
                                        objectType = PdfCosObjectType.Dictionary;
                                        PdfCosDictionary newDict = cosObject as PdfCosDictionary;
                                        string type = newDict.GetKeyValueAsString("/Type", string.Empty);
                                        if (type == "/Page" || type == "/Pages")
                                        {
                                            objectType = PdfCosObjectType.IndirectReference;
                                            dictionary[keys[i]] = reference;
                                        }
                                    }
                                }
                            }

                            // Push only dictionaries and arrays.
                            if (objectType == PdfCosObjectType.Array || objectType == PdfCosObjectType.Dictionary)
                            {
                                cosObjects.Push(cosObject);
                            }
                        }

                        break;

                    case PdfCosObjectType.Array:
                        PdfCosArray array = cosObject as PdfCosArray;

                        for (int i = 0; i < array.Length; i++)
                        {
                            cosObject = array[i];
                            PdfCosObjectType objectType = cosObject.Type;
                            if (objectType == PdfCosObjectType.IndirectReference)
                            {
                                // Replace reference with object.
                                cosObject = this.LoadObject(cosObject as PdfCosReference, this.m_security);
                                if (cosObject != null)
                                {
                                    if (cosObject.Type == PdfCosObjectType.Cos)
                                    {
                                        if ((cosObject as PdfCosDictionary).GetKeyValueAsString("/Type", string.Empty) != "/Page")
                                        {
                                            array[i] = cosObject;
                                            objectType = PdfCosObjectType.Dictionary;
                                        }
                                    }
                                    else
                                    {
                                        objectType = cosObject.Type;
                                        array[i] = cosObject;
                                    }
                                }
                            }

                            // Push only dictionaries and arrays.
                            if (objectType == PdfCosObjectType.Array || objectType == PdfCosObjectType.Dictionary)
                            {
                                cosObjects.Push(cosObject);
                            }
                        }

                        break;
                }
            }

            discoveredDictionaryContainers.Clear();
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;

using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Exceptions;
using Mivoza.Pdf.Core.Security;

namespace Mivoza.Pdf.Pcl
{
    internal class DeviceLoader
    {
        private PcitureCollection m_document;
        private ImageLoader m_parser;
        private PdfSecurityHandler m_security;
        private long m_xrefOffset;
        private bool m_streamXref;
        private List<PdfCosStream> m_trailers;
        private ContextQueue m_documentRoot;
        private PdfCosDictionary m_root;
        private PdfCosDictionaryContainer m_info;
        private FormSerializer[] FormSeedingHistory;
        private List<PdfCosObject> m_pageList;
        private List<long> m_rootNodes;
        private int m_pageCount;
        private byte[] m_buffer = new byte[65536];
        private HashSet<long> m_parsedXrefOffsets = new HashSet<long>();

        internal DeviceLoader(Stream source)
        {
            this.m_document = new PcitureCollection(source);
            this.m_parser = new ImageLoader(this.m_document);
            this.m_trailers = new List<PdfCosStream>();
            this.m_pageList = new List<PdfCosObject>();
            this.m_rootNodes = new List<long>();
        }

        internal void ShowFile(string userPassword)
        {
            this.m_security = new DeploymentOptions();
            PartitionResolver encryptReference = this.m_trailers[0]["/Encrypt"] as PartitionResolver;
            if (encryptReference != null)
            {
                PdfCosDictionaryContainer encryptDictionary = this.ViewWindow(encryptReference, this.m_security) as PdfCosDictionaryContainer;
                if (encryptDictionary != null)
                {
                    this.DisconnectBuilder(encryptDictionary, false);
                    PdfCosArray IDArray = this.m_trailers[0]["/ID"] as PdfCosArray;
                    byte[] id = (IDArray[0] as PdfCosString).BinaryValue;
                    this.m_security = PdfStandardSecurityHandler.CloneDatabase(encryptDictionary, id, userPassword);
                    this.m_parser.UncheckNode = this.m_security;
                }
            }
        }

        internal bool DeploySymbol(string password, int permissionFlags)
        {
            bool security = true;
            this.m_security = new DeploymentOptions();

            PartitionResolver encryptReference = this.m_trailers[0]["/Encrypt"] as PartitionResolver;
            if (encryptReference != null)
            {
                PdfCosDictionaryContainer encryptDictionary = this.ViewWindow(encryptReference, this.m_security) as PdfCosDictionaryContainer;
                if (encryptDictionary != null)
                {
                    this.DisconnectBuilder(encryptDictionary, false);
                    PdfCosArray IDArray = this.m_trailers[0]["/ID"] as PdfCosArray;
                    byte[] id = (IDArray[0] as PdfCosString).BinaryValue;

                    byte[] userKey, userUnencryptedBytes, userValidationSalt, userKeySalt;
                    byte[] ownerKey;
                    this.m_security = PdfStandardSecurityHandler.ReduceBookmark(encryptDictionary, id, password, out userKey, out userUnencryptedBytes, out userValidationSalt, out userKeySalt, out ownerKey);
                    switch (permissionFlags)
                    {
                        case 1: security = (this.m_security as PdfStandardSecurityHandler).CleanTemplate(userKey, userUnencryptedBytes); break;
                        case 2: security = (this.m_security as PdfStandardSecurityHandler).CloneFile(userKey, userUnencryptedBytes); break;
                    }
                }
            }
            return security;
        }

        internal void NavigateTextFile()
        {
            PartitionResolver rootReference = this.m_trailers[0][PdfNames.Root] as PartitionResolver;
            if (rootReference == null)
            {
                throw new PdfInvalidDataException("Root entry is missing in file trailer.");
            }

            PdfCosDictionaryContainer rootDictionary = this.ViewWindow(rootReference, this.m_security) as PdfCosDictionaryContainer;
            if (rootDictionary == null)
            {
                throw new PdfInvalidDataException("Root object is missing in Pdf file.");
            }

            this.m_documentRoot = new ContextQueue(rootDictionary);
            this.m_documentRoot.RegisterContext = rootDictionary.RegisterContext;
            this.m_documentRoot.OriginalObjectNumber = rootDictionary.RegisterContext;
            this.FormSeedingHistory[rootDictionary.RegisterContext].ListDeployment = this.m_documentRoot;
        }

        internal void ConnectVector()
        {
            this.m_root = this.m_documentRoot[PdfNames.OCProperties] as PdfCosDictionary;
            if (this.m_root == null)
            {
                PartitionResolver rootReference = this.m_documentRoot[PdfNames.OCProperties] as PartitionResolver;
                if (rootReference != null)
                {
                    this.m_root = this.ViewWindow(rootReference, this.m_security) as PdfCosDictionary;
                }
            }

            if (this.m_root != null)
            {
                PdfCosDictionary d = this.m_root[PdfNames.D] as PdfCosDictionary;
                if (d == null)
                {
                    PartitionResolver defaultReference = this.m_root[PdfNames.D] as PartitionResolver;
                    if (defaultReference != null)
                    {
                        d = this.ViewWindow(defaultReference, this.m_security) as PdfCosDictionary;
                        if (d != null)
                        {
                            this.m_root[PdfNames.D] = d;
                        }
                    }
                }

                if (d != null)
                {
                    PdfCosArray on = d[PdfNames.ON] as PdfCosArray;
                    if (on == null)
                    {
                        PartitionResolver onReference = d[PdfNames.ON] as PartitionResolver;
                        if (onReference != null)
                        {
                            on = this.ViewWindow(onReference, this.m_security) as PdfCosArray;
                            if (on != null)
                            {
                                d[PdfNames.ON] = on;
                            }
                        }
                    }

                    PdfCosArray off = d[PdfNames.OFF] as PdfCosArray;
                    if (off == null)
                    {
                        PartitionResolver offReference = d[PdfNames.OFF] as PartitionResolver;
                        if (offReference != null)
                        {
                            off = this.ViewWindow(offReference, this.m_security) as PdfCosArray;
                            if (off != null)
                            {
                                d[PdfNames.OFF] = off;
                            }
                        }
                    }

                    PdfCosArray locked = d[PdfNames.Locked] as PdfCosArray;
                    if (locked == null)
                    {
                        PartitionResolver onReference = d[PdfNames.Locked] as PartitionResolver;
                        if (onReference != null)
                        {
                            locked = this.ViewWindow(onReference, this.m_security) as PdfCosArray;
                            if (locked != null)
                            {
                                d[PdfNames.Locked] = locked;
                            }
                        }
                    }
                }
            }
        }

        internal void TestActivity()
        {
            PartitionResolver infoReference = this.m_trailers[0][PdfNames.Info] as PartitionResolver;
            if (infoReference != null)
            {
                this.m_info = this.ViewWindow(infoReference, this.m_security) as PdfCosDictionaryContainer;
            }
        }

        internal void CleanPath()
        {
            PdfCosDictionary d = this.m_documentRoot[PdfNames.Pages] as PdfCosDictionary;
            this.QuoteFile(d);
            this.m_pageList.Clear();
            this.ResolveSolution(d);
        }

        internal PdfCosDictionary AllocateDeployment()
        {
            // Load root pages object.
            PartitionResolver rootPagesReference = this.m_documentRoot[PdfNames.Pages] as PartitionResolver;
            if (rootPagesReference == null)
            {
                throw new PdfInvalidDataException("Pages entry is missing in document catalog.");
            }

            PdfCosDictionaryContainer rootPagesDictionary = null;
            PdfCosObject cosObject = this.ViewWindow(rootPagesReference, this.m_security);
            if (cosObject == null || (cosObject.Type != PdfCosObjectType.Dictionary && cosObject.Type != PdfCosObjectType.Cos))
            {
                throw new PdfInvalidDataException("Pages object is missing in Pdf file.");
            }

            if (cosObject.Type == PdfCosObjectType.Dictionary)
            {
                rootPagesDictionary = new PdfCosDictionaryContainer(cosObject as PdfCosDictionary);
                rootPagesDictionary.RegisterContext = rootPagesReference.NavigatePane;
                rootPagesDictionary.OriginalObjectNumber = rootPagesReference.NavigatePane;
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
                PdfCosObject pageCountObject = this.ViewWindow(rootPagesDictionary[PdfNames.Count] as PartitionResolver, this.m_security);
                rootPagesDictionary[PdfNames.Count] = pageCountObject;
            }

            this.m_pageCount = rootPagesDictionary.PublishAssistant("/Count", 0);
            return rootPagesDictionary;
        }

        private void QuoteFile(PdfCosDictionary pageTreeNode)
        {
            if (pageTreeNode["/Visited"] != null)
            {
                return;
            }

            pageTreeNode["/Visited"] = PdfCosNull.ExtractActivator;
            PdfCosArray kidsArray = pageTreeNode[PdfNames.Kids] as PdfCosArray;
            if (kidsArray == null)
            {
                PartitionResolver kidsReference = pageTreeNode[PdfNames.Kids] as PartitionResolver;
                if (kidsReference != null)
                {
                    kidsArray = this.ViewWindow(kidsReference, this.m_security) as PdfCosArray;
                }
            }

            int pagesCount = pageTreeNode.PublishAssistant("/Count", 0);
            if (kidsArray != null)
            {
                if (kidsArray.Length != pagesCount)
                {
                    // Resolve kids of intermediate nodes.
                    for (int i = 0; i < kidsArray.Length; i++)
                    {
                        PartitionResolver kidReference = kidsArray[i] as PartitionResolver;
                        if (kidReference != null)
                        {
                            PdfCosObject kid = this.ViewWindow(kidReference, this.m_security);
                            if (kid != null)
                            {
                                kidsArray[i] = kid;
                                this.QuoteFile(kid as PdfCosDictionaryContainer);
                            }
                        }
                    }

                    kidsArray.BuildGroup = false;
                }
                else
                {
                    for (int i = 0; i < kidsArray.Length; i++)
                    {
                        this.m_pageList.Add(kidsArray[i]);
                    }
                }
            }

            pageTreeNode.CloneDatabase("/Visited");
            pageTreeNode.BuildGroup = false;
        }

        private void ResolveSolution(PdfCosDictionary pageTreeNode)
        {
            if (pageTreeNode["/Visited"] != null)
            {
                return;
            }

            pageTreeNode["/Visited"] = PdfCosNull.ExtractActivator;
            PdfCosArray kidsArray = pageTreeNode[PdfNames.Kids] as PdfCosArray;
            if (kidsArray == null)
            {
                PartitionResolver kidsReference = pageTreeNode[PdfNames.Kids] as PartitionResolver;
                if (kidsReference != null)
                {
                    kidsArray = this.ViewWindow(kidsReference, this.m_security) as PdfCosArray;
                }
            }

            PartitionResolver parentReference = pageTreeNode[PdfNames.Parent] as PartitionResolver;
            if (parentReference != null)
            {
                pageTreeNode[PdfNames.Parent] = this.ViewWindow(parentReference, this.m_security);
            }

            if (kidsArray != null)
            {
                for (int i = 0; i < kidsArray.Length; i++)
                {
                    PdfCosDictionary kid = kidsArray[i] as PdfCosDictionary;
                    if (kid == null)
                    {
                        PartitionResolver kidReference = kidsArray[i] as PartitionResolver;
                        if (kidReference != null)
                        {
                            kid = this.ViewWindow(kidReference, this.m_security) as PdfCosDictionary;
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
                        i--;
                        PdfCosDictionary node = pageTreeNode;
                        while (node != null)
                        {
                            int pagesCount = node.PublishAssistant(PdfNames.Count, 0);
                            if (pagesCount != 0)
                            {
                                pagesCount--;
                                node[PdfNames.Count] = new PdfCosNumber((double)pagesCount);
                            }

                            PdfCosDictionary parent = node[PdfNames.Parent] as PdfCosDictionary;
                            if (parent == null)
                            {
                                PartitionResolver nodeParentReference = node[PdfNames.Parent] as PartitionResolver;
                                if (nodeParentReference != null)
                                {
                                    parent = this.ViewWindow(nodeParentReference, this.m_security) as PdfCosDictionary;
                                }
                            }

                            node = parent;
                        }
                    }
                }

                kidsArray.BuildGroup = false;
            }
            else
            {
                this.m_pageList.Add(pageTreeNode);
                this.m_rootNodes.Add((pageTreeNode as PdfCosDictionaryContainer).OriginalObjectNumber);
            }

            pageTreeNode.CloneDatabase("/Visited");
            pageTreeNode.BuildGroup = false;
        }

        internal void BuildPage()
        {
            PdfCosDictionary pages = this.m_documentRoot[PdfNames.Pages] as PdfCosDictionary;
            this.BuildPage(pages);
        }

        private void BuildPage(PdfCosDictionary pageTreeNode)
        {
            if (pageTreeNode["/Visited"] != null)
            {
                return;
            }

            pageTreeNode["/Visited"] = PdfCosNull.ExtractActivator;
            PdfCosArray kidsArray = pageTreeNode[PdfNames.Kids] as PdfCosArray;
            if (kidsArray == null)
            {
                PartitionResolver kidsReference = pageTreeNode[PdfNames.Kids] as PartitionResolver;
                if (kidsReference != null)
                {
                    kidsArray = this.ViewWindow(kidsReference, this.m_security) as PdfCosArray;
                }
            }

            if (kidsArray != null)
            {
                for (int i = 0; i < kidsArray.Length; i++)
                {
                    PdfCosDictionary kid = kidsArray[i] as PdfCosDictionary;
                    if (kid == null)
                    {
                        PartitionResolver kidReference = kidsArray[i] as PartitionResolver;
                        if (kidReference != null)
                        {
                            kid = this.ViewWindow(kidReference, this.m_security) as PdfCosDictionary;
                        }
                    }

                    if (kid != null)
                    {
                        kidsArray[i] = kid;
                        this.ResolveSolution(kid as PdfCosDictionaryContainer);
                    }
                }

                kidsArray.BuildGroup = false;
            }
            else
            {
                this.m_rootNodes.Add((pageTreeNode as PdfCosDictionaryContainer).OriginalObjectNumber);
            }

            pageTreeNode.CloneDatabase("/Visited");
            pageTreeNode.BuildGroup = false;
        }

        internal void AllocateDomain()
        {
            // Load all objects that are not loaded yet.
            for (int i = 0; i < this.FormSeedingHistory.Length; i++)
            {
                FormSerializer entry = this.FormSeedingHistory[i];
                if (entry != null && entry.ListDeployment == null)
                {
                    switch (entry.SearchPath)
                    {
                        case 'n':
                            {
                                this.m_document.Seek(entry.AttachOptions, SeekOrigin.Begin);
                                entry.ListDeployment = this.m_parser.EnableXmlFile(this.m_buffer);
                                PdfCosStream stream = entry.ListDeployment as PdfCosStream;
                                if (stream != null && stream.ViewWindow > 0 && stream.InternalStream == null)
                                {
                                    PartitionResolver lengthReference = stream[PdfNames.Length] as PartitionResolver;
                                    if (lengthReference != null)
                                    {
                                        PdfCosNumber length = this.ViewWindow(lengthReference, this.m_security) as PdfCosNumber;
                                        if (length == null)
                                        {
                                            // Estimate length from image size.
                                            int width = stream.PublishAssistant(PdfNames.Width, 0);
                                            int height = stream.PublishAssistant(PdfNames.Height, 0);
                                            length = new PdfCosNumber((double)(width * height * 3));
                                        }

                                        this.m_document.Seek(stream.ViewWindow, SeekOrigin.Begin);
                                        stream.InternalStream = this.m_parser.BuildEditor((int)length.Value, (int)stream.RegisterContext, (int)stream.ListStub, this.m_security, this.m_buffer);
                                    }
                                }

                                break;
                            }

                        case 'o':
                            {
                                PartitionResolver objectReference = new PartitionResolver((int)entry.AttachOptions, 0);
                                PdfCosStream objectStream = this.ViewWindow(objectReference, this.m_security) as PdfCosStream;
                                this.CleanDatabase(objectStream, i);
                                break;
                            }

                        case 'f':
                            entry.ListDeployment = PdfCosNull.ExtractActivator;
                            break;
                    }
                }
            }
        }

        internal bool ExitDomain()
        {
            bool result = false;
            if (this.OpenDomain())
            {
                this.m_xrefOffset = this.ExtractServer();
                if (this.m_xrefOffset > 0 && this.UpdateAssembly(this.m_buffer, this.m_xrefOffset))
                {
                    // Ensure that all object offsets are within the file.
                    result = true;
                    for (int i = 0; i < FormSeedingHistory.Length; i++)
                    {
                        if (FormSeedingHistory[i] != null && FormSeedingHistory[i].SearchPath == 'n')
                        {
                            if (FormSeedingHistory[i].AttachOptions < 0 || FormSeedingHistory[i].AttachOptions >= this.m_document.Length)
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

        private void BuildGroup(long entryCount)
        {
            if (FormSeedingHistory == null)
            {
                FormSeedingHistory = new FormSerializer[entryCount];
                return;
            }

            if (entryCount > FormSeedingHistory.Length)
            {
                FormSerializer[] tempEntries = new FormSerializer[entryCount];
                Array.Copy(FormSeedingHistory, 0, tempEntries, 0, FormSeedingHistory.Length);
                FormSeedingHistory = tempEntries;
            }
        }

        internal bool OpenDomain()
        {
            this.m_document.Seek(0, SeekOrigin.Begin);
            this.m_document.Read(this.m_buffer, 0, 1024);
            byte[] headerSignature = new byte[] { (byte)'%', (byte)'P', (byte)'D', (byte)'F', (byte)'-' };
            int offset = AddinAttribute.DeployBookmark(this.m_buffer, 0, headerSignature);
            return offset >= 0;
        }

        internal long ExtractServer()
        {
            byte[] buffer = new byte[4096];
            long startxrefOffset = -1;

            long position = this.m_document.Length < buffer.Length ? 0 : this.m_document.Length - buffer.Length;
            this.m_document.Seek(position, SeekOrigin.Begin);
            int read = this.m_document.Read(buffer, 0, buffer.Length);
            if (read > 0)
            {
                byte[] startxrefString = new byte[] { (byte)'s', (byte)'t', (byte)'a', (byte)'r', (byte)'t', (byte)'x', (byte)'r', (byte)'e', (byte)'f' };
                for (int i = read - startxrefString.Length; i >= 0; i--)
                {
                    if (AddinAttribute.PublishView(buffer, i, startxrefString, 0, startxrefString.Length))
                    {
                        i = i + 9; // 9 is length of startxref string

                        // Navigate to start of xref table.
                        while (AddinAttribute.SelectResource(buffer[i]) && i < read)
                        {
                            i++;
                        }

                        int startPosition = i;

                        // Navigate to the end of number.
                        while (buffer[i] >= (byte)'0' && buffer[i] <= (byte)'9' && i < read)
                        {
                            i++;
                        }

                        startxrefOffset = (long)WindowTable.SearchContext(buffer, startPosition, i - startPosition);
                        break;
                    }
                }
            }

            return startxrefOffset;
        }

        internal bool UpdateAssembly(byte[] buffer, long offset)
        {
            // Skip a section that has already been parsed.
            if (!this.m_parsedXrefOffsets.Add(offset))
            {
                return true;
            }

            // Parse table at current offset.
            if (this.AddPackage(buffer, offset))
            {
                // Check for hybrid xref stream reference.
                PdfCosStream sectionTrailer = this.m_trailers[this.m_trailers.Count - 1];
                long prev = (long)sectionTrailer.AddServer("/XrefStm", -1);
                if (prev > 0 && !this.UpdateAssembly(buffer, prev))
                {
                    return false;
                }

                // Check for previous xref table or stream.
                prev = (long)sectionTrailer.AddServer("/Prev", -1);
                if (prev > 0 && !this.UpdateAssembly(buffer, prev))
                {
                    return false;
                }

                return true;
            }

            return false;
        }

        internal bool AddPackage(byte[] buffer, long offset)
        {
            bool result = false;
            this.m_document.Seek(offset, SeekOrigin.Begin);

            // Skip white space.
            int read = this.m_document.ReadByte();
            while (AddinAttribute.SelectResource(read))
            {
                read = this.m_document.ReadByte();
            }

            this.m_document.Seek(-1, SeekOrigin.Current);
            if (read == (byte)'x')
            {
                result = this.RegisterContext(buffer);
            }
            else if (read >= (byte)'0' && read <= (byte)'9')
            {
                result = this.ClonePath(buffer);
            }

            return result;
        }

        private bool RegisterContext(byte[] buffer)
        {
            ////32-89 PDF32000_2008.pdf - 7.5.4 Cross-Reference Table
            byte[] xrefString = new byte[] { (byte)'x', (byte)'r', (byte)'e', (byte)'f' };
            this.m_document.NavigateTextFile(buffer);
            int bufferLength = AddinAttribute.DeployBookmark(buffer, 0, xrefString);
            if (bufferLength == -1)
            {
                return false;
            }

            ProcessConverter token;
            while (true)
            {
                this.m_parser.AttachOptions.AttachOptions();
                int peek = this.m_document.Peek();

                // Check if reached end of xref table.
                if (peek < (byte)'0' || peek > (byte)'9')
                {
                    break;
                }

                // Get starting object number.
                bufferLength = this.m_parser.AttachOptions.EnableXmlFile(buffer, out token);
                if (token != ProcessConverter.rootCaption)
                {
                    return false;
                }

                int objectNumber = (int)WindowTable.SearchContext(buffer, 0, bufferLength);

                // Get number of objects in section.
                bufferLength = this.m_parser.AttachOptions.EnableXmlFile(buffer, out token);
                if (token != ProcessConverter.rootCaption)
                {
                    return false;
                }

                int objectCount = (int)WindowTable.SearchContext(buffer, 0, bufferLength);
                if (objectNumber < 0 || objectCount < 0 || (long)objectNumber + objectCount > int.MaxValue)
                {
                    return false;
                }

                // Ensure that m_xrefs array has proper length.
                this.BuildGroup(objectNumber + objectCount);

                for (int i = objectNumber; i < objectNumber + objectCount; i++)
                {
                    // Get object stream offset.
                    bufferLength = this.m_parser.AttachOptions.EnableXmlFile(buffer, out token);
                    if (token != ProcessConverter.rootCaption)
                    {
                        return false;
                    }

                    long offset = (long)WindowTable.SearchContext(buffer, 0, bufferLength);

                    // Get generation number.
                    bufferLength = this.m_parser.AttachOptions.EnableXmlFile(buffer, out token);
                    if (token != ProcessConverter.rootCaption)
                    {
                        return false;
                    }

                    int generationNumber = (int)WindowTable.SearchContext(buffer, 0, bufferLength);

                    // Get status - 'n' or 'f'.
                    bufferLength = this.m_parser.AttachOptions.EnableXmlFile(buffer, out token);
                    char status = (char)buffer[0];

                    // Check for first object and its status 'f'.
                    if (offset == 0 && generationNumber == 65535 && status == 'f' && i == 1)
                    {
                        i = 0;
                    }

                    if (this.FormSeedingHistory[i] == null)
                    {
                        this.FormSeedingHistory[i] = new FormSerializer(offset, generationNumber, status);
                    }
                }
            }

            bufferLength = this.m_parser.AttachOptions.EnableXmlFile(buffer, out token);
            if (token != ProcessConverter.childMessage)
            {
                return false;
            }

            bufferLength = this.m_parser.AttachOptions.EnableXmlFile(buffer, out token);
            if (token != ProcessConverter.nextFont)
            {
                return false;
            }

            PdfCosDictionary dictionary = this.m_parser.ListDeployment(buffer, 0, 0);
            if (dictionary == null)
            {
                return false;
            }

            PdfCosStream trailer = dictionary.ExitDomain();
            this.m_trailers.Add(trailer);
            return true;
        }

        internal bool ClonePath(byte[] buffer)
        {
            bool result = false;
            PdfCosStream trailer = this.m_parser.EnableXmlFile(buffer) as PdfCosStream;
            if (trailer != null)
            {
                this.m_streamXref = true;
                this.m_trailers.Add(trailer);

                int size = trailer.PublishAssistant("/Size", 0);
                if (size < 0)
                {
                    return false;
                }

                this.BuildGroup(size);

                if (trailer.RegisterContext >= this.FormSeedingHistory.Length)
                {
                    this.BuildGroup(trailer.RegisterContext + 1);
                }

                PdfCosArray wArray = trailer["/W"] as PdfCosArray;
                if (wArray != null)
                {
                    int type = wArray.ResolveTemplate(0);
                    int offset1 = wArray.ResolveTemplate(1);
                    int offset2 = wArray.ResolveTemplate(2);

                    PdfBlockStream xrefTable = trailer.DecodedStream as PdfBlockStream;
                    PdfCosArray indexArray = trailer["/Index"] as PdfCosArray;
                    if (indexArray == null)
                    {
                        result = this.ReplaceDisk(xrefTable, 0, size, type, offset1, offset2);
                    }
                    else
                    {
                        for (int i = 0; i < indexArray.Length; i += 2)
                        {
                            int start = indexArray.ResolveTemplate(i);
                            int entryCount = indexArray.ResolveTemplate(i + 1);
                            result = this.ReplaceDisk(xrefTable, start, entryCount, type, offset1, offset2);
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

        internal bool ReplaceDisk(PdfBlockStream table, int objectNumber, int objectsCount, int type, int offset1, int offset2)
        {
            if (objectNumber < 0 || objectsCount < 0 || (long)objectNumber + objectsCount > this.FormSeedingHistory.Length)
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

                if (this.FormSeedingHistory[i] == null)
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

                    long offset = offset1 != 0 ? i2 : 0;
                    int generationNumber = offset2 != 0 ? i3 : 0;

                    this.FormSeedingHistory[i] = new FormSerializer(offset, generationNumber, entryType);
                }
            }

            return true;
        }

        internal PdfCosObject ViewWindow(PartitionResolver cosReference, PdfSecurityHandler securityHandler)
        {
            PdfCosObject cosObject = null;

            long registerContext = cosReference.NavigatePane;
            if (registerContext > 0 && registerContext < this.FormSeedingHistory.Length)
            {
                FormSerializer entry = this.FormSeedingHistory[registerContext];
                if (entry != null)
                {
                    cosObject = entry.ListDeployment;
                    if (cosObject == null)
                    {
                        switch (entry.SearchPath)
                        {
                            case 'n':
                                {
                                    this.m_document.Seek(entry.AttachOptions, SeekOrigin.Begin);
                                    cosObject = this.m_parser.EnableXmlFile(this.m_buffer);
                                    PdfCosStream stream = cosObject as PdfCosStream;
                                    if (stream != null && stream.ViewWindow > 0 && stream.InternalStream == null)
                                    {
                                        PartitionResolver lengthReference = stream[PdfNames.Length] as PartitionResolver;
                                        if (lengthReference != null)
                                        {
                                            PdfCosNumber length = this.ViewWindow(lengthReference, securityHandler) as PdfCosNumber;
                                            if (length != null)
                                            {
                                                this.m_document.Seek(stream.ViewWindow, SeekOrigin.Begin);
                                                stream.InternalStream = this.m_parser.BuildEditor((int)length.Value, (int)stream.RegisterContext, (int)stream.ListStub, securityHandler, this.m_buffer);
                                            }
                                        }
                                    }

                                    break;
                                }

                            case 'o':
                                {
                                    PartitionResolver objectReference = new PartitionResolver((int)entry.AttachOptions, 0);
                                    PdfCosStream objectStream = this.ViewWindow(objectReference, securityHandler) as PdfCosStream;
                                    this.CleanDatabase(objectStream, (int)registerContext);
                                    cosObject = this.FormSeedingHistory[registerContext].ListDeployment;

                                    // Check if decoded object is dictionary.
                                    if (cosObject is PdfCosDictionary dictionary)
                                    {
                                        PdfCosDictionaryContainer dictionaryContainer = new PdfCosDictionaryContainer(dictionary);
                                        dictionaryContainer.RegisterContext = registerContext;
                                        dictionaryContainer.OriginalObjectNumber = registerContext;
                                        this.FormSeedingHistory[registerContext].ListDeployment = dictionaryContainer;
                                        cosObject = dictionaryContainer;
                                    }

                                    break;
                                }

                            case 'f':
                                cosObject = PdfCosNull.ExtractActivator;
                                break;
                        }

                        entry.ListDeployment = cosObject;
                    }
                }
            }

            return cosObject;
        }

        private void CleanDatabase(PdfCosStream objectStream, int objectNumber)
        {
            // Decode object stream and cache objects described in it.
            int count = objectStream.PublishAssistant("/N", 0);
            int first = objectStream.PublishAssistant("/First", 0);
            if (count < 0 || count > this.FormSeedingHistory.Length)
            {
                throw new PdfInvalidDataException(string.Format("Object count {0} is out of range (0..{1})", count, this.FormSeedingHistory.Length));
            }

            int[] numbers = new int[count];
            int[] offsets = new int[count];

            PdfBlockStream decodedStream = objectStream.DecodedStream as PdfBlockStream;
            ImageLoader objectStreamParser = new ImageLoader(decodedStream);
            ProcessConverter token = ProcessConverter.wrapperCount;
            for (int i = 0; i < count; i++)
            {
                int length = objectStreamParser.AttachOptions.EnableXmlFile(this.m_buffer, out token);
                if (token == ProcessConverter.rootCaption)
                {
                    numbers[i] = (int)WindowTable.SearchContext(this.m_buffer, 0, length);
                }

                length = objectStreamParser.AttachOptions.EnableXmlFile(this.m_buffer, out token);
                if (token == ProcessConverter.rootCaption)
                {
                    offsets[i] = (int)WindowTable.SearchContext(this.m_buffer, 0, length);
                }
            }

            for (int i = 0; i < count; i++)
            {
                if (numbers[i] < 1 || numbers[i] >= this.FormSeedingHistory.Length)
                {
                    throw new PdfInvalidDataException(string.Format("Object {0} is out of range (1..{1})", numbers[i], this.FormSeedingHistory.Length - 1));
                }

                decodedStream.Seek(first + offsets[i], SeekOrigin.Begin);
                PdfCosObject cosObject = objectStreamParser.CloneReference(this.m_buffer, numbers[i]);
                if (this.FormSeedingHistory[numbers[i]].SearchPath == 'o' && this.FormSeedingHistory[numbers[i]].AttachOptions == objectStream.RegisterContext)
                {
                    this.FormSeedingHistory[numbers[i]].ListDeployment = cosObject;
                }
            }
        }

        internal void BatchBuildToolbar()
        {
            for (int i = 0; i < this.FormSeedingHistory.Length; i++)
            {
                if (this.FormSeedingHistory[i] != null && this.FormSeedingHistory[i].ListDeployment != null)
                {
                    switch (this.FormSeedingHistory[i].ListDeployment.Type)
                    {
                        case PdfCosObjectType.Cos:
                        case PdfCosObjectType.Dictionary:

                            // Replace all references with references to actual objects.
                            this.ResolveTemplate(this.FormSeedingHistory[i].ListDeployment as PdfCosDictionary);
                            break;

                        case PdfCosObjectType.Array:

                            // Replace all references with references to actual objects.
                            this.CopyPane(this.FormSeedingHistory[i].ListDeployment as PdfCosArray);
                            break;
                    }
                }
            }
        }

        private void ResolveTemplate(PdfCosDictionary dictionary)
        {
            string[] keys = dictionary.Keys;
            foreach (string key in keys)
            {
                switch (dictionary[key].Type)
                {
                    case PdfCosObjectType.IndirectReference:
                        PdfCosObject newObject = this.ViewWindow(dictionary[key] as PartitionResolver, this.m_security);
                        if (newObject == null)
                        {
                            newObject = PdfCosNull.ExtractActivator;
                        }

                        dictionary[key] = newObject;
                        break;

                    case PdfCosObjectType.Dictionary:
                        this.ResolveTemplate(dictionary[key] as PdfCosDictionary);
                        break;

                    case PdfCosObjectType.Array:
                        this.CopyPane(dictionary[key] as PdfCosArray);
                        break;
                }
            }
        }

        private void CopyPane(PdfCosArray array)
        {
            for (int i = 0; i < array.Length; i++)
            {
                switch (array[i].Type)
                {
                    case PdfCosObjectType.IndirectReference:
                        PdfCosObject newObject = this.ViewWindow(array[i] as PartitionResolver, this.m_security);
                        if (newObject == null)
                        {
                            newObject = PdfCosNull.ExtractActivator;
                        }

                        array[i] = newObject;
                        break;

                    case PdfCosObjectType.Dictionary:
                        this.ResolveTemplate(array[i] as PdfCosDictionary);
                        break;

                    case PdfCosObjectType.Array:
                        this.CopyPane(array[i] as PdfCosArray);
                        break;
                }
            }
        }

        internal void RemovePciture(string name)
        {
            PdfCosDictionary dictionary = this.m_documentRoot;

            PdfCosObject element = dictionary[name];
            if (element == null)
            {
                PdfCosDictionary namesDictionary = dictionary[PdfNames.Names] as PdfCosDictionary;
                if (namesDictionary == null)
                {
                    PartitionResolver namesReference = this.m_documentRoot[PdfNames.Names] as PartitionResolver;
                    if (namesReference != null)
                    {
                        namesDictionary = this.ViewWindow(namesReference, this.m_security) as PdfCosDictionary;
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
                element = this.ViewWindow(element as PartitionResolver, this.m_security);
            }

            if (element != null)
            {
                dictionary[name] = element;
                if (element.Type == PdfCosObjectType.Cos || element.Type == PdfCosObjectType.Dictionary || element.Type == PdfCosObjectType.Array)
                {
                    this.DisconnectBuilder(element, false);
                }
            }
        }

        internal PdfCosDictionary ShowRegistry()
        {
            this.QuoteFile(this.m_documentRoot[PdfNames.Pages] as PdfCosDictionary);

            PdfCosDictionary outlines = this.m_documentRoot[PdfNames.Outlines] as PdfCosDictionary;
            if (outlines == null)
            {
                PartitionResolver outlinesReference = this.m_documentRoot[PdfNames.Outlines] as PartitionResolver;
                if (outlinesReference != null)
                {
                    outlines = this.ViewWindow(outlinesReference, this.m_security) as PdfCosDictionary;
                }
            }

            if (outlines != null)
            {
                this.DisconnectBuilder(outlines, true);
            }

            return outlines;
        }

        internal void CheckPage()
        {
            PdfCosDictionary names = this.m_documentRoot[PdfNames.Names] as PdfCosDictionary;
            if (names == null)
            {
                PartitionResolver namesReference = this.m_documentRoot[PdfNames.Names] as PartitionResolver;
                if (namesReference != null)
                {
                    names = this.ViewWindow(namesReference, this.m_security) as PdfCosDictionary;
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
                    PartitionResolver javaScriptReference = names[PdfNames.JavaScript] as PartitionResolver;
                    if (javaScriptReference != null)
                    {
                        javaScript = this.ViewWindow(javaScriptReference, this.m_security) as PdfCosDictionary;
                    }
                }

                if (javaScript != null)
                {
                    names[PdfNames.JavaScript] = javaScript;
                    this.DisconnectBuilder(javaScript, true);
                }
            }
        }

        internal void SearchServer()
        {
            PdfCosDictionary names = this.m_documentRoot[PdfNames.Names] as PdfCosDictionary;
            if (names == null)
            {
                PartitionResolver namesReference = this.m_documentRoot[PdfNames.Names] as PartitionResolver;
                if (namesReference != null)
                {
                    names = this.ViewWindow(namesReference, this.m_security) as PdfCosDictionary;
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
                    PartitionResolver embeddedFilesReference = names[PdfNames.EmbeddedFiles] as PartitionResolver;
                    if (embeddedFilesReference != null)
                    {
                        embeddedFiles = this.ViewWindow(embeddedFilesReference, this.m_security) as PdfCosDictionary;
                    }
                }

                if (embeddedFiles != null)
                {
                    names[PdfNames.EmbeddedFiles] = embeddedFiles;
                    this.DisconnectBuilder(embeddedFiles, true);
                }
            }
        }

        internal void JoinQueue()
        {
            PdfCosDictionary names = this.m_documentRoot[PdfNames.Names] as PdfCosDictionary;
            if (names == null)
            {
                PartitionResolver namesReference = this.m_documentRoot[PdfNames.Names] as PartitionResolver;
                if (namesReference != null)
                {
                    names = this.ViewWindow(namesReference, this.m_security) as PdfCosDictionary;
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
                    PartitionResolver destsReference = names[PdfNames.Dests] as PartitionResolver;
                    if (destsReference != null)
                    {
                        dests = this.ViewWindow(destsReference, this.m_security) as PdfCosDictionary;
                    }
                }

                if (dests != null)
                {
                    names[PdfNames.Dests] = dests;
                    this.DisconnectBuilder(dests, true);
                }
            }
        }

        internal PdfCosDictionary ConnectFunction(int pageNumber, bool disconnectAnnotations, bool disconnectContents)
        {
            if (pageNumber < 0 || pageNumber >= this.m_pageCount)
            {
                throw new ArgumentOutOfRangeException(nameof(pageNumber));
            }

            PdfCosDictionary page = this.QuoteMethod(pageNumber);
            string[] keys = page.Keys;
            for (int i = 0; i < keys.Length; i++)
            {
                switch (keys[i])
                {
                    // Resolve annotations.
                    case "/Annots":
                        if (!disconnectAnnotations) continue;
                        this.DisconnectBuilder(page[PdfNames.Annots], false);
                        break;

                    // Wrap single content stream reference into array.
                    case "/Contents":
                        if (!disconnectContents) continue;

                        PdfCosObject contentObject = page[PdfNames.Contents];
                        if (contentObject.Type != PdfCosObjectType.IndirectReference) continue;

                        PartitionResolver contentRef = contentObject as PartitionResolver;
                        long offset = contentRef.NavigatePane;
                        contentObject = this.ViewWindow(contentRef, this.m_security);
                        if (contentObject.Type != PdfCosObjectType.Cos)
                        {
                            continue;
                        }

                        this.FormSeedingHistory[offset].ListDeployment = null;
                        PdfCosArray contentsArray = new PdfCosArray();
                        contentsArray.Add(contentRef);
                        page[PdfNames.Contents] = contentsArray;
                        break;

                    // Inline resources.
                    case "/Resources":
                        PdfCosObject resources = page[PdfNames.Resources];
                        if (resources.Type == PdfCosObjectType.IndirectReference)
                        {
                            resources = this.ViewWindow(resources as PartitionResolver, this.m_security);
                        }

                        if (resources == null)
                        {
                            continue;
                        }

                        page[PdfNames.Resources] = resources;
                        PdfCosDictionary resDict = resources as PdfCosDictionary;

                        PartitionResolver fontReference = resDict[PdfNames.Font] as PartitionResolver;
                        if (fontReference != null)
                        {
                            resDict[PdfNames.Font] = this.ViewWindow(fontReference, this.m_security);
                        }

                        PartitionResolver XObjectReference = resDict[PdfNames.XObject] as PartitionResolver;
                        if (XObjectReference != null)
                        {
                            resDict[PdfNames.XObject] = this.ViewWindow(XObjectReference, this.m_security);
                        }

                        PartitionResolver colorSpaceReference = resDict[PdfNames.ColorSpace] as PartitionResolver;
                        if (colorSpaceReference != null)
                        {
                            resDict[PdfNames.ColorSpace] = this.ViewWindow(colorSpaceReference, this.m_security);
                        }

                        PartitionResolver patternReference = resDict[PdfNames.Pattern] as PartitionResolver;
                        if (patternReference != null)
                        {
                            resDict[PdfNames.Pattern] = this.ViewWindow(patternReference, this.m_security);
                        }

                        PartitionResolver shadingReference = resDict[PdfNames.Shading] as PartitionResolver;
                        if (shadingReference != null)
                        {
                            resDict[PdfNames.Shading] = this.ViewWindow(shadingReference, this.m_security);
                        }

                        PartitionResolver propertiesReference = resDict[PdfNames.Properties] as PartitionResolver;
                        if (propertiesReference != null)
                        {
                            resDict[PdfNames.Properties] = this.ViewWindow(propertiesReference, this.m_security);
                        }

                        resDict.BuildGroup = false;
                        break;

                    // Load values.
                    default:
                        PdfCosObject entry = page[keys[i]];
                        if (entry.Type == PdfCosObjectType.IndirectReference)
                        {
                            entry = this.ViewWindow(entry as PartitionResolver, this.m_security);
                            page[keys[i]] = entry;
                        }

                        break;
                }
            }

            page.BuildGroup = false;
            return page;
        }

        internal PdfCosDictionary CloseDatabase(int pageNumber, bool detachPage, bool shareEntries)
        {
            if (pageNumber < 0 || pageNumber >= this.m_pageCount)
            {
                throw new ArgumentOutOfRangeException(nameof(pageNumber));
            }

            FormSerializer[] originalEntries = this.FormSeedingHistory;
            if (detachPage && !shareEntries)
            {
                // Work on a copy of the cross-reference entries.
                FormSerializer[] entries = new FormSerializer[this.FormSeedingHistory.Length];
                for (int i = 0; i < entries.Length; i++)
                {
                    if (this.FormSeedingHistory[i] != null)
                    {
                        entries[i] = new FormSerializer(this.FormSeedingHistory[i]);
                    }
                }

                this.FormSeedingHistory = entries;
            }

            PdfCosDictionary page = this.QuoteMethod(pageNumber);
            this.EnableAddin(page);
            if (detachPage)
            {
                long originalObjectNumber = (page as PdfCosDictionaryContainer).OriginalObjectNumber;
                page = OptionsLayout.DeployBookmark(page);
                (page as PdfCosDictionaryContainer).OriginalObjectNumber = originalObjectNumber;
                this.DisconnectBuilder(page, true);
            }

            this.DisableComponent(page, PdfNames.MediaBox);
            this.DisableComponent(page, PdfNames.CropBox);
            this.DisableComponent(page, PdfNames.TrimBox);
            this.DisableComponent(page, PdfNames.BleedBox);
            this.DisableComponent(page, PdfNames.ArtBox);

            this.FormSeedingHistory = originalEntries;
            return page;
        }

        internal PdfCosDictionary NavigatePane(int pageNumber)
        {
            if (pageNumber < 0 || pageNumber >= this.m_pageCount)
            {
                throw new ArgumentOutOfRangeException(nameof(pageNumber));
            }

            PdfCosDictionary page = this.QuoteMethod(pageNumber);
            this.DisableComponent(page, PdfNames.MediaBox);
            this.DisableComponent(page, PdfNames.CropBox);
            PdfCosDictionary summaryPage = new PdfCosDictionary();
            summaryPage[PdfNames.MediaBox] = page[PdfNames.MediaBox];
            summaryPage[PdfNames.CropBox] = page[PdfNames.CropBox];
            summaryPage[PdfNames.Rotate] = page[PdfNames.Rotate];
            summaryPage[PdfNames.Contents] = page[PdfNames.Contents];
            summaryPage[PdfNames.Resources] = page[PdfNames.Resources];

            this.DisconnectBuilder(summaryPage, true);
            this.DisableComponent(summaryPage, PdfNames.MediaBox);
            this.DisableComponent(summaryPage, PdfNames.CropBox);

            return summaryPage;
        }

        internal bool CopyCondition(long offset)
        {
            //// Load xref table or stream
            this.m_document.Position = offset;
            long xrefOffset = this.m_document.Position;

            // Parse file header.
            this.m_document.Read(this.m_buffer, 0, 1024);
            this.m_document.Position = xrefOffset;

            // Parse file header.
            byte[] headerSignature = new byte[] { (byte)'%', (byte)'P', (byte)'D', (byte)'F', (byte)'-' };
            int headerOffset = AddinAttribute.DeployBookmark(this.m_buffer, 0, headerSignature);
            if (headerOffset >= 0)
            {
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
            ProcessConverter token;
            int bufferLength = 0;
            do
            {
                currentXrefOffset = this.m_document.Position;
                bufferLength = this.m_parser.AttachOptions.EnableXmlFile(this.m_buffer, out token);
                if (token == ProcessConverter.rootCaption)
                {
                    localGenerationNumber = localObjectGenerationNumber;
                    localObjectOffset = localSize;
                    localObjectGenerationNumber = currentXrefOffset;
                    localSize = (int)WindowTable.SearchContext(this.m_buffer, 0, bufferLength);
                }

                if (token == ProcessConverter.valuesID)
                {
                    long[] entry = new long[] { localObjectOffset, localSize, localGenerationNumber };
                    entries.Add(entry);

                    if (localObjectOffset > size)
                    {
                        size = localObjectOffset;
                    }

                    // Parse trailer.
                    PdfCosDictionary trailerDictionary = this.ExitGroup(ref encrypt, ref id);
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
                            this.m_trailers.Insert(0, stream);
                        }
                    }
                }

                if (token == ProcessConverter.nextFont)
                {
                    PdfCosDictionary streamObject = this.m_parser.ListDeployment(this.m_buffer, 0, 0);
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

                if (token == ProcessConverter.userDataLength)
                {
                    this.m_document.ReadByte();
                }
            }
            while (token != ProcessConverter.sessionToken);

            this.BuildGroup(size + 1);
            for (int i = 0; i < entries.Count; i++)
            {
                long[] entry = entries[i];
                localObjectOffset = entry[0];
                localSize = entry[1];
                localGenerationNumber = entry[2];
                this.FormSeedingHistory[localObjectOffset] = new FormSerializer(localGenerationNumber, (int)localSize, 'n');
            }

            // Add first dummy entry.
            this.FormSeedingHistory[0] = new FormSerializer(0, 65536, 'f');
            return true;
        }

        private PdfCosDictionary ExitGroup(ref PdfCosObject encryptRef, ref PdfCosObject idArrayRef)
        {
            ProcessConverter token;
            long length = 0;
            long streamDataOffset = 0;
            PdfCosDictionary trailerDictionary = null;
            this.m_parser.AttachOptions.EnableXmlFile(this.m_buffer, out token);
            if (token == ProcessConverter.nextFont)
            {
                // Parse trailer dictionary.
                trailerDictionary = this.m_parser.ListDeployment(this.m_buffer, 0, 0);
                if (trailerDictionary == null)
                {
                    throw new PdfInvalidDataException("Cannot parse dictionary.");
                }

                string dictType = trailerDictionary.CleanTemplate("/Type", string.Empty);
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

                length = trailerDictionary.PublishAssistant("/Length", 0);
                if (length == 0 && trailerDictionary[PdfNames.Length] is PartitionResolver)
                {
                    length++;
                }
            }

            // Skip data.
            while (token != ProcessConverter.generatorList && token != ProcessConverter.addressCollection && token != ProcessConverter.userDataLength && token != ProcessConverter.sessionToken)
            {
                this.m_parser.AttachOptions.EnableXmlFile(this.m_buffer, out token);
            }

            if (token == ProcessConverter.generatorList)
            {
                // Skip EOL char.
                int read = this.m_document.ReadByte();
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
                    this.m_document.Position = streamDataOffset + length;
                    this.m_parser.AttachOptions.EnableXmlFile(this.m_buffer, out token);
                    if (token != ProcessConverter.namesEnabled)
                    {
                        this.m_document.Position = streamDataOffset;
                        byte[] endstreamString = new byte[] { (byte)'e', (byte)'n', (byte)'d', (byte)'s', (byte)'t', (byte)'r', (byte)'e', (byte)'a', (byte)'m' };
                        byte[] endobjectString = new byte[] { (byte)'e', (byte)'n', (byte)'d', (byte)'o', (byte)'b', (byte)'j' };
                        int minimalTokenLength = endobjectString.Length;
                        this.m_document.Read(this.m_buffer, 0, minimalTokenLength);
                        while (!AddinAttribute.PublishView(this.m_buffer, 0, endstreamString, 0, minimalTokenLength) && !AddinAttribute.PublishView(this.m_buffer, 0, endobjectString, 0, minimalTokenLength))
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

        internal void UpdateTreeNode()
        {
            PdfCosDictionary trailer = this.m_trailers[0];
            if (trailer[PdfNames.Root] is PartitionResolver rootTreeReference)
            {
                FormSerializer entry = this.FormSeedingHistory[rootTreeReference.NavigatePane];
                this.m_documentRoot = new ContextQueue(entry.ListDeployment as PdfCosDictionary);
            }
        }

        private void DisableComponent(PdfCosDictionary dictionary, PdfCosName name)
        {
            if (dictionary[name] == null)
            {
                PdfCosArray parentObject = null;
                if (dictionary[PdfNames.Parent] != null)
                {
                    // Navigate tree.
                    PartitionResolver parentReference = dictionary[PdfNames.Parent] as PartitionResolver;
                    while (parentReference != null)
                    {
                        FormSerializer xrefEntry = this.FormSeedingHistory[parentReference.NavigatePane];
                        if (xrefEntry == null)
                        {
                            break;
                        }

                        PdfCosDictionary parentDictionary = xrefEntry.ListDeployment as PdfCosDictionary;
                        if (parentDictionary == null)
                        {
                            break;
                        }

                        parentObject = parentDictionary[name] as PdfCosArray;
                        if (parentObject != null)
                        {
                            break;
                        }

                        parentReference = parentDictionary[PdfNames.Parent] as PartitionResolver;
                    }

                    PdfCosDictionary parent = dictionary[PdfNames.Parent] as PdfCosDictionary;
                    while (parent != null)
                    {
                        parentObject = parent[name] as PdfCosArray;
                        if (parentObject == null)
                        {
                            PartitionResolver mediaBoxReference = parent[name] as PartitionResolver;
                            if (mediaBoxReference != null)
                            {
                                // Get media box from one of parents.
                                FormSerializer xrefEntry = this.FormSeedingHistory[mediaBoxReference.NavigatePane];
                                if (xrefEntry == null)
                                {
                                    break;
                                }

                                if (xrefEntry.ListDeployment == null)
                                {
                                    xrefEntry.ListDeployment = this.ViewWindow(mediaBoxReference, this.m_security) as PdfCosArray;
                                }

                                parentObject = xrefEntry.ListDeployment as PdfCosArray;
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

        private void EnableAddin(PdfCosDictionary dictionary)
        {
            if (dictionary[PdfNames.Resources] == null)
            {
                PdfCosDictionary resourcesDict = null;
                if (dictionary[PdfNames.Parent] != null)
                {
                    // Navigate tree.
                    PartitionResolver parentReference = dictionary[PdfNames.Parent] as PartitionResolver;
                    while (parentReference != null)
                    {
                        FormSerializer xrefEntry = this.FormSeedingHistory[parentReference.NavigatePane];
                        if (xrefEntry == null)
                        {
                            break;
                        }

                        PdfCosDictionary parentDictionary = xrefEntry.ListDeployment as PdfCosDictionary;
                        if (parentDictionary == null)
                        {
                            break;
                        }

                        resourcesDict = parentDictionary[PdfNames.Resources] as PdfCosDictionary;
                        if (resourcesDict != null)
                        {
                            break;
                        }

                        parentReference = parentDictionary[PdfNames.Parent] as PartitionResolver;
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

        internal ImageLoader ListStub
        {
            get
            {
                return this.m_parser;
            }
        }

        internal PdfSecurityHandler EditAspect
        {
            get
            {
                return this.m_security;
            }
        }

        internal long CleanBitmap
        {
            get
            {
                return this.m_xrefOffset;
            }
        }

        internal bool AllocateSolution
        {
            get
            {
                return this.m_streamXref;
            }
        }

        internal ContextQueue DeleteToolbox
        {
            get
            {
                return this.m_documentRoot;
            }
        }

        internal PdfCosDictionary AddServer
        {
            get
            {
                return this.m_root;
            }
        }

        internal PdfCosDictionaryContainer PublishAssistant
        {
            get
            {
                return this.m_info;
            }
        }

        internal FormSerializer[] CleanTemplate
        {
            get
            {
                return this.FormSeedingHistory;
            }
        }

        internal List<PdfCosObject> CloneFile
        {
            get
            {
                return this.m_pageList;
            }
        }

        internal int CloneDatabase
        {
            get
            {
                return this.m_pageCount;
            }
        }

        internal long ReduceBookmark
        {
            get
            {
                return this.FormSeedingHistory.Length;
            }
        }

        internal int HideContext(long objectNumber)
        {
            return this.m_rootNodes.IndexOf(objectNumber);
        }

        internal PdfCosDictionary QuoteMethod(int pageNumber)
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
            PdfCosDictionary page = this.QuoteMethod(rootPageTreeNode, pageNumber, ref currentPageNumber);
            return page;
        }

        private PdfCosDictionary QuoteMethod(PdfCosDictionary pageTreeNode, int pageNumber, ref int currentPageNumber)
        {
            if (pageTreeNode.CleanTemplate("/Type", string.Empty) == "/Page" || pageTreeNode[PdfNames.Kids] == null)
            {
                // Page tree node is actually page.
                if (pageNumber == currentPageNumber)
                {
                    return pageTreeNode;
                }
            }

            // Get count.
            int pagesCount = pageTreeNode.PublishAssistant("/Count", 1);
            if (pageNumber >= currentPageNumber && pageNumber < currentPageNumber + pagesCount)
            {
                // Page tree node is within page range.
                PdfCosArray kidsArray = pageTreeNode[PdfNames.Kids] as PdfCosArray;
                if (kidsArray == null)
                {
                    PartitionResolver kidsReference = pageTreeNode[PdfNames.Kids] as PartitionResolver;
                    if (kidsReference != null)
                    {
                        kidsArray = this.ViewWindow(kidsReference, this.m_security) as PdfCosArray;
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
                        PartitionResolver kidReference = kidsArray[i] as PartitionResolver;
                        if (kidReference != null)
                        {
                            kidPageTreeNode = this.ViewWindow(kidReference, this.m_security) as PdfCosDictionary;
                        }
                    }

                    kidPageTreeNode = this.QuoteMethod(kidPageTreeNode, pageNumber, ref currentPageNumber);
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

        private void DisconnectBuilder(PdfCosObject rootCosObject, bool removeReference)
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
                            if (removeReference)
                            {
                                (cosObject as PdfCosDictionaryContainer).RegisterContext = 0;
                                (cosObject as PdfCosDictionaryContainer).BuildGroup = true;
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
                                cosObject = this.ViewWindow(cosObject as PartitionResolver, this.m_security);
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
                                        string type = newDict.CleanTemplate("/Type", string.Empty);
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
                                cosObject = this.ViewWindow(cosObject as PartitionResolver, this.m_security);
                                if (cosObject != null)
                                {
                                    if (cosObject.Type == PdfCosObjectType.Cos)
                                    {
                                        if ((cosObject as PdfCosDictionary).CleanTemplate("/Type", string.Empty) != "/Page")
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

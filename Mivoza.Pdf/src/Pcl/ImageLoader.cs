using System;
using System.Collections.Generic;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Security;

namespace Mivoza.Pdf.Pcl
{
    internal class ImageLoader
    {
        private PdfStream docBuf;
        private SymbolTable m_tbl;
        private PdfSecurityHandler m_security;

        internal PdfStream SearchContext { get { return this.docBuf; } }
        internal SymbolTable AttachOptions { get { return this.m_tbl; } }
        internal PdfSecurityHandler UncheckNode { get { return this.m_security; } set { this.m_security = value; } }

        internal ImageLoader(PdfStream tStream)
        {
            this.docBuf = tStream;
            m_tbl = new SymbolTable(tStream);
            m_security = new DeploymentOptions();
        }

        // Parse an array type constructor.
        internal PdfCosArray SearchPath(byte[] tokenBuf, long regno, int gen)
        {
            int num1 = 0, num2 = 0;
            int numCnt = 0;
            ProcessConverter type;
            byte[] buffer;
            PdfCosString cosString;
            var cosArray = new PdfCosArray();
            // Stop parsing when we reach end-of-file, a syntax error (bad token), or the "endstream" indicator.
            while (true)
            {
                int len = m_tbl.EnableXmlFile(tokenBuf, out type);
                if (len < 0)
                    return null;
                switch (type)
                {
                    case ProcessConverter.rootCaption:
                    case ProcessConverter.keywordsMap:
                        break;
                    default:
                        if (numCnt > 0)
                            cosArray.Add(new PdfCosNumber(num1));
                        if (numCnt > 1)
                            cosArray.Add(new PdfCosNumber(num2));
                        numCnt = 0;
                        break;
                }
                if (type == ProcessConverter.rootCaption && numCnt == 2)
                {
                    cosArray.Add(new PdfCosNumber(num1));
                    num1 = num2;
                    numCnt--;
                }
                switch (type)
                {
                    case ProcessConverter.userDataLength:
                    case ProcessConverter.valuesID:
                    case ProcessConverter.addressCollection:
                    case ProcessConverter.nextAddress:
                    case ProcessConverter.namesEnabled:
                    case ProcessConverter.currentMessage:
                        return null;

                    case ProcessConverter.rootMessage:
                        cosArray.BuildGroup = false;
                        return cosArray;

                    case ProcessConverter.rootCaption:
                        if (numCnt == 0)
                            num1 = (int)WindowTable.SearchContext(tokenBuf, 0, len);
                        if (numCnt == 1)
                            num2 = (int)WindowTable.SearchContext(tokenBuf, 0, len);
                        numCnt++;
                        break;

                    case ProcessConverter.keywordsMap:
                        if (numCnt != 2)
                            return null;
                        cosArray.Add(new PartitionResolver(num1, num2));
                        numCnt = 0;
                        break;

                    case ProcessConverter.logToken:
                        var nestedArray = SearchPath(tokenBuf, regno, gen);
                        if (nestedArray == null) return null;
                        cosArray.Add(nestedArray);
                        break;

                    case ProcessConverter.nextFont:
                        var cosDictionary = ListDeployment(tokenBuf, regno, gen);
                        if (cosDictionary == null) return null;
                        cosArray.Add(cosDictionary);
                        break;

                    case ProcessConverter.rootNames:
                        cosArray.Add(PdfNames.GetMatchingName("/" + ServerType.DeploySymbol.CloneReference(tokenBuf, 0, len)));
                        break;

                    case ProcessConverter.generatorHeader:
                        cosArray.Add(new PdfCosNumber(WindowTable.SearchContext(tokenBuf, 0, len)));
                        break;

                    case ProcessConverter.wrapperID:
                        buffer = new byte[len];
                        Array.Copy(tokenBuf, buffer, len);
                        buffer = m_security.CheckPage(buffer, (int)regno, gen);
                        if (buffer == null) buffer = new byte[0];
                        cosString = new PdfCosString(WindowTable.PublishView(buffer, 0, buffer.Length));
                        cosString.BinaryValue = buffer;
                        cosArray.Add(cosString);
                        break;

                    case ProcessConverter.filterToken:
                        cosArray.Add(new PdfCosBoolean(true));
                        break;

                    case ProcessConverter.activeOutput:
                        cosArray.Add(new PdfCosBoolean(false));
                        break;

                    case ProcessConverter.wrapperCount:
                        cosArray.Add(PdfCosNull.ExtractActivator);
                        break;

                    default:
                        return null;
                }
            }
        }

        // Parse a dictionary type constructor.
        internal PdfCosDictionary ListDeployment(byte[] tokenBuf, long regno, int gen)
        {
            var cosDictionary = DictionaryProcess(tokenBuf, regno, gen);
            return new PdfCosDictionary(cosDictionary);
        }

        internal Dictionary<PdfCosName, PdfCosObject> DictionaryProcess(byte[] tokenBuf, long regno, int gen)
        {
            ProcessConverter type;
            PdfCosObject cosObject = null;
            string keyNameStr = null;
            int len;
            long objRegno, objGen;
            Dictionary<PdfCosName, PdfCosObject> cosDictionary = new Dictionary<PdfCosName, PdfCosObject>();

            while (true)
            {
                // Parse key
                len = m_tbl.EnableXmlFile(tokenBuf, out type);
                if (len < 0)
                    return null;
                bool fcontinue = true;
                while (fcontinue)
                {
                    fcontinue = false;
                    if (type == ProcessConverter.nextAddress)
                        return cosDictionary;
                    if (type == ProcessConverter.idCount && len == 2 && tokenBuf[0] == 'I' && tokenBuf[1] == 'D')
                        return cosDictionary;
                    if (type != ProcessConverter.rootNames)
                        return null;
                    keyNameStr = ServerType.DeploySymbol.CloneReference(tokenBuf, 0, len);
                    // Parse value
                    len = m_tbl.EnableXmlFile(tokenBuf, out type);
                    if (len < 0)
                        return null;

                    switch (type)
                    {
                        case ProcessConverter.logToken:
                            cosObject = SearchPath(tokenBuf, regno, gen);
                            if (cosObject == null) return null;
                            break;

                        case ProcessConverter.nextFont:
                            cosObject = ListDeployment(tokenBuf, regno, gen);
                            if (cosObject == null) return null;
                            break;

                        case ProcessConverter.rootNames:
                            cosObject = PdfNames.GetMatchingName("/" + ServerType.DeploySymbol.CloneReference(tokenBuf, 0, len));
                            break;

                        case ProcessConverter.generatorHeader:
                            cosObject = new PdfCosNumber(WindowTable.SearchContext(tokenBuf, 0, len));
                            break;

                        case ProcessConverter.wrapperID:
                            var buffer = new byte[len];
                            Array.Copy(tokenBuf, buffer, len);
                            buffer = m_security.CheckPage(buffer, (int)regno, gen);
                            if (buffer != null)
                            {
                                cosObject = new PdfCosString(WindowTable.PublishView(buffer, 0, buffer.Length));
                                (cosObject as PdfCosString).BinaryValue = buffer;
                            }
                            else
                            {
                                cosObject = new PdfCosString(); // there is nothing to set as value because decryption failed
                            }
                            break;

                        case ProcessConverter.filterToken:
                            cosObject = new PdfCosBoolean(true);
                            break;

                        case ProcessConverter.activeOutput:
                            cosObject = new PdfCosBoolean(false);
                            break;

                        case ProcessConverter.wrapperCount:
                            cosObject = PdfCosNull.ExtractActivator;
                            break;

                        case ProcessConverter.rootCaption:
                            objRegno = (long)WindowTable.SearchContext(tokenBuf, 0, len);
                            len = m_tbl.EnableXmlFile(tokenBuf, out type);
                            if (len < 0)
                                return null;
                            // A plain integer value: the token just read starts the next entry or ends the dictionary.
                            if (type == ProcessConverter.nextAddress || type == ProcessConverter.rootNames ||
                                (type == ProcessConverter.idCount && len == 2 && tokenBuf[0] == 'I' && tokenBuf[1] == 'D'))
                            {
                                PdfCosName keyCosName = PdfNames.GetMatchingName("/" + keyNameStr);
                                cosDictionary[keyCosName] = new PdfCosNumber(objRegno);
                                fcontinue = true;
                                continue;
                            }
                            if (type == ProcessConverter.rootCaption)
                            {
                                objGen = (long)WindowTable.SearchContext(tokenBuf, 0, len);
                                len = m_tbl.EnableXmlFile(tokenBuf, out type);
                                if (len < 0)
                                    return null;
                                if (type == ProcessConverter.keywordsMap)
                                {
                                    cosObject = new PartitionResolver((int)objRegno, (int)objGen);
                                    break;
                                }
                            }
                            return null;

                        default:
                            return null;
                    }

                    if (keyNameStr != null && keyNameStr.Length > 0)
                    {
                        PdfCosName keyCosName = PdfNames.GetMatchingName("/" + keyNameStr);
                        cosDictionary[keyCosName] = cosObject;
                    }
                    keyNameStr = null;
                    cosObject = null;
                }
            }// while (true)
        }

        internal PdfCosObject CloneReference(byte[] tokenBuf, int objNumber)
        {
            ProcessConverter type;
            PdfCosObject dobj = null;

            int len = m_tbl.EnableXmlFile(tokenBuf, out type);
            if (len < 0)
                return null;

            Dictionary<PdfCosName, PdfCosObject> entries;
            switch (type)
            {
                case ProcessConverter.logToken:
                    dobj = SearchPath(tokenBuf, 0, 0);
                    if (dobj == null) return null;
                    break;

                case ProcessConverter.nextFont:
                    entries = DictionaryProcess(tokenBuf, 0, 0);
                    if (entries == null) return null;
                    dobj = new PdfCosDictionaryContainer(entries);
                    (dobj as PdfCosDictionaryContainer).RegisterContext = objNumber;
                    (dobj as PdfCosDictionaryContainer).OriginalObjectNumber = objNumber;
                    break;

                case ProcessConverter.rootNames:
                    dobj = PdfNames.GetMatchingName("/" + ServerType.DeploySymbol.CloneReference(tokenBuf, 0, len));
                    break;

                case ProcessConverter.rootCaption:
                case ProcessConverter.generatorHeader:
                    dobj = new PdfCosNumber(WindowTable.SearchContext(tokenBuf, 0, len));
                    break;

                case ProcessConverter.wrapperID:
                    dobj = new PdfCosString(WindowTable.PublishView(tokenBuf, 0, len));
                    break;

                case ProcessConverter.filterToken:
                    dobj = new PdfCosBoolean(true);
                    break;

                case ProcessConverter.activeOutput:
                    dobj = new PdfCosBoolean(false);
                    break;

                case ProcessConverter.wrapperCount:
                    dobj = new PdfCosNull();
                    break;

                default:
                    return null;
            }
            return dobj;
        }

        // Parse a single syntax element as a top-level entity.
        internal PdfCosObject EnableXmlFile(byte[] tokenBuf)
        {
            PdfCosObject cosObject = null;
            long regno = 0;
            int gen = 0;
            long curIndex = 0;
            ProcessConverter type;
            int numFirst, numSecond;
            PdfBlockStream myStream = null;

            int len = m_tbl.EnableXmlFile(tokenBuf, out type);
            if (len < 0)
                return null;
            if (type != ProcessConverter.rootCaption)
                return null;
            regno = (int)WindowTable.SearchContext(tokenBuf, 0, len);

            len = m_tbl.EnableXmlFile(tokenBuf, out type);
            if (len < 0)
                return null;
            if (type != ProcessConverter.rootCaption)
                return null;
            gen = (int)WindowTable.SearchContext(tokenBuf, 0, len);

            len = m_tbl.EnableXmlFile(tokenBuf, out type);
            if (len < 0)
                return null;
            if (type != ProcessConverter.valuesID)
                return null;
            // Next token begins the object.
            len = m_tbl.EnableXmlFile(tokenBuf, out type);
            if (len < 0)
                return null;

            bool bnull = false;
            switch (type)  // The following token starts the object
            {
                case ProcessConverter.logToken:
                    cosObject = SearchPath(tokenBuf, regno, gen);
                    if (cosObject == null) return null;
                    break;

                case ProcessConverter.nextFont:
                    cosObject = ListDeployment(tokenBuf, regno, gen);
                    if (cosObject == null) return null;
                    break;

                case ProcessConverter.rootNames:
                    cosObject = PdfNames.GetMatchingName("/" + ServerType.DeploySymbol.CloneReference(tokenBuf, 0, len));
                    break;

                case ProcessConverter.generatorHeader:
                    cosObject = new PdfCosNumber(WindowTable.SearchContext(tokenBuf, 0, len));
                    break;

                case ProcessConverter.wrapperID:
                    var buffer = new byte[len];
                    Array.Copy(tokenBuf, buffer, len);
                    buffer = m_security.CheckPage(buffer, (int)regno, gen);
                    cosObject = new PdfCosString(WindowTable.PublishView(buffer, 0, buffer.Length));
                    break;

                case ProcessConverter.filterToken:
                    cosObject = new PdfCosBoolean(true);
                    break;

                case ProcessConverter.activeOutput:
                    cosObject = new PdfCosBoolean(false);
                    break;

                case ProcessConverter.wrapperCount:
                    cosObject = PdfCosNull.ExtractActivator;
                    break;

                case ProcessConverter.rootCaption:
                    numFirst = (int)WindowTable.SearchContext(tokenBuf, 0, len);
                    len = m_tbl.EnableXmlFile(tokenBuf, out type);
                    if (len < 0)
                        return null;
                    if (type == ProcessConverter.generatorList || type == ProcessConverter.addressCollection)
                    {
                        cosObject = new PdfCosNumber(numFirst);
                        bnull = true;
                        break;
                    }
                    if (type == ProcessConverter.rootCaption)
                    {
                        numSecond = (int)WindowTable.SearchContext(tokenBuf, 0, len);
                        len = m_tbl.EnableXmlFile(tokenBuf, out type);
                        if (len < 0)
                            return null;
                        if (type == ProcessConverter.keywordsMap)
                        {
                            cosObject = new PartitionResolver(numFirst, numSecond);
                            break;
                        }
                    }
                    return null;

                case ProcessConverter.addressCollection:
                    cosObject = PdfCosNull.ExtractActivator;
                    bnull = true;
                    break;

                default:
                    return null;
            }

            if (!bnull)
            {
                len = m_tbl.EnableXmlFile(tokenBuf, out type);
                if (len < 0)
                    return null;
            }

            if (type == ProcessConverter.generatorList)
            {
                int endTbl = docBuf.ReadByte();
                while (endTbl == 32) endTbl = docBuf.ReadByte();
                if (endTbl == 13)
                {
                    endTbl = docBuf.Peek();
                    if (endTbl == 10) endTbl = docBuf.ReadByte();
                }
                curIndex = docBuf.Position;  // data starts here
                int lenname = (cosObject as PdfCosDictionary).PublishAssistant("/Length", -1);
                if (lenname >= 0)
                    myStream = BuildEditor(lenname, (int)regno, gen, m_security, tokenBuf);
            }
            else
            {
                curIndex = 0;
            }

            if (cosObject.Type == PdfCosObjectType.Dictionary)
            {
                PdfCosDictionaryContainer cosDictionary = null;
                if (curIndex > 0)
                {
                    cosDictionary = (cosObject as PdfCosDictionary).ExitDomain();
                    (cosDictionary as PdfCosStream).InternalStream = myStream;
                    (cosDictionary as PdfCosStream).ViewWindow = curIndex;
                }
                else
                {
                    cosDictionary = (cosObject as PdfCosDictionary).ReduceBookmark();
                }
                cosDictionary.RegisterContext = regno;
                cosDictionary.OriginalObjectNumber = regno;
                cosDictionary.ListStub = gen;
                cosObject = cosDictionary;
            }
            return cosObject;
        }

        internal PdfBlockStream BuildEditor(int streamlen, int regno, int gen, PdfSecurityHandler security, byte[] readBuf)
        {
            int wlen = 0, wsuccess = 0;
            PdfBlockStream editor = new PdfBlockStream();

            do
            {
                wlen = readBuf.Length < streamlen ? readBuf.Length : streamlen;
                wsuccess = docBuf.Read(readBuf, 0, wlen);
                editor.Write(readBuf, 0, wsuccess);
                streamlen -= wsuccess;
            } while (streamlen > 0 && wlen == wsuccess);

            editor.Position = 0;
            editor = security.CheckPage(editor, regno, gen) as PdfBlockStream;
            return editor;
        }

    }
}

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

        internal PdfStream inStream { get { return this.docBuf; } }
        internal SymbolTable inTbl { get { return this.m_tbl; } }
        internal PdfSecurityHandler security { get { return this.m_security; } set { this.m_security = value; } }

        internal ImageLoader(PdfStream tStream)
        {
            this.docBuf = tStream;
            m_tbl = new SymbolTable(tStream);
            m_security = new NullSecurityHandler();
        }

        // Parse an array type constructor.
        internal PdfCosArray ArrayParse(byte[] tokenBuf, long regno, int gen)
        {
            int num1 = 0, num2 = 0;
            int numCnt = 0;
            ProcessType type;
            byte[] buffer;
            PdfCosString cosString;
            var cosArray = new PdfCosArray();
            // Stop parsing when we reach end-of-file, a syntax error (bad token), or the "endstream" indicator.
            while (true)
            {
                int len = m_tbl.NextToken(tokenBuf, out type);
                if (len < 0)
                    return null;
                switch (type)
                {
                    case ProcessType.INDIR_NUMERIC:
                    case ProcessType.INDIR_REF:
                        break;
                    default:
                        if (numCnt > 0)
                            cosArray.Add(new PdfCosNumber(num1));
                        if (numCnt > 1)
                            cosArray.Add(new PdfCosNumber(num2));
                        numCnt = 0;
                        break;
                }
                if (type == ProcessType.INDIR_NUMERIC && numCnt == 2)
                {
                    cosArray.Add(new PdfCosNumber(num1));
                    num1 = num2;
                    numCnt--;
                }
                switch (type)
                {
                    case ProcessType.UNKNOWN:
                    case ProcessType.BEG_INDIR_OBJ:
                    case ProcessType.END_INDIR_OBJ:
                    case ProcessType.END_DICT:
                    case ProcessType.ENDSTREAM:
                    case ProcessType.XREF:
                        return null;

                    case ProcessType.END_ARRAY:
                        cosArray.InlineArray = false;
                        return cosArray;

                    case ProcessType.INDIR_NUMERIC:
                        if (numCnt == 0)
                            num1 = (int)CommandLexer.NumericConvertSigned(tokenBuf, 0, len);
                        if (numCnt == 1)
                            num2 = (int)CommandLexer.NumericConvertSigned(tokenBuf, 0, len);
                        numCnt++;
                        break;

                    case ProcessType.INDIR_REF:
                        if (numCnt != 2)
                            return null;
                        cosArray.Add(new PdfCosObjectReference(num1, num2));
                        numCnt = 0;
                        break;

                    case ProcessType.BEG_ARRAY:
                        var nestedArray = ArrayParse(tokenBuf, regno, gen);
                        if (nestedArray == null) return null;
                        cosArray.Add(nestedArray);
                        break;

                    case ProcessType.BEG_DICT:
                        var cosDictionary = DictionaryParse(tokenBuf, regno, gen);
                        if (cosDictionary == null) return null;
                        cosArray.Add(cosDictionary);
                        break;

                    case ProcessType.IDENT:
                        cosArray.Add(PdfNames.GetMatchingName("/" + NameDecoder.Default.GetString(tokenBuf, 0, len)));
                        break;

                    case ProcessType.REALNUMBER:
                        cosArray.Add(new PdfCosNumber(CommandLexer.NumericConvertSigned(tokenBuf, 0, len)));
                        break;

                    case ProcessType.STRING:
                        buffer = new byte[len];
                        Array.Copy(tokenBuf, buffer, len);
                        buffer = m_security.Decrypt(buffer, (int)regno, gen);
                        if (buffer == null) buffer = new byte[0];
                        cosString = new PdfCosString(CommandLexer.GetString(buffer, 0, buffer.Length));
                        cosString.BinaryValue = buffer;
                        cosArray.Add(cosString);
                        break;

                    case ProcessType.BOOL_TRUE:
                        cosArray.Add(new PdfCosBoolean(true));
                        break;

                    case ProcessType.BOOL_FALSE:
                        cosArray.Add(new PdfCosBoolean(false));
                        break;

                    case ProcessType.NULL:
                        cosArray.Add(PdfCosNull.Value);
                        break;

                    default:
                        return null;
                }
            }
        }

        // Parse a dictionary type constructor.
        internal PdfCosDictionary DictionaryParse(byte[] tokenBuf, long regno, int gen)
        {
            var cosDictionary = DictionaryProcess(tokenBuf, regno, gen);
            return new PdfCosDictionary(cosDictionary);
        }

        internal Dictionary<PdfCosName, PdfCosObject> DictionaryProcess(byte[] tokenBuf, long regno, int gen)
        {
            ProcessType type;
            PdfCosObject cosObject = null;
            string keyNameStr = null;
            int len;
            long objRegno, objGen;
            Dictionary<PdfCosName, PdfCosObject> cosDictionary = new Dictionary<PdfCosName, PdfCosObject>();

            while (true)
            {
                // Parse key
                len = m_tbl.NextToken(tokenBuf, out type);
                if (len < 0)
                    return null;
                bool fcontinue = true;
                while (fcontinue)
                {
                    fcontinue = false;
                    if (type == ProcessType.END_DICT)
                        return cosDictionary;
                    if (type == ProcessType.KEYWORD && len == 2 && tokenBuf[0] == 'I' && tokenBuf[1] == 'D')
                        return cosDictionary;
                    if (type != ProcessType.IDENT)
                        return null;
                    keyNameStr = NameDecoder.Default.GetString(tokenBuf, 0, len);
                    // Parse value
                    len = m_tbl.NextToken(tokenBuf, out type);
                    if (len < 0)
                        return null;

                    switch (type)
                    {
                        case ProcessType.BEG_ARRAY:
                            cosObject = ArrayParse(tokenBuf, regno, gen);
                            if (cosObject == null) return null;
                            break;

                        case ProcessType.BEG_DICT:
                            cosObject = DictionaryParse(tokenBuf, regno, gen);
                            if (cosObject == null) return null;
                            break;

                        case ProcessType.IDENT:
                            cosObject = PdfNames.GetMatchingName("/" + NameDecoder.Default.GetString(tokenBuf, 0, len));
                            break;

                        case ProcessType.REALNUMBER:
                            cosObject = new PdfCosNumber(CommandLexer.NumericConvertSigned(tokenBuf, 0, len));
                            break;

                        case ProcessType.STRING:
                            var buffer = new byte[len];
                            Array.Copy(tokenBuf, buffer, len);
                            buffer = m_security.Decrypt(buffer, (int)regno, gen);
                            if (buffer != null)
                            {
                                cosObject = new PdfCosString(CommandLexer.GetString(buffer, 0, buffer.Length));
                                (cosObject as PdfCosString).BinaryValue = buffer;
                            }
                            else
                            {
                                cosObject = new PdfCosString(); // there is nothing to set as value because decryption failed
                            }
                            break;

                        case ProcessType.BOOL_TRUE:
                            cosObject = new PdfCosBoolean(true);
                            break;

                        case ProcessType.BOOL_FALSE:
                            cosObject = new PdfCosBoolean(false);
                            break;

                        case ProcessType.NULL:
                            cosObject = PdfCosNull.Value;
                            break;

                        case ProcessType.INDIR_NUMERIC:
                            objRegno = (long)CommandLexer.NumericConvertSigned(tokenBuf, 0, len);
                            len = m_tbl.NextToken(tokenBuf, out type);
                            if (len < 0)
                                return null;
                            // A plain integer value: the token just read starts the next entry or ends the dictionary.
                            if (type == ProcessType.END_DICT || type == ProcessType.IDENT ||
                                (type == ProcessType.KEYWORD && len == 2 && tokenBuf[0] == 'I' && tokenBuf[1] == 'D'))
                            {
                                PdfCosName keyCosName = PdfNames.GetMatchingName("/" + keyNameStr);
                                cosDictionary[keyCosName] = new PdfCosNumber(objRegno);
                                fcontinue = true;
                                continue;
                            }
                            if (type == ProcessType.INDIR_NUMERIC)
                            {
                                objGen = (long)CommandLexer.NumericConvertSigned(tokenBuf, 0, len);
                                len = m_tbl.NextToken(tokenBuf, out type);
                                if (len < 0)
                                    return null;
                                if (type == ProcessType.INDIR_REF)
                                {
                                    cosObject = new PdfCosObjectReference((int)objRegno, (int)objGen);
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

        internal PdfCosObject DirectObjectParse(byte[] tokenBuf, int objNumber)
        {
            ProcessType type;
            PdfCosObject dobj = null;

            int len = m_tbl.NextToken(tokenBuf, out type);
            if (len < 0)
                return null;

            Dictionary<PdfCosName, PdfCosObject> entries;
            switch (type)
            {
                case ProcessType.BEG_ARRAY:
                    dobj = ArrayParse(tokenBuf, 0, 0);
                    if (dobj == null) return null;
                    break;

                case ProcessType.BEG_DICT:
                    entries = DictionaryProcess(tokenBuf, 0, 0);
                    if (entries == null) return null;
                    dobj = new PdfCosDictionaryContainer(entries);
                    (dobj as PdfCosDictionaryContainer).ObjectNumber = objNumber;
                    (dobj as PdfCosDictionaryContainer).OriginalObjectNumber = objNumber;
                    break;

                case ProcessType.IDENT:
                    dobj = PdfNames.GetMatchingName("/" + NameDecoder.Default.GetString(tokenBuf, 0, len));
                    break;

                case ProcessType.INDIR_NUMERIC:
                case ProcessType.REALNUMBER:
                    dobj = new PdfCosNumber(CommandLexer.NumericConvertSigned(tokenBuf, 0, len));
                    break;

                case ProcessType.STRING:
                    dobj = new PdfCosString(CommandLexer.GetString(tokenBuf, 0, len));
                    break;

                case ProcessType.BOOL_TRUE:
                    dobj = new PdfCosBoolean(true);
                    break;

                case ProcessType.BOOL_FALSE:
                    dobj = new PdfCosBoolean(false);
                    break;

                case ProcessType.NULL:
                    dobj = new PdfCosNull();
                    break;

                default:
                    return null;
            }
            return dobj;
        }

        // Parse a single syntax element as a top-level entity.
        internal PdfCosObject TopLevParse(byte[] tokenBuf)
        {
            PdfCosObject cosObject = null;
            long regno = 0;
            int gen = 0;
            long curIndex = 0;
            ProcessType type;
            int numFirst, numSecond;
            PdfBlockStream myStream = null;

            int len = m_tbl.NextToken(tokenBuf, out type);
            if (len < 0)
                return null;
            if (type != ProcessType.INDIR_NUMERIC)
                return null;
            regno = (int)CommandLexer.NumericConvertSigned(tokenBuf, 0, len);

            len = m_tbl.NextToken(tokenBuf, out type);
            if (len < 0)
                return null;
            if (type != ProcessType.INDIR_NUMERIC)
                return null;
            gen = (int)CommandLexer.NumericConvertSigned(tokenBuf, 0, len);

            len = m_tbl.NextToken(tokenBuf, out type);
            if (len < 0)
                return null;
            if (type != ProcessType.BEG_INDIR_OBJ)
                return null;
            // Next token begins the object.
            len = m_tbl.NextToken(tokenBuf, out type);
            if (len < 0)
                return null;

            bool bnull = false;
            switch (type)  // The following token starts the object
            {
                case ProcessType.BEG_ARRAY:
                    cosObject = ArrayParse(tokenBuf, regno, gen);
                    if (cosObject == null) return null;
                    break;

                case ProcessType.BEG_DICT:
                    cosObject = DictionaryParse(tokenBuf, regno, gen);
                    if (cosObject == null) return null;
                    break;

                case ProcessType.IDENT:
                    cosObject = PdfNames.GetMatchingName("/" + NameDecoder.Default.GetString(tokenBuf, 0, len));
                    break;

                case ProcessType.REALNUMBER:
                    cosObject = new PdfCosNumber(CommandLexer.NumericConvertSigned(tokenBuf, 0, len));
                    break;

                case ProcessType.STRING:
                    var buffer = new byte[len];
                    Array.Copy(tokenBuf, buffer, len);
                    buffer = m_security.Decrypt(buffer, (int)regno, gen);
                    cosObject = new PdfCosString(CommandLexer.GetString(buffer, 0, buffer.Length));
                    break;

                case ProcessType.BOOL_TRUE:
                    cosObject = new PdfCosBoolean(true);
                    break;

                case ProcessType.BOOL_FALSE:
                    cosObject = new PdfCosBoolean(false);
                    break;

                case ProcessType.NULL:
                    cosObject = PdfCosNull.Value;
                    break;

                case ProcessType.INDIR_NUMERIC:
                    numFirst = (int)CommandLexer.NumericConvertSigned(tokenBuf, 0, len);
                    len = m_tbl.NextToken(tokenBuf, out type);
                    if (len < 0)
                        return null;
                    if (type == ProcessType.BEG_INDIR_STREAM || type == ProcessType.END_INDIR_OBJ)
                    {
                        cosObject = new PdfCosNumber(numFirst);
                        bnull = true;
                        break;
                    }
                    if (type == ProcessType.INDIR_NUMERIC)
                    {
                        numSecond = (int)CommandLexer.NumericConvertSigned(tokenBuf, 0, len);
                        len = m_tbl.NextToken(tokenBuf, out type);
                        if (len < 0)
                            return null;
                        if (type == ProcessType.INDIR_REF)
                        {
                            cosObject = new PdfCosObjectReference(numFirst, numSecond);
                            break;
                        }
                    }
                    return null;

                case ProcessType.END_INDIR_OBJ:
                    cosObject = PdfCosNull.Value;
                    bnull = true;
                    break;

                default:
                    return null;
            }

            if (!bnull)
            {
                len = m_tbl.NextToken(tokenBuf, out type);
                if (len < 0)
                    return null;
            }

            if (type == ProcessType.BEG_INDIR_STREAM)
            {
                int endTbl = docBuf.ReadByte();
                while (endTbl == 32) endTbl = docBuf.ReadByte();
                if (endTbl == 13)
                {
                    endTbl = docBuf.Peek();
                    if (endTbl == 10) endTbl = docBuf.ReadByte();
                }
                curIndex = docBuf.Position;  // data starts here
                int lenname = (cosObject as PdfCosDictionary).GetIntValue("/Length", -1);
                if (lenname >= 0)
                    myStream = ReadStream(lenname, (int)regno, gen, m_security, tokenBuf);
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
                    cosDictionary = (cosObject as PdfCosDictionary).ToStream();
                    (cosDictionary as PdfCosStream).InternalStream = myStream;
                    (cosDictionary as PdfCosStream).DataPosition = curIndex;
                }
                else
                {
                    cosDictionary = (cosObject as PdfCosDictionary).ToContainer();
                }
                cosDictionary.ObjectNumber = regno;
                cosDictionary.OriginalObjectNumber = regno;
                cosDictionary.GenerationNumber = gen;
                cosObject = cosDictionary;
            }
            return cosObject;
        }

        internal PdfBlockStream ReadStream(int streamlen, int regno, int gen, PdfSecurityHandler security, byte[] readBuf)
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
            editor = security.Decrypt(editor, regno, gen) as PdfBlockStream;
            return editor;
        }

    }
}

/*
 * Builds COS objects (arrays, dictionaries, names, numbers, strings, booleans, nulls, references
 * and streams) by recursive descent over the tokens that the lexer reads from the document stream.
 * ParseIndirectObject reads an "n g obj" header and hands the number and generation down to
 * ParseArray and ParseDictionaryEntries, which recurse into each other for nested values. Every
 * string and all stream data pass through the current security handler keyed by that object number
 * and generation. The caller's token buffer is shared by all calls and is overwritten by each
 * NextToken. A malformed or truncated input makes a method return null instead of throwing.
 */
using System;
using System.Collections.Generic;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Security;

namespace Mivoza.Pdf.Pcl
{
    /// <summary>
    /// The lexer is created once over the stream, so every parse call continues from the position
    /// the previous call left.
    /// </summary>
    internal class PdfObjectParser
    {
        /// <summary>
        /// Read directly, not through the lexer, once the stream keyword has been tokenized; the
        /// stream data is taken from wherever the lexer stopped.
        /// </summary>
        private PdfStream docBuf;
        /// <summary>
        /// NextToken writes the token bytes into the given buffer and returns their length; every
        /// caller here treats a negative length as end of input or an error.
        /// </summary>
        private PdfLexer m_tbl;
        /// <summary>
        /// Starts as a NullSecurityHandler and is replaced through SecurityHandler; the handler in
        /// place when a string or stream is parsed is the one used to decrypt it.
        /// </summary>
        private PdfSecurityHandler m_security;

        internal PdfStream Stream { get { return this.docBuf; } }
        internal PdfLexer Lexer { get { return this.m_tbl; } }
        internal PdfSecurityHandler SecurityHandler { get { return this.m_security; } set { this.m_security = value; } }

        internal PdfObjectParser(PdfStream tStream)
        {
            this.docBuf = tStream;
            m_tbl = new PdfLexer(tStream);
            m_security = new NullSecurityHandler();
        }

        // Parse an array type constructor.
        internal PdfCosArray ParseArray(byte[] tokenBuf, long regno, int gen)
        {
            // An integer may be the first part of an "n g R" reference, so up to two integers are
            // held back here until a later token shows whether they were plain numbers.
            int num1 = 0, num2 = 0;
            int numCnt = 0;
            TokenType type;
            byte[] buffer;
            PdfCosString cosString;
            var cosArray = new PdfCosArray();
            // Stop parsing when we reach end-of-file, a syntax error (bad token), or the "endstream" indicator.
            while (true)
            {
                // A negative length means the closing bracket never came, so the whole array is
                // dropped.
                int len = m_tbl.NextToken(tokenBuf, out type);
                if (len < 0)
                    return null;
                // Any token other than an integer or R flushes the held integers as plain numbers.
                // For [1 2 /A], at /A both 1 and 2 are added before the name.
                switch (type)
                {
                    case TokenType.INDIR_NUMERIC:
                    case TokenType.INDIR_REF:
                        break;
                    default:
                        if (numCnt > 0)
                            cosArray.Add(new PdfCosNumber(num1));
                        if (numCnt > 1)
                            cosArray.Add(new PdfCosNumber(num2));
                        numCnt = 0;
                        break;
                }
                // A third integer in a row means the oldest cannot belong to a reference, so it is
                // emitted and the window slides. For [1 2 3 0 R]: 1 is emitted at 3, 2 at 0, and R
                // then forms the reference 3 0.
                if (type == TokenType.INDIR_NUMERIC && numCnt == 2)
                {
                    cosArray.Add(new PdfCosNumber(num1));
                    num1 = num2;
                    numCnt--;
                }
                switch (type)
                {
                    // These tokens cannot occur inside an array, so the array is treated as
                    // malformed.
                    case TokenType.UNKNOWN:
                    case TokenType.BEG_INDIR_OBJ:
                    case TokenType.END_INDIR_OBJ:
                    case TokenType.END_DICT:
                    case TokenType.ENDSTREAM:
                    case TokenType.XREF:
                        return null;

                    case TokenType.END_ARRAY:
                        // Resets the modified flag that the adds made while parsing could have
                        // set.
                        cosArray.IsModified = false;
                        return cosArray;

                    case TokenType.INDIR_NUMERIC:
                        // Values are cast to int, so a fractional token loses its fraction here.
                        if (numCnt == 0)
                            num1 = (int)PdfStringConverter.ParseNumber(tokenBuf, 0, len);
                        if (numCnt == 1)
                            num2 = (int)PdfStringConverter.ParseNumber(tokenBuf, 0, len);
                        numCnt++;
                        break;

                    case TokenType.INDIR_REF:
                        // R is only valid right after exactly two held integers; otherwise the
                        // array is rejected.
                        if (numCnt != 2)
                            return null;
                        cosArray.Add(new PdfCosReference(num1, num2));
                        numCnt = 0;
                        break;

                    case TokenType.BEG_ARRAY:
                        // The enclosing object's number and generation are passed down, so strings
                        // in nested containers are decrypted with the same key. A null from the
                        // nested parse aborts this array too.
                        var nestedArray = ParseArray(tokenBuf, regno, gen);
                        if (nestedArray == null) return null;
                        cosArray.Add(nestedArray);
                        break;

                    case TokenType.BEG_DICT:
                        var cosDictionary = ParseDictionary(tokenBuf, regno, gen);
                        if (cosDictionary == null) return null;
                        cosArray.Add(cosDictionary);
                        break;

                    case TokenType.IDENT:
                        // The token bytes carry no leading slash; one is added before the name
                        // lookup.
                        cosArray.Add(PdfNames.GetMatchingName("/" + WinAnsiEncoding.Instance.Decode(tokenBuf, 0, len)));
                        break;

                    case TokenType.REALNUMBER:
                        cosArray.Add(new PdfCosNumber(PdfStringConverter.ParseNumber(tokenBuf, 0, len)));
                        break;

                    case TokenType.STRING:
                        // The bytes are copied out first because the next NextToken call
                        // overwrites tokenBuf. If decryption yields null, an empty string is
                        // stored; BinaryValue keeps the decrypted bytes beside the decoded text.
                        buffer = new byte[len];
                        Array.Copy(tokenBuf, buffer, len);
                        buffer = m_security.Decrypt(buffer, (int)regno, gen);
                        if (buffer == null) buffer = new byte[0];
                        cosString = new PdfCosString(PdfStringConverter.DecodeText(buffer, 0, buffer.Length));
                        cosString.BinaryValue = buffer;
                        cosArray.Add(cosString);
                        break;

                    case TokenType.BOOL_TRUE:
                        cosArray.Add(new PdfCosBoolean(true));
                        break;

                    case TokenType.BOOL_FALSE:
                        cosArray.Add(new PdfCosBoolean(false));
                        break;

                    case TokenType.NULL:
                        cosArray.Add(PdfCosNull.Instance);
                        break;

                    default:
                        return null;
                }
            }
        }

        // Parse a dictionary type constructor.
        internal PdfCosDictionary ParseDictionary(byte[] tokenBuf, long regno, int gen)
        {
            // Only wraps the entries read by ParseDictionaryEntries in a dictionary object.
            var cosDictionary = ParseDictionaryEntries(tokenBuf, regno, gen);
            return new PdfCosDictionary(cosDictionary);
        }

        /// <summary>
        /// Expects the opening &lt;&lt; to be consumed already. Reads key/value pairs until
        /// &gt;&gt; or an ID keyword, which is how an inline image dictionary ends. A repeated key
        /// keeps its last value, and any malformed pair returns null.
        /// </summary>
        internal Dictionary<PdfCosName, PdfCosObject> ParseDictionaryEntries(byte[] tokenBuf, long regno, int gen)
        {
            TokenType type;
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
                // The inner loop can re-run with the token already in tokenBuf. After an integer
                // value, the lookahead token is processed as the next key or as the end of the
                // dictionary without reading again.
                bool fcontinue = true;
                while (fcontinue)
                {
                    fcontinue = false;
                    if (type == TokenType.END_DICT)
                        return cosDictionary;
                    if (type == TokenType.KEYWORD && len == 2 && tokenBuf[0] == 'I' && tokenBuf[1] == 'D')
                        return cosDictionary;
                    // Keys must be names; anything else rejects the dictionary.
                    if (type != TokenType.IDENT)
                        return null;
                    // Stored without the slash; it is added again when the key object is made.
                    keyNameStr = WinAnsiEncoding.Instance.Decode(tokenBuf, 0, len);
                    // Parse value
                    len = m_tbl.NextToken(tokenBuf, out type);
                    if (len < 0)
                        return null;

                    switch (type)
                    {
                        case TokenType.BEG_ARRAY:
                            cosObject = ParseArray(tokenBuf, regno, gen);
                            if (cosObject == null) return null;
                            break;

                        case TokenType.BEG_DICT:
                            cosObject = ParseDictionary(tokenBuf, regno, gen);
                            if (cosObject == null) return null;
                            break;

                        case TokenType.IDENT:
                            cosObject = PdfNames.GetMatchingName("/" + WinAnsiEncoding.Instance.Decode(tokenBuf, 0, len));
                            break;

                        case TokenType.REALNUMBER:
                            cosObject = new PdfCosNumber(PdfStringConverter.ParseNumber(tokenBuf, 0, len));
                            break;

                        case TokenType.STRING:
                            var buffer = new byte[len];
                            Array.Copy(tokenBuf, buffer, len);
                            buffer = m_security.Decrypt(buffer, (int)regno, gen);
                            // Unlike in arrays, a failed decryption leaves the string empty and
                            // without a BinaryValue.
                            if (buffer != null)
                            {
                                cosObject = new PdfCosString(PdfStringConverter.DecodeText(buffer, 0, buffer.Length));
                                (cosObject as PdfCosString).BinaryValue = buffer;
                            }
                            else
                            {
                                cosObject = new PdfCosString(); // there is nothing to set as value because decryption failed
                            }
                            break;

                        case TokenType.BOOL_TRUE:
                            cosObject = new PdfCosBoolean(true);
                            break;

                        case TokenType.BOOL_FALSE:
                            cosObject = new PdfCosBoolean(false);
                            break;

                        case TokenType.NULL:
                            cosObject = PdfCosNull.Instance;
                            break;

                        case TokenType.INDIR_NUMERIC:
                            // One more token decides the meaning. In /Length 42 /Filter, the name
                            // /Filter makes 42 a plain number and /Filter becomes the next key. In
                            // /Parent 3 0 R, the result is a reference. Two integers not followed
                            // by R reject the dictionary.
                            objRegno = (long)PdfStringConverter.ParseNumber(tokenBuf, 0, len);
                            len = m_tbl.NextToken(tokenBuf, out type);
                            if (len < 0)
                                return null;
                            // A plain integer value: the token just read starts the next entry or ends the dictionary.
                            if (type == TokenType.END_DICT || type == TokenType.IDENT ||
                                (type == TokenType.KEYWORD && len == 2 && tokenBuf[0] == 'I' && tokenBuf[1] == 'D'))
                            {
                                PdfCosName keyCosName = PdfNames.GetMatchingName("/" + keyNameStr);
                                cosDictionary[keyCosName] = new PdfCosNumber(objRegno);
                                fcontinue = true;
                                continue;
                            }
                            if (type == TokenType.INDIR_NUMERIC)
                            {
                                objGen = (long)PdfStringConverter.ParseNumber(tokenBuf, 0, len);
                                len = m_tbl.NextToken(tokenBuf, out type);
                                if (len < 0)
                                    return null;
                                if (type == TokenType.INDIR_REF)
                                {
                                    cosObject = new PdfCosReference((int)objRegno, (int)objGen);
                                    break;
                                }
                            }
                            return null;

                        default:
                            return null;
                    }

                    // A key whose name decoded to an empty string is not stored.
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

        /// <summary>
        /// Reads one object that has no "n g obj" header and no stream part. Object and generation
        /// 0 are passed down to nested containers, and a top-level string is decoded without going
        /// through the security handler. An integer here is always a plain number; it is never
        /// checked for a reference.
        /// </summary>
        internal PdfCosObject ParseCompressedObject(byte[] tokenBuf, int objNumber)
        {
            TokenType type;
            PdfCosObject dobj = null;

            int len = m_tbl.NextToken(tokenBuf, out type);
            if (len < 0)
                return null;

            Dictionary<PdfCosName, PdfCosObject> entries;
            switch (type)
            {
                case TokenType.BEG_ARRAY:
                    dobj = ParseArray(tokenBuf, 0, 0);
                    if (dobj == null) return null;
                    break;

                case TokenType.BEG_DICT:
                    entries = ParseDictionaryEntries(tokenBuf, 0, 0);
                    if (entries == null) return null;
                    // A dictionary becomes a container that records objNumber as both its source
                    // and original number.
                    dobj = new PdfCosDictionaryContainer(entries);
                    (dobj as PdfCosDictionaryContainer).SourceObjectNumber = objNumber;
                    (dobj as PdfCosDictionaryContainer).OriginalObjectNumber = objNumber;
                    break;

                case TokenType.IDENT:
                    dobj = PdfNames.GetMatchingName("/" + WinAnsiEncoding.Instance.Decode(tokenBuf, 0, len));
                    break;

                case TokenType.INDIR_NUMERIC:
                case TokenType.REALNUMBER:
                    dobj = new PdfCosNumber(PdfStringConverter.ParseNumber(tokenBuf, 0, len));
                    break;

                case TokenType.STRING:
                    dobj = new PdfCosString(PdfStringConverter.DecodeText(tokenBuf, 0, len));
                    break;

                case TokenType.BOOL_TRUE:
                    dobj = new PdfCosBoolean(true);
                    break;

                case TokenType.BOOL_FALSE:
                    dobj = new PdfCosBoolean(false);
                    break;

                case TokenType.NULL:
                    dobj = new PdfCosNull();
                    break;

                default:
                    return null;
            }
            return dobj;
        }

        // Parse a single syntax element as a top-level entity.
        internal PdfCosObject ParseIndirectObject(byte[] tokenBuf)
        {
            PdfCosObject cosObject = null;
            long regno = 0;
            int gen = 0;
            long curIndex = 0;
            TokenType type;
            int numFirst, numSecond;
            PdfBlockStream myStream = null;

            int len = m_tbl.NextToken(tokenBuf, out type);
            if (len < 0)
                return null;
            if (type != TokenType.INDIR_NUMERIC)
                return null;
            // Parsed as long but cast to int, the same as gen.
            regno = (int)PdfStringConverter.ParseNumber(tokenBuf, 0, len);

            len = m_tbl.NextToken(tokenBuf, out type);
            if (len < 0)
                return null;
            if (type != TokenType.INDIR_NUMERIC)
                return null;
            gen = (int)PdfStringConverter.ParseNumber(tokenBuf, 0, len);

            len = m_tbl.NextToken(tokenBuf, out type);
            if (len < 0)
                return null;
            if (type != TokenType.BEG_INDIR_OBJ)
                return null;
            // Next token begins the object.
            len = m_tbl.NextToken(tokenBuf, out type);
            if (len < 0)
                return null;

            // Set when the token after the value has already been read. The extra read below is
            // then skipped, and type still holds that token.
            bool bnull = false;
            switch (type)  // The following token starts the object
            {
                case TokenType.BEG_ARRAY:
                    cosObject = ParseArray(tokenBuf, regno, gen);
                    if (cosObject == null) return null;
                    break;

                case TokenType.BEG_DICT:
                    cosObject = ParseDictionary(tokenBuf, regno, gen);
                    if (cosObject == null) return null;
                    break;

                case TokenType.IDENT:
                    cosObject = PdfNames.GetMatchingName("/" + WinAnsiEncoding.Instance.Decode(tokenBuf, 0, len));
                    break;

                case TokenType.REALNUMBER:
                    cosObject = new PdfCosNumber(PdfStringConverter.ParseNumber(tokenBuf, 0, len));
                    break;

                case TokenType.STRING:
                    var buffer = new byte[len];
                    Array.Copy(tokenBuf, buffer, len);
                    buffer = m_security.Decrypt(buffer, (int)regno, gen);
                    if (buffer == null) buffer = new byte[0];
                    cosObject = new PdfCosString(PdfStringConverter.DecodeText(buffer, 0, buffer.Length));
                    break;

                case TokenType.BOOL_TRUE:
                    cosObject = new PdfCosBoolean(true);
                    break;

                case TokenType.BOOL_FALSE:
                    cosObject = new PdfCosBoolean(false);
                    break;

                case TokenType.NULL:
                    cosObject = PdfCosNull.Instance;
                    break;

                // For "5 0 obj 7 endobj", 7 is followed by endobj, so the object is the number 7.
                // For "5 0 obj 3 0 R endobj", it is a reference.
                case TokenType.INDIR_NUMERIC:
                    numFirst = (int)PdfStringConverter.ParseNumber(tokenBuf, 0, len);
                    len = m_tbl.NextToken(tokenBuf, out type);
                    if (len < 0)
                        return null;
                    if (type == TokenType.BEG_INDIR_STREAM || type == TokenType.END_INDIR_OBJ)
                    {
                        cosObject = new PdfCosNumber(numFirst);
                        bnull = true;
                        break;
                    }
                    if (type == TokenType.INDIR_NUMERIC)
                    {
                        numSecond = (int)PdfStringConverter.ParseNumber(tokenBuf, 0, len);
                        len = m_tbl.NextToken(tokenBuf, out type);
                        if (len < 0)
                            return null;
                        if (type == TokenType.INDIR_REF)
                        {
                            cosObject = new PdfCosReference(numFirst, numSecond);
                            break;
                        }
                    }
                    return null;

                // An object with no value at all, as in "5 0 obj endobj", becomes the null object.
                case TokenType.END_INDIR_OBJ:
                    cosObject = PdfCosNull.Instance;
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

            // Skips spaces after the stream keyword, then consumes one end-of-line: the first
            // non-space byte is always consumed, and after a CR a following LF is consumed too.
            if (type == TokenType.BEG_INDIR_STREAM)
            {
                int endTbl = docBuf.ReadByte();
                while (endTbl == 32) endTbl = docBuf.ReadByte();
                if (endTbl == 13)
                {
                    endTbl = docBuf.Peek();
                    if (endTbl == 10) endTbl = docBuf.ReadByte();
                }
                // A non-zero offset is what later selects the stream form of the dictionary.
                curIndex = docBuf.Position;  // data starts here
                // Only a /Length the dictionary accessor returns as an integer is used. With -1 no
                // data is read, yet the object still becomes a stream with a null InternalStream
                // and the recorded offset.
                int lenname = (cosObject as PdfCosDictionary).GetKeyValueAsInteger("/Length", -1);
                if (lenname >= 0)
                    myStream = ReadStreamData(lenname, (int)regno, gen, m_security, tokenBuf);
            }
            else
            {
                curIndex = 0;
            }

            // Dictionaries become stream objects when data followed, else containers; both record
            // the object and generation numbers from the header.
            if (cosObject.Type == PdfCosObjectType.Dictionary)
            {
                PdfCosDictionaryContainer cosDictionary = null;
                if (curIndex > 0)
                {
                    cosDictionary = (cosObject as PdfCosDictionary).ToStream();
                    (cosDictionary as PdfCosStream).InternalStream = myStream;
                    (cosDictionary as PdfCosStream).DataOffset = curIndex;
                }
                else
                {
                    cosDictionary = (cosObject as PdfCosDictionary).ToContainer();
                }
                cosDictionary.SourceObjectNumber = regno;
                cosDictionary.OriginalObjectNumber = regno;
                cosDictionary.GenerationNumber = gen;
                cosObject = cosDictionary;
            }
            return cosObject;
        }

        /// <summary>
        /// Reads at most streamlen bytes in chunks no larger than readBuf; a short read stops the
        /// loop early. For a 4096-byte buffer and length 10000, the reads are 4096, 4096 and 1808.
        /// A length of 0 reads nothing.
        /// </summary>
        internal PdfBlockStream ReadStreamData(int streamlen, int regno, int gen, PdfSecurityHandler security, byte[] readBuf)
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

            // Rewound so the handler sees the data from its start; a handler result that is not a
            // PdfBlockStream becomes null through the as cast.
            editor.Position = 0;
            editor = security.Decrypt(editor, regno, gen) as PdfBlockStream;
            return editor;
        }

    }
}

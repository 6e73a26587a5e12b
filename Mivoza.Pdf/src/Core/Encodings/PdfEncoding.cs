using System;
using System.Collections.Generic;
using System.IO;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Core.Encodings
{
    /// <summary>
    /// Represents a PDF encoding that maps character codes to glyphs.
    /// </summary>
    /// <remarks>
    /// <para>
    /// In PDF, a character encoding is a 
    /// conceptual level of indirection between the codes used to select glyphs from the 
    /// font program and elements such as text strings to be shown. An encoding is a 
    /// subordinate object in a font dictionary and can be specified using the Encoding 
    /// entry. Encodings for different font types differ in the following ways: 
    /// </para>
    /// <para>
    /// * Type 1 and TrueType Font dictionaries can specify base encodings for Type 1 
    /// and TrueType fonts as described in "Character Encoding" on page 385. The format 
    /// of an encoding differs from that of an encoding dictionary for a Type 3 font. 
    /// </para>
    /// <para>
    /// * The encoding in Type 0 fonts use CMaps, whose format is described in "Composite 
    /// Fonts" on page 410. 
    /// </para>
    /// <para>
    /// * Type 3 fonts can have a base encoding specified using the Encoding entry in 
    /// the font dictionary. The format of this encoding differs from that of an encoding 
    /// dictionary for a Type 1 font. 
    /// </para>
    /// </remarks>
    public class PdfEncoding
    {
        /// <summary>
        /// Creates a PdfEncoding from stream containing encoding.
        /// </summary>
        /// <param name="stream">Stream containing encoding.</param>
        public static PdfEncoding CreateEncoding(Stream stream)
        {
            // Binary layout is a header line ended by byte 10 or end of stream, then 4-byte
            // records holding a big-endian character code and a big-endian glyph code.
            CustomEncoding encoding = new CustomEncoding();
            byte[] data1 = new byte[32];

            int count = 0;
            int dataByte = stream.ReadByte();
            while (dataByte != 10 && dataByte != -1)
            {
                // The header buffer doubles when it is full, so headers longer than 32 bytes are
                // kept whole.
                if (count == data1.Length)
                    Array.Resize(ref data1, data1.Length * 2);
                data1[count++] = (byte)dataByte;
                dataByte = stream.ReadByte();
            }

            // The header is decoded with WinAnsiEncoding.Instance, and the byte just before the
            // newline is left out. Math.Max keeps the count at zero for an empty header.
            encoding.Name = WinAnsiEncoding.Instance.Decode(data1, 0, Math.Max(count - 1, 0));

            int ch = 0;
            int gc = 0;
            // data1 is reused as the record buffer. Reading stops at the first read that returns
            // fewer than 4 bytes, so a trailing partial record is ignored.
            while (stream.Read(data1, 0, 4) == 4)
            {
                // Bytes 00 41 00 61 map code 65 to glyph 0x61, 'a'. A repeated code keeps its last
                // glyph.
                ch = data1[0] * 256 + data1[1];
                gc = data1[2] * 256 + data1[3];

                encoding.MapCode(ch, ((char)gc).ToString());
            }

            return encoding;
        }

        internal static PdfEncoding FromName(string encodingName)
        {
            // Null or unknown names, and /WinAnsiEncoding, keep this WinAnsiEncoding default. Each call
            // returns a new instance.
            PdfEncoding encoding = new WinAnsiEncoding();
            string bName;
            if ((bName = encodingName) != null)
            {
                // The name table is built once and cached on FunctionContext. Its keys keep their
                // leading slash.
                if (FunctionContext.encodingNames == null)
                {
                    var encodingNames = new Dictionary<string, int>(8);
                    encodingNames.Add("/WinAnsiEncoding", 0);
                    encodingNames.Add("/MacRomanEncoding", 1);
                    encodingNames.Add("/Identity-H", 2);
                    encodingNames.Add("/UniJIS-UCS2-H", 3);
                    encodingNames.Add("/UniJIS-UTF16-H", 4);
                    encodingNames.Add("/UniKS-UCS2-H", 5);
                    encodingNames.Add("/UniCNS-UCS2-H", 6);
                    encodingNames.Add("/UniGB-UCS2-H", 7);
                    FunctionContext.encodingNames = encodingNames;
                }
                int i;
                if (FunctionContext.encodingNames.TryGetValue(bName, out i))
                {
                    switch (i)
                    {
                        case 1:
                            encoding = new MacRomanEncoding();
                            break;
                        // Identity-H and every listed Asian CMap share the two-byte identity
                        // encoding.
                        case 2:
                        case 3:
                        case 4:
                        case 5:
                        case 6:
                        case 7:
                            encoding = new IdentityEncoding();
                            break;
                    }
                }
            }
            return encoding;
        }

        internal static PdfEncoding FromCosObject(PdfCosObject encodingObject)
        {
            // An object that is neither a name nor a dictionary returns WinAnsiEncoding.Instance
            // itself rather than a fresh encoding.
            PdfEncoding encoding = WinAnsiEncoding.Instance;

            PdfCosName name = encodingObject as PdfCosName;
            if (name != null)
            {
                encoding = PdfEncoding.FromName(name.Value);
            }
            else
            {
                PdfCosDictionary dict = encodingObject as PdfCosDictionary;
                if (dict != null)
                {
                    encoding = new WinAnsiEncoding();
                    name = dict[PdfNames.BaseEncoding] as PdfCosName;
                    if (name != null)
                    {
                        encoding = PdfEncoding.FromName(name.Value);
                    }

                    // A number entry sets the code that later name entries are assigned to. ch
                    // starts at 0 if the array begins with a name.
                    PdfCosArray differences = dict[PdfNames.Differences] as PdfCosArray;
                    if (differences != null)
                    {
                        int ch = 0;
                        for (int i = 0; i < differences.Length; i++)
                        {
                            PdfCosNumber number = differences[i] as PdfCosNumber;
                            if (number != null)
                            {
                                ch = (int)number.Value;
                            }

                            name = differences[i] as PdfCosName;
                            // Name values carry a leading slash, so a bare "/" is skipped and
                            // Substring(1) strips the slash. Unresolved names give glyph 0, which
                            // is stored as '\0'.
                            if (name != null && name.Value.Length > 1)
                            {
                                int glyph = PdfAdobeGlyphList.LookupGlyphCode(name.Value.Substring(1));
                                char gc = (char)glyph;
                                encoding.MapCode(ch, gc.ToString());
                            }
                            if (name != null)
                                ch++;
                        }
                    }
                }
            }

            return encoding;
        }

        /// <summary>
        /// Set from the header line by CreateEncoding.
        /// </summary>
        internal string Name { get; set; }


        /// <summary>
        /// The base implementation ignores mappings. Subclasses that store codes override it.
        /// </summary>
        internal virtual void MapCode(int code, string value)
        {
        }

        /// <summary>
        /// -1 means the character cannot be encoded, and HasUnencodableChars relies on this value.
        /// </summary>
        internal virtual int GetCode(char ch)
        {
            return -1;
        }

        internal virtual char[] GetChars(int code)
        {
            return null;
        }

        internal virtual byte[] Encode(string text)
        {
            return null;
        }

        internal virtual int Encode(string text, byte[] buffer)
        {
            return 0;
        }

        internal string Decode(byte[] data)
        {
            // Null data gives null; otherwise the whole array is decoded.
            if (data == null)
                return null;

            return this.Decode(data, 0, data.Length);
        }

        internal virtual string Decode(byte[] data, int offset, int count)
        {
            return null;
        }


        /// <summary>
        /// The base accepts every string, including null.
        /// </summary>
        internal virtual bool CanEncode(string text)
        {
            return true;
        }


        /// <summary>
        /// True when any character is missing from a new WinAnsiEncoding's table. False for null, empty
        /// or fully encodable text.
        /// </summary>
        internal static bool HasUnencodableChars(string text)
        {
            if (text == null)
                return false;

            WinAnsiEncoding srvEnc = new WinAnsiEncoding();
            for (int i = 0; i < text.Length; i++)
            {
                if (srvEnc.GetCode(text[i]) == -1)
                {
                    return true;
                }
            }

            return false;
        }
    }
}

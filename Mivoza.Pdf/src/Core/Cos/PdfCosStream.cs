/*
 * Holds a dictionary container together with its raw stream data in a PdfStream. Stream reads the
 * data as bytes or replaces it with new bytes. DecodedStream runs a copy of the data through
 * StreamFilters.Decode, using the /Filter and /DecodeParms entries. WriteTo passes the data
 * through the save context's security handler, updates /Length, and writes the dictionary followed
 * by the data between stream and endstream. Numbering comes from the inherited AssignObjectNumber,
 * which must run first in the same save pass, and the same SaveId guard limits each object to one
 * write per pass.
 */
using System.ComponentModel;
using System.Collections.Generic;

using Mivoza.Pdf.Core;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Core.Cos
{
    public class PdfCosStream : PdfCosDictionaryContainer
    {
        private bool createdByGraphics;
        /// <summary>
        /// When set, DecodedStream starts at the internal stream's current position and afterwards
        /// moves that stream to where decoding stopped.
        /// </summary>
        private bool decodeFromCurrentPosition;
        private long dataOffset;
        /// <summary>
        /// May be null; Stream then returns null, and WriteTo writes the dictionary without a
        /// stream section.
        /// </summary>
        private PdfStream internalStream;

        #region Public constructors
        public PdfCosStream()
        {
        }

        /// <summary>
        /// Shares the given map through the base constructors and starts with the flag clear.
        /// </summary>
        internal PdfCosStream(Dictionary<PdfCosName, PdfCosObject> dictionaryItems)
            : base(dictionaryItems)
        {
        }

        #endregion Constructors
        internal bool CreatedByGraphics
        {
            get { return createdByGraphics; }
            set { createdByGraphics = value; }
        }

        internal bool DecodeFromCurrentPosition
        {
            get { return decodeFromCurrentPosition; }
            set { decodeFromCurrentPosition = value; }
        }

        internal long DataOffset
        {
            get { return dataOffset; }
            set { dataOffset = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public PdfStream InternalStream
        {
            get { return internalStream; }
            set { internalStream = value; }
        }

        /// <summary>
        /// Get stream that is automatically decoded using known filters.
        /// </summary>
        public PdfStream DecodedStream
        {
            get
            {
                // The clone is read while the original position is saved and restored only when
                // DecodeFromCurrentPosition is set; otherwise reading starts at 0.
                PdfStream resultStream = this.internalStream.Clone();
                if (!decodeFromCurrentPosition)
                {
                    resultStream.Position = 0;
                }
                // /Filter may be either an array or a single name; both forms are turned into an
                // array here, and an absent filter gives an empty array.
                PdfCosArray filters = this[PdfNames.Filter] as PdfCosArray;

                PdfCosName tmpName;
                if (filters == null)
                {
                    filters = new PdfCosArray();
                    tmpName = this[PdfNames.Filter] as PdfCosName;
                    if (tmpName != null)
                    {
                        filters.Add(tmpName);
                    }
                }
                // The stored array is copied so that padding and DCTDecode entries stay local.
                PdfCosArray storedParms = this[PdfNames.DecodeParms] as PdfCosArray;
                PdfCosArray parms = null;
                if (storedParms != null)
                {
                    parms = new PdfCosArray();
                    for (int j = 0; j < storedParms.Length; j++)
                    {
                        parms.Add(storedParms[j]);
                    }
                }
                PdfCosDictionary tmpDict;
                if (parms == null)
                {
                    tmpDict = this[PdfNames.DecodeParms] as PdfCosDictionary;
                    if (tmpDict != null)
                    {
                        parms = new PdfCosArray();
                        parms.Add(tmpDict);
                    }
                }

                if (parms == null)
                {
                    parms = new PdfCosArray();
                }

                int i;
                // One PdfCosNull is appended per filter, so parms has at least as many entries as
                // filters and index i lines up with filter i. For example, two filters with one
                // stored DecodeParms dictionary give [dict, null, null].
                for (i = 0; i < filters.Length; i++)
                {
                    parms.Add(PdfCosNull.Instance);
                }

                string filterName;
                for (i = 0; i < filters.Length; i++)
                {
                    // As the comparison shows, the name's Value includes the leading slash.
                    filterName = (filters[i] as PdfCosName).Value;
                    if (filterName == "/DCTDecode")
                    {
                        // For DCTDecode, this slot is replaced by the stream object itself, so the
                        // decoder receives the whole stream dictionary instead of a DecodeParms
                        // entry.
                        parms[i] = this;
                    }
                }
                if (decodeFromCurrentPosition)
                {
                    resultStream.Position = internalStream.Position;
                }
                var tmpResult = StreamFilters.Decode(resultStream, filters as PdfCosArray, parms as PdfCosArray, decodeFromCurrentPosition);
                // After decoding, the internal stream is moved to the clone's position, so the
                // next decode continues from where this one stopped.
                if (decodeFromCurrentPosition)
                {
                    internalStream.Position = resultStream.Position;
                }
                return tmpResult;
            }
        }

        /// <summary>
        /// Get or set raw stream data.
        /// </summary>
        public byte[] Stream
        {
            get
            {
                if (internalStream == null)
                {
                    return null;
                }
                // Returns the data via the block stream's ToArray.
                return (internalStream as PdfBlockStream).ToArray();
            }
            set
            {
                // Non-null bytes replace the data with a new PdfBlockStream filled with them, and
                // null detaches the data. Neither case changes the flag, so IsModified reflects
                // only the dictionary entries.
                if (value != null)
                {
                    internalStream = new PdfBlockStream();
                    internalStream.Write(value, 0, value.Length);
                }
                else
                {
                    internalStream = null;
                }
            }
        }

        public override string ToString()
        {
            // Prints the dictionary text with "..." in place of the stream data.
            return string.Format(System.Globalization.CultureInfo.InvariantCulture,
                                        "{0} {1} obj\r\n{2}\r\nstream\r\n...\r\nendstream\r\nendobj",
                                        ObjectNumber,
                                        GenerationNumber,
                                        base.ToString());
        }
            
        /// <summary>
        /// Overrides the container write so that the data follows the dictionary. The same
        /// incremental-save and per-SaveId checks decide whether anything is written.
        /// </summary>
        internal override void WriteTo(Mivoza.Pdf.Pcl.SaveContext saveContext, long parentObjectNumber)
        {
            if (IsModified || !saveContext.IsIncremental)
            {
                if (saveContext.SaveId != saveContextID)
                {
                    saveContextID = saveContext.SaveId;
                    PdfStream tmpStream = internalStream;
                    if (tmpStream != null)
                    {
                        // The data is rewound and passed through Encrypt with this object's
                        // number. /Length is set before the dictionary is written so that it
                        // records the length of the transformed data.
                        tmpStream.Position = 0;
                        // Encrypt receives the object number narrowed to int, with generation 0.
                        tmpStream = saveContext.SecurityHandler.Encrypt(tmpStream, (int)this.ObjectNumber, 0) as PdfStream;
                        // Assigning through the string indexer marks the dictionary modified, so
                        // the flag is still set after this write.
                        this["/Length"] = new PdfCosNumber(tmpStream.Length);
                    }
                    // The offset is recorded before the header, after /Length has been computed,
                    // so the offset points at the start of "N 0 obj".
                    saveContext.ObjectOffsets[this.ObjectNumber] = saveContext.OutputStream.Position;
                    ContentStreamWriter.WriteIntegers(saveContext.OutputStream, new long[] { this.ObjectNumber });
                    ContentStreamWriter.WriteString(saveContext.OutputStream, "0 obj\n");
                    this.WriteDictionary(saveContext, this.ObjectNumber);

                    // The stream and endstream markers appear only when data is attached;
                    // otherwise the object holds just the dictionary.
                    if (tmpStream != null)
                    {
                        ContentStreamWriter.WriteString(saveContext.OutputStream, "\nstream\n");
                        tmpStream.WriteTo(saveContext.OutputStream);
                        ContentStreamWriter.WriteString(saveContext.OutputStream, "\nendstream");
                    }
                    ContentStreamWriter.WriteString(saveContext.OutputStream, "\nendobj\n");
                }
            }
        }
    }
}

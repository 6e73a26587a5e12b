using System;
using System.Collections.Generic;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Filters;
using Mivoza.Pdf.Imaging.Tiff;

namespace Mivoza.Pdf.Pcl
{
    /// <summary>
    /// One TIFF image file directory: its fields, the pixel data read from strips or tiles, and
    /// conversion of that data into a PDF image stream. When deferred, only the dictionary is built
    /// at first, and the pixels are read from the source stream again through callbacks when the
    /// stream is saved.
    /// </summary>
    internal class TiffDirectory
    {
        /// <summary>
        /// The reader must stay open for as long as deferred streams built here can still be
        /// written, because their callbacks seek on its base stream.
        /// </summary>
        internal TiffDirectory(EndianReader inStream, bool deferred)
        {
            this.reader = inStream;
            this.deferred = deferred;
            this.fields = new Dictionary<TiffFieldTag, TiffField>();
            this.strips = new List<byte[]>();
            this.tiles = new List<byte[]>();
        }

        internal Dictionary<TiffFieldTag, TiffField> Fields
        {
            get { return fields; }
        }

        internal List<byte[]> Strips
        {
            get { return strips; }
        }

        internal List<byte[]> Tiles
        {
            get { return tiles; }
        }
        
        internal byte[] ColorMap
        {
            get { return colorMap; }
            set { colorMap = value; }
        }

        internal uint[] BitsPerSample
        {
            get { return bitsPerSample; }
            set { bitsPerSample = value; }
        }

        internal uint[] ExtraSamples
        {
            get { return extraSamples; }
            set { extraSamples = value; }
        }

        internal int Width
        {
            get
            {                
                int pathOffset = -1;           
                if (fields.ContainsKey(TiffFieldTag.ImageWidth))
                {
                    TiffField pathOffsetTag = fields[TiffFieldTag.ImageWidth];
                    pathOffset = (int)pathOffsetTag.Value;
                }

                return pathOffset;
            }
        }

        internal int Height
        {
            get
            {                
                int imageLength = -1;    
                if (fields.ContainsKey(TiffFieldTag.ImageLength))
                {
                    TiffField imageLengthTag = fields[TiffFieldTag.ImageLength];
                    imageLength = (int)imageLengthTag.Value;
                }

                return imageLength;
            }
        }

        internal int TileWidth
        {
            get
            {                
                int stripOffset = -1;   
                if (fields.ContainsKey(TiffFieldTag.TileWidth))
                {
                    TiffField stripOffsetTag = fields[TiffFieldTag.TileWidth];
                    stripOffset = (int)stripOffsetTag.Value;                    
                }

                return stripOffset;
            }
        }

        internal int TileLength
        {
            get
            {                
                int stripLength = -1;            
                if (fields.ContainsKey(TiffFieldTag.TileLength))
                {
                    TiffField stripLengthTag = fields[TiffFieldTag.TileLength];
                    stripLength = (int)stripLengthTag.Value;                    
                }

                return stripLength;
            }
        }

        internal void ReadImageData()
        {
            // Tiles take precedence when both layouts are present. If neither layout is complete,
            // no data is read.
            if (fields.ContainsKey(TiffFieldTag.TileOffsets) && fields.ContainsKey(TiffFieldTag.TileByteCounts))
            {
                ReadTiles();
            }
            else if (fields.ContainsKey(TiffFieldTag.StripOffsets) && fields.ContainsKey(TiffFieldTag.StripByteCounts))
            {
                ReadStrips();
            }
        }

        internal void ReadTiles()
        {           
            if (fields.ContainsKey(TiffFieldTag.TileOffsets) && fields.ContainsKey(TiffFieldTag.TileByteCounts))
            {                
                //read strip offset tags                
                TiffField stripOffsetTag = fields[TiffFieldTag.TileOffsets];
                // A count of 1 means the entry holds the single value itself. Any other count
                // means Value is the file offset of an array.
                if (stripOffsetTag.Count != 1 && !IsWithinStream(stripOffsetTag.Value, (long)stripOffsetTag.Count * 2))
                {
                    System.Diagnostics.Debug.WriteLine("Strip offsets exceed the file length.");
                    return;
                }

                uint[] stripOffsets = new uint[stripOffsetTag.Count];

                if (stripOffsets.Length == 1)
                {
                    stripOffsets[0] = stripOffsetTag.Value;
                }
                else
                {
                    this.reader.BaseStream.Seek(stripOffsetTag.Value, SeekOrigin.Begin);
                    for (int i = 0; i < stripOffsets.Length; i++)
                    {
                        // Long entries take 4 bytes each; any other type is read as 2-byte Short
                        // values.
                        if (stripOffsetTag.FieldType == TiffFieldType.Long)
                        {
                            stripOffsets[i] = this.reader.ReadUInt32();
                        }
                        else
                        {
                            stripOffsets[i] = this.reader.ReadUInt16();
                        }
                    }
                }

                //read strip bytes count tags                
                TiffField stripByteCountTag = fields[TiffFieldTag.TileByteCounts];
                if (stripByteCountTag.Count != 1 && !IsWithinStream(stripByteCountTag.Value, (long)stripByteCountTag.Count * 2))
                {
                    System.Diagnostics.Debug.WriteLine("Strip byte counts exceed the file length.");
                    return;
                }

                uint[] stripSizes = new uint[stripByteCountTag.Count];

                if (stripSizes.Length == 1)
                {
                    stripSizes[0] = stripByteCountTag.Value;
                }
                else
                {
                    this.reader.BaseStream.Seek(stripByteCountTag.Value, SeekOrigin.Begin);

                    for (int i = 0; i < stripSizes.Length; i++)
                    {
                        if (stripByteCountTag.FieldType == TiffFieldType.Long)
                        {
                            stripSizes[i] = this.reader.ReadUInt32();
                        }
                        else
                        {
                            stripSizes[i] = this.reader.ReadUInt16();
                        }
                    }
                }

                // Offsets and sizes must pair one to one. When they don't, no tiles are kept.
                if (stripSizes.Length != stripOffsets.Length)
                {
                    return;
                }

                for (int i = 0; i < stripOffsets.Length; i++)
                {
                    // Tiles are read in order, and the first one that falls outside the stream or
                    // reads short ends the loop. Tiles added before it are kept.
                    if (!IsWithinStream(stripOffsets[i], stripSizes[i]))
                    {
                        System.Diagnostics.Debug.WriteLine("Strip exceeds the file length.");
                        return;
                    }

                    byte[] stripBuf = new byte[stripSizes[i]];                    
                    this.reader.BaseStream.Seek(stripOffsets[i], SeekOrigin.Begin);
                    int readed = this.reader.BaseStream.Read(stripBuf, 0, stripBuf.Length);

                    if (readed != stripBuf.Length)
                    {
                        System.Diagnostics.Debug.WriteLine("Read less then specified strip length.");
                        return;
                    }

                    this.tiles.Add(stripBuf);
                }
            }
        }

        /// <summary>
        /// This layout is cached so ReadStrips and the deferred write callbacks share it. A null
        /// stripOffsets means no usable layout, and callers check only that field.
        /// </summary>
        private uint[] stripOffsets;
        private uint[] stripByteCounts;

        private bool IsWithinStream(long offset, long length)
        {
            // Written as length <= Length - offset so that a large offset plus a large length
            // cannot overflow. Negative inputs are rejected first.
            return offset >= 0 && length >= 0 && length <= this.reader.BaseStream.Length - offset;
        }

        private void ReadStripLayout()
        {
            if (fields.ContainsKey(TiffFieldTag.StripOffsets) && fields.ContainsKey(TiffFieldTag.StripByteCounts))
            {                
                TiffField stripOffsetTag = fields[TiffFieldTag.StripOffsets];
                if (stripOffsetTag.Count != 1 && !IsWithinStream(stripOffsetTag.Value, (long)stripOffsetTag.Count * 2))
                {
                    this.stripOffsets = null;
                    return;
                }

                this.stripOffsets = new uint[stripOffsetTag.Count];
                if (this.stripOffsets.Length == 1)
                {
                    this.stripOffsets[0] = stripOffsetTag.Value;
                }
                else
                {
                    this.reader.BaseStream.Seek(stripOffsetTag.Value, SeekOrigin.Begin);
                    for (int i = 0; i < this.stripOffsets.Length; i++)
                    {
                        if (stripOffsetTag.FieldType == TiffFieldType.Long)
                        {
                            this.stripOffsets[i] = this.reader.ReadUInt32();
                        }
                        else
                        {
                            this.stripOffsets[i] = this.reader.ReadUInt16();
                        }
                    }
                }

                TiffField stripByteCountTag = fields[TiffFieldTag.StripByteCounts];
                if (stripByteCountTag.Count != 1 && !IsWithinStream(stripByteCountTag.Value, (long)stripByteCountTag.Count * 2))
                {
                    this.stripOffsets = null;
                    return;
                }

                this.stripByteCounts = new uint[stripByteCountTag.Count];
                if (this.stripByteCounts.Length == 1)
                {
                    this.stripByteCounts[0] = stripByteCountTag.Value;
                }
                else
                {
                    this.reader.BaseStream.Seek(stripByteCountTag.Value, SeekOrigin.Begin);
                    for (int i = 0; i < this.stripByteCounts.Length; i++)
                    {
                        if (stripByteCountTag.FieldType == TiffFieldType.Long)
                        {
                            this.stripByteCounts[i] = this.reader.ReadUInt32();
                        }
                        else
                        {
                            this.stripByteCounts[i] = this.reader.ReadUInt16();
                        }
                    }
                }

                // A count mismatch leaves no usable layout, which is signalled through
                // stripOffsets alone.
                if (this.stripByteCounts.Length != this.stripOffsets.Length)
                {
                    this.stripOffsets = null;
                }
            }
        }

        private void ReadStrips()
        {
            ReadStripLayout();

            if (this.stripOffsets != null)
            {
                // Strips are read in order, and the first one that falls outside the stream or
                // reads short ends the loop. Strips added before it are kept.
                for (int i = 0; i < this.stripOffsets.Length; i++)
                {
                    if (!IsWithinStream(this.stripOffsets[i], this.stripByteCounts[i]))
                    {
                        System.Diagnostics.Debug.WriteLine("Strip exceeds the file length.");
                        return;
                    }

                    byte[] bytes = new byte[this.stripByteCounts[i]];
                    this.reader.BaseStream.Seek(this.stripOffsets[i], SeekOrigin.Begin);
                    int readed = this.reader.BaseStream.Read(bytes, 0, bytes.Length);

                    if (readed != bytes.Length)
                    {
                        System.Diagnostics.Debug.WriteLine("Read less then specified strip length.");
                        return;
                    }

                    this.strips.Add(bytes);
                }
            }
        }

        internal void ReadColorMap()
        {
            if (fields.ContainsKey(TiffFieldTag.ColorMap))
            {
                //get palette tag                                
                TiffField paletteTag = fields[TiffFieldTag.ColorMap];
                // TIFF stores all red values, then all greens, then all blues, each as 16 bits.
                // The loops below interleave them into RGB triples for a PDF Indexed lookup table.
                if (!IsWithinStream(paletteTag.Value, (long)paletteTag.Count * 2))
                {
                    return;
                }
                
                this.colorMap = new byte[paletteTag.Count];
                int colorCount = paletteTag.Count / 3;
                this.reader.BaseStream.Seek(paletteTag.Value, SeekOrigin.Begin);

                for (int red = 0; red < colorCount; red++)
                {
                    ushort temp = (ushort)this.reader.ReadInt16();
                    // Scales 16 bits to 8 bits with rounding. 65535 gives 255, and 32768 gives
                    // 127.50 + 0.5, which becomes 128.
                    this.colorMap[3 * red] = (byte)(255 * temp / 65535.0 + 0.5);
                }

                for (int green = 0; green < colorCount; green++)
                {
                    ushort temp = (ushort)this.reader.ReadInt16 ();
                    this.colorMap[(3 * green) + 1] = (byte)(255 * temp / 65535.0 + 0.5);
                }

                for (int blue = 0; blue < colorCount; blue++)
                {
                    ushort temp = (ushort)this.reader.ReadInt16();
                    this.colorMap[(3 * blue) + 2] = (byte)(255 * temp / 65535.0 + 0.5);
                }
            }
        }

        internal void ReadBitsPerSample()
        {
            if (fields.ContainsKey(TiffFieldTag.BitsPerSample))
            {
                TiffField sampleFormatTag = fields[TiffFieldTag.BitsPerSample];
                // One value is stored inline. Otherwise Value is the offset of Count entries,
                // Short at 2 bytes each and anything else at 4.
                if (sampleFormatTag.Count == 1)
                {
                    this.BitsPerSample = new uint[1];
                    this.BitsPerSample[0] = sampleFormatTag.Value;
                }
                else
                {
                    this.reader.BaseStream.Seek(sampleFormatTag.Value, SeekOrigin.Begin);
                    
                    this.BitsPerSample = new uint[sampleFormatTag.Count];
                    
                    for (int i = 0; i < sampleFormatTag.Count; i++)
                    {
                        if (sampleFormatTag.FieldType == TiffFieldType.Short)
                        {
                            this.BitsPerSample[i] = this.reader.ReadUInt16();
                        }
                        else
                        {
                            this.BitsPerSample[i] = this.reader.ReadUInt32();
                        }
                    }
                }
            }
        }

        internal void ReadExtraSamples()
        {
            if (fields.ContainsKey(TiffFieldTag.ExtraSamples))
            {
                TiffField sSampleFormatTag = fields[TiffFieldTag.ExtraSamples];
                // Same inline-or-offset rule as BitsPerSample.
                if (sSampleFormatTag.Count == 1)
                {
                    this.ExtraSamples = new uint[1];
                    this.ExtraSamples[0] = sSampleFormatTag.Value;
                }
                else
                {
                    this.reader.BaseStream.Seek(sSampleFormatTag.Value, SeekOrigin.Begin);

                    this.ExtraSamples = new uint[sSampleFormatTag.Count];
                    for (int i = 0; i < sSampleFormatTag.Count; i++)
                    {
                        if (sSampleFormatTag.FieldType == TiffFieldType.Short)
                        {
                            this.ExtraSamples[i] = this.reader.ReadUInt16();
                        }
                        else
                        {
                            this.ExtraSamples[i] = this.reader.ReadUInt32();
                        }
                    }
                }
            }
        }

        internal PdfCosStream CreateImage(bool disposeStream)
        {
            TiffField ifdTag = null;
            this.photometric = TiffPhotometric.WhiteIsZero;

            // PhotometricInterpretation is required. Compression defaults to None and Predictor
            // defaults to 1 (no prediction) when absent.
            if (!fields.ContainsKey(TiffFieldTag.PhotometricInterpretation))
                throw new TiffDecodeException("Invalid TIFF frame, unknown colorspace.");

            ifdTag = fields[TiffFieldTag.PhotometricInterpretation];
            this.photometric = (TiffPhotometric)ifdTag.Value;


            this.compression = TiffCompression.None;

            if (fields.ContainsKey(TiffFieldTag.Compression))
            {
                TiffField compressionTag = fields[TiffFieldTag.Compression];
                this.compression = (TiffCompression)compressionTag.Value;
            }

            this.predictor = 1;

            if (fields.ContainsKey(TiffFieldTag.Predictor))
            {
                TiffField predictorTag = fields[TiffFieldTag.Predictor];
                this.predictor = (int)predictorTag.Value;
            }

            PdfCosStream retval = CreateImageStream (this.compression, this.predictor, this.photometric, disposeStream);


            // Photometric values not listed here leave ColorSpace unset.
            switch (this.photometric)
            {
                case TiffPhotometric.WhiteIsZero:
                case TiffPhotometric.BlackIsZero:
                    {
                        retval[PdfNames.ColorSpace] = PdfNames.DeviceGray;
                        break;
                    }
                case TiffPhotometric.Rgb:
                    {
                        retval[PdfNames.ColorSpace] = PdfNames.DeviceRGB;
                        break;
                    }
                // Becomes [/Indexed /DeviceRGB hival lookup]. With 768 colour-map entries there
                // are 256 colours and hival is 255. A palette image without a colour map is
                // written as gray.
                case TiffPhotometric.Palette:
                    {
                        if (this.colorMap != null)
                        {
                            //pallette
                            PdfCosStream pallette = new PdfCosStream();
                            pallette[PdfNames.Filter] = PdfNames.FlateDecode;
                            pallette.InternalStream = StreamFilters.EncodeFlate(new MemoryStream(this.colorMap));

                            PdfCosArray colorSpaceArr = new PdfCosArray();
                            colorSpaceArr.Add(PdfNames.Indexed);
                            colorSpaceArr.Add(PdfNames.DeviceRGB);
                            colorSpaceArr.Add(new PdfCosNumber(this.colorMap.Length / 3 - 1));
                            colorSpaceArr.Add(pallette);

                            retval[PdfNames.ColorSpace] = colorSpaceArr;
                        }
                        else
                        {
                            retval[PdfNames.ColorSpace] = PdfNames.DeviceGray;
                        }

                        break;
                    }
                case TiffPhotometric.Separated:
                    {
                        retval[PdfNames.ColorSpace] = PdfNames.DeviceCMYK;
                        break;
                    }
            }

            return retval;
        }

        private bool deferred;
        private TiffCompression compression;
        private TiffPhotometric photometric;
        private int predictor;
        private EndianReader reader;
        private Dictionary<TiffFieldTag, TiffField> fields;
        private byte[] colorMap;
        private uint[] bitsPerSample;
        private uint[] extraSamples;
        private List<byte[]> strips;
        private List<byte[]> tiles;
        private bool maskNonOpaque;

        private PdfCosStream CreateImageStream(TiffCompression compression, int predictor, TiffPhotometric imageType, bool disposeStream)
        {            
            PdfCosStream imageDictionary = null;
            PdfBlockStream imageData = new PdfBlockStream();

            if (!this.deferred)
            {
                imageDictionary = new PdfCosStream();
            }
            else
            {
                // The image callback closes the source only when there are no extra samples.
                // Otherwise the mask stream, which also reads the source later, receives
                // disposeStream.
                CallbackCosStream xImageDictionary = new CallbackCosStream(this.reader.BaseStream,
                                                                    this.extraSamples == null && disposeStream);
                xImageDictionary.writeCallback += this.WriteImageData;

                imageDictionary = xImageDictionary;
            }

            imageDictionary[PdfNames.Subtype] = PdfNames.Image;
            imageDictionary[PdfNames.Width] = new PdfCosNumber(this.Width);
            imageDictionary[PdfNames.Height] = new PdfCosNumber(this.Height);            
            
            if (this.bitsPerSample != null)
            {
                // BitsPerComponent is taken from the first sample only, so all samples are treated
                // as the same depth.
                imageDictionary[PdfNames.BitsPerComponent] = new PdfCosNumber(this.bitsPerSample[0]);
            }
            else
            {
                // Only CCITT data can do without BitsPerSample, and it is 1 bit. Any other
                // compression throws here.
                switch (compression)
                {
                    case TiffCompression.CcittGroup3:
                    case TiffCompression.CcittGroup4:
                    {
                        imageDictionary[PdfNames.BitsPerComponent] = new PdfCosNumber(1);
                        break;
                    }
                    default:
                        throw new TiffDecodeException("BitsPerComponent cannot be determined for TIFF image.");
                }
            }

            PdfBlockStream currentMask = null;

            // A mask buffer exists only for images with extra samples. maskNonOpaque is cleared
            // here, and SplitExtraSamples sets it once it meets an alpha below 0xFF.
            if (this.extraSamples != null)
            {
                currentMask = new PdfBlockStream();
                this.maskNonOpaque = false;
            }

            switch (compression)
            {
                case TiffCompression.None:
                {                                                           
                    // In deferred mode only the dictionary is filled here. WriteImageData supplies
                    // the Flate data at save time.
                    if (!this.deferred)
                    {
                        if (this.extraSamples != null)
                        {
                            for (int i = 0; i < strips.Count; i++)
                            {
                                MemoryStream ms = new MemoryStream(strips[i]);
                                PdfBlockStream tmpImageData = SplitExtraSamples(ms, imageType, currentMask);
                                tmpImageData.WriteTo(imageData);
                            }
                        }
                        else
                        {
                            for (int i = 0; i < strips.Count; i++)
                            {
                                imageData.Write(strips[i], 0, strips[i].Length);
                            }
                        }

                        imageData.Position = 0;
                        imageDictionary.InternalStream = StreamFilters.EncodeFlate(imageData);
                    }

                    imageDictionary[PdfNames.Filter] = PdfNames.FlateDecode;
                    break;
                }
                case TiffCompression.AdobeDeflate:
                case TiffCompression.Deflate:
                {                    
                    if (!this.deferred)
                    {
                        for (int i = 0; i < strips.Count; i++)
                        {
                            MemoryStream ms = new MemoryStream(strips[i]);
                            PdfBlockStream interleavedData = StreamFilters.DecodeFlate(ms);

                            if (this.extraSamples != null)
                            {
                                interleavedData = SplitExtraSamples(interleavedData, imageType, currentMask);
                            }

                            interleavedData.WriteTo(imageData);
                        }

                        imageData.Position = 0;
                        imageDictionary.InternalStream = StreamFilters.EncodeFlate(imageData);
                    }

                    imageDictionary[PdfNames.Filter] = PdfNames.FlateDecode;
                    break;
                }
                case TiffCompression.Lzw:
                {
                    if (!this.deferred)
                    {
                        PdfCosDictionary imageParms = new PdfCosDictionary();
                        // Colors counts every sample, extra samples included, so the predictor is
                        // undone on whole pixels before the alpha is split off.
                        imageParms[PdfNames.Colors] = new PdfCosNumber(this.bitsPerSample.Length);
                        imageParms[PdfNames.BitsPerComponent] = new PdfCosNumber(this.bitsPerSample[0]);
                        imageParms[PdfNames.Columns] = imageDictionary[PdfNames.Width];
                        imageParms[PdfNames.Predictor] = new PdfCosNumber(2);

                        LzwDecoder imageDecoder = new LzwDecoder(null);                        

                        for (int i = 0; i < strips.Count; i++)
                        {
                            // Each strip is decoded from a fresh LZW state because TIFF compresses
                            // strips independently.
                            imageDecoder.Initialize(null, false);
                            PdfBlockStream tmpImageData = imageDecoder.Decode(new MemoryStream(strips[i]));
                            // The predictor is undone per strip, and rows never cross strips.
                            if (predictor == 2)
                            {
                                tmpImageData = StreamFilters.ApplyPredictor(tmpImageData, imageParms);
                            }
                            if (this.extraSamples != null)
                            {
                                tmpImageData = SplitExtraSamples(tmpImageData, imageType, currentMask);
                            }

                            tmpImageData.WriteTo(imageData);
                        }

                        imageData.Position = 0;
                        imageDictionary.InternalStream = StreamFilters.EncodeFlate(imageData);
                    }

                    imageDictionary[PdfNames.Filter] = PdfNames.FlateDecode;
                    break;
                }
                case TiffCompression.CcittRle:
                case TiffCompression.CcittGroup3:
                case TiffCompression.CcittGroup4:
                {
                    PdfCosDictionary imageParms = new PdfCosDictionary();
                    imageParms[PdfNames.Columns] = new PdfCosNumber(this.Width);
                    imageParms[PdfNames.K] = new PdfCosNumber(compression == TiffCompression.CcittRle ? 1 : compression == TiffCompression.CcittGroup3 ? 0 : -1);

                    if (imageType == TiffPhotometric.WhiteIsZero)
                    {
                        imageParms[PdfNames.BlackIs1] = new PdfCosBoolean(true);
                    }
                        
                                        
                    if (!this.deferred)
                    {
                        // Group 4 data is decoded from all strips at once, with RowsPerStrip
                        // defaulting to 0 and FillOrder to 1. The other CCITT kinds are decoded
                        // strip by strip, with the decoder reset between strips.
                        if (compression == TiffCompression.CcittGroup4)
                        {
                            int rowsPerStrip = 0;
                            int fillOrder = 1;

                            if (fields.ContainsKey(TiffFieldTag.RowsPerStrip))
                            {
                                rowsPerStrip = (int)fields[TiffFieldTag.RowsPerStrip].Value;
                            }

                            if (fields.ContainsKey(TiffFieldTag.FillOrder))
                            {
                                fillOrder = (int)fields[TiffFieldTag.FillOrder].Value;
                            }

                            FaxDecoder strip = new FaxDecoder(compression, this.Width, this.Height, rowsPerStrip, strips, fillOrder);
                            imageData = strip.Decode();
                        }
                        else
                        {
                            if (fields.ContainsKey(TiffFieldTag.RowsPerStrip))
                            {
                                imageParms[PdfNames.Rows] = new PdfCosNumber(fields[TiffFieldTag.RowsPerStrip].Value);
                            }

                            CcittFaxDecoder strip = new CcittFaxDecoder(imageParms);

                            for (int i = 0; i < strips.Count; i++)
                            {
                                PdfBlockStream tmpImageData = strip.Decode(new MemoryStream(strips[i]));

                                tmpImageData.WriteTo(imageData);
                                strip.Reset();
                            }

                            // Rows was only needed to decode the input. It is cleared because the
                            // same dictionary is reused as the output DecodeParms.
                            imageParms[PdfNames.Rows] = null;
                        }

                        imageData.Position = 0;

                        // The decoded bitmap is encoded again. The parameters below describe that
                        // new data, not the TIFF input.
                        CcittEncoder ccittEncoder = new CcittEncoder (Width, Height, imageData);
                        imageDictionary.InternalStream = ccittEncoder.Encode ();
                    }

                    imageDictionary[PdfNames.Filter] = PdfNames.CCITTFaxDecode;

                    // K = -1 and BlackIs1 = false match the data produced by the encoder above,
                    // replacing the input values.
                    imageParms[PdfNames.K] = new PdfCosNumber(-1);
                    imageParms[PdfNames.BlackIs1] = new PdfCosBoolean(false);

                    imageDictionary[PdfNames.DecodeParms] = imageParms;

                    break;
                }
                case TiffCompression.OldJpeg:
                case TiffCompression.Jpeg:
                    break;
            }

            // If every alpha was 0xFF, the mask is emptied so no SMask is attached.
            if (currentMask != null && !this.maskNonOpaque)
            {
                currentMask.SetLength(0);
            }

            // In deferred mode the alpha values are unknown until save, so a mask is always
            // attached when extra samples exist.
            if ((currentMask != null && currentMask.Length > 0) || (this.deferred && this.extraSamples != null))
            {
                PdfCosStream maskDictionary = null;

                if (this.deferred)
                {
                    CallbackCosStream xMaskDictionary = new CallbackCosStream(this.reader.BaseStream, disposeStream);
                    xMaskDictionary.writeCallback += this.WriteMaskData;

                    maskDictionary = xMaskDictionary;
                }
                else
                {
                    maskDictionary = new PdfCosStream();
                }

                maskDictionary[PdfNames.Width] = new PdfCosNumber(this.Width);
                maskDictionary[PdfNames.Height] = new PdfCosNumber(this.Height);
                // The soft mask is one 8-bit gray sample per pixel, taken from the first extra
                // sample.
                maskDictionary[PdfNames.BitsPerComponent] = new PdfCosNumber(8);
                maskDictionary[PdfNames.Subtype] = PdfNames.Image;
                maskDictionary[PdfNames.ColorSpace] = PdfNames.DeviceGray;
                maskDictionary[PdfNames.Filter] = PdfNames.FlateDecode;

                if (!this.deferred)
                {
                    maskDictionary.InternalStream = StreamFilters.EncodeFlate(currentMask);
                }

                imageDictionary[PdfNames.SMask] = maskDictionary;
            }

            return imageDictionary;
        }

        /// <summary>
        /// Works one row at a time. A row is samples-per-pixel × width bytes, which assumes 8 bits
        /// per sample. Colour bytes go to the result, and the byte right after them goes to the
        /// mask. Example: RGBA with width 2 reads 8 bytes, writes 6 colour bytes, and takes alpha
        /// from bytes 3 and 7.
        /// </summary>
        private PdfBlockStream SplitExtraSamples(Stream inputStream, TiffPhotometric metadata, Stream outputMask)
        {
            PdfBlockStream tmpBlockStream = new PdfBlockStream();
            int copyStep = 0;
            int splitStep = 0;
            int columnCount = Width;
            bool nonOpaqueFound = false;
            
            // RGB has 3 colour samples, Separated has 4, and everything else has 1.
            int colorCount = metadata == TiffPhotometric.Rgb ? 3 : (metadata == TiffPhotometric.Separated ? 4 : 1);
            copyStep = bitsPerSample.Length * columnCount;
            splitStep = colorCount * columnCount;

            byte[] inBuf = new byte[copyStep];
            byte[] outBuf = new byte[splitStep];
           
            while (inputStream.Read(inBuf, 0, inBuf.Length) > 0)
            {
                for (int i = 0; i < columnCount; i++)
                {
                    Array.Copy(inBuf, i * bitsPerSample.Length, outBuf, colorCount * i, colorCount);
                }

                if (outputMask != null)
                {
                    for (int i = 0; i < columnCount; i++)
                    {
                        outputMask.WriteByte(inBuf[(bitsPerSample.Length * i) + colorCount]);
                        if (inBuf[(bitsPerSample.Length * i) + colorCount] != 0xFF)
                        {
                            nonOpaqueFound = true;
                        }
                    }                                          
                }

                tmpBlockStream.Write(outBuf, 0, outBuf.Length);
            }

            if (nonOpaqueFound)
            {
                this.maskNonOpaque = true;
            }

            return tmpBlockStream;
        }

        /// <summary>
        /// Save-time callback for deferred images. It reads the strip layout itself, so it does not
        /// depend on ReadImageData having run.
        /// </summary>
        private void WriteImageData(Stream inputStream, SaveContext fencoder, long fd)
        {
            ReadStripLayout();

            if (this.stripOffsets == null)
            {
                return;
            }

            byte[] dataBuf = new byte[0x100000];
            byte[] pixelBuf = new byte[0x100000];
            byte[] mbuf = new byte[0x500000];
            // Compressed output lands in mbuf. Resetting ms.Position to 0 before each write leaves
            // exactly that write's output in mbuf[0, Position), which is then encrypted and sent
            // on.
            MemoryStream ms = new MemoryStream(mbuf);

            ZlibStream pixelReader = new ZlibStream(ms, ZlibMode.Compress, ZlibCompressionLevel.Default);
            int readed = 0;

            switch (this.compression)
            {
                case TiffCompression.None:
                    {
                        // Encryption is begun once for the whole stream and ended only after the
                        // compressor's final bytes have been written.
                        fencoder.SecurityHandler.BeginStreamEncryption((int)fd, 0);

                        for (int i = 0; i < this.stripOffsets.Length; i++)
                        {
                            inputStream.Seek(this.stripOffsets[i], SeekOrigin.Begin);                            
                            SubStream bytesReader = new SubStream(inputStream, this.stripByteCounts[i]);
                            readed = bytesReader.Read(dataBuf, 0, dataBuf.Length);

                            while (readed > 0)
                            {
                                if (this.extraSamples != null)
                                {   
                                    int pixelIndex = 0;
                                    // Steps of 4 assume 8-bit RGB plus one alpha byte per pixel.
                                    // Only the first three bytes of each pixel are kept.
                                    for (int n = 0; n < readed; n += 4)
                                    {
                                        //copy RGB groups
                                        pixelBuf[pixelIndex++] = dataBuf[n + 0];
                                        pixelBuf[pixelIndex++] = dataBuf[n + 1];
                                        pixelBuf[pixelIndex++] = dataBuf[n + 2];
                                    }

                                    ms.Position = 0;
                                    pixelReader.Write(pixelBuf, 0, pixelIndex);

                                    fencoder.SecurityHandler.EncryptToStream(mbuf, 0, (int)ms.Position, fencoder.OutputStream);
                                }
                                else
                                {
                                    ms.Position = 0;
                                    pixelReader.Write(dataBuf, 0, readed);
                                    fencoder.SecurityHandler.EncryptToStream(mbuf, 0, (int)ms.Position, fencoder.OutputStream);
                                }

                                readed = bytesReader.Read(dataBuf, 0, dataBuf.Length);
                            }
                        }

                        //process remaining bits
                        ms.Position = 0;
                        // Finish flushes what the compressor still buffers. Those bytes must be
                        // written before encryption ends.
                        pixelReader.Finish();
                        pixelReader.Close();
                        fencoder.SecurityHandler.EncryptToStream(mbuf, 0, (int)ms.Position, fencoder.OutputStream);
                        fencoder.SecurityHandler.EndStreamEncryption(fencoder.OutputStream);
                        break;
                    }
                case TiffCompression.AdobeDeflate:
                case TiffCompression.Deflate:
                    {                        
                        byte[] outBuf = null;
                        long outCount = 0;
                        PdfMemoryStream outStream = new PdfMemoryStream(0x800000);//8MB output buffer                        
                        ZlibStream packBitsReader = new ZlibStream(outStream, ZlibMode.Decompress, ZlibCompressionLevel.Default);

                        fencoder.SecurityHandler.BeginStreamEncryption((int)fd, 0);

                        for (int i = 0; i < this.stripOffsets.Length; i++)
                        {
                            inputStream.Seek(this.stripOffsets[i], SeekOrigin.Begin);                            
                            SubStream bytesReader = new SubStream(inputStream, this.stripByteCounts[i]);
                            readed = bytesReader.Read(dataBuf, 0, dataBuf.Length);

                            while (readed > 0)
                            {
                                // outStream is rewound before each write, so Buffer[0, Position)
                                // holds only the bytes inflated from this chunk.
                                outStream.Position = 0;
                                packBitsReader.Write(dataBuf, 0, readed);
                                outBuf = outStream.Buffer;
                                outCount = outStream.Position;

                                if (this.extraSamples != null)
                                {
                                    int pixelIndex = 0;
                                    for (int n = 0; n < outCount; n += 4)
                                    {
                                        // Flushes pixelBuf before it would overflow. A chunk can
                                        // inflate to more bytes than the buffer holds.
                                        if (pixelIndex + 3 > pixelBuf.Length)
                                        {
                                            ms.Position = 0;
                                            pixelReader.Write(pixelBuf, 0, pixelIndex);
                                            fencoder.SecurityHandler.EncryptToStream(mbuf, 0, (int)ms.Position, fencoder.OutputStream);
                                            pixelIndex = 0;
                                        }
                                        //copy RGB groups
                                        pixelBuf[pixelIndex++] = outBuf[n + 0];
                                        // The inflated chunk can end partway through a pixel, so
                                        // only the bytes that exist are copied.
                                        if (n + 1 < outCount)
                                        {
                                            pixelBuf[pixelIndex++] = outBuf[n + 1];
                                        }
                                        if (n + 2 < outCount)
                                        {
                                            pixelBuf[pixelIndex++] = outBuf[n + 2];
                                        }
                                    }

                                    ms.Position = 0;
                                    pixelReader.Write(pixelBuf, 0, pixelIndex);

                                    fencoder.SecurityHandler.EncryptToStream(mbuf, 0, (int)ms.Position, fencoder.OutputStream);
                                }
                                else
                                {
                                    ms.Position = 0;
                                    pixelReader.Write(outBuf, 0, (int)outCount);
                                    fencoder.SecurityHandler.EncryptToStream(mbuf, 0, (int)ms.Position, fencoder.OutputStream);
                                }

                                readed = bytesReader.Read(dataBuf, 0, dataBuf.Length);
                            }

                            outStream.Position = 0;
                            // Finish flushes inflated bytes still held after the strip's last
                            // input. Those bytes are handled like any other chunk.
                            packBitsReader.Finish();
                            packBitsReader.Close();

                            outBuf = outStream.Buffer;
                            outCount = outStream.Position;
                            if (outCount > 0)
                            {
                                if (this.extraSamples != null)
                                {
                                    int pixelIndex = 0;
                                    for (int n = 0; n < outCount; n += 4)
                                    {
                                        //copy RGB groups
                                        pixelBuf[pixelIndex++] = outBuf[n + 0];
                                        if (n + 1 < outCount)
                                        {
                                            pixelBuf[pixelIndex++] = outBuf[n + 1];
                                        }
                                        if (n + 2 < outCount)
                                        {
                                            pixelBuf[pixelIndex++] = outBuf[n + 2];
                                        }
                                    }

                                    ms.Position = 0;
                                    pixelReader.Write(pixelBuf, 0, pixelIndex);

                                    fencoder.SecurityHandler.EncryptToStream(mbuf, 0, (int)ms.Position, fencoder.OutputStream);
                                }
                                else
                                {
                                    ms.Position = 0;
                                    pixelReader.Write(outBuf, 0, (int)outCount);
                                    fencoder.SecurityHandler.EncryptToStream(mbuf, 0, (int)ms.Position, fencoder.OutputStream);
                                }
                            }
                        }

                        //process remaining bits
                        ms.Position = 0;
                        pixelReader.Finish();
                        pixelReader.Close();
                        fencoder.SecurityHandler.EncryptToStream(mbuf, 0, (int)ms.Position, fencoder.OutputStream);
                        fencoder.SecurityHandler.EndStreamEncryption(fencoder.OutputStream);
                        break;
                    }
                case TiffCompression.Lzw:
                    {
                        //buffer for field delta predictor inverter
                        MemoryStream ims = new MemoryStream(dataBuf);
                        PdfMemoryStream outStream = new PdfMemoryStream(0x800000);
                        LzwDecoder flatePredictorDecoder = new LzwDecoder(null, true);
                        byte[] outBuf = null;
                        long outCount = 0;

                        //for field delta prediction the value of each row is calculated seperately
                        int[] fpPredictors = new int[4];//fp prediction value for color channel
                        int inBytes = 0;
                        int fpChannelIndex = 0;
                        //set per colorspace below
                        int fpStride = 0;

                            //special handle to stride size
                        switch (this.photometric)
                        {
                            case TiffPhotometric.Rgb:
                                fpStride = 3;
                                break;
                            case TiffPhotometric.Separated:
                                fpStride = 4;
                                break;
                            default:
                                fpStride = 1;
                                break;
                        }

                            //add 1 to stride if we have transparency channel
                        if (this.extraSamples != null)
                        {
                            fpStride++;
                        }

                        int ImageWidth = this.Width;

                        fencoder.SecurityHandler.BeginStreamEncryption((int)fd, 0);

                        for (int i = 0; i < this.stripOffsets.Length; i++)
                        {
                                //cleanly rest the fp predictors and in flatePredictorDecoder fields
                            fpPredictors[0] = fpPredictors[1] = fpPredictors[2] = fpPredictors[3] = 0;
                            inBytes = 0;
                            fpChannelIndex = 0;
                            flatePredictorDecoder.Initialize(null, true);
                            flatePredictorDecoder.Reset();

                            inputStream.Seek(this.stripOffsets[i], SeekOrigin.Begin);                            
                            SubStream bytesReader = new SubStream(inputStream, this.stripByteCounts[i]);
                            readed = bytesReader.Read(dataBuf, 0, dataBuf.Length);

                            while (readed > 0)
                            {
                                ims.Position = 0;

                                outStream.Position = 0;
                                flatePredictorDecoder.ProcessProject();
                                flatePredictorDecoder.Decode(ims, outStream);

                                outBuf = outStream.Buffer;
                                outCount = outStream.Position;

                                    //process fp, theoretically there is no filter which will produce multiple filter-blocks so fp is not reset at new block
                                if (this.predictor == 2)
                                {
                                    for (int n = 0; n < outCount; n++)
                                    {
                                        fpChannelIndex = n % fpStride;
                                        // Undoes horizontal differencing: each byte is added to
                                        // the previous byte of the same channel, mod 256. Example:
                                        // RGB bytes 10,5,3 then 2,1,1 give 10,5,3 then 12,6,4.
                                        outBuf[n] = (byte)((outBuf[n] + fpPredictors[fpChannelIndex]) % 256);
                                        fpPredictors[fpChannelIndex] = outBuf[n];
                                        inBytes++;

                                            //check and end fp if the end of the line (row) is reached
                                        inBytes %= (ImageWidth * fpStride);

                                        if (inBytes == 0)
                                        {
                                                //reset fp predictions on new row
                                            fpPredictors[0] = fpPredictors[1] = fpPredictors[2] = fpPredictors[3] = 0;
                                            inBytes = 0;
                                            fpChannelIndex = 0;
                                        }
                                    }
                                }

                                if (this.extraSamples != null)
                                {
                                    int pixelIndex = 0;
                                    for (int n = 0; n < outCount; n += 4)
                                    {
                                        if (pixelIndex + 3 > pixelBuf.Length)
                                        {
                                            ms.Position = 0;
                                            pixelReader.Write(pixelBuf, 0, pixelIndex);
                                            fencoder.SecurityHandler.EncryptToStream(mbuf, 0, (int)ms.Position, fencoder.OutputStream);
                                            pixelIndex = 0;
                                        }
                                            //copy RGB groups
                                        pixelBuf[pixelIndex++] = outBuf[n + 0];
                                        if (n + 1 < outCount)
                                        {
                                            pixelBuf[pixelIndex++] = outBuf[n + 1];
                                        }
                                        if (n + 2 < outCount)
                                        {
                                            pixelBuf[pixelIndex++] = outBuf[n + 2];
                                        }
                                    }

                                    ms.Position = 0;
                                    pixelReader.Write(pixelBuf, 0, pixelIndex);

                                    fencoder.SecurityHandler.EncryptToStream(mbuf, 0, (int)ms.Position, fencoder.OutputStream);
                                }
                                else
                                {
                                    ms.Position = 0;
                                    pixelReader.Write(outBuf, 0, (int)outCount);
                                    fencoder.SecurityHandler.EncryptToStream(mbuf, 0, (int)ms.Position, fencoder.OutputStream);
                                }

                                readed = bytesReader.Read(dataBuf, 0, dataBuf.Length);
                            }
                        }

                            //process remaining bits
                        ms.Position = 0;
                        pixelReader.Finish();
                        pixelReader.Close();
                        fencoder.SecurityHandler.EncryptToStream(mbuf, 0, (int)ms.Position, fencoder.OutputStream);
                        fencoder.SecurityHandler.EndStreamEncryption(fencoder.OutputStream);
                        break;
                    }
            }
        }

        /// <summary>
        /// Save-time callback for the soft mask. It reuses the strip layout cached by the image
        /// callback when one exists.
        /// </summary>
        private void WriteMaskData(Stream inputStream, SaveContext fencoder, long fd)
        {      
            if (this.stripOffsets == null)
            {
                ReadStripLayout();
            }

            if (this.stripOffsets == null)
            {
                return;
            }

            byte[] dataBuf = new byte[0x10000];
            byte[] pixelBuf = new byte[0x10000];
            int pixels = 0;
            byte[] mbuf = new byte[0x15F90];
            MemoryStream ms = new MemoryStream(mbuf);
            
            ZlibStream pixelReader = 
            new ZlibStream (ms, ZlibMode.Compress, ZlibCompressionLevel.Default);
            int readed = 0;
            
            switch (this.compression)
            {
                case TiffCompression.None:
                    {
                        fencoder.SecurityHandler.BeginStreamEncryption((int)fd, 0);

                        for (int i = 0; i < this.stripOffsets.Length; i++)
                        {
                            inputStream.Seek(this.stripOffsets[i], SeekOrigin.Begin);                            
                            SubStream bytesReader = new SubStream(inputStream, this.stripByteCounts[i]);
                            readed = bytesReader.Read(dataBuf, 0, dataBuf.Length);

                            while (readed > 0)
                            {
                                pixels = 0;
                                // Alpha is the fourth byte of each 4-byte pixel.
                                for (int n = 0; n < readed; n += 4)
                                {
                                    //read alpha components only
                                    pixelBuf[pixels++] = dataBuf[n + 3];
                                }

                                ms.Position = 0;
                                pixelReader.Write(pixelBuf, 0, pixels);

                                fencoder.SecurityHandler.EncryptToStream(mbuf, 0, (int)ms.Position, fencoder.OutputStream);

                                readed = bytesReader.Read(dataBuf, 0, dataBuf.Length);
                            }
                        }

                        //process remaining bits
                        ms.Position = 0;
                        pixelReader.Finish();
                        pixelReader.Close();
                        fencoder.SecurityHandler.EncryptToStream(mbuf, 0, (int)ms.Position, fencoder.OutputStream);
                        fencoder.SecurityHandler.EndStreamEncryption(fencoder.OutputStream);
                        break;
                    }
                case TiffCompression.AdobeDeflate:
                case TiffCompression.Deflate:
                    {                      
                        byte[] outBuf = null;
                        long outCount = 0;
                        PdfMemoryStream outStream = new PdfMemoryStream(0x800000);//8MB output buffer                        
                        ZlibStream packBitsReader = new ZlibStream(outStream, ZlibMode.Decompress, ZlibCompressionLevel.Default);

                        fencoder.SecurityHandler.BeginStreamEncryption((int)fd, 0);

                        for (int i = 0; i < this.stripOffsets.Length; i++)
                        {
                            inputStream.Seek(this.stripOffsets[i], SeekOrigin.Begin);                            
                            SubStream bytesReader = new SubStream(inputStream, this.stripByteCounts[i]);
                            readed = bytesReader.Read(dataBuf, 0, dataBuf.Length);

                            while (readed > 0)
                            {
                                outStream.Position = 0;
                                packBitsReader.Write(dataBuf, 0, readed);
                                outBuf = outStream.Buffer;
                                outCount = outStream.Position;

                                pixels = 0;
                                for (int n = 0; n < outCount; n += 4)
                                {
                                    // Flushes the alpha buffer when it is full, before the next
                                    // byte is added.
                                    if (pixels == pixelBuf.Length)
                                    {
                                        ms.Position = 0;
                                        pixelReader.Write(pixelBuf, 0, pixels);
                                        fencoder.SecurityHandler.EncryptToStream(mbuf, 0, (int)ms.Position, fencoder.OutputStream);
                                        pixels = 0;
                                    }
                                    // The last pixel of a chunk may be incomplete, and its alpha
                                    // is skipped when byte 3 is missing.
                                    if (n + 3 < outCount)
                                    {
                                        //read alpha components only
                                        pixelBuf[pixels++] = outBuf[n + 3];
                                    }
                                }

                                ms.Position = 0;
                                pixelReader.Write(pixelBuf, 0, pixels);

                                fencoder.SecurityHandler.EncryptToStream(mbuf, 0, (int)ms.Position, fencoder.OutputStream);

                                readed = bytesReader.Read(dataBuf, 0, dataBuf.Length);
                            }

                            outStream.Position = 0;
                            packBitsReader.Finish();
                            packBitsReader.Close();

                            outBuf = outStream.Buffer;
                            outCount = outStream.Position;
                            if (outCount > 0)
                            {
                                pixels = 0;
                                for (int n = 0; n < outCount; n += 4)
                                {
                                    if (n + 3 < outCount)
                                    {
                                        //read alpha components only
                                        pixelBuf[pixels++] = outBuf[n + 3];
                                    }
                                }

                                ms.Position = 0;
                                pixelReader.Write(pixelBuf, 0, pixels);

                                fencoder.SecurityHandler.EncryptToStream(mbuf, 0, (int)ms.Position, fencoder.OutputStream);
                            }
                        }

                        //process remaining bits
                        ms.Position = 0;
                        pixelReader.Finish();
                        pixelReader.Close();
                        fencoder.SecurityHandler.EncryptToStream(mbuf, 0, (int)ms.Position, fencoder.OutputStream);
                        fencoder.SecurityHandler.EndStreamEncryption(fencoder.OutputStream);
                        break;
                    }
                case TiffCompression.Lzw:
                    {                     
                        //buffer for field delta predictor inverter
                        MemoryStream ims = new MemoryStream(dataBuf);
                        PdfMemoryStream outStream = new PdfMemoryStream(0x800000);
                        LzwDecoder flatePredictorDecoder = new LzwDecoder(null, true);
                        byte[] outBuf = null;
                        long outCount = 0;

                        //for field delta prediction the value of each row is calculated seperately
                        int[] fpPredictors = new int[4];//fp prediction value for color channel
                        int inBytes = 0;
                        int fpChannelIndex = 0;
                        // This stride is fixed at 3, plus one for extra samples, so the mask path
                        // assumes RGB colour.
                        int fpStride = 3;
                        //add 1 to stride if we have transparency channel
                        if (this.extraSamples != null)
                        {
                            fpStride++;
                        }

                        int ImageWidth = this.Width;

                        fencoder.SecurityHandler.BeginStreamEncryption((int)fd, 0);

                        for (int i = 0; i < this.stripOffsets.Length; i++)
                        {
                            //cleanly rest the fp predictors and in flatePredictorDecoder fields
                            fpPredictors[0] = fpPredictors[1] = fpPredictors[2] = fpPredictors[3] = 0;
                            inBytes = 0;
                            fpChannelIndex = 0;
                            flatePredictorDecoder.Initialize(null, true);
                            flatePredictorDecoder.Reset();

                            inputStream.Seek(this.stripOffsets[i], SeekOrigin.Begin);                            
                            SubStream bytesReader = new SubStream(inputStream, this.stripByteCounts[i]);
                            readed = bytesReader.Read(dataBuf, 0, dataBuf.Length);

                            while (readed > 0)
                            {
                                ims.Position = 0;
                                outStream.Position = 0;
                                flatePredictorDecoder.Decode(ims, outStream);

                                outBuf = outStream.Buffer;
                                outCount = outStream.Position;

                                    //process fp, theoretically there is no filter which will produce multiple filter-blocks so fp is not reset at new block
                                if (this.predictor == 2)
                                {
                                    for (int n = 0; n < outCount; n++)
                                    {
                                        fpChannelIndex = n % fpStride;
                                        outBuf[n] = (byte)((outBuf[n] + fpPredictors[fpChannelIndex]) % 256);
                                        fpPredictors[fpChannelIndex] = outBuf[n];
                                        inBytes++;

                                            //check and end fp if the end of the line (row) is reached
                                        inBytes %= (ImageWidth * fpStride);

                                        if (inBytes == 0)
                                        {
                                                //reset fp predictions on new row
                                            fpPredictors[0] = fpPredictors[1] = fpPredictors[2] = fpPredictors[3] = 0;
                                            inBytes = 0;
                                            fpChannelIndex = 0;
                                        }
                                    }
                                }
                                pixels = 0;
                                for (int n = 0; n < outCount; n += 4)
                                {
                                    if (pixels == pixelBuf.Length)
                                    {
                                        ms.Position = 0;
                                        pixelReader.Write(pixelBuf, 0, pixels);
                                        fencoder.SecurityHandler.EncryptToStream(mbuf, 0, (int)ms.Position, fencoder.OutputStream);
                                        pixels = 0;
                                    }
                                    if (n + 3 < outCount)
                                    {
                                        //read alpha components only
                                        pixelBuf[pixels++] = outBuf[n + 3];
                                    }
                                }

                                ms.Position = 0;
                                pixelReader.Write(pixelBuf, 0, pixels);

                                fencoder.SecurityHandler.EncryptToStream(mbuf, 0, (int)ms.Position, fencoder.OutputStream);

                                readed = bytesReader.Read(dataBuf, 0, dataBuf.Length);
                            }
                        }

                            //process remaining bits
                        ms.Position = 0;
                        pixelReader.Finish();
                        pixelReader.Close();
                        fencoder.SecurityHandler.EncryptToStream(mbuf, 0, (int)ms.Position, fencoder.OutputStream);
                        fencoder.SecurityHandler.EndStreamEncryption(fencoder.OutputStream);
                        break;
                    }
            }
        }
    }
}

/*
 * Turns the bytes from GetData into a DataMatrix symbol and draws it through the base class
 * renderer. EncodeData picks an encoder, either the one set in DataEncoding or one detected from
 * the bytes. FindSymbolAttributes then chooses the row of the symbolAttributes table that will
 * hold the encoded codewords. Render pads those codewords, appends Reed-Solomon check codewords
 * and plots modules from a placement map. GetActualWidth and GetActualHeight repeat the encoding
 * and table lookup, so the size they report matches the symbol Render would draw, and both return
 * 0 when no entry fits. The _size and _encoding fields are this class's only instance fields and
 * are read again on every one of these calls.
 */
using System;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Represents a DataMatrix barcode.
    /// </summary>
    public class PdfDataMatrixBarcode : Pdf2DBarcode
    {
        /// <summary>
        /// Creates a new instance of the PdfDataMatrixBarcode class.
        /// </summary>
        public PdfDataMatrixBarcode()
        {
            // With Auto, FindSymbolAttributes picks the first table entry large enough. ASCII is
            // used as given by DetermineEncoding rather than detected.
            _size = DataMatrixBarcodeSize.Auto;
            _encoding = DataMatrixEncoding.ASCII;
            // Sets a one-module default quiet zone on all four sides.
            QuietZones.Left = QuietZones.Right = QuietZones.Top = QuietZones.Bottom = 1;
        }

        /// <summary>
        /// Gets and sets the size of the DataMatrix barcode.
        /// </summary>
        public DataMatrixBarcodeSize BarcodeSize
        {
            get { return _size; }
            set { _size = value; }
        }

        /// <summary>
        /// Gets and sets the Data encoding type.
        /// </summary>
        public DataMatrixEncoding DataEncoding
        {
            get { return _encoding; }
            set { _encoding = value; }
        }

        /// <summary>
        /// Returns the actual width of a barcode.
        /// </summary>
        /// <returns>Actual barcode width.</returns>
        protected override double GetActualWidth()
        {
            double width = 0;
            // Encoding and the table lookup are redone on every call, so the width always follows
            // the current data, BarcodeSize and DataEncoding.
            var data = EncodeData();
            DataMatrixSymbolAttributes attribs = FindSymbolAttributes(data);
            if (attribs != null)
                width = (attribs.SymbolColumns * xDimension) + (QuietZoneLeft + QuietZoneRight) * xDimension;
            return width;
        }

        /// <summary>
        /// Returns the actual height of a barcode.
        /// </summary>
        /// <returns>Actual barcode height.</returns>
        protected override double GetActualHeight()
        {
            double height = 0;
            var data = EncodeData();
            DataMatrixSymbolAttributes attribs = FindSymbolAttributes(data);
            if (attribs != null)
                height = (attribs.SymbolRows * xDimension) + (QuietZoneTop + QuietZoneBottom) * xDimension;
            return height;
        }

        /// <summary>
        /// Apply randomization formula in accordance with ISO/IEC16022
        /// </summary>
        public byte Randomize253State(int padCodeword, int position)
        {
            // Pseudo-random value in 1..253 taken from the 1-based position. For example, position
            // 5 gives 149*6 = 894, 894 % 253 = 135, plus 1 is 136.
            int pseudoRandom = ((149 * (position + 1)) % 253) + 1;
            int tempVariable = padCodeword + pseudoRandom;
            // Sums above 254 wrap by subtracting 254, so for a pad value of 129 the result stays
            // within 1..254. With position 5, 129 + 136 = 265 becomes 11.
            if (tempVariable <= 254)
                return (byte)tempVariable;
            else
                return (byte)(tempVariable - 254);
        }

        /// <summary>
        /// Determines the correct encoding even if not specified.
        /// </summary>
        private DataMatrixEncoding DetermineEncoding()
        {
            var encoding = DataMatrixEncoding.ASCII;
            if (_encoding != DataMatrixEncoding.Auto)
                encoding = _encoding; //just use the specified encoding
            else
            {
                // Auto detection: numeric stays true only if every byte is an ASCII digit
                // (48..57). base256 is set once a fourth byte above 127 is seen, which also ends
                // the scan. Empty data leaves numeric true and so selects Numeric.
                bool numeric = true;
                bool base256 = false;
                int extended = 0;
                byte[] barcodeData = GetData();
                for (int i = 0; i < barcodeData.Length; i++)
                {
                    if (barcodeData[i] < 48 || barcodeData[i] > 57)
                        numeric = false;
                    if (barcodeData[i] > 127)
                    {
                        extended++;
                        if (extended > 3)
                        {
                            base256 = true;
                            break;
                        }
                    }
                }

                //see if numeric first
                if (numeric)
                    encoding = DataMatrixEncoding.Numeric;
                //then extended
                else if (base256)
                    encoding = DataMatrixEncoding.Base256;
                else
                    encoding = DataMatrixEncoding.ASCII;
            }
            return encoding;
        }

        /// <summary>
        /// Calls the correct bits generation routine 
        /// </summary>
        private DataMatrixEncoder CreateEncoder(DataMatrixEncoding barcodeEncoding)
        {
            DataMatrixEncoder outputBits = null;
            // Numeric and Base256 get their own encoders. ASCII, Auto and any other value fall
            // through to the ASCII encoder.
            switch (barcodeEncoding)
            {
                case DataMatrixEncoding.Numeric:
                    outputBits = new DataMatrixNumericEncoder();
                    break;
                case DataMatrixEncoding.Base256:
                    outputBits = new DataMatrixBase256Encoder();
                    break;
                default:
                    outputBits = new DataMatrixAsciiEncoder();
                    break;
            }
            return outputBits;
        }

        /// <summary>
        /// Runs DetermineEncoding and the matching encoder over GetData, producing the data
        /// codewords that FindSymbolAttributes sizes and AddErrorCorrection pads.
        /// </summary>
        private byte[] EncodeData()
        {
            var encoding = DetermineEncoding();
            DataMatrixEncoder result = CreateEncoder(encoding);
            return result.Encode(GetData());
        }
        /// <summary>
        /// Get attributes for the barcode
        /// </summary>
        /// <param name="data">data to encode</param>
        /// <returns>attributes object</returns>
        private DataMatrixSymbolAttributes FindSymbolAttributes(byte[] data)
        {
            DataMatrixSymbolAttributes barcodeAttrib = null;
            // With a fixed size the enum value is used directly as an index into symbolAttributes,
            // so the enum order must match the table order. Data longer than that entry's
            // DataCodewords yields null.
            if (_size != DataMatrixBarcodeSize.Auto)
            {
                barcodeAttrib = symbolAttributes[(int)_size];
                if (data.Length > barcodeAttrib.DataCodewords)
                    barcodeAttrib = null;
            }
            else
            {
                // Auto takes the first entry, in table order, whose DataCodewords is at least the
                // data length. If none fits, null is returned, so Render throws and the size
                // getters return 0.
                for (int i = 0; i < symbolAttributes.Length; i++)
                {
                    if (data.Length <= symbolAttributes[i].DataCodewords)
                    {
                        barcodeAttrib = symbolAttributes[i];
                        break;
                    }
                }
            }
            return barcodeAttrib;
        }

        /// <summary>
        /// Fills up data part of the barcode with appropriate padding codewords.
        /// </summary>
        private byte[] PadCodewords(byte[] dataBytes, DataMatrixSymbolAttributes attribs)
        {
            byte[] codewords = dataBytes;
            // Data that already fills DataCodewords is returned as the same array, unpadded.
            if (dataBytes.Length < attribs.DataCodewords)
            {
                codewords = new byte[attribs.DataCodewords];
                Array.Copy(dataBytes, 0, codewords, 0, dataBytes.Length);
                // The first pad slot gets 129 as is. Each later slot gets 129 run through
                // Randomize253State with its 0-based index; for example, index 5 gives 11.
                for (int i = dataBytes.Length; i < codewords.Length; i++)
                {
                    if (i == dataBytes.Length)
                        codewords[i] = 129;
                    else
                        codewords[i] = Randomize253State(129, i);
                }
            }
            return codewords;
        }

        /// <summary>
        /// <para>Adds Reed Solomon Codewords to the data stream and interleaves the output.</para>
        /// <para>The only input data represents the data block codeword part and the return value contains all codewords ordered
        /// according to the structure appendix.</para>
        /// </summary>
        private byte[] AddErrorCorrection(byte[] dataBytes, DataMatrixSymbolAttributes attribs)
        {
            byte[] codewordsInterleaved = null;
            // Padding first makes shorter data exactly DataCodewords long, so block splitting and
            // check codeword counts line up with the chosen table entry.
            byte[] codewords = PadCodewords(dataBytes, attribs);
            //Interleaving is trivial if only one block, use full capacity
            if (attribs.InterleavedBlocks == 1)
            {
                // Calculate error correction codewords for the one and only block
                byte[] checkCode = ReedSolomonEncoder.Encode(codewords, attribs.ErrorCodewords, 256, Gf256Polynomial);
                // The returned check array is copied except for its last element, so the result is
                // codewords.Length + checkCode.Length - 1 bytes long.
                codewordsInterleaved = new byte[codewords.Length + checkCode.Length - 1];
                Array.Copy(codewords, 0, codewordsInterleaved, 0, codewords.Length);
                // Append ECC
                Array.Copy(checkCode, 0, codewordsInterleaved, codewords.Length, checkCode.Length - 1);
            }
            else
            {

                // Temporary buffer for storing data codewords
                bool truncated144 = attribs.SymbolRows == 144 && attribs.SymbolColumns == 144;
                byte[][] inputData = new byte[attribs.InterleavedBlocks][];
                byte[][] outputData = new byte[attribs.InterleavedBlocks][];
                // Each input block is sized from BlockErrorCodewords, and outputBlockSize is the
                // share of ErrorCodewords per block; for example, 56 check codewords over 2 blocks
                // gives 28 each.
                int blockDataCapacity = attribs.BlockErrorCodewords;
                int outputBlockSize = attribs.ErrorCodewords / attribs.InterleavedBlocks;
                int interleaveLoops = attribs.InterleavedBlocks;

                // Split data into blocks
                for (int i = 0; i < interleaveLoops; i++)
                    inputData[i] = new byte[blockDataCapacity];
                for (int i = 0; i < blockDataCapacity; i++)
                {
                    for (int j = 0; j < interleaveLoops; j++)
                    {
                        // Codeword k goes to block k % blocks at position k / blocks. For example,
                        // with 4 blocks codeword 9 lands in block 1 at position 2. Slots beyond
                        // the padded data stay 0.
                        int wordindex = (i * interleaveLoops) + j;
                        if (wordindex < codewords.Length)
                            inputData[j][i] = codewords[wordindex];
                    }
                }


                // Generate RS error correction codewords
                for (int i = 0; i < interleaveLoops; i++)
                {
                    //truncations required
                    int currentTotalLength = inputData[i].Length;
                    // In the 144x144 symbol the last two blocks encode one data codeword fewer
                    // than the others, so a shorter length is passed to the encoder for them.
                    if (truncated144 && i >= interleaveLoops - 2)
                        currentTotalLength--;
                    outputData[i] = ReedSolomonEncoder.Encode(inputData[i], currentTotalLength, outputBlockSize, 256, Gf256Polynomial);
                }

                // Interleave the data and ECC codewords
                byte[] checkCodewordsInterleaved = new byte[attribs.ErrorCodewords];
                // Check codeword i of block j is placed at i * blocks + j, the same round-robin
                // order the data was split in.
                for (int i = 0; i < outputBlockSize; i++)
                {
                    for (int j = 0; j < interleaveLoops; j++)
                        checkCodewordsInterleaved[i * interleaveLoops + j] = outputData[j][i];
                }
                codewordsInterleaved = new byte[codewords.Length + checkCodewordsInterleaved.Length];
                // Data codewords are copied unchanged, because their original order already is the
                // block-interleaved order produced by the split above.
                Array.Copy(codewords, 0, codewordsInterleaved, 0, codewords.Length);
                Array.Copy(checkCodewordsInterleaved, 0, codewordsInterleaved, codewords.Length, checkCodewordsInterleaved.Length);
            }
            return codewordsInterleaved;
        }

        //called by the base class
        protected internal override void Render()
        {
            var encoding = EncodeData();

            DataMatrixSymbolAttributes attr = FindSymbolAttributes(encoding);
            // Data that fits no size, or that exceeds a fixed BarcodeSize, is rejected here.
            if (attr == null)
                throw new PdfBarcodeException("The data can not be encoded as a DataMatrix barcode.");

            byte[] codewordList = AddErrorCorrection(encoding, attr);
            DataMatrixPlacement layout = new DataMatrixPlacement();
            // The placement map is a row-major int array of MappingRows by MappingColumns cells,
            // read by the plotting loop below.
            int[] mappingMatrix = layout.GetPlacement(attr.MappingRows, attr.MappingColumns);
            layout = null; //gc
            double xModuleWidth = xDimension;
            double yModuleHeight = xDimension;
            // Drawing starts at the barcode's left and top. The background covers the full Width
            // and Height, including the quiet zones.
            double xCompleteWidth = this.left;
            double yCompleteHeight = top;

            //draw background color
            if (backgroundColor != null)
                renderer.DrawBar(xCompleteWidth, yCompleteHeight, Width, Height, backgroundColor);
            //account for margins, offsets will be applied when drawing...
            xCompleteWidth += (QuietZoneLeft * xDimension);
            yCompleteHeight += (QuietZoneTop * xDimension);

            // Each data region is drawn with a two-module border, so it spans DataRegionColumns +
            // 2 modules across and DataRegionRows + 2 modules down.
            double regionWidth = (attr.DataRegionColumns + 2) * xModuleWidth;
            double regionHeight = (attr.DataRegionRows + 2) * yModuleHeight;
            //draw the finder pattern
            for (int vRegion = 0; vRegion < attr.VerticalRegions; vRegion++)
            {
                // For every region this draws a solid left column and bottom row, then alternating
                // modules along the top row and the right column.
                for (int hRegion = 0; hRegion < attr.HorizontalRegions; hRegion++)
                {
                    //draw the left vertical bar
                    renderer.DrawBar(xCompleteWidth + (hRegion * regionWidth),
                        yCompleteHeight + (vRegion * regionHeight),
                        xModuleWidth,
                        regionHeight, barColor);

                    //draw the bottom horizontal bar
                    renderer.DrawBar(xCompleteWidth + (hRegion * regionWidth),
                        yCompleteHeight + (vRegion * regionHeight) + regionHeight - yModuleHeight,
                        regionWidth,
                        yModuleHeight, barColor);

                    //draw the top alignment
                    for (int x = 0; x < attr.DataRegionColumns; x++)
                    {
                        // Odd x values are drawn one module right of the region's left edge, so
                        // after the corner the top row alternates light and dark, starting light.
                        if ((x & 0x01) == 1)
                        {
                            renderer.DrawBar(xCompleteWidth + (hRegion * regionWidth) + xModuleWidth + (x * xModuleWidth),
                                yCompleteHeight + (vRegion * regionHeight) ,
                                xModuleWidth,
                                yModuleHeight, barColor);
                        }
                    }

                    //draw the right alignment
                    for (int y = 0; y < attr.DataRegionRows; y++)
                    {
                        // Odd y values are drawn in the region's rightmost column, so that column
                        // alternates from the top and leaves row 0 light.
                        if ((y & 0x01) == 1)
                        {
                            renderer.DrawBar(xCompleteWidth + (hRegion * regionWidth) + regionWidth - xModuleWidth,
                                yCompleteHeight + (vRegion * regionHeight) + (y * yModuleHeight),
                                xModuleWidth,
                                yModuleHeight, barColor);
                        }
                    }
                }
            }

            //plot the other cells
            xCompleteWidth = left + (QuietZoneLeft * xDimension) + xModuleWidth;
            // Mapping cells start one module inside the first region, past its left bar and top
            // alignment row.
            yCompleteHeight = top + (QuietZoneTop * xDimension) + yModuleHeight;
            for (int y = 0; y < attr.MappingRows; y++)
            {
                //plot each cell
                for (int x = 0; x < attr.MappingColumns; x++)
                {
                    // Cell values: 0 leaves the module light, 1 always draws it dark, and larger
                    // values refer to one bit of a codeword.
                    var cellValue = mappingMatrix[(y * attr.MappingColumns) + x];
                    if (cellValue != 0)
                    {
                        //get the proper x, y position
                        double cellX = xCompleteWidth + (x * xModuleWidth);
                        double cellY = yCompleteHeight + (y * yModuleHeight);
                        //add finder values:
                        cellX += (x / attr.DataRegionColumns) * 2 * xModuleWidth;
                        // Every region boundary crossed adds the two border modules. For example,
                        // with DataRegionColumns 14, mapping column 15 is in the second region and
                        // moves right by 2 modules.
                        cellY += (y / attr.DataRegionRows) * 2 * yModuleHeight;

                        //is this a simple block?
                        if (cellValue == 1)
                            renderer.DrawBar(cellX, cellY, xModuleWidth, yModuleHeight, barColor);
                        else
                        {
                            // The tens digit minus one is the codeword index and the units digit
                            // is the bit number counted from the most significant bit. For
                            // example, 23 shifts codeword 1 right by 5, testing its third bit from
                            // the top.
                            int byteRow = (cellValue / 10) - 1;
                            int shift = cellValue % 10;
                            byte dataToPlot = codewordList[byteRow];
                            dataToPlot = (byte)(dataToPlot >> (8 - shift));

                            if ((dataToPlot & 0x01) == 1)
                                renderer.DrawBar(cellX, cellY, xModuleWidth, yModuleHeight, barColor);
                        }
                    }
                }
            }
        }

        //Attributes of all supported symbol sizes
        private static readonly DataMatrixSymbolAttributes[] symbolAttributes ={
                new DataMatrixSymbolAttributes(10, 10, 1, 1, 3, 5, 1, 3),
                new DataMatrixSymbolAttributes(12, 12, 1, 1, 5, 7, 1, 5),
                new DataMatrixSymbolAttributes(14, 14, 1, 1, 8, 10, 1, 8),
                new DataMatrixSymbolAttributes(16, 16, 1, 1, 12, 12, 1, 12),
				new DataMatrixSymbolAttributes(18, 18, 1, 1, 18, 14, 1, 18),
                new DataMatrixSymbolAttributes(20, 20, 1, 1, 22, 18, 1, 22),
                new DataMatrixSymbolAttributes(22, 22, 1, 1, 30, 20, 1, 30),
                new DataMatrixSymbolAttributes(24, 24, 1, 1, 36, 24, 1, 32),
                new DataMatrixSymbolAttributes(26, 26, 1, 1, 44, 28, 1, 44),
                new DataMatrixSymbolAttributes(32, 32, 2, 2, 62, 36, 1, 62),
                new DataMatrixSymbolAttributes(36, 36, 2, 2, 86, 42, 1, 86),
                new DataMatrixSymbolAttributes(40, 40, 2, 2, 114, 48, 1, 114),
                new DataMatrixSymbolAttributes(44, 44, 2, 2, 144, 56, 1, 144),
                new DataMatrixSymbolAttributes(48, 48, 2, 2, 174, 68, 1, 174),              
                new DataMatrixSymbolAttributes(52, 52, 2, 2, 204, 84, 2, 102),
                new DataMatrixSymbolAttributes(64, 64, 4, 4, 280, 112, 2, 140),
                new DataMatrixSymbolAttributes(72, 72, 4, 4, 368, 144, 4, 92),
                new DataMatrixSymbolAttributes(80, 80, 4, 4, 456, 192, 4, 114),
                new DataMatrixSymbolAttributes(88, 88, 4, 4, 576, 224, 4, 144),
                new DataMatrixSymbolAttributes(96, 96, 4, 4, 696, 272, 4, 174),
                new DataMatrixSymbolAttributes(104, 104, 4, 4, 816, 336, 6, 136),
                new DataMatrixSymbolAttributes(120, 120, 6, 6, 1050, 408, 6, 175),
                new DataMatrixSymbolAttributes(132, 132, 6, 6, 1304, 496, 8, 163),
                new DataMatrixSymbolAttributes(144, 144, 6, 6, 1558, 620, 10, 156),
                new DataMatrixSymbolAttributes(8, 18, 1, 1, 5, 7, 1, 5),
                new DataMatrixSymbolAttributes(8, 32, 2, 1, 10, 11, 1, 10),
                new DataMatrixSymbolAttributes(12, 26, 1, 1, 16, 14, 1, 16),
                new DataMatrixSymbolAttributes(12, 36, 2, 1, 22, 18, 1, 22),
                new DataMatrixSymbolAttributes(16, 36, 2, 1, 32, 24, 1, 32),
                new DataMatrixSymbolAttributes(16, 48, 2, 1, 49, 28, 1, 49)
        };

        /// <summary>
        /// Field polynomial for GF(256) passed to ReedSolomonEncoder. 0x12D sets bits 8, 5, 3, 2
        /// and 0, which is x^8 + x^5 + x^3 + x^2 + 1.
        /// </summary>
        private const int Gf256Polynomial = 0x12D;//301

        /// <summary>
        /// Both fields are read by EncodeData and FindSymbolAttributes on every size or render
        /// call, so a new value takes effect on the next call.
        /// </summary>
        private DataMatrixBarcodeSize _size;
        private DataMatrixEncoding _encoding;
    }
}

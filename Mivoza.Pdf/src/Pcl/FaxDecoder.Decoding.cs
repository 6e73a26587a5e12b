namespace Mivoza.Pdf.Pcl
{
    using Mivoza.Pdf.Core;

    /// <summary>
    /// Represents the CCITT fax decoder.
    /// </summary>
    internal partial class FaxDecoder
    {
        /// <summary>
        /// The two-dimensional mode codes table.
        /// </summary>
        private static readonly int[] modeCodes;

        /// <summary>
        /// The white run codes table.
        /// </summary>
        private static readonly int[] whiteRunCodes;

        /// <summary>
        /// The black run codes table.
        /// </summary>
        private static readonly int[] blackRunCodes;

        /// <summary>
        /// The leading bit masks.
        /// </summary>
        private static readonly byte[] leadingBitMasks;

        /// <summary>
        /// The bit lookup table used when the fill order is 1.
        /// </summary>
        private static readonly byte[] reversedBits;

        /// <summary>
        /// The bit lookup table used for the other fill orders.
        /// </summary>
        private static readonly byte[] unchangedBits;

        /// <summary>
        /// Decodes all rows into a new stream.
        /// </summary>
        /// <returns>
        /// Returns the decoded rows.
        /// </returns>
        internal PdfBlockStream Decode()
        {
            // Output is the concatenation of every decoded row, each exactly rowBytes bytes
            // long, in row order.
            PdfBlockStream outputStream = new PdfBlockStream();

            byte[] stripBuffer = new byte[rowBytes];

            // Starts at -1 so the first row always loads band 0 and resets the decoder before any
            // bits are read.
            int currentBand = -1;

            for (int i = 0; i < height; i++)
            {
                // A zero rowsPerStrip means all rows come from a single band, so band 0 is used
                // throughout.
                int curBand = rowsPerStrip != 0 ? i / rowsPerStrip : 0;

                if (curBand != currentBand)
                {
                    // Moving to a new band restarts the byte cursor at 0 and the input limit at
                    // that band's length; the run buffers are reallocated and the bit reader
                    // cleared, so no bits carry over from one band to the next.
                    input = strips[curBand];
                    inputPosition = 0;
                    inputLength = input.Length;
                    this.AllocateRunBuffers();
                    this.StartStrip(0);
                    currentBand = curBand;
                }

                // The return value is ignored, so a row that fails to decode is still written; the
                // decoders fill it out to full width before returning false.
                DecodeRows(stripBuffer, 0, rowBytes, (short)0);
                outputStream.Write(stripBuffer, 0, rowBytes);
            }

            return outputStream;
        }

        /// <summary>
        /// Initializes the run buffers.
        /// </summary>
        /// <returns>
        /// Returns the result.
        /// </returns>
        internal bool InitializeRunBuffers()
        {
            return this.AllocateRunBuffers();
        }

        /// <summary>
        /// Prepares the decoder state for a new band.
        /// </summary>
        /// <param name="sample">The sample.</param>
        /// <returns>
        /// Returns the result.
        /// </returns>
        internal bool StartStrip(short sample)
        {
            bitsAvailable = 0;
            bitBuffer = 0;
            eolConsumed = 0;

            // The lookup table is applied to each input byte as it is loaded, so the fill order is
            // chosen here once per band.
            bitOrderTable = fillOrder == 1 ? reversedBits : unchangedBits;

            // For two-dimensional coding the reference row starts as a single run spanning the
            // full width followed by a zero run, so the first row is coded against an imaginary
            // all-white row.
            if (referenceRowStart >= 0)
            {
                runs[referenceRowStart] = width;
                runs[referenceRowStart + 1] = 0;
            }

            rowNumber = 0;

            return true;
        }

        /// <summary>
        /// Decodes the buffer.
        /// </summary>
        /// <param name="buffer">The output buffer.</param>
        /// <param name="offset">The buffer index.</param>
        /// <param name="count">The buffer length.</param>
        /// <param name="sample">The sample.</param>
        /// <returns>
        /// Returns the result.
        /// </returns>
        internal bool DecodeRows(byte[] buffer, int offset, int count, short sample)
        {
            // Any other coding scheme decodes nothing and reports false.
            switch (compression)
            {
                case TiffCompression.CcittRle:
                    return this.Fax3Decode1D(buffer, offset, count);

                case TiffCompression.CcittGroup3:
                    return this.Fax3Decode2D(buffer, offset, count);

                case TiffCompression.CcittGroup4:
                    return this.Fax4Decode(buffer, offset, count);
            }

            return false;
        }

        /// <summary>
        /// Decodes the buffer.
        /// </summary>
        /// <param name="buffer">The output buffer.</param>
        /// <param name="offset">The buffer index.</param>
        /// <param name="count">The buffer length.</param>
        /// <param name="sample">The sample.</param>
        /// <returns>
        /// Returns the result.
        /// </returns>
        internal bool ReplaceDisk(byte[] buffer, int offset, int count, short sample)
        {
            return this.DecodeRows(buffer, offset, count, sample);
        }

        /// <summary>
        /// Decodes the buffer.
        /// </summary>
        /// <param name="buffer">The output buffer.</param>
        /// <param name="offset">The buffer index.</param>
        /// <param name="count">The buffer length.</param>
        /// <param name="sample">The sample.</param>
        /// <returns>
        /// Returns the result.
        /// </returns>
        internal bool ViewWindow(byte[] buffer, int offset, int count, short sample)
        {
            return this.DecodeRows(buffer, offset, count, sample);
        }

        /// <summary>
        /// Advances the reference position past the current position.
        /// </summary>
        /// <param name="referencePosition">The reference position.</param>
        private void SkipReferenceRuns(ref int referencePosition)
        {
            // Runs are only skipped once the current row holds at least one stored run.
            if (rowRunEnd != rowRunStart)
            {
                // Each step advances by a pair of runs so that the reference position keeps the
                // same colour; it stops at the row width so a corrupt reference row cannot run
                // past the data.
                while (referencePosition <= rowPosition && referencePosition < width)
                {
                    referencePosition = referencePosition + (runs[referenceIndex] + runs[referenceIndex + 1]);
                    referenceIndex += 2;
                }
            }
        }

        /// <summary>
        /// Swaps two values.
        /// </summary>
        /// <param name="first">The first value.</param>
        /// <param name="second">The second value.</param>
        private static void Swap(ref int first, ref int second)
        {
            int temp = first;
            first = second;
            second = temp;
        }

        /// <summary>
        /// Determines whether the value is a multiple of four.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>Returns the value.</returns>
        private static bool IsMultipleOfFour(int value)
        {
            return value % 4 == 0;
        }

        /// <summary>
        /// Determines whether the value is even.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>Returns the value.</returns>
        private static bool IsEven(int value)
        {
            return value % 2 == 0;
        }

        /// <summary>
        /// Fills up to seven bytes of the buffer.
        /// </summary>
        /// <param name="count">The byte count.</param>
        /// <param name="buffer">The data.</param>
        /// <param name="offset">The offset for the data range.</param>
        /// <param name="value">The value filler.</param>
        private static void FillBytes(int count, byte[] buffer, ref int offset, byte value)
        {
            if ((count <= 7) && (count > 0))
            {
                for (int i = count; i > 0; i--)
                {
                    buffer[offset + i - 1] = value;
                }

                offset += count;
            }
        }

        /// <summary>
        /// Writes the decoded runs into the buffer.
        /// </summary>
        /// <param name="buffer">The output buffer.</param>
        /// <param name="offset">The buffer offset.</param>
        /// <param name="runs">The runs.</param>
        /// <param name="start">The first run index.</param>
        /// <param name="end">The end run index.</param>
        /// <param name="width">The row width.</param>
        private static void WriteRuns(byte[] buffer, int offset, int[] runs, int start, int end, int width)
        {
            // An odd number of runs is padded with a zero-length run, so the loop always handles a
            // first-colour and second-colour pair.
            if (((end - start) & 1) != 0)
            {
                runs[end] = 0;
                end++;
            }

            int position = 0;

            for (; start < end; start += 2)
            {
                int runLength = runs[start];

                // The unsigned casts also catch negative lengths; any run that would go past the
                // row end is cut to the remaining width, so writes stay inside the row.
                if (((uint)(position + runLength) > (uint)width) || ((uint)runLength > (uint)width))
                {
                    runs[start] = width - position;
                    runLength = runs[start];
                }

                if (runLength != 0)
                {
                    int index = offset + (position >> 3);
                    int shift = position & 7;

                    // A run that fits inside the current byte is handled by a single mask below;
                    // longer runs finish the partial leading byte first, then whole bytes, then a
                    // partial trailing byte.
                    if (runLength > (8 - shift))
                    {
                        if (shift != 0)
                        {
                            // First-colour runs clear bits and second-colour runs set them, most
                            // significant bit first. Example: position 3 gives shift 3, which
                            // keeps the top 3 bits and clears the low 5.
                            buffer[index] &= (byte)(255 << (8 - shift));
                            index++;
                            runLength -= 8 - shift;
                        }

                        int bytesToFill = runLength >> 3;

                        if (bytesToFill != 0)
                        {
                            // The aligned path is only taken for 8 or more whole bytes; shorter
                            // spans go straight to FillBytes, which fills at most 7.
                            if ((bytesToFill / 4) > 1)
                            {
                                for (; bytesToFill != 0 && !IsMultipleOfFour(index); index++, bytesToFill--)
                                {
                                    buffer[index] = 0;
                                }

                                // Example: 13 bytes left after alignment gives 12 aligned bytes
                                // and 1 left over for FillBytes.
                                int alignedCount = bytesToFill - (bytesToFill % 4);
                                bytesToFill -= alignedCount;

                                for (int limit = alignedCount + index; index < limit; index++)
                                {
                                    buffer[index] = 0;
                                }
                            }

                            FillBytes(bytesToFill, buffer, ref index, 0);
                            runLength &= 7;
                        }

                        if (runLength != 0)
                        {
                            buffer[index] &= (byte)(255 >> runLength);
                        }
                    }
                    else
                    {
                        // leadingBitMasks[runLength] holds runLength leading one bits, shifted to the
                        // current bit position within the byte.
                        buffer[index] &= (byte)(~(leadingBitMasks[runLength] >> shift));
                    }

                    position += runs[start];
                }

                runLength = runs[start + 1];

                if (((uint)(position + runLength) > (uint)width) || ((uint)runLength > (uint)width))
                {
                    runs[start + 1] = width - position;
                    runLength = runs[start + 1];
                }

                if (runLength != 0)
                {
                    int index = offset + (position >> 3);
                    int shift = position & 7;

                    if (runLength > (8 - shift))
                    {
                        if (shift != 0)
                        {
                            buffer[index] |= (byte)(255 >> shift);
                            index++;
                            runLength -= 8 - shift;
                        }

                        int bytesToFill = runLength >> 3;

                        if (bytesToFill != 0)
                        {
                            if ((bytesToFill / 4) > 1)
                            {
                                for (; bytesToFill != 0 && !IsMultipleOfFour(index); index++, bytesToFill--)
                                {
                                    buffer[index] = 255;
                                }

                                int alignedCount = bytesToFill - (bytesToFill % 4);
                                bytesToFill -= alignedCount;

                                for (int limit = alignedCount + index; index < limit; index++)
                                {
                                    buffer[index] = 255;
                                }
                            }

                            FillBytes(bytesToFill, buffer, ref index, 255);
                            runLength &= 7;
                        }

                        if (runLength != 0)
                        {
                            // Only the low byte is kept, so this sets the top runLength bits.
                            // Example: runLength 3 gives 0xE0.
                            buffer[index] |= (byte)(0xFF00 >> runLength);
                        }
                    }
                    else
                    {
                        buffer[index] |= (byte)(leadingBitMasks[runLength] >> shift);
                    }

                    position += runs[start + 1];
                }
            }
        }

        /// <summary>
        /// Determines whether all input bytes are consumed.
        /// </summary>
        /// <returns>Returns the result.</returns>
        private bool IsInputExhausted()
        {
            return inputPosition >= inputLength;
        }

        /// <summary>
        /// Extracts the lowest bits.
        /// </summary>
        /// <param name="bitCount">The bit count.</param>
        /// <returns>Returns the result.</returns>
        private int PeekBits(int bitCount)
        {
            // Bits are consumed from the least significant end of bitBuffer; bytes are appended
            // above the bits already held.
            return bitBuffer & ((1 << bitCount) - 1);
        }

        /// <summary>
        /// Discards the lowest bits.
        /// </summary>
        /// <param name="bitCount">The bit count.</param>
        private void SkipBits(int bitCount)
        {
            bitsAvailable -= bitCount;
            bitBuffer >>= bitCount;
        }

        /// <summary>
        /// Loads one more input byte when fewer bits are available.
        /// </summary>
        /// <param name="bitCount">The bit count.</param>
        /// <returns>Returns a value indicating whether the bits are available.</returns>
        private bool EnsureBits(int bitCount)
        {
            if (bitsAvailable < bitCount)
            {
                if (IsInputExhausted())
                {
                    // Once the input is exhausted, any bits still held are padded with zeros up to
                    // the requested count so the final code can be matched; false is returned only
                    // when no bits are left at all.
                    if (bitsAvailable == 0)
                    {
                        return false;
                    }

                    bitsAvailable = bitCount;
                }
                else
                {
                    // Each input byte passes through the fill-order table before it is added to
                    // the bit buffer.
                    bitBuffer |= bitOrderTable[input[inputPosition]] << bitsAvailable;
                    inputPosition++;
                    bitsAvailable += 8;
                }
            }

            return true;
        }

        /// <summary>
        /// Loads up to two more input bytes when fewer bits are available.
        /// </summary>
        /// <param name="bitCount">The bit count.</param>
        /// <returns>Returns a value indicating whether the bits are available.</returns>
        private bool EnsureBits16(int bitCount)
        {
            if (bitsAvailable < bitCount)
            {
                if (IsInputExhausted())
                {
                    if (bitsAvailable == 0)
                    {
                        return false;
                    }

                    bitsAvailable = bitCount;
                }
                else
                {
                    bitBuffer |= bitOrderTable[input[inputPosition]] << bitsAvailable;
                    inputPosition++;
                    bitsAvailable += 8;

                    // Run codes need up to 13 bits. Holding 6 or more bits plus one byte covers
                    // that count, otherwise a second byte is loaded.
                    if (bitsAvailable < bitCount)
                    {
                        if (IsInputExhausted())
                        {
                            bitsAvailable = bitCount;
                        }
                        else
                        {
                            bitBuffer |= bitOrderTable[input[inputPosition]] << bitsAvailable;
                            inputPosition++;
                            bitsAvailable += 8;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Reads the next two-dimensional mode code.
        /// </summary>
        /// <param name="entry">The table entry.</param>
        /// <param name="bitCount">The bit count.</param>
        /// <returns>Returns the result.</returns>
        private bool ReadModeCode(out CodeEntry entry, int bitCount)
        {
            if (!this.EnsureBits(bitCount))
            {
                entry = default(CodeEntry);
                return false;
            }

            // The table is indexed by the next bitCount raw bits; each entry records how many of
            // those bits its code actually uses, and only that many are consumed.
            entry = CodeEntry.FromTable(modeCodes, this.PeekBits(bitCount));
            this.SkipBits(entry.bitCount);
            return true;
        }

        /// <summary>
        /// Reads the next run code.
        /// </summary>
        /// <param name="entry">The table entry.</param>
        /// <param name="bitCount">The bit count.</param>
        /// <param name="black">A value indicating whether a black run is read.</param>
        /// <returns>Returns the result.</returns>
        private bool ReadRunCode(out CodeEntry entry, int bitCount, bool black)
        {
            if (!this.EnsureBits16(bitCount))
            {
                entry = default(CodeEntry);
                return false;
            }

            if (black)
            {
                entry = CodeEntry.FromTable(blackRunCodes, this.PeekBits(bitCount));
            }
            else
            {
                entry = CodeEntry.FromTable(whiteRunCodes, this.PeekBits(bitCount));
            }

            this.SkipBits(entry.bitCount);
            return true;
        }

        /// <summary>
        /// Skips to the end of the next end-of-line code.
        /// </summary>
        /// <returns>The result.</returns>
        private bool SkipToEndOfLine()
        {
            // eolConsumed is set when an end-of-line code was already consumed while decoding
            // the previous row; in that case the scan for eleven zero bits is skipped.
            if (eolConsumed == 0)
            {
                while (true)
                {
                    if (!this.EnsureBits16(11))
                    {
                        return false;
                    }

                    if (this.PeekBits(11) == 0)
                    {
                        // exit loop
                        break;
                    }

                    this.SkipBits(1);
                }
            }

            // Whole zero bytes of fill are skipped first, then single zero bits, up to and
            // including the one bit that ends the end-of-line code.
            while (true)
            {
                if (!this.EnsureBits(8))
                {
                    return false;
                }

                if (this.PeekBits(8) != 0)
                {
                    // exit loop
                    break;
                }

                this.SkipBits(8);
            }

            while (this.PeekBits(1) == 0)
            {
                this.SkipBits(1);
            }

            this.SkipBits(1);
            this.eolConsumed = 0;
            return true;
        }

        /// <summary>
        /// Allocates the run buffers.
        /// </summary>
        /// <returns>Returns the result.</returns>
        private bool AllocateRunBuffers()
        {
            bool twoDimensional = compression == TiffCompression.CcittGroup3 || compression == TiffCompression.CcittGroup4;
            runs = null;

            // The width is rounded up to a multiple of 32 runs. Example: a width of 1728 stays
            // 1728, and 1729 becomes 1760.
            int runCount = (width + 31) / 32 * 32;

            if (twoDimensional)
            {
                long doubled = runCount * 2L;
                if (doubled > int.MaxValue)
                {
                    return false;
                }

                runCount = (int)doubled;
            }

            // A zero width or an allocation that would overflow fails the setup, leaving runs
            // null.
            if (runCount == 0 || runCount * 2L > int.MaxValue)
            {
                return false;
            }

            // Two-dimensional coding splits this array in two halves, the current row starting at
            // currentRowStart and the reference row at referenceRowStart; the halves are swapped after each
            // row.
            runs = new int[2 * runCount];
            currentRowStart = 0;
            referenceRowStart = twoDimensional ? runCount : -1;

            if (compression == TiffCompression.CcittGroup3)
            {
                state = DecoderState.generatorHeader;
            }

            // One extra byte beyond the row length.
            cancelToken = twoDimensional ? new byte[rowBytes + 1] : null;

            return true;
        }

        /// <summary>
        /// Decodes one-dimensional coded rows.
        /// </summary>
        /// <param name="buffer">The output buffer.</param>
        /// <param name="offset">The buffer index.</param>
        /// <param name="count">The buffer length.</param>
        /// <returns>Returns the result.</returns>
        private bool Fax3Decode1D(byte[] buffer, int offset, int count)
        {
            rowRunStart = currentRowStart;

            while (count > 0)
            {
                rowPosition = 0;
                makeUpLength = 0;
                rowRunEnd = rowRunStart;

                if (!this.SkipToEndOfLine())
                {
                    this.CompleteRow("Fax3Decode1D");
                    // The partially decoded row is still written out, completed to full width,
                    // before reporting failure.
                    WriteRuns(buffer, offset, runs, rowRunStart, rowRunEnd, width);
                    return false;
                }

                if (!this.Decode1DRow("Fax3Decode1D"))
                {
                    WriteRuns(buffer, offset, runs, rowRunStart, rowRunEnd, width);
                    return false;
                }

                WriteRuns(buffer, offset, runs, rowRunStart, rowRunEnd, width);
                offset += rowBytes;
                count -= rowBytes;
                rowNumber++;
            }

            return true;
        }

        /// <summary>
        /// Decodes mixed one- and two-dimensional coded rows.
        /// </summary>
        /// <param name="buffer">The output buffer.</param>
        /// <param name="offset">The buffer index.</param>
        /// <param name="count">The buffer length.</param>
        /// <returns>Returns the result.</returns>
        private bool Fax3Decode2D(byte[] buffer, int offset, int count)
        {
            while (count > 0)
            {
                rowPosition = 0;
                makeUpLength = 0;
                rowRunEnd = currentRowStart;
                rowRunStart = currentRowStart;

                if (!this.SkipToEndOfLine() || !this.EnsureBits(1))
                {
                    this.CompleteRow("Fax3Decode2D");
                    WriteRuns(buffer, offset, runs, rowRunStart, rowRunEnd, width);
                    return false;
                }

                // A set tag bit after the end-of-line code means the next row is one-dimensionally
                // coded; a clear bit means it is coded against the reference row.
                int oneDimensional = this.PeekBits(1);
                this.SkipBits(1);

                // The first stored value of the reference row is the starting reference position;
                // referenceIndex then walks the remaining runs.
                referenceIndex = referenceRowStart;
                int referencePosition = runs[referenceIndex];
                referenceIndex++;

                bool decoded = oneDimensional != 0
                    ? this.Decode1DRow("Fax3Decode2D")
                    : this.Decode2DRow("Fax3Decode2D", referencePosition);

                if (!decoded)
                {
                    WriteRuns(buffer, offset, runs, rowRunStart, rowRunEnd, width);
                    return false;
                }

                WriteRuns(buffer, offset, runs, rowRunStart, rowRunEnd, width);
                // A trailing zero run closes the row before the just-decoded row becomes the
                // reference row for the next one.
                this.AddRun(0);
                Swap(ref currentRowStart, ref referenceRowStart);
                offset += rowBytes;
                count -= rowBytes;
                rowNumber++;
            }

            return true;
        }

        /// <summary>
        /// Stores a run.
        /// </summary>
        /// <param name="length">The run length.</param>
        private void AddRun(int length)
        {
            // Makeup codes collect in makeUpLength; the terminating code adds its own length
            // and stores the total as a single run.
            runs[rowRunEnd] = makeUpLength + length;
            rowRunEnd++;
            rowPosition += length;
            makeUpLength = 0;
        }

        /// <summary>
        /// Completes the current row so that it spans the full width.
        /// </summary>
        /// <param name="module">The module name.</param>
        private void CompleteRow(string module)
        {
            if (makeUpLength != 0)
            {
                this.AddRun(0);
            }

            if (rowPosition != width)
            {
                // Runs that overshoot the width are dropped from the end, but never before the
                // row's first run.
                while (rowPosition > width && rowRunEnd > rowRunStart)
                {
                    rowRunEnd--;
                    rowPosition -= runs[rowRunEnd];
                }

                if (rowPosition < width)
                {
                    if (rowPosition < 0)
                    {
                        rowPosition = 0;
                    }

                    // Keeps the colour order alternating: if the last stored run was of the first
                    // colour, a zero run is inserted so the filler run has the second colour.
                    if (((rowRunEnd - rowRunStart) & 1) != 0)
                    {
                        this.AddRun(0);
                    }

                    this.AddRun(width - rowPosition);
                    return;
                }

                if (rowPosition > width)
                {
                    // When the width still cannot be met, the row becomes one full-width run
                    // followed by an empty run.
                    this.AddRun(width);
                    this.AddRun(0);
                }
            }
        }

        /// <summary>
        /// Completes the current row after a decoding error.
        /// </summary>
        /// <param name="module">The module name.</param>
        private void CompleteRowAfterError(string module)
        {
            this.CompleteRow(module);
        }

        /// <summary>
        /// Decodes a one-dimensional coded row.
        /// </summary>
        /// <param name="module">The module name.</param>
        /// <returns>Returns the result.</returns>
        private bool Decode1DRow(string module)
        {
            while (true)
            {
                CodeEntry code;

                if (!this.ReadRunCode(out code, 12, false))
                {
                    this.CompleteRow(module);
                    return false;
                }

                bool whiteDone = false;

                switch (code.kind)
                {
                    // Kind 12 is taken as an end-of-line code reached before the row was complete;
                    // it is remembered so the next row does not search for it again.
                    case 12:
                        eolConsumed = 1;
                        this.CompleteRow(module);
                        return true;

                    case 7:
                        this.AddRun(code.runLength);
                        whiteDone = true;
                        break;

                    // Kinds 9 and 11 are makeup codes; they add to the run length and decoding
                    // continues until a terminating code ends the run.
                    case 9:
                    case 11:
                        rowPosition += code.runLength;
                        makeUpLength += code.runLength;
                        break;

                    // Any other kind ends the row early; it is still completed to full width and
                    // counted as decoded.
                    default:
                        this.CompleteRow(module);
                        return true;
                }

                if (whiteDone)
                {
                    if (rowPosition >= width)
                    {
                        this.CompleteRow(module);
                        return true;
                    }

                    bool blackDone;

                    do
                    {
                        if (!this.ReadRunCode(out code, 13, true))
                        {
                            this.CompleteRow(module);
                            return false;
                        }

                        blackDone = false;

                        switch (code.kind)
                        {
                            case 12:
                                eolConsumed = 1;
                                this.CompleteRow(module);
                                return true;

                            case 8:
                                this.AddRun(code.runLength);
                                blackDone = true;
                                break;

                            case 10:
                            case 11:
                                rowPosition += code.runLength;
                                makeUpLength += code.runLength;
                                break;

                            default:
                                this.CompleteRow(module);
                                return true;
                        }
                    }
                    while (!blackDone);

                    if (rowPosition >= width)
                    {
                        this.CompleteRow(module);
                        return true;
                    }

                    // Two consecutive zero-length runs add nothing, so they are removed to stop
                    // the run list from growing.
                    if (runs[rowRunEnd - 1] == 0 && runs[rowRunEnd - 2] == 0)
                    {
                        rowRunEnd -= 2;
                    }
                }
            }
        }

        /// <summary>
        /// Decodes a two-dimensional coded row.
        /// </summary>
        /// <param name="module">The module name.</param>
        /// <param name="referencePosition">The reference position.</param>
        /// <returns>Returns the result.</returns>
        private bool Decode2DRow(string module, int referencePosition)
        {
            CodeEntry code;
            bool invalid = false;

            while (rowPosition < width && !invalid)
            {
                if (!this.ReadModeCode(out code, 7))
                {
                    this.CompleteRowAfterError(module);
                    return false;
                }

                switch (code.kind)
                {
                    // Kind 1 skips past two reference runs without storing a run; the skipped
                    // length stays open in makeUpLength and is added to the next stored run.
                    case 1:
                        this.SkipReferenceRuns(ref referencePosition);
                        referencePosition += runs[referenceIndex];
                        referenceIndex++;
                        makeUpLength += referencePosition - rowPosition;
                        rowPosition = referencePosition;
                        referencePosition += runs[referenceIndex];
                        referenceIndex++;
                        break;

                    case 2:
                        // An odd number of runs stored so far means the next run is black, so the
                        // two horizontal runs are read black first.
                        bool blackFirst = ((rowRunEnd - rowRunStart) & 1) != 0;

                        for (int half = 0; half < 2 && !invalid; half++)
                        {
                            bool black = blackFirst ? half == 0 : half == 1;
                            bool runDone = false;

                            do
                            {
                                if (!this.ReadRunCode(out code, black ? 13 : 12, black))
                                {
                                    this.CompleteRowAfterError(module);
                                    return false;
                                }

                                if (code.kind == (black ? 8 : 7))
                                {
                                    this.AddRun(code.runLength);
                                    runDone = true;
                                }
                                else if (code.kind == (black ? 10 : 9) || code.kind == 11)
                                {
                                    rowPosition += code.runLength;
                                    makeUpLength += code.runLength;
                                }
                                else
                                {
                                    invalid = true;
                                }
                            }
                            while (!runDone && !invalid);
                        }

                        if (!invalid)
                        {
                            this.SkipReferenceRuns(ref referencePosition);
                        }

                        break;

                    case 3:
                        this.SkipReferenceRuns(ref referencePosition);
                        this.AddRun(referencePosition - rowPosition);
                        referencePosition += runs[referenceIndex];
                        referenceIndex++;
                        break;

                    case 4:
                        this.SkipReferenceRuns(ref referencePosition);
                        // Kinds 4 and 5 place the next change code.runLength pixels to the right
                        // or left of the reference change.
                        this.AddRun(referencePosition - rowPosition + code.runLength);
                        referencePosition += runs[referenceIndex];
                        referenceIndex++;
                        break;

                    case 5:
                        this.SkipReferenceRuns(ref referencePosition);
                        if (referencePosition < rowPosition + code.runLength)
                        {
                            invalid = true;
                            break;
                        }
                        this.AddRun(referencePosition - rowPosition - code.runLength);
                        // When the change lies to the left, stepping back one run puts the
                        // reference on the change of the opposite colour.
                        referenceIndex--;
                        referencePosition -= runs[referenceIndex];
                        break;

                    case 6:
                        // Kind 6 and the end-of-line kind 12 fill the rest of the row with one run
                        // and stop decoding this row.
                        runs[rowRunEnd] = width - rowPosition;
                        rowRunEnd++;
                        invalid = true;
                        break;

                    case 12:
                        runs[rowRunEnd] = width - rowPosition;
                        rowRunEnd++;

                        // The next 4 bits after this code are read and discarded.
                        if (!this.EnsureBits(4))
                        {
                            this.CompleteRowAfterError(module);
                            return false;
                        }

                        this.PeekBits(4);
                        this.SkipBits(4);
                        eolConsumed = 1;
                        invalid = true;
                        break;

                    default:
                        invalid = true;
                        break;
                }
            }

            // An open pass-mode run still needs storing; a clear next bit before the width is
            // reached is treated as a stop and leaves the run unstored.
            if (!invalid && makeUpLength != 0)
            {
                if (makeUpLength + rowPosition < width)
                {
                    if (!this.EnsureBits(1))
                    {
                        this.CompleteRowAfterError(module);
                        return false;
                    }

                    if (this.PeekBits(1) == 0)
                    {
                        invalid = true;
                    }

                    if (!invalid)
                    {
                        this.SkipBits(1);
                    }
                }

                if (!invalid)
                {
                    this.AddRun(0);
                }
            }

            this.CompleteRow(module);
            return true;
        }

        /// <summary>
        /// Decodes two-dimensional coded rows.
        /// </summary>
        /// <param name="buffer">The output buffer.</param>
        /// <param name="offset">The buffer index.</param>
        /// <param name="count">The buffer length.</param>
        /// <returns>Returns the result.</returns>
        private bool Fax4Decode(byte[] buffer, int offset, int count)
        {
            while (count > 0)
            {
                rowPosition = 0;
                makeUpLength = 0;
                rowRunStart = currentRowStart;
                rowRunEnd = currentRowStart;

                referenceIndex = referenceRowStart;
                int referencePosition = runs[referenceIndex];
                referenceIndex++;

                bool decoded = this.Decode2DRow("Fax4Decode", referencePosition);

                // An end-of-line code has no place in this coding, so reaching one counts as a
                // failure.
                if (decoded && eolConsumed != 0)
                {
                    decoded = false;
                }

                if (decoded)
                {
                    WriteRuns(buffer, offset, runs, rowRunStart, rowRunEnd, width);
                    this.AddRun(0);
                    Swap(ref currentRowStart, ref referenceRowStart);
                    offset += rowBytes;
                    count -= rowBytes;
                    rowNumber++;
                }
                else
                {
                    // Up to 13 bits are discarded after a failure, then the partial row is written
                    // out before returning.
                    this.EnsureBits16(13);
                    this.SkipBits(13);
                    WriteRuns(buffer, offset, runs, rowRunStart, rowRunEnd, width);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Represents a code table entry.
        /// </summary>
        private struct CodeEntry
        {
            /// <summary>
            /// The code kind.
            /// </summary>
            internal byte kind;

            /// <summary>
            /// The number of bits of the code.
            /// </summary>
            internal byte bitCount;

            /// <summary>
            /// The run length.
            /// </summary>
            internal int runLength;

            /// <summary>
            /// Initializes a new instance of the CodeEntry struct.
            /// </summary>
            /// <param name="kind">The code kind.</param>
            /// <param name="bitCount">The number of bits of the code.</param>
            /// <param name="runLength">The run length.</param>
            internal CodeEntry(byte kind, byte bitCount, int runLength)
            {
                this.kind = kind;
                this.bitCount = bitCount;
                this.runLength = runLength;
            }

            /// <summary>
            /// Reads the entry at the given index of a table.
            /// </summary>
            /// <param name="table">The table.</param>
            /// <param name="index">The entry index.</param>
            /// <returns>Returns the entry.</returns>
            internal static CodeEntry FromTable(int[] table, int index)
            {
                // Each table entry is three ints: kind, bit count and run length.
                int position = index * 3;
                return new CodeEntry((byte)table[position], (byte)table[position + 1], table[position + 2]);
            }
        }

        /// <summary>
        /// Represents the decoder state.
        /// </summary>
        private enum DecoderState
        {
            rootCaption = 0,
            generatorHeader = 1,
            keywordsMap = 2,
            filterToken = 3,
        }
    }
}

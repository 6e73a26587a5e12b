namespace Mivoza.Pdf.Pcl
{
    using Mivoza.Pdf.Core;

    /// <summary>
    /// Represents the CCITT fax decoder.
    /// </summary>
    internal partial class SymbolOptions
    {
        /// <summary>
        /// The two-dimensional mode codes table.
        /// </summary>
        private static readonly int[] wrapperLength;

        /// <summary>
        /// The white run codes table.
        /// </summary>
        private static readonly int[] currentOptions;

        /// <summary>
        /// The black run codes table.
        /// </summary>
        private static readonly int[] uriInitialized;

        /// <summary>
        /// The leading bit masks.
        /// </summary>
        private static readonly byte[] managerCount;

        /// <summary>
        /// The bit lookup table used when the fill order is 1.
        /// </summary>
        private static readonly byte[] parentCancel;

        /// <summary>
        /// The bit lookup table used for the other fill orders.
        /// </summary>
        private static readonly byte[] fontHandle;

        /// <summary>
        /// Decodes all rows into a new stream.
        /// </summary>
        /// <returns>
        /// Returns the decoded rows.
        /// </returns>
        internal PdfBlockStream UpdateAssembly()
        {
            // Output is the concatenation of every decoded row, each exactly rootMessage bytes
            // long, in row order.
            PdfBlockStream outputStream = new PdfBlockStream();

            byte[] stripBuffer = new byte[rootMessage];

            // Starts at -1 so the first row always loads band 0 and resets the decoder before any
            // bits are read.
            int currentBand = -1;

            for (int i = 0; i < userDataLength; i++)
            {
                // A zero nextFont means all rows come from a single band, so band 0 is used
                // throughout.
                int curBand = nextFont != 0 ? i / nextFont : 0;

                if (curBand != currentBand)
                {
                    // Moving to a new band restarts the byte cursor at 0 and the input limit at
                    // that band's length; the run buffers are reallocated and the bit reader
                    // cleared, so no bits carry over from one band to the next.
                    fontPosition = nextAddress[curBand];
                    urlCollection = 0;
                    propStoreEnabled = fontPosition.Length;
                    this.IncreaseClient();
                    this.RegisterContext(0);
                    currentBand = curBand;
                }

                // The return value is ignored, so a row that fails to decode is still written; the
                // decoders fill it out to full width before returning false.
                ClonePath(stripBuffer, 0, rootMessage, (short)0);
                outputStream.Write(stripBuffer, 0, rootMessage);
            }

            return outputStream;
        }

        /// <summary>
        /// Initializes the run buffers.
        /// </summary>
        /// <returns>
        /// Returns the result.
        /// </returns>
        internal bool AddPackage()
        {
            return this.IncreaseClient();
        }

        /// <summary>
        /// Prepares the decoder state for a new band.
        /// </summary>
        /// <param name="sample">The sample.</param>
        /// <returns>
        /// Returns the result.
        /// </returns>
        internal bool RegisterContext(short sample)
        {
            wrapperID = 0;
            rootNames = 0;
            filterDisposed = 0;

            // The lookup table is applied to each input byte as it is loaded, so the fill order is
            // chosen here once per band.
            versionInstance = logToken == 1 ? parentCancel : fontHandle;

            // For two-dimensional coding the reference row starts as a single run spanning the
            // full width followed by a zero run, so the first row is coded against an imaginary
            // all-white row.
            if (valuesList >= 0)
            {
                nameID[valuesList] = sessionToken;
                nameID[valuesList + 1] = 0;
            }

            queryEnabled = 0;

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
        internal bool ClonePath(byte[] buffer, int offset, int count, short sample)
        {
            // Any other coding scheme decodes nothing and reports false.
            switch (categoryInstance)
            {
                case StubCollection.generatorHeader:
                    return this.RegisterPage(buffer, offset, count);

                case StubCollection.keywordsMap:
                    return this.GenerateActivator(buffer, offset, count);

                case StubCollection.filterToken:
                    return this.SplitFunction(buffer, offset, count);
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
            return this.ClonePath(buffer, offset, count, sample);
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
            return this.ClonePath(buffer, offset, count, sample);
        }

        /// <summary>
        /// Advances the reference position past the current position.
        /// </summary>
        /// <param name="referencePosition">The reference position.</param>
        private void CleanDatabase(ref int referencePosition)
        {
            // Runs are only skipped once the current row holds at least one stored run.
            if (currentQuery != propStoreHeader)
            {
                // Each step advances by a pair of runs so that the reference position keeps the
                // same colour; it stops at the row width so a corrupt reference row cannot run
                // past the data.
                while (referencePosition <= pathToken && referencePosition < sessionToken)
                {
                    referencePosition = referencePosition + (nameID[activeVariable] + nameID[activeVariable + 1]);
                    activeVariable += 2;
                }
            }
        }

        /// <summary>
        /// Swaps two values.
        /// </summary>
        /// <param name="first">The first value.</param>
        /// <param name="second">The second value.</param>
        private static void BatchBuildToolbar(ref int first, ref int second)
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
        private static bool ResolveTemplate(int value)
        {
            return value % 4 == 0;
        }

        /// <summary>
        /// Determines whether the value is even.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>Returns the value.</returns>
        private static bool CopyPane(int value)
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
        private static void HideContext(int count, byte[] buffer, ref int offset, byte value)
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
        private static void QuoteMethod(byte[] buffer, int offset, int[] runs, int start, int end, int width)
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
                            // spans go straight to HideContext, which fills at most 7.
                            if ((bytesToFill / 4) > 1)
                            {
                                for (; bytesToFill != 0 && !ResolveTemplate(index); index++, bytesToFill--)
                                {
                                    buffer[index] = 0;
                                }

                                // Example: 13 bytes left after alignment gives 12 aligned bytes
                                // and 1 left over for HideContext.
                                int alignedCount = bytesToFill - (bytesToFill % 4);
                                bytesToFill -= alignedCount;

                                for (int limit = alignedCount + index; index < limit; index++)
                                {
                                    buffer[index] = 0;
                                }
                            }

                            HideContext(bytesToFill, buffer, ref index, 0);
                            runLength &= 7;
                        }

                        if (runLength != 0)
                        {
                            buffer[index] &= (byte)(255 >> runLength);
                        }
                    }
                    else
                    {
                        // managerCount[runLength] holds runLength leading one bits, shifted to the
                        // current bit position within the byte.
                        buffer[index] &= (byte)(~(managerCount[runLength] >> shift));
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
                                for (; bytesToFill != 0 && !ResolveTemplate(index); index++, bytesToFill--)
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

                            HideContext(bytesToFill, buffer, ref index, 255);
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
                        buffer[index] |= (byte)(managerCount[runLength] >> shift);
                    }

                    position += runs[start + 1];
                }
            }
        }

        /// <summary>
        /// Determines whether all input bytes are consumed.
        /// </summary>
        /// <returns>Returns the result.</returns>
        private bool DisconnectBuilder()
        {
            return urlCollection >= propStoreEnabled;
        }

        /// <summary>
        /// Extracts the lowest bits.
        /// </summary>
        /// <param name="bitCount">The bit count.</param>
        /// <returns>Returns the result.</returns>
        private int CopyCondition(int bitCount)
        {
            // Bits are consumed from the least significant end of rootNames; bytes are appended
            // above the bits already held.
            return rootNames & ((1 << bitCount) - 1);
        }

        /// <summary>
        /// Discards the lowest bits.
        /// </summary>
        /// <param name="bitCount">The bit count.</param>
        private void ExitGroup(int bitCount)
        {
            wrapperID -= bitCount;
            rootNames >>= bitCount;
        }

        /// <summary>
        /// Loads one more input byte when fewer bits are available.
        /// </summary>
        /// <param name="bitCount">The bit count.</param>
        /// <returns>Returns a value indicating whether the bits are available.</returns>
        private bool UpdateTreeNode(int bitCount)
        {
            if (wrapperID < bitCount)
            {
                if (DisconnectBuilder())
                {
                    // Once the input is exhausted, any bits still held are padded with zeros up to
                    // the requested count so the final code can be matched; false is returned only
                    // when no bits are left at all.
                    if (wrapperID == 0)
                    {
                        return false;
                    }

                    wrapperID = bitCount;
                }
                else
                {
                    // Each input byte passes through the fill-order table before it is added to
                    // the bit buffer.
                    rootNames |= versionInstance[fontPosition[urlCollection]] << wrapperID;
                    urlCollection++;
                    wrapperID += 8;
                }
            }

            return true;
        }

        /// <summary>
        /// Loads up to two more input bytes when fewer bits are available.
        /// </summary>
        /// <param name="bitCount">The bit count.</param>
        /// <returns>Returns a value indicating whether the bits are available.</returns>
        private bool ConnectMenuItem(int bitCount)
        {
            if (wrapperID < bitCount)
            {
                if (DisconnectBuilder())
                {
                    if (wrapperID == 0)
                    {
                        return false;
                    }

                    wrapperID = bitCount;
                }
                else
                {
                    rootNames |= versionInstance[fontPosition[urlCollection]] << wrapperID;
                    urlCollection++;
                    wrapperID += 8;

                    // Run codes need up to 13 bits. Holding 6 or more bits plus one byte covers
                    // that count, otherwise a second byte is loaded.
                    if (wrapperID < bitCount)
                    {
                        if (DisconnectBuilder())
                        {
                            wrapperID = bitCount;
                        }
                        else
                        {
                            rootNames |= versionInstance[fontPosition[urlCollection]] << wrapperID;
                            urlCollection++;
                            wrapperID += 8;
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
        private bool ExtractActivator(out AssistantType entry, int bitCount)
        {
            if (!this.UpdateTreeNode(bitCount))
            {
                entry = default(AssistantType);
                return false;
            }

            // The table is indexed by the next bitCount raw bits; each entry records how many of
            // those bits its code actually uses, and only that many are consumed.
            entry = AssistantType.SearchContext(wrapperLength, this.CopyCondition(bitCount));
            this.ExitGroup(entry.bitCount);
            return true;
        }

        /// <summary>
        /// Reads the next run code.
        /// </summary>
        /// <param name="entry">The table entry.</param>
        /// <param name="bitCount">The bit count.</param>
        /// <param name="black">A value indicating whether a black run is read.</param>
        /// <returns>Returns the result.</returns>
        private bool SavePane(out AssistantType entry, int bitCount, bool black)
        {
            if (!this.ConnectMenuItem(bitCount))
            {
                entry = default(AssistantType);
                return false;
            }

            if (black)
            {
                entry = AssistantType.SearchContext(uriInitialized, this.CopyCondition(bitCount));
            }
            else
            {
                entry = AssistantType.SearchContext(currentOptions, this.CopyCondition(bitCount));
            }

            this.ExitGroup(entry.bitCount);
            return true;
        }

        /// <summary>
        /// Skips to the end of the next end-of-line code.
        /// </summary>
        /// <returns>The result.</returns>
        private bool UncheckAssembly()
        {
            // filterDisposed is set when an end-of-line code was already consumed while decoding
            // the previous row; in that case the scan for eleven zero bits is skipped.
            if (filterDisposed == 0)
            {
                while (true)
                {
                    if (!this.ConnectMenuItem(11))
                    {
                        return false;
                    }

                    if (this.CopyCondition(11) == 0)
                    {
                        // exit loop
                        break;
                    }

                    this.ExitGroup(1);
                }
            }

            // Whole zero bytes of fill are skipped first, then single zero bits, up to and
            // including the one bit that ends the end-of-line code.
            while (true)
            {
                if (!this.UpdateTreeNode(8))
                {
                    return false;
                }

                if (this.CopyCondition(8) != 0)
                {
                    // exit loop
                    break;
                }

                this.ExitGroup(8);
            }

            while (this.CopyCondition(1) == 0)
            {
                this.ExitGroup(1);
            }

            this.ExitGroup(1);
            this.filterDisposed = 0;
            return true;
        }

        /// <summary>
        /// Allocates the run buffers.
        /// </summary>
        /// <returns>Returns the result.</returns>
        private bool IncreaseClient()
        {
            bool twoDimensional = categoryInstance == StubCollection.keywordsMap || categoryInstance == StubCollection.filterToken;
            nameID = null;

            // The width is rounded up to a multiple of 32 runs. Example: a width of 1728 stays
            // 1728, and 1729 becomes 1760.
            int runCount = (sessionToken + 31) / 32 * 32;

            if (twoDimensional)
            {
                long doubled = runCount * 2L;
                if (doubled > int.MaxValue)
                {
                    return false;
                }

                runCount = (int)doubled;
            }

            // A zero width or an allocation that would overflow fails the setup, leaving nameID
            // null.
            if (runCount == 0 || runCount * 2L > int.MaxValue)
            {
                return false;
            }

            // Two-dimensional coding splits this array in two halves, the current row starting at
            // firstCaption and the reference row at valuesList; the halves are swapped after each
            // row.
            nameID = new int[2 * runCount];
            firstCaption = 0;
            valuesList = twoDimensional ? runCount : -1;

            if (categoryInstance == StubCollection.keywordsMap)
            {
                timerDisposed = AspectAttribute.generatorHeader;
            }

            // One extra byte beyond the row length.
            cancelToken = twoDimensional ? new byte[rootMessage + 1] : null;

            return true;
        }

        /// <summary>
        /// Decodes one-dimensional coded rows.
        /// </summary>
        /// <param name="buffer">The output buffer.</param>
        /// <param name="offset">The buffer index.</param>
        /// <param name="count">The buffer length.</param>
        /// <returns>Returns the result.</returns>
        private bool RegisterPage(byte[] buffer, int offset, int count)
        {
            propStoreHeader = firstCaption;

            while (count > 0)
            {
                pathToken = 0;
                cancelAvailable = 0;
                currentQuery = propStoreHeader;

                if (!this.UncheckAssembly())
                {
                    this.ToggleWindow("Fax3Decode1D");
                    // The partially decoded row is still written out, completed to full width,
                    // before reporting failure.
                    QuoteMethod(buffer, offset, nameID, propStoreHeader, currentQuery, sessionToken);
                    return false;
                }

                if (!this.ViewStub("Fax3Decode1D"))
                {
                    QuoteMethod(buffer, offset, nameID, propStoreHeader, currentQuery, sessionToken);
                    return false;
                }

                QuoteMethod(buffer, offset, nameID, propStoreHeader, currentQuery, sessionToken);
                offset += rootMessage;
                count -= rootMessage;
                queryEnabled++;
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
        private bool GenerateActivator(byte[] buffer, int offset, int count)
        {
            while (count > 0)
            {
                pathToken = 0;
                cancelAvailable = 0;
                currentQuery = firstCaption;
                propStoreHeader = firstCaption;

                if (!this.UncheckAssembly() || !this.UpdateTreeNode(1))
                {
                    this.ToggleWindow("Fax3Decode2D");
                    QuoteMethod(buffer, offset, nameID, propStoreHeader, currentQuery, sessionToken);
                    return false;
                }

                // A set tag bit after the end-of-line code means the next row is one-dimensionally
                // coded; a clear bit means it is coded against the reference row.
                int oneDimensional = this.CopyCondition(1);
                this.ExitGroup(1);

                // The first stored value of the reference row is the starting reference position;
                // activeVariable then walks the remaining runs.
                activeVariable = valuesList;
                int referencePosition = nameID[activeVariable];
                activeVariable++;

                bool decoded = oneDimensional != 0
                    ? this.ViewStub("Fax3Decode2D")
                    : this.ReplacePane("Fax3Decode2D", referencePosition);

                if (!decoded)
                {
                    QuoteMethod(buffer, offset, nameID, propStoreHeader, currentQuery, sessionToken);
                    return false;
                }

                QuoteMethod(buffer, offset, nameID, propStoreHeader, currentQuery, sessionToken);
                // A trailing zero run closes the row before the just-decoded row becomes the
                // reference row for the next one.
                this.DetachDirectory(0);
                BatchBuildToolbar(ref firstCaption, ref valuesList);
                offset += rootMessage;
                count -= rootMessage;
                queryEnabled++;
            }

            return true;
        }

        /// <summary>
        /// Stores a run.
        /// </summary>
        /// <param name="length">The run length.</param>
        private void DetachDirectory(int length)
        {
            // Makeup codes collect in cancelAvailable; the terminating code adds its own length
            // and stores the total as a single run.
            nameID[currentQuery] = cancelAvailable + length;
            currentQuery++;
            pathToken += length;
            cancelAvailable = 0;
        }

        /// <summary>
        /// Completes the current row so that it spans the full width.
        /// </summary>
        /// <param name="module">The module name.</param>
        private void ToggleWindow(string module)
        {
            if (cancelAvailable != 0)
            {
                this.DetachDirectory(0);
            }

            if (pathToken != sessionToken)
            {
                // Runs that overshoot the width are dropped from the end, but never before the
                // row's first run.
                while (pathToken > sessionToken && currentQuery > propStoreHeader)
                {
                    currentQuery--;
                    pathToken -= nameID[currentQuery];
                }

                if (pathToken < sessionToken)
                {
                    if (pathToken < 0)
                    {
                        pathToken = 0;
                    }

                    // Keeps the colour order alternating: if the last stored run was of the first
                    // colour, a zero run is inserted so the filler run has the second colour.
                    if (((currentQuery - propStoreHeader) & 1) != 0)
                    {
                        this.DetachDirectory(0);
                    }

                    this.DetachDirectory(sessionToken - pathToken);
                    return;
                }

                if (pathToken > sessionToken)
                {
                    // When the width still cannot be met, the row becomes one full-width run
                    // followed by an empty run.
                    this.DetachDirectory(sessionToken);
                    this.DetachDirectory(0);
                }
            }
        }

        /// <summary>
        /// Completes the current row after a decoding error.
        /// </summary>
        /// <param name="module">The module name.</param>
        private void FindNetwork(string module)
        {
            this.ToggleWindow(module);
        }

        /// <summary>
        /// Decodes a one-dimensional coded row.
        /// </summary>
        /// <param name="module">The module name.</param>
        /// <returns>Returns the result.</returns>
        private bool ViewStub(string module)
        {
            while (true)
            {
                AssistantType code;

                if (!this.SavePane(out code, 12, false))
                {
                    this.ToggleWindow(module);
                    return false;
                }

                bool whiteDone = false;

                switch (code.kind)
                {
                    // Kind 12 is taken as an end-of-line code reached before the row was complete;
                    // it is remembered so the next row does not search for it again.
                    case 12:
                        filterDisposed = 1;
                        this.ToggleWindow(module);
                        return true;

                    case 7:
                        this.DetachDirectory(code.runLength);
                        whiteDone = true;
                        break;

                    // Kinds 9 and 11 are makeup codes; they add to the run length and decoding
                    // continues until a terminating code ends the run.
                    case 9:
                    case 11:
                        pathToken += code.runLength;
                        cancelAvailable += code.runLength;
                        break;

                    // Any other kind ends the row early; it is still completed to full width and
                    // counted as decoded.
                    default:
                        this.ToggleWindow(module);
                        return true;
                }

                if (whiteDone)
                {
                    if (pathToken >= sessionToken)
                    {
                        this.ToggleWindow(module);
                        return true;
                    }

                    bool blackDone;

                    do
                    {
                        if (!this.SavePane(out code, 13, true))
                        {
                            this.ToggleWindow(module);
                            return false;
                        }

                        blackDone = false;

                        switch (code.kind)
                        {
                            case 12:
                                filterDisposed = 1;
                                this.ToggleWindow(module);
                                return true;

                            case 8:
                                this.DetachDirectory(code.runLength);
                                blackDone = true;
                                break;

                            case 10:
                            case 11:
                                pathToken += code.runLength;
                                cancelAvailable += code.runLength;
                                break;

                            default:
                                this.ToggleWindow(module);
                                return true;
                        }
                    }
                    while (!blackDone);

                    if (pathToken >= sessionToken)
                    {
                        this.ToggleWindow(module);
                        return true;
                    }

                    // Two consecutive zero-length runs add nothing, so they are removed to stop
                    // the run list from growing.
                    if (nameID[currentQuery - 1] == 0 && nameID[currentQuery - 2] == 0)
                    {
                        currentQuery -= 2;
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
        private bool ReplacePane(string module, int referencePosition)
        {
            AssistantType code;
            bool invalid = false;

            while (pathToken < sessionToken && !invalid)
            {
                if (!this.ExtractActivator(out code, 7))
                {
                    this.FindNetwork(module);
                    return false;
                }

                switch (code.kind)
                {
                    // Kind 1 skips past two reference runs without storing a run; the skipped
                    // length stays open in cancelAvailable and is added to the next stored run.
                    case 1:
                        this.CleanDatabase(ref referencePosition);
                        referencePosition += nameID[activeVariable];
                        activeVariable++;
                        cancelAvailable += referencePosition - pathToken;
                        pathToken = referencePosition;
                        referencePosition += nameID[activeVariable];
                        activeVariable++;
                        break;

                    case 2:
                        // An odd number of runs stored so far means the next run is black, so the
                        // two horizontal runs are read black first.
                        bool blackFirst = ((currentQuery - propStoreHeader) & 1) != 0;

                        for (int half = 0; half < 2 && !invalid; half++)
                        {
                            bool black = blackFirst ? half == 0 : half == 1;
                            bool runDone = false;

                            do
                            {
                                if (!this.SavePane(out code, black ? 13 : 12, black))
                                {
                                    this.FindNetwork(module);
                                    return false;
                                }

                                if (code.kind == (black ? 8 : 7))
                                {
                                    this.DetachDirectory(code.runLength);
                                    runDone = true;
                                }
                                else if (code.kind == (black ? 10 : 9) || code.kind == 11)
                                {
                                    pathToken += code.runLength;
                                    cancelAvailable += code.runLength;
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
                            this.CleanDatabase(ref referencePosition);
                        }

                        break;

                    case 3:
                        this.CleanDatabase(ref referencePosition);
                        this.DetachDirectory(referencePosition - pathToken);
                        referencePosition += nameID[activeVariable];
                        activeVariable++;
                        break;

                    case 4:
                        this.CleanDatabase(ref referencePosition);
                        // Kinds 4 and 5 place the next change code.runLength pixels to the right
                        // or left of the reference change.
                        this.DetachDirectory(referencePosition - pathToken + code.runLength);
                        referencePosition += nameID[activeVariable];
                        activeVariable++;
                        break;

                    case 5:
                        this.CleanDatabase(ref referencePosition);
                        if (referencePosition < pathToken + code.runLength)
                        {
                            invalid = true;
                            break;
                        }
                        this.DetachDirectory(referencePosition - pathToken - code.runLength);
                        // When the change lies to the left, stepping back one run puts the
                        // reference on the change of the opposite colour.
                        activeVariable--;
                        referencePosition -= nameID[activeVariable];
                        break;

                    case 6:
                        // Kind 6 and the end-of-line kind 12 fill the rest of the row with one run
                        // and stop decoding this row.
                        nameID[currentQuery] = sessionToken - pathToken;
                        currentQuery++;
                        invalid = true;
                        break;

                    case 12:
                        nameID[currentQuery] = sessionToken - pathToken;
                        currentQuery++;

                        // The next 4 bits after this code are read and discarded.
                        if (!this.UpdateTreeNode(4))
                        {
                            this.FindNetwork(module);
                            return false;
                        }

                        this.CopyCondition(4);
                        this.ExitGroup(4);
                        filterDisposed = 1;
                        invalid = true;
                        break;

                    default:
                        invalid = true;
                        break;
                }
            }

            // An open pass-mode run still needs storing; a clear next bit before the width is
            // reached is treated as a stop and leaves the run unstored.
            if (!invalid && cancelAvailable != 0)
            {
                if (cancelAvailable + pathToken < sessionToken)
                {
                    if (!this.UpdateTreeNode(1))
                    {
                        this.FindNetwork(module);
                        return false;
                    }

                    if (this.CopyCondition(1) == 0)
                    {
                        invalid = true;
                    }

                    if (!invalid)
                    {
                        this.ExitGroup(1);
                    }
                }

                if (!invalid)
                {
                    this.DetachDirectory(0);
                }
            }

            this.ToggleWindow(module);
            return true;
        }

        /// <summary>
        /// Decodes two-dimensional coded rows.
        /// </summary>
        /// <param name="buffer">The output buffer.</param>
        /// <param name="offset">The buffer index.</param>
        /// <param name="count">The buffer length.</param>
        /// <returns>Returns the result.</returns>
        private bool SplitFunction(byte[] buffer, int offset, int count)
        {
            while (count > 0)
            {
                pathToken = 0;
                cancelAvailable = 0;
                propStoreHeader = firstCaption;
                currentQuery = firstCaption;

                activeVariable = valuesList;
                int referencePosition = nameID[activeVariable];
                activeVariable++;

                bool decoded = this.ReplacePane("Fax4Decode", referencePosition);

                // An end-of-line code has no place in this coding, so reaching one counts as a
                // failure.
                if (decoded && filterDisposed != 0)
                {
                    decoded = false;
                }

                if (decoded)
                {
                    QuoteMethod(buffer, offset, nameID, propStoreHeader, currentQuery, sessionToken);
                    this.DetachDirectory(0);
                    BatchBuildToolbar(ref firstCaption, ref valuesList);
                    offset += rootMessage;
                    count -= rootMessage;
                    queryEnabled++;
                }
                else
                {
                    // Up to 13 bits are discarded after a failure, then the partial row is written
                    // out before returning.
                    this.ConnectMenuItem(13);
                    this.ExitGroup(13);
                    QuoteMethod(buffer, offset, nameID, propStoreHeader, currentQuery, sessionToken);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Represents a code table entry.
        /// </summary>
        private struct AssistantType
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
            /// Initializes a new instance of the AssistantType struct.
            /// </summary>
            /// <param name="kind">The code kind.</param>
            /// <param name="bitCount">The number of bits of the code.</param>
            /// <param name="runLength">The run length.</param>
            internal AssistantType(byte kind, byte bitCount, int runLength)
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
            internal static AssistantType SearchContext(int[] table, int index)
            {
                // Each table entry is three ints: kind, bit count and run length.
                int position = index * 3;
                return new AssistantType((byte)table[position], (byte)table[position + 1], table[position + 2]);
            }
        }

        /// <summary>
        /// Represents the decoder state.
        /// </summary>
        private enum AspectAttribute
        {
            rootCaption = 0,
            generatorHeader = 1,
            keywordsMap = 2,
            filterToken = 3,
        }
    }
}

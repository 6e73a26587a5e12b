using System;
using System.IO;


using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Pcl {
  internal class StreamFilters {

    internal static PdfBlockStream Decode(Stream inputStream, PdfCosArray filters, PdfCosArray parms) {
      return Decode(inputStream, filters, parms, false);
    }

    /// <summary>
    /// Filters are applied in array order, each output feeding the next. parms is read at the same
    /// index as the filter. Both full names and abbreviations are matched.
    /// </summary>
    internal static PdfBlockStream Decode(Stream inputStream, PdfCosArray filters, PdfCosArray parms, Boolean isLastBitmapFilter) {
      Stream filteredStream = inputStream;

      if (filters != null) {
        for (Int32 i = 0; i < filters.Length; i++) {
          String filter = filters[i].ToString();

          if ((filter == "/ASCIIHexDecode") || (filter == "/AHx")) {
            filteredStream = DecodeAsciiHex(filteredStream);
          }
          else
            if ((filter == "/ASCII85Decode") || (filter == "/A85")) {
            filteredStream = DecodeAscii85(filteredStream);
          }
          else
              if ((filter == "/RunLengthDecode") || (filter == "/RL")) {
            filteredStream = DecodeRunLength(filteredStream);
          }
          else
                if ((filter == "/FlateDecode") || (filter == "/Fl")) {
            // For inline image data, the input is left just past the compressed bytes, so reading
            // can continue after them.
            if (isLastBitmapFilter) {
              filteredStream = InflateInline(filteredStream);
            }
            else {
              filteredStream = DecodeFlate(filteredStream);
            }

            if (parms[i] is PdfCosDictionary) {
              filteredStream = ApplyPredictor(filteredStream, parms[i] as PdfCosDictionary);
            }
          }
          else
                  if ((filter == "/CCITTFaxDecode") || (filter == "/CCF")) {
            CcittFaxDecoder decoder = new CcittFaxDecoder(parms[i] as PdfCosDictionary);

            filteredStream = decoder.Decode(filteredStream);

          }
          else
                    if ((filter == "/JBIG2Decode") || (filter == "/JBIG2")) {
            try {
              Jbig2Decoder decoder = new Jbig2Decoder(parms[i] as PdfCosDictionary);

              filteredStream = decoder.Decode(filteredStream);
            }
            catch {
              filteredStream = null;
            }
          }
          else
                      if ((filter == "/DCTDecode") || (filter == "/DCT")) {
            DctDecoder decoder = new DctDecoder(parms[i] as PdfCosDictionary);

            filteredStream = decoder.Decode(filteredStream);
          }
          else
              if ((filter == "/JPXDecode") || (filter == "/JPX")) {
            try {
              JpxDecoder decoder = new JpxDecoder();

              filteredStream = decoder.Decode(filteredStream);
            }
            catch {
              filteredStream = null;
            }
          }
          else
                if ((filter == "/LZWDecode") || (filter == "/LZW")) {
            LzwDecoder decoder = new LzwDecoder(parms[i] as PdfCosDictionary);

            filteredStream = decoder.Decode(filteredStream);
          }
        }
      }

      if ((filteredStream != null) && (filters != null) && (filters.Length > 0)) {
        filteredStream.Position = 0;
      }

      // This returns null when the last result is not a PdfBlockStream. That includes an input
      // passed through unchanged when there are no filters.
      return filteredStream as PdfBlockStream;
    }

    /// <summary>
    /// A length byte n from 0 to 127 copies the next n+1 bytes. From 129 to 255 it repeats the next
    /// byte 257-n times, so 254 gives 3 copies. A value of 128, or the end of input, ends the data.
    /// </summary>
    internal static PdfBlockStream DecodeRunLength(Stream inputStream) {
      PdfBlockStream decodedStream = new PdfBlockStream();

      Int32 runLength = 0;
      Int32 repeatedByte = 0;

      Byte[] buffer = new Byte[128];
      Int32 bufferLength;

      while (true) {
        runLength = inputStream.ReadByte();

        if ((runLength == 128) || (runLength == -1))
          break;

        if (runLength < 128) {
          bufferLength = inputStream.Read(buffer, 0, runLength + 1);

          decodedStream.Write(buffer, 0, bufferLength);

          // A short literal run is kept, but it ends decoding.
          if (bufferLength != (runLength + 1))
            break;
        }
        else {
          repeatedByte = inputStream.ReadByte();

          if (repeatedByte == -1) {
            break;
          }

          for (Int32 i = 0; i < (257 - runLength); i++) {
            decodedStream.WriteByte((Byte)repeatedByte);
          }
        }
      }

      decodedStream.Position = 0;

      return decodedStream;
    }

    /// <summary>
    /// Pairs of hex digits become bytes, with the first digit as the high nibble. Whitespace is
    /// skipped, and any other non-hex byte stops decoding.
    /// </summary>
    internal static PdfBlockStream DecodeAsciiHex(Stream inputStream) {
      PdfBlockStream decodedStream = new PdfBlockStream();

      Int32 highNibble = 0;
      Int32 value = 0;

      Int32 token;

      Boolean isEvenDigitIndex = false;

      while (true) {
        token = inputStream.ReadByte();

        if (token < 0)
          break;

        if (PdfLexer.IsHexDigit(token)) {
          if (!isEvenDigitIndex) {
            highNibble = PdfLexer.HexDigitValue(token);

            isEvenDigitIndex = true;
          }
          else {
            value = PdfLexer.HexDigitValue(token);

            value = (highNibble << 4) | value;

            decodedStream.WriteByte((Byte)value);

            isEvenDigitIndex = false;
          }
        }
        else {
          // This byte ends the data. A pending odd digit becomes the high nibble of one final
          // byte, so a lone A gives 0xA0.
          if (token == 62) {
            if (isEvenDigitIndex) {
              value = (highNibble << 4);

              decodedStream.WriteByte((Byte)value);
            }

            break;
          }
          else
            if (!PdfUtils.IsWhiteSpace(token)) {
            break;
          }
        }
      }

      decodedStream.Position = 0;

      return decodedStream;
    }

    /// <summary>
    /// Five base-85 digits (the byte minus 33, so 0 to 84) make four bytes, most significant first.
    /// </summary>
    internal static PdfBlockStream DecodeAscii85(Stream inputStream) {
      PdfBlockStream decodedStream = new PdfBlockStream();

      Int32 digitCount = 0;
      Int32 tuple = 0;

      while (true) {
        Int32 token = inputStream.ReadByte();

        if (token < 0)
          break;

        if ((token >= 33) && (token <= 117)) {
          if (digitCount == 4) {
            // Five digits can exceed Int32. In the default unchecked context the wraparound keeps
            // the low 32 bits, which are exactly the four bytes needed.
            tuple = (tuple * 85) + (token - 33);

            decodedStream.WriteByte((Byte)((tuple >> 24) & 0xff));
            decodedStream.WriteByte((Byte)((tuple >> 16) & 0xff));
            decodedStream.WriteByte((Byte)((tuple >> 8) & 0xff));
            decodedStream.WriteByte((Byte)(tuple & 0xff));

            tuple = 0;
            digitCount = 0;
          }
          else {
            tuple = (tuple * 85) + (token - 33);
            digitCount++;
          }
        }
        else {
          // This byte stands for four zero bytes, and it counts only between groups.
          if ((token == 122) && (digitCount == 0)) {
            decodedStream.WriteByte(0);
            decodedStream.WriteByte(0);
            decodedStream.WriteByte(0);
            decodedStream.WriteByte(0);
          }
          else
            if (token == 126) {
            // The byte after the end marker is consumed.
            token = inputStream.ReadByte();

            // A partial group of k digits gives k-1 bytes. It is scaled to a full group (85^3 =
            // 614125 for 2 digits, 85^2 = 7225 for 3, 85 for 4), and all-ones is added below the
            // kept bytes.
            switch (digitCount) {
              case 2:
                tuple = (tuple * 614125) + 16777215;
                decodedStream.WriteByte((Byte)((tuple >> 24) & 0xff));

                break;
              case 3:
                tuple = (tuple * 7225) + 65535;
                decodedStream.WriteByte((Byte)((tuple >> 24) & 0xff));
                decodedStream.WriteByte((Byte)((tuple >> 16) & 0xff));

                break;
              case 4:
                tuple = (tuple * 85) + 255;
                decodedStream.WriteByte((Byte)((tuple >> 24) & 0xff));
                decodedStream.WriteByte((Byte)((tuple >> 16) & 0xff));
                decodedStream.WriteByte((Byte)((tuple >> 8) & 0xff));

                break;
            }

            break;
          }
          else
              if (!PdfUtils.IsWhiteSpace(token)) {
            break;
          }
        }
      }

      decodedStream.Position = 0;

      return decodedStream;
    }

    /// <summary>
    /// This serves both compression and decompression, pushing the input through ZlibStream into
    /// the result. An exception stops the copy, and whatever output was already produced is
    /// returned.
    /// </summary>
    private static PdfBlockStream Inflate(Stream inputStream, ZlibMode mode) {
      Int32 bufferSize = 4096;
      Byte[] buffer = new Byte[bufferSize];

      PdfBlockStream decodedStream = new PdfBlockStream();

      ZlibStream lzwStream = new ZlibStream(decodedStream, mode, ZlibCompressionLevel.Default);

      try {
        Int32 bufferLength = inputStream.Read(buffer, 0, bufferSize);

        while (bufferLength > 0) {
          lzwStream.Write(buffer, 0, bufferLength);
          bufferLength = inputStream.Read(buffer, 0, bufferSize);
        }

        lzwStream.Finish();
        lzwStream.Close();
      }
      catch { }

      decodedStream.Position = 0;

      return decodedStream;
    }

    /// <summary>
    /// Decompresses without catching errors. A positive Write result is taken as the count of bytes
    /// past the end of the compressed data, and the input is moved back by that many, so the input
    /// must be seekable.
    /// </summary>
    private static PdfBlockStream InflateInline(Stream inputStream) {
      Int32 bufferSize = 4096;
      Int32 unreadBytes = 0;

      Byte[] buffer = new Byte[bufferSize];

      PdfBlockStream decodedStream = new PdfBlockStream();

      ZlibStream lzwStream = new ZlibStream(decodedStream, ZlibMode.Decompress, ZlibCompressionLevel.Default);

      Int32 bufferLength = inputStream.Read(buffer, 0, bufferSize);

      while (bufferLength > 0) {
        unreadBytes = lzwStream.Write(buffer, 0, bufferLength);

        if (unreadBytes > 0) {
          inputStream.Position = inputStream.Position - unreadBytes;
          break;
        }

        bufferLength = inputStream.Read(buffer, 0, bufferSize);
      }

      lzwStream.Finish();
      lzwStream.Close();

      decodedStream.Position = 0;

      return decodedStream;
    }

    internal static PdfBlockStream DecodeFlate(Stream inputStream) {
      return Inflate(inputStream, ZlibMode.Decompress);
    }

    internal static PdfBlockStream EncodeFlate(Stream inputStream) {
      // Compression always starts from the beginning of the input, whatever the caller's position.
      inputStream.Position = 0;

      return Inflate(inputStream, ZlibMode.Compress);
    }

    /// <summary>
    /// Predictor 0 passes the input through (null if it is not a PdfBlockStream), 1 copies it, 2
    /// applies the TIFF predictor and 10-15 apply PNG row filters. Any other value returns null.
    /// </summary>
    internal static PdfBlockStream ApplyPredictor(Stream inputStream, PdfCosDictionary decodeParms) {
      PdfBlockStream filteredStream = null;

      Int32 predictor = decodeParms.GetKeyValueAsInteger("/Predictor", 0);
      Int32 bitsPerComponent = decodeParms.GetKeyValueAsInteger("/BitsPerComponent", 8);
      Int32 colors = decodeParms.GetKeyValueAsInteger("/Colors", 1);
      Int32 columns = decodeParms.GetKeyValueAsInteger("/Columns", 1);

      // bytesPerPixels is the rounded-up size of a full row and bytesPerColumn the size of one
      // pixel. For example, 8 bits, 3 colors and 100 columns give 300 and 3.
      Int32 bytesPerPixels = ((bitsPerComponent * colors * columns) + 7) / 8;
      Int32 bytesPerColumn = ((bitsPerComponent * colors) + 7) / 8;

      if ((predictor == 2) || ((predictor >= 10) && (predictor <= 15))) {
        // A layout with non-positive values, or one whose row size overflows Int32, returns null
        // before any buffer is allocated.
        if (!IsValidPredictorLayout(bitsPerComponent, colors, columns)) {
          return null;
        }
      }

      switch (predictor) {
        case 0:
          filteredStream = inputStream as PdfBlockStream;
          break;
        case 1:
          filteredStream = new PdfBlockStream();

          Byte[] buffer = new Byte[64 * 1024];
          Int32 bufferLength;

          while (true) {
            bufferLength = inputStream.Read(buffer, 0, buffer.Length);

            if (bufferLength <= 0)
              break;

            filteredStream.Write(buffer, 0, bufferLength);
          }
          break;
        case 2:
          filteredStream = ApplyTiffPredictor(inputStream, bytesPerPixels, columns, colors, bitsPerComponent);
          break;
        case 10:
        case 11:
        case 12:
        case 13:
        case 14:
        case 15:
          filteredStream = ApplyPngPredictor(inputStream, bytesPerPixels, bytesPerColumn);
          break;
      }

      if (filteredStream != null) {
        filteredStream.Position = 0;
      }

      return filteredStream;
    }

    private static Boolean IsValidPredictorLayout(Int32 bitsPerComponent, Int32 colors, Int32 columns) {
      if ((bitsPerComponent < 1) || (colors < 1) || (columns < 1))
        return false;

      // Int64 keeps the product from wrapping. For example, 4 colors by 2^30 columns is 2^32
      // components and is rejected.
      Int64 componentsPerRow = (Int64)colors * columns;

      if (componentsPerRow > Int32.MaxValue)
        return false;

      Int64 bytesPerRow = ((componentsPerRow * bitsPerComponent) + 7) / 8;

      return bytesPerRow <= Int32.MaxValue;
    }

    /// <summary>
    /// Each component adds the previous value of the same component in its row, modulo
    /// 2^bitsPerComponent, and restarts at zero each row. For example, 8-bit deltas 10, 5, 3 give
    /// 10, 15, 18. Rows have no filter byte, and only 1, 2, 4 and 8 bits are unpacked.
    /// </summary>
    private static PdfBlockStream ApplyTiffPredictor(Stream inputStream, Int32 bytesPerRow, Int32 columns, Int32 colors, Int32 bitsPerComponent) {
      Byte[] oldPixels = new Byte[bytesPerRow];
      Byte[] newPixels = new Byte[bytesPerRow];

      Int32 bytesRead = 0;

      Int32[] colorComponentsOffset = new Int32[Math.Max(colors, 16)];

      for (Int32 i = 0; i < colors; i++) {
        colorComponentsOffset[i] = 0;
      }

      PdfBlockStream outputStream = new PdfBlockStream();

      while (true) {
        bytesRead = inputStream.Read(oldPixels, 0, oldPixels.Length);

        // An incomplete final row is dropped.
        if (bytesRead < oldPixels.Length)
          break;

        Array.Clear(newPixels, 0, newPixels.Length);

        for (Int32 column = 0; column < columns; column++) {
          for (Int32 colorComponentIndex = 0; colorComponentIndex < colors; colorComponentIndex++) {
            Int32 colorComponentValue = 0;

            Int32 index = (column * colors) + colorComponentIndex;

            switch (bitsPerComponent) {
              case 1:
                // Packed samples are read from the high bits of each byte first.
                colorComponentValue = (oldPixels[index >> 3] >> (7 - (index & 0x7))) & 0x1;
                break;
              case 2:
                colorComponentValue = (oldPixels[index >> 2] >> ((3 - (index & 0x3)) << 1)) & 0x3;
                break;
              case 4:
                colorComponentValue = (oldPixels[index >> 1] >> ((1 - (index & 0x1)) << 2)) & 0xf;
                break;
              case 8:
                colorComponentValue = oldPixels[index];
                break;
            }

            Int32 color = colorComponentValue + colorComponentsOffset[colorComponentIndex];
            Int32 difference = color % (1 << bitsPerComponent);

            switch (bitsPerComponent) {
              case 1:
                newPixels[index >> 3] = (Byte)(newPixels[index >> 3] | (difference << (7 - (index & 0x7))));
                break;
              case 2:
                newPixels[index >> 2] = (Byte)(newPixels[index >> 2] | (difference << ((3 - (index & 0x3)) << 1)));
                break;
              case 4:
                newPixels[index >> 1] = (Byte)(newPixels[index >> 1] | (difference << ((1 - (index & 0x1)) << 2)));
                break;
              case 8:
                newPixels[index] = (Byte)difference;
                break;
            }

            colorComponentsOffset[colorComponentIndex] = difference;
          }
        }

        outputStream.Write(newPixels, 0, newPixels.Length);

        Array.Clear(colorComponentsOffset, 0, colorComponentsOffset.Length);
      }

      return outputStream;
    }

    /// <summary>
    /// Each row is one filter byte followed by bytesPerRow bytes. sampleRow keeps the previous
    /// decoded row and starts as zeros. An unknown filter type, including -1 at the end of input,
    /// stops output.
    /// </summary>
    private static PdfBlockStream ApplyPngPredictor(Stream inputStream, Int32 bytesPerRow, Int32 bytesPerPixel) {
      PdfBlockStream outputStream = new PdfBlockStream();

      Byte[] oldRow = new Byte[bytesPerRow];
      Byte[] newRow = new Byte[bytesPerRow];

      Byte[] sampleRow = new Byte[bytesPerRow];

      // Decoding always starts at the beginning of the input, which must be seekable.
      inputStream.Position = 0;

      Int32 filterType = 0;

      Boolean isLastIteration = true;

      while (isLastIteration) {
        filterType = inputStream.ReadByte();

        Int32 bytesRead = inputStream.Read(oldRow, 0, bytesPerRow);

        switch (filterType) {
          case 0: // PNG_FILTER_TYPE_NONE.

            Buffer.BlockCopy(oldRow, 0, newRow, 0, bytesPerRow);
            Buffer.BlockCopy(newRow, 0, sampleRow, 0, bytesPerRow);

            break;
          case 1: // PNG_FILTER_TYPE_SUB.

            for (Int32 i = 0; i < bytesPerPixel; i++) {
              newRow[i] = oldRow[i];
            }

            for (Int32 i = bytesPerPixel; i < bytesPerRow; i++) {
              newRow[i] = (Byte)(oldRow[i] + newRow[i - bytesPerPixel]);
            }

            Array.Copy(newRow, sampleRow, bytesPerRow);

            break;
          case 2: // PNG_FILTER_TYPE_UP.

            for (Int32 i = 0; i < bytesPerRow; i++) {
              newRow[i] = (Byte)(oldRow[i] + sampleRow[i]);
            }

            Array.Copy(newRow, sampleRow, bytesPerRow);

            break;
          case 3: // PNG_FILTER_TYPE_AVERAGE.

            for (Int32 i = 0; i < bytesPerPixel; i++) {
              newRow[i] = (Byte)(oldRow[i] + (sampleRow[i] / 2));
            }

            for (Int32 i = bytesPerPixel; i < bytesPerRow; i++) {
              // The sum is computed in Int32, so values up to 510 do not wrap before halving.
              newRow[i] = (Byte)(oldRow[i] + (newRow[i - bytesPerPixel] + sampleRow[i]) / 2);
            }

            Array.Copy(newRow, sampleRow, bytesPerRow);

            break;
          case 4: // PNG_FILTER_TYPE_PAETH.

            for (Int32 i = 0; i < bytesPerPixel; i++) {
              // The first pixel has no left or upper-left neighbour, so both count as 0.
              newRow[i] = (Byte)(oldRow[i] + PaethPredictor(0, sampleRow[i], 0));
            }

            for (Int32 i = bytesPerPixel; i < bytesPerRow; i++) {
              newRow[i] = (Byte)(oldRow[i] + PaethPredictor(newRow[i - bytesPerPixel], sampleRow[i], sampleRow[i - bytesPerPixel]));
            }

            Array.Copy(newRow, sampleRow, bytesPerRow);

            break;
          default:

            isLastIteration = false;

            break;
        }

        if (isLastIteration) {
          outputStream.Write(newRow, 0, bytesPerRow);
        }

        // A short read ends the loop after its row has been handled.
        if (bytesRead < bytesPerRow) {
          isLastIteration = false;
        }
      }

      return outputStream;
    }

    /// <summary>
    /// Undoes Adam7 interlacing. The seven passes, each filtered separately, are decoded in turn
    /// and then scattered into a width x height buffer of bytesPerPixel-byte pixels.
    /// </summary>
    internal static PdfBlockStream Deinterlace(Stream inputStream, Int32 width, Int32 height, Int32 bytesPerPixel) {
      Int32[] blockWidth = new Int32[7];
      Int32[] blockHeight = new Int32[7];

      // Pass sizes round up over each pass grid of (start, step). For x the grids are (0,8) (4,8)
      // (0,4) (2,4) (0,2) (1,2) (0,1), and for y (0,8) (0,8) (4,8) (0,4) (2,4) (0,2) (1,2). For
      // example, width 10 gives pass widths 2, 1, 3, 2, 5, 5, 10.
      blockWidth[0] = (((width - 1) >> 3) + 1);
      blockHeight[0] = (((height - 1) >> 3) + 1);

      blockWidth[1] = (((width - 5) >> 3) + 1);
      blockHeight[1] = (((height - 1) >> 3) + 1);

      blockWidth[2] = (((width - 1) >> 2) + 1);
      blockHeight[2] = (((height - 5) >> 3) + 1);

      blockWidth[3] = (((width - 3) >> 2) + 1);
      blockHeight[3] = (((height - 1) >> 2) + 1);

      blockWidth[4] = (((width - 1) >> 1) + 1);
      blockHeight[4] = (((height - 3) >> 2) + 1);

      blockWidth[5] = (((width - 2) >> 1) + 1);
      blockHeight[5] = (((height - 1) >> 1) + 1);

      blockWidth[6] = width;
      blockHeight[6] = (((height - 2) >> 1) + 1);

      PdfBlockStream outputStream = new PdfBlockStream();

      for (Int32 sample = 0; sample < 7; sample++) {
        // A pass with no pixels, such as the second pass when width is below 5, has no rows in the
        // data and is skipped.
        if ((blockWidth[sample] <= 0) || (blockHeight[sample] <= 0))
          continue;

        Int32 bytesPerRow = blockWidth[sample] * bytesPerPixel;

        // The buffers are new for each pass, so each pass's first row sees an all-zero previous
        // row.
        Byte[] newRow = new Byte[bytesPerRow];
        Byte[] oldRow = new Byte[bytesPerRow];
        Byte[] sampleRow = new Byte[bytesPerRow];

        Int32 line = 0;
        Int32 filterType = 0;

        while (line < blockHeight[sample]) {
          filterType = inputStream.ReadByte();

          inputStream.Read(oldRow, 0, bytesPerRow);

          line++;

          switch (filterType) {
            case 0: // PNG_FILTER_TYPE_NONE.

              Buffer.BlockCopy(oldRow, 0, newRow, 0, bytesPerRow);
              Buffer.BlockCopy(newRow, 0, sampleRow, 0, bytesPerRow);

              break;
            case 1: // PNG_FILTER_TYPE_SUB.

              for (Int32 i = 0; i < bytesPerPixel; i++) {
                newRow[i] = oldRow[i];
              }

              for (Int32 i = bytesPerPixel; i < bytesPerRow; i++) {
                newRow[i] = (Byte)(oldRow[i] + newRow[i - bytesPerPixel]);
              }

              Array.Copy(newRow, sampleRow, bytesPerRow);

              break;
            case 2: // PNG_FILTER_TYPE_UP.

              for (Int32 i = 0; i < bytesPerRow; i++) {
                newRow[i] = (Byte)(oldRow[i] + sampleRow[i]);
              }

              Array.Copy(newRow, sampleRow, bytesPerRow);

              break;
            case 3: // PNG_FILTER_TYPE_AVERAGE.

              for (Int32 i = 0; i < bytesPerPixel; i++) {
                newRow[i] = (Byte)(oldRow[i] + (sampleRow[i] / 2));
              }

              for (Int32 i = bytesPerPixel; i < bytesPerRow; i++) {
                newRow[i] = (Byte)(oldRow[i] + (newRow[i - bytesPerPixel] + sampleRow[i]) / 2);
              }

              Array.Copy(newRow, sampleRow, bytesPerRow);

              break;
            case 4: // PNG_FILTER_TYPE_PAETH.

              for (Int32 i = 0; i < bytesPerPixel; i++) {
                newRow[i] = (Byte)(oldRow[i] + PaethPredictor(0, sampleRow[i], 0));
              }

              for (Int32 i = bytesPerPixel; i < bytesPerRow; i++) {
                newRow[i] = (Byte)(oldRow[i] + PaethPredictor(newRow[i - bytesPerPixel], sampleRow[i], sampleRow[i - bytesPerPixel]));
              }

              Array.Copy(newRow, sampleRow, bytesPerRow);

              break;
          }

          outputStream.Write(newRow, 0, bytesPerRow);
        }
      }

      outputStream.Position = 0;

      PdfBlockStream destStream = new PdfBlockStream();

      // The stream is preset to full size so that each pixel can be written by position.
      destStream.SetLength(width * height * bytesPerPixel);

      Byte[] destPixels = new Byte[bytesPerPixel];

      Int32 destX = 0, destY = 0;

      for (Int32 sample = 0; sample < 7; sample++) {
        // Here column counts rows within the pass, and row counts pixels within a row.
        for (Int32 column = 0; column < blockHeight[sample]; column++) {
          for (Int32 row = 0; row < blockWidth[sample]; row++) {
            outputStream.Read(destPixels, 0, destPixels.Length);

            switch (sample) {
              case 0:

                destX = (row << 3);
                destY = (column << 3);

                break;
              case 1:

                destX = (row << 3) + 4;
                destY = (column << 3);

                break;
              case 2:

                destX = (row << 2);
                destY = (column << 3) + 4;

                break;
              case 3:

                destX = (row << 2) + 2;
                destY = (column << 2);

                break;
              case 4:

                destX = (row << 1);
                destY = (column << 2) + 2;

                break;
              case 5:

                destX = (row << 1) + 1;
                destY = (column << 1);

                break;
              case 6:

                destX = row;
                destY = (column << 1) + 1;

                break;

            }

            destStream.Position = ((destY * width) + destX) * bytesPerPixel;
            destStream.Write(destPixels, 0, destPixels.Length);
          }
        }
      }

      return destStream;
    }


    /// <summary>
    /// Picks whichever of left (A), up (B) or upper-left (C) is closest to A + B - C, preferring A
    /// and then B on ties. For example, A=10, B=20, C=15 gives distances 5, 5 and 15, and returns
    /// 10.
    /// </summary>
    private static Int32 PaethPredictor(Int32 valueA, Int32 valueB, Int32 valueC) {
      Int32 predValue1 = valueB - valueC;
      Int32 predValue2 = valueA - valueC;
      Int32 predValue3 = predValue1 + predValue2;

      Int32 valueAbs1 = predValue1 < 0 ? -predValue1 : predValue1;
      Int32 valueAbs2 = predValue2 < 0 ? -predValue2 : predValue2;
      Int32 valueAbs3 = predValue3 < 0 ? -predValue3 : predValue3;

      if ((valueAbs1 <= valueAbs2) && (valueAbs1 <= valueAbs3)) {
        return valueA;
      }
      else
        if (valueAbs2 <= valueAbs3) {
        return valueB;
      }

      return valueC;
    }
  }
}

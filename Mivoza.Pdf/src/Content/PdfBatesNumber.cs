namespace Mivoza.Pdf.Content
{
    using System;
    using Mivoza.Pdf.Core;
    using Mivoza.Pdf.Core.Cos;
    using Mivoza.Pdf.Graphics;
    using Mivoza.Pdf.Pcl;

    /// <summary>
    /// Provides methods and properties to write, read and remove specially formatted sequential numbers known as Bates numbers in a PDF document.
    /// </summary>
    public class PdfBatesNumber
    {
        internal PdfBatesNumber()
        {
        }

        /// <summary>
        /// Writes the specially formatted sequential number known as Bates number on each page of a PDF document.
        /// </summary>
        /// <param name="document">The PDF document.</param>
        /// <param name="batesNumberProvider">Provide values to write for Bates number.</param>
        /// <param name="batesNumberAppearance">Appearance options to use when writing Bates number text to PDF document.</param>
        public static void WriteBatesNumber(PdfFixedDocument document, PdfBatesNumberProvider batesNumberProvider, PdfBatesNumberAppearance batesNumberAppearance)
        {
            if (document == null)
            {
                throw new ArgumentNullException("document");
            }

            if (batesNumberProvider == null)
            {
                throw new ArgumentNullException("batesNumberProvider");
            }

            if (batesNumberAppearance == null)
            {
                throw new ArgumentNullException("batesNumberAppearance");
            }

            // A single Pagination dictionary is reused for every page, with only its Contents
            // entry replaced before each page is drawn.
            PdfCosDictionary ps = new PdfCosDictionary();
            ps[PdfNames.Type] = PdfNames.Pagination;
            ps[PdfNames.Subtype] = PdfNames.BatesN;

            // The provider options are read once and stored on every page, so each page records
            // the same DocSettings.
            string settings = batesNumberProvider.GetBatesSettings();

            for (int i = 0; i < document.Pages.Count; i++)
            {
                // The zero-based page index is passed to the provider to obtain that page's number
                // text.
                string prim = batesNumberProvider.GetBatesText(i);

                PdfStringAppearanceOptions stringAppOpt = new PdfStringAppearanceOptions(batesNumberAppearance.Font, null, batesNumberAppearance.Brush);
                PdfStringLayoutOptions stringLayoutOpt = new PdfStringLayoutOptions();
                stringLayoutOpt.X = batesNumberAppearance.Location.X;
                stringLayoutOpt.Y = batesNumberAppearance.Location.Y;
                stringLayoutOpt.HorizontalAlign = batesNumberAppearance.HorizontalAlign;
                stringLayoutOpt.VerticalAlign = batesNumberAppearance.VerticalAlign;

                ps[PdfNames.Contents] = new PdfCosString(prim);
                // The text is drawn as an Artifact marked-content block carrying the Pagination
                // properties, which lets read and remove find it later.
                document.Pages[i].Graphics.BeginMarkedContent("/Artifact", ps);
                document.Pages[i].Graphics.DrawString(prim, stringAppOpt, stringLayoutOpt);
                document.Pages[i].Graphics.EndMarkedContent();

                PdfCosDictionary pieceInfo = document.Pages[i].CosDictionary[PdfNames.PieceInfo] as PdfCosDictionary;
                if (pieceInfo == null)
                {
                    pieceInfo = new PdfCosDictionary();
                    document.Pages[i].CosDictionary[PdfNames.PieceInfo] = pieceInfo;
                }

                PdfCosDictionary hd = new PdfCosDictionary();
                // Any earlier Bates entry for this key on the page is replaced, not added to.
                pieceInfo["/MIVOZAPDF:BatesNumber"] = hd;

                hd["/LastModified"] = new PdfCosString(PdfStringConverter.FormatPdfDate(DateTime.Now));
                // RemoveBatesNumberInfo deletes page-piece entries by this Private value, not by
                // key name.
                hd["/Private"] = new PdfCosName("/BatesN");
                hd["/DocSettings"] = new PdfCosString(settings);
            }
        }

        /// <summary>
        /// Reads the specially formatted sequential number known as Bates number of PDF document page.
        /// </summary>
        /// <param name="page">The PDF document page from witch reads Bates number.</param>
        /// <returns>Bates number string if page contains Bates number; otherwise will return <see cref="string.Empty"/>.</returns>
        public static string ReadBatesNumber(PdfPage page)
        {
            string gs = string.Empty;

            // Only an array of content streams is examined; a page with a single stream, or none,
            // reads as empty.
            PdfCosArray vs = page.ContentStreamContainer[PdfNames.Contents] as PdfCosArray;
            if (vs != null)
            {
                BatesNumberParser args = new BatesNumberParser();
                args.Context = page.ContentStreamContainer;

                for (int i = 0; i < vs.Length; i++)
                {
                    PdfCosStream cosStream = vs[i] as PdfCosStream;
                    if (cosStream != null)
                    {
                        // Stream positions are saved and restored so that parsing leaves each
                        // stream's read position unchanged.
                        long positionBefore = cosStream.InternalStream.Position;
                        args.ParseContent(cosStream.DecodedStream, false, false);
                        cosStream.InternalStream.Position = positionBefore;
                    }
                }

                // Parsing runs over all streams before results are collected, so marked content
                // split across streams is still found.
                args.HandleEndParsing();

                if (args.BatesNumbers.Count > 0)
                {
                    // When several Bates numbers are found, the last one found is returned.
                    gs = args.BatesNumbers[args.BatesNumbers.Count - 1];
                }
            }

            return gs;
        }

        /// <summary>
        /// Removes the specially formatted sequential number known as Bates number from specified PDF document page.
        /// </summary>
        /// <param name="page">The PDF document page to remove Bates number from.</param>
        public static void RemoveBatesNumber(PdfPage page)
        {
            // Content is stripped first, and then the page-piece markers on the page and its form
            // XObjects are removed.
            RemoveBatesNumberContent(page);
            RemoveBatesNumberInfo(page.CosDictionary);
        }

        /// <summary>
        /// Removes the Bates number marked content from the page content streams.
        /// </summary>
        /// <param name="page">The PDF document page.</param>
        private static void RemoveBatesNumberContent(PdfPage page)
        {
            PdfCosArray vs = page.ContentStreamContainer[PdfNames.Contents] as PdfCosArray;
            if (vs != null)
            {
                BatesNumberParser parser = new BatesNumberParser();
                parser.Context = page.ContentStreamContainer;
                parser.CopyMode = true;

                PdfBlockStream sb = new PdfBlockStream();

                int i = 0;
                int startIndex = -1;
                int startIndexOffset = 0;

                // Runs of consecutive streams with CreatedByGraphics false are merged into one buffer and
                // replaced by a single Flate stream, placed at the position of the first stream in
                // the run.
                do
                {
                    PdfCosStream ls = vs[i] as PdfCosStream;
                    if (ls != null)
                    {
                        if (ls.CreatedByGraphics == false)
                        {
                            if (startIndex == -1)
                            {
                                startIndex = i;
                            }

                            ls.DecodedStream.WriteTo(sb);
                            startIndexOffset++;
                        }
                        else
                        {
                            // The merged run is rewritten when a CreatedByGraphics stream follows it;
                            // a run at the end of the array is rewritten after the loop.
                            if (sb.Position > 0)
                            {
                                ReplaceRun(parser, sb, vs, startIndex, startIndexOffset);

                                // After removing the run, the array shrinks by the run length, so
                                // i is moved back and the CreatedByGraphics stream is processed next.
                                i = startIndex;
                                startIndex = -1;
                                startIndexOffset = 0;
                            }
                            else
                            {
                                parser.OutputStream = new PdfBlockStream();
                                parser.ParseContent(ls.DecodedStream, true, true);
                                parser.OutputStream.Position = 0;

                                // Streams that had a filter are recompressed; unfiltered streams
                                // get the cleaned bytes as they are.
                                if (ls[PdfNames.Filter] != null)
                                {
                                    ls.InternalStream = StreamFilters.EncodeFlate(parser.OutputStream);
                                }
                                else
                                {
                                    ls.InternalStream = parser.OutputStream;
                                }
                            }
                        }
                    }

                    i++;
                }
                while (i < vs.Length);

                if (sb.Position > 0)
                {
                    ReplaceRun(parser, sb, vs, startIndex, startIndexOffset);
                }
            }
        }

        /// <summary>
        /// Parses a merged run without its Bates number and replaces the run's streams, from
        /// startIndex on, with one Flate stream holding the result.
        /// </summary>
        private static void ReplaceRun(BatesNumberParser parser, PdfBlockStream sb, PdfCosArray vs, int startIndex, int startIndexOffset)
        {
            sb.Position = 0;
            parser.OutputStream = new PdfBlockStream();
            parser.ParseContent(sb, true, true);
            parser.OutputStream.Position = 0;

            PdfCosStream ls = new PdfCosStream();
            ls[PdfNames.Filter] = PdfNames.FlateDecode;
            ls.InternalStream = StreamFilters.EncodeFlate(parser.OutputStream);

            while (startIndexOffset > 0)
            {
                vs.RemoveAt(startIndex);
                startIndexOffset--;
            }

            vs.Insert(startIndex, ls);
            sb.SetLength(0);
        }

        /// <summary>
        /// Removes the Bates number piece info entries, also from form XObjects.
        /// </summary>
        /// <param name="dictionary">The page or form XObject dictionary.</param>
        private static void RemoveBatesNumberInfo(PdfCosDictionary dictionary)
        {
            PdfCosDictionary fontSize = dictionary[PdfNames.PieceInfo] as PdfCosDictionary;

            if (fontSize != null)
            {
                // The keys are copied first because entries are set to null while the loop runs.
                string[] mappedData = fontSize.Keys;
                for (int i = 0; i < mappedData.Length; i++)
                {
                    PdfCosDictionary directory = fontSize[mappedData[i]] as PdfCosDictionary;
                    if (directory != null)
                    {
                        string listFilterType = directory.GetKeyValueAsString("/Private", string.Empty);
                        if (listFilterType == "/BatesN")
                        {
                            fontSize[mappedData[i]] = null;
                        }
                    }
                }
            }

            PdfCosDictionary foundation = dictionary[PdfNames.Resources] as PdfCosDictionary;
            {
                if (foundation != null)
                {
                    PdfCosDictionary obj = foundation[PdfNames.XObject] as PdfCosDictionary;
                    if (obj != null)
                    {
                        string[] sk = obj.Keys;
                        for (int i = 0; i < sk.Length; i++)
                        {
                            PdfCosDictionary div = obj[sk[i]] as PdfCosDictionary;
                            if (div != null)
                            {
                                string smartHeaders = div.GetKeyValueAsString("/Subtype", string.Empty);
                                if (smartHeaders == "/Form")
                                {
                                    // The search recurses into form XObjects, and the content of
                                    // those forms is left unchanged.
                                    RemoveBatesNumberInfo(div);
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}

/*
 * Wraps a page's content in a new form XObject stream. The constructor gives the form a unique
 * name and then loads the page. Loading merges the page's content streams into the form stream and
 * passes on its resources. The crop box, or the media box when there is none, together with the
 * page rotation, sets the bounding box, the matrix and two custom size entries. Width and Height
 * read those entries back, so they give the page size after rotation.
 */
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Graphics
{
    public class PdfPageContent : PdfFormXObject
    {
        internal PdfPageContent(PdfCosDictionary pageDictionary) : base(new PdfCosStream())
        {
            // The GUID gives 32 uppercase hex digits, so each instance gets a distinct form name.
            String uniqueId = Guid.NewGuid().ToString("N").ToUpper();

            ContentStreamContainer[PdfNames.Subtype] = PdfNames.Form;
            ContentStreamContainer[PdfNames.Name] = new PdfCosName("/PageContent_" + uniqueId);


            LoadPageContent(pageDictionary);
        }

        private void LoadPageContent(PdfCosDictionary pageDictionary)
        {
            PdfCosArray contents = null;

            // /Contents may be one stream or an array of streams, and both become an array. A
            // missing entry, or one of another type, becomes an empty array.
            PdfCosStream contentStream = pageDictionary[PdfNames.Contents] as PdfCosStream;
            if (contentStream == null)
            {
                contents = pageDictionary[PdfNames.Contents] as PdfCosArray;
                if (contents == null)
                {
                    contents = new PdfCosArray();
                }
            }
            else
            {
                contents = new PdfCosArray();
                contents.Add(contentStream);
            }

            PdfCosArray mediaBox = pageDictionary[PdfNames.MediaBox] as PdfCosArray;
            PdfCosArray cropBox = pageDictionary[PdfNames.CropBox] as PdfCosArray;


            if (cropBox == null)
            {
                cropBox = mediaBox;
            }

            PdfCosStream formStream = ContentStreamContainer as PdfCosStream;

            formStream[PdfNames.Type] = PdfNames.XObject;
            formStream[PdfNames.Subtype] = PdfNames.Form;
            formStream[PdfNames.BBox] = cropBox;

            // Several content streams, or none, are decoded and joined into one new stream. A
            // single stream is passed on as it is.
            if (contents.Length != 1)
            {
                formStream.InternalStream = new PdfBlockStream();
                for (int i = 0; i < contents.Length; i++)
                {
                    contentStream = contents[i] as PdfCosStream;
                    contentStream.DecodedStream.WriteTo(formStream.InternalStream);
                    // A space after each stream stops the last token of one stream from joining
                    // the first token of the next.
                    formStream.InternalStream.WriteByte(0x20);
                }

                // The joined bytes are decoded, so they are compressed again and marked
                // FlateDecode. With no streams the result is a compressed empty stream.
                formStream.InternalStream = StreamFilters.EncodeFlate(formStream.InternalStream);
                formStream[PdfNames.Filter] = PdfNames.FlateDecode;
            }
            else
            {
                // The data is reused still encoded, so the source's Filter is copied to keep it
                // readable.
                formStream.InternalStream = (contents[0] as PdfCosStream).InternalStream;
                formStream[PdfNames.Filter] = (contents[0] as PdfCosStream)[PdfNames.Filter];
            }

            PdfCosDictionary resources = pageDictionary[PdfNames.Resources] as PdfCosDictionary;
            // The form gets a Resources entry only when the page has a resources dictionary.
            if (resources != null)
            {
                formStream[PdfNames.Resources] = resources;
            }

            double left = cropBox.GetElementAsNumber(0);
            double bottom = cropBox.GetElementAsNumber(1);
            double right = cropBox.GetElementAsNumber(2);
            double top = cropBox.GetElementAsNumber(3);

            double[] bbox = new double[]
            {
                left, bottom, right, top
            };

            double[] matrix = null;


            int rotation = pageDictionary.GetKeyValueAsInteger("/Rotate", 0);
            // Any integer becomes a value from 0 to 359, negatives included. For example, -90
            // gives ((-90 % 360) + 360) % 360 = 270, and 450 gives 90.
            rotation = ((rotation % 360) + 360) % 360;

            switch (rotation)
            {
                case 0:
                    bbox = new double[]
                    {
                        left, bottom, right, top
                    };

                    formStream["/MIVOZA.Pdf:SourceWidth"] = new PdfCosNumber(Math.Abs(right - left));
                    formStream["/MIVOZA.Pdf:SourceHeight"] = new PdfCosNumber(Math.Abs(top - bottom));

                    // Maps (x, y) to (x - left, y - bottom), which moves the lower-left corner to
                    // the origin. A crop box of 10 20 110 220 becomes 0 0 100 200.
                    matrix = new double[]
                    {
                        1, 0,
                        0, 1,
                        -left, -bottom
                    };
                    break;
                case 90:
                    // A quarter turn swaps the sides, so the width comes from the vertical extent.
                    formStream["/MIVOZA.Pdf:SourceWidth"] = new PdfCosNumber(Math.Abs(top - bottom));
                    formStream["/MIVOZA.Pdf:SourceHeight"] = new PdfCosNumber(Math.Abs(right - left));

                    // Maps (x, y) to (y - bottom, right - x). For a crop box of 0 0 612 792, (0,
                    // 0) goes to (0, 612) and (612, 792) goes to (792, 0), which fills a 792 by
                    // 612 area.
                    matrix = new double[]
                    {
                        0,
                        -1,
                        1,
                        0,
                        -bottom,
                        right
                    };
                    break;
                case 180:
                    formStream["/MIVOZA.Pdf:SourceWidth"] = new PdfCosNumber(Math.Abs(right - left));
                    formStream["/MIVOZA.Pdf:SourceHeight"] = new PdfCosNumber(Math.Abs(top - bottom));

                    // Maps (x, y) to (right - x, top - y), so the upper-right corner lands on the
                    // origin.
                    matrix = new double[]
                    {
                        -1,
                        0,
                        0,
                        -1,
                        right,
                        top
                    };
                    break;
                case 270:
                    formStream["/MIVOZA.Pdf:SourceWidth"] = new PdfCosNumber(Math.Abs(top - bottom));
                    formStream["/MIVOZA.Pdf:SourceHeight"] = new PdfCosNumber(Math.Abs(right - left));

                    // Maps (x, y) to (top - y, x - left). The upper-left corner goes to the origin
                    // and the lower-right corner to (top - bottom, right - left).
                    matrix = new double[]
                    {
                        0, 1,
                        -1, 0,
                        top, -left
                    };

                    break;
            }

            // The bounding box stays in the page's own coordinates, and the matrix moves and turns
            // it into the output space.
            formStream[PdfNames.BBox] = new PdfCosArray(bbox);
            formStream[PdfNames.Matrix] = new PdfCosArray(matrix);
        }

        //
        // Summary:
        //     Gets width of the PDF page.
        public override double Width
        {
            get
            {
                // The size entry is written during loading for rotations of 0, 90, 180 and 270.
                // Without it the value is 0.
                return contentStreamContainer.GetKeyValueAsNumber("/MIVOZA.Pdf:SourceWidth", 0);
            }
        }

        //
        // Summary:
        //     Gets height of the PDF page.
        public override double Height
        {
            get
            {
                // For rotations of 90 and 270, the height entry holds the horizontal extent of the
                // crop box.
                return contentStreamContainer.GetKeyValueAsNumber("/MIVOZA.Pdf:SourceHeight", 0);
            }
        }
    }
}

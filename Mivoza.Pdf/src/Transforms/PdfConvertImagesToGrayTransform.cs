/*
 * Rewrites the image XObjects that a page's content stream draws so that they are gray scale.
 * TransformOperator runs once per content-stream operator. For each image-drawing operator it
 * looks up the named stream in the container's /Resources /XObject dictionary, decodes it, and
 * swaps in a new stream; the operator itself is passed on unchanged, so only the resource entry
 * differs. ConvertToGray picks a converter by color space type. RGB and CalRGB samples are mixed
 * into 8-bit gray bytes, Indexed images keep their index data under a gray palette, CalGray data
 * is re-labelled DeviceGray, and other spaces are gray-converted through their ConvertToRgb. Every
 * result is Flate-encoded and labelled /FlateDecode.
 */
using System;
using System.Collections.Generic;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Operators;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Imaging;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Transforms
{
    /// <summary>
    /// Converts all color images to gray scale.
    /// </summary>
    public class PdfConvertImagesToGrayTransform : PdfPageTransform
    {
        /// <summary>
        /// Find Display Image XObject Operators and change all Indexed color spaces to gray if possible [Indexed colorspace with RGB base, RGB, CalRGB]
        /// </summary>
        protected override void TransformOperator(PdfContentStreamOperator input, List<PdfContentStreamOperator> output)
        {
            // Only image-drawing operators trigger a conversion; every other operator falls
            // straight through to the output.
            PdfDisplayImageXObjectOperator imgoper = input as PdfDisplayImageXObjectOperator;
            if (imgoper != null)
            {
                // Resources are read from the current content stream container, so an image name
                // is resolved in the scope where it is drawn.
                var res = this.Context.ContentStreamContainer[PdfNames.Resources] as PdfCosDictionary;
                if (res != null)
                {
                    var xobjdict = res[PdfNames.XObject] as PdfCosDictionary;
                    if (xobjdict != null)
                    {
                        // If the name is missing or is not a stream, the image is left alone.
                        var imgdict = xobjdict[imgoper.ImageID] as PdfCosStream;
                        if (imgdict != null)
                        {
                            {
                                string colorspName = imgdict.GetKeyValueAsString(@"/ColorSpace", "");
                                // Images with no readable /ColorSpace string or already in
                                // /DeviceGray are skipped.
                                if (colorspName != "" && colorspName != "/DeviceGray")
                                {
                                    var img = PdfImageDecoder.Decode(imgdict, true);

                                    PdfCosStream grayref = ConvertToGray(img);
                                    // Replacing the entry in the shared XObject dictionary means
                                    // later operators drawing the same name pick up the converted
                                    // stream.
                                    xobjdict[imgoper.ImageID] = grayref;
                                }
                            }
                        }

                    }
                }
            }
            // The operator is always kept, since the image name it refers to stays the same.
            output.Add(input);
        }

        /// <summary>
        /// Clone and modify reference and return.
        /// </summary>
        private PdfCosStream ConvertToGray(PdfVisualImage image)
        {
            PdfCosStream newref = null;


            if (image.ColorSpace.Type == PdfColorSpaceType.Rgb || image.ColorSpace.Type == PdfColorSpaceType.CalRgb)
            {
                newref = ConvertRgbToGray(image);
            }
            else if (image.ColorSpace.Type == PdfColorSpaceType.CalGray)
            {
                // CalGray samples are already one component, so the decoded bytes are re-encoded
                // as they are and only the color space label changes.
                newref = new PdfCosStream(image.ImageXObject.Items);
                newref[PdfNames.Filter] = PdfNames.FlateDecode;
                newref[PdfNames.ColorSpace] = PdfNames.DeviceGray;
                newref.InternalStream = StreamFilters.EncodeFlate(image.ImageStream);
            }
            else if (image.ColorSpace.Type == PdfColorSpaceType.Indexed)
            {
                newref = ConvertIndexedToGray(image);
            }
            else
            {
                newref = ConvertOtherToGray(image);
            }
            return newref;
        }

        /// <summary>
        /// Modify for Rgb images.
        /// </summary>
        private PdfCosStream ConvertRgbToGray(PdfVisualImage image)
        {
            PdfBlockStream workstream = new PdfBlockStream();

            // Depths other than 8 and 4 go through a generic bit reader.
            if (image.BitsPerComponent != 8 && image.BitsPerComponent != 4)
            {
                // Other depths (1, 2, 16) are unpacked bit by bit and scaled to 0..255; each row
                // starts on a byte boundary.
                int bpc = image.BitsPerComponent;
                // maxval is the largest sample for the depth, e.g. 3 for 2 bits or 65535 for 16
                // bits.
                double maxval = (1 << bpc) - 1;
                double[] comps = new double[3];
                for (int x = 0; x < image.Height; x++)
                {
                    // The bit buffer is reset per row, so leftover bits at the end of a row are
                    // dropped and the next row starts on a fresh byte.
                    int bitbuf = 0;
                    int bitcnt = 0;
                    for (int y = 0; y < image.Width; y++)
                    {
                        for (int c = 0; c < 3; c++)
                        {
                            int sample = 0;
                            int need = bpc;
                            while (need > 0)
                            {
                                if (bitcnt == 0)
                                {
                                    bitbuf = image.ImageStream.ReadByte() & 0xFF;
                                    bitcnt = 8;
                                }
                                int take = Math.Min(need, bitcnt);
                                // Takes the top bits still unread from bitbuf. For bpc 2 and byte
                                // 0xB4 the first sample is (0xB4 >> 6) & 3 = 2, then 3, 1, 0. For
                                // bpc 16 two bytes are joined high byte first.
                                sample = (sample << take) | ((bitbuf >> (bitcnt - take)) & ((1 << take) - 1));
                                bitcnt -= take;
                                need -= take;
                            }
                            // Scales to 0..255; a 2-bit sample of 2 becomes 2 * 255 / 3 = 170.
                            comps[c] = sample * 255.0 / maxval;
                        }
                        // Luminance weights 0.21, 0.72 and 0.07 plus 0.5 round to nearest before
                        // the byte cast truncates. For example, pure red 255 gives 53.55 + 0.5,
                        // stored as 54.
                        byte bwval = (byte)(0.2100000 * comps[0] + 0.7200000 * comps[1] + 0.0700000 * comps[2] + 0.50);
                        workstream.WriteByte(bwval);
                    }
                }
            }
            if (image.BitsPerComponent == 8)
            {
                byte[] rgbvals = new byte[3];

                // Reads whole RGB triples until fewer than three bytes remain; a trailing partial
                // pixel is ignored.
                while (image.ImageStream.Read(rgbvals, 0, 3) == 3)
                {
                    byte bVal = (byte)(0.2100000 * rgbvals[0] + 0.7200000 * rgbvals[1] + 0.0700000 * rgbvals[2] + 0.50);
                    workstream.WriteByte(bVal);
                }
            }
            else if (image.BitsPerComponent == 4)
            {
                bool sequenced = true;
                byte origval0 = 0;
                byte origval1 = 0;
                byte rval = 0;
                byte gval = 0;
                byte bval = 0;

                // At 4 bits two pixels share three bytes. The first pixel takes byte0 for R and G
                // and the high nibble of byte1 for B. The second takes the low nibble of byte1 for
                // R and byte2 for G and B.
                for (int x = 0; x < image.Height; x++)
                {
                    // Resetting per row makes each row begin on a byte boundary.
                    sequenced = true;

                    for (int y = 0; y < image.Width; y++)
                    {
                        if (sequenced == true)
                        {
                            origval0 = (byte)image.ImageStream.ReadByte();
                            origval1 = (byte)image.ImageStream.ReadByte();
                            // A nibble n becomes n * 16 + 15, so 0xA maps to 0xAF = 175 and 0xF
                            // maps to 255.
                            rval = (byte)((origval0 >> (int)4 << 4) | 15);
                            gval = (byte)((origval0 << (int)4) | 15);
                            bval = (byte)((origval1 >> (int)4 << 4) | 15);
                        }
                        else
                        {
                            origval0 = (byte)image.ImageStream.ReadByte();
                            rval = (byte)((origval1 << (int)4) | 15);
                            gval = (byte)((origval0 >> (int)4 << 4) | 15);
                            bval = (byte)((origval0 << (int)4) | 15);

                        }


                        byte bwval = (byte)(0.2100000 * rval + 0.7200000 * gval + 0.0700000 * bval + 0.50);

                        workstream.WriteByte(bwval);
                        // Alternates between the two pixel layouts within the shared three-byte
                        // group.
                        sequenced = !sequenced;
                    }
                }


            }


            // Rewinds the output so the Flate encoder reads from the first gray byte.
            workstream.Position = 0;

            // Starts from the original dictionary entries, then overrides Filter and ColorSpace so
            // they describe the new Flate-encoded one-component data.
            PdfCosStream newref = new PdfCosStream(image.ImageXObject.Items);
            newref[PdfNames.Filter] = PdfNames.FlateDecode;
            newref[PdfNames.ColorSpace] = PdfNames.DeviceGray;

            // Output is always one byte per pixel, whatever the source depth was.
            newref[PdfNames.BitsPerComponent] = new PdfCosNumber(8);

            newref.InternalStream = StreamFilters.EncodeFlate(workstream);

            return newref;
        }

        /// <summary>
        /// Modify for Indexed images.
        /// </summary>
        private PdfCosStream ConvertIndexedToGray(PdfVisualImage image)
        {
            // load color list
            (image.ColorSpace as PdfIndexedColorSpace).Init();
            var rgbColTbl = (image.ColorSpace as PdfIndexedColorSpace).RgbColorTable;
            // The RGB palette holds three bytes per entry, so the gray palette has one third as
            // many entries.
            var grayColorTbl = new byte[rgbColTbl.Length / 3];

            for (int j = 0; j < grayColorTbl.Length; j++)
            {
                // Each palette entry gets the same luminance mix used for RGB pixels.
                grayColorTbl[j] = (byte)(0.2100000 * rgbColTbl[3 * j] + 0.7200000 * rgbColTbl[3 * j + 1] + 0.0700000 * rgbColTbl[3 * j + 2] + 0.50);
            }
            PdfIndexedColorSpace newColSpace = new PdfIndexedColorSpace();
            newColSpace.BaseColorSpace = new PdfGrayColorSpace();
            newColSpace.ColorCount = grayColorTbl.Length;
            newColSpace.ColorTable = grayColorTbl;

            PdfCosStream newref = new PdfCosStream(image.ImageXObject.Items);
            //  map to gray:
            newref[PdfNames.Filter] = PdfNames.FlateDecode;
            // The image keeps its Indexed color space but now with a gray base, so pixel indices
            // stay valid without changing the sample data.
            newref[PdfNames.ColorSpace] = newColSpace.ColorSpaceObject;
            // The decoded index bytes are re-encoded unchanged under the new Flate filter.
            newref.InternalStream = StreamFilters.EncodeFlate(image.ImageStream);

            return newref;
        }

        /// <summary>
        /// Modify for all other images.
        /// </summary>
        private PdfCosStream ConvertOtherToGray(PdfVisualImage image)
        {
            PdfBlockStream workstream = new PdfBlockStream();
            // One sample per component is read for each pixel, e.g. 4 for a four-component space.
            int cnts = image.ColorSpace.ColorComponentCount;

            if (image.BitsPerComponent == 8)
            {
                double[] gridList = new double[cnts];
                while (image.ImageStream.Read(workBuffer, 0, cnts) == cnts)
                {
                    for (int k = 0; k < cnts; k++)
                    {
                        // Components are normalised to 0..1 before being passed to the color space
                        // converter.
                        gridList[k] = ((double)workBuffer[k]) / 255;
                    }
                    // The converter writes an RGB triple back into workBuffer, which the next line
                    // mixes into gray.
                    image.ColorSpace.ConvertToRgb(gridList, 0, workBuffer, 0);
                    byte bwval = (byte)(0.2100000 * workBuffer[0] + 0.7200000 * workBuffer[1] + 0.0700000 * workBuffer[2] + 0.50);

                    workstream.WriteByte(bwval);
                }
            }


            // Only 8-bit samples are written above; the stream is rewound either way before
            // encoding.
            workstream.Position = 0;

            PdfCosStream newref = new PdfCosStream(image.ImageXObject.Items);
            newref[PdfNames.Filter] = PdfNames.FlateDecode;
            newref[PdfNames.ColorSpace] = PdfNames.DeviceGray;

            newref[PdfNames.BitsPerComponent] = new PdfCosNumber(8);

            newref.InternalStream = StreamFilters.EncodeFlate(workstream);

            return newref;
        }
    }
}

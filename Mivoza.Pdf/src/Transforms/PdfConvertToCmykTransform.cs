/*
 * Rewrites page content so that stroke and fill colors come out as DeviceCMYK, and converts the
 * image XObjects those pages draw. TransformOperator sees each content stream operator in order.
 * It keeps a stack of current stroke and fill color spaces that follows q/Q, and uses the top
 * entry to read the numbers in later color operators. RGB values go through
 * PdfColorUtility.ConvertRgbToCmyk, and gray becomes black ink only. Drawn images that are neither
 * gray nor CMYK are replaced in the XObject resources by ConvertImageToCmyk, and colorBuffer
 * serves as shared scratch for every conversion.
 */
using System.Collections.Generic;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Operators;
using Mivoza.Pdf.Imaging;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Transforms
{
    /// <summary>
    /// Implements convert to CMYK transform.
    /// </summary>
    public class PdfConvertToCmykTransform : PdfPageTransform
    {
        /// <summary>
        /// The stroking color space stack.
        /// </summary>
        private List<PdfColorSpace> strokeColorSpaces;

        /// <summary>
        /// The non-stroking color space stack.
        /// </summary>
        private List<PdfColorSpace> fillColorSpaces;

        /// <summary>
        /// Contains intermediate value for the color.
        /// </summary>
        private double[] colorBuffer;

        /// <summary>
        /// Contains color spaces per page.
        /// </summary>
        private Dictionary<PdfContentStreamContainer, Dictionary<PdfCosName, PdfColorSpace>> pageColorSpaces;

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfConvertToCmykTransform"/> class.
        /// </summary>
        public PdfConvertToCmykTransform()
        {
            // Each stack starts with one DeviceGray entry, the initial color space of a PDF
            // graphics state. Index Count - 1 is always the current space, and restores never pop
            // this base entry, so lookups on the top entry always find one.
            strokeColorSpaces = new List<PdfColorSpace>();
            strokeColorSpaces.Add(new PdfGrayColorSpace());

            fillColorSpaces = new List<PdfColorSpace>();
            fillColorSpaces.Add(new PdfGrayColorSpace());

            // Resolved color spaces are cached per content stream container by resource name, so
            // each name is parsed from the resources only once per container.
            pageColorSpaces = new Dictionary<PdfContentStreamContainer, Dictionary<PdfCosName, PdfColorSpace>>();
            // Scratch output of ToDeviceComponents, reused by every conversion in this class. RGB
            // results are read from indices 0 to 2, CMYK from 0 to 3 and gray from index 0.
            colorBuffer = new double[8];
        }

        /// <summary>
        /// Transforms the specified operator.
        /// </summary>
        /// <param name="input">The input operator.</param>
        /// <param name="output">The output operators.</param>
        protected override void TransformOperator(PdfContentStreamOperator input, List<PdfContentStreamOperator> output)
        {
            // A save pushes a copy of the current top reference, so a later cs/CS inside the q
            // block replaces only the new top and a Q brings back the outer space.
            if (input.Type == PdfContentStreamOperatorType.SaveGraphicsState)
            {
                strokeColorSpaces.Add(strokeColorSpaces[strokeColorSpaces.Count - 1]);
                fillColorSpaces.Add(fillColorSpaces[fillColorSpaces.Count - 1]);
            }
            else if (input.Type == PdfContentStreamOperatorType.RestoreGraphicsState)
            {
                // A restore pops one entry from each stack; an unbalanced restore on the base
                // entry leaves the base entry in place.
                if (strokeColorSpaces.Count > 1)
                {
                    strokeColorSpaces.RemoveAt(strokeColorSpaces.Count - 1);
                }
                if (fillColorSpaces.Count > 1)
                {
                    fillColorSpaces.RemoveAt(fillColorSpaces.Count - 1);
                }
            }
            else if (input.Type == PdfContentStreamOperatorType.SetStrokeColorSpace ||
                     input.Type == PdfContentStreamOperatorType.SetFillColorSpace)
            {
                // Resolves the named color space and records it as the current stroke or fill
                // space. Non-pattern spaces have their operator rewritten to select DeviceCMYK,
                // and the component values that follow are converted by the color branches below.
                PdfColorSpace colorSpace = null;

                PdfCosName colorSpaceName = null;

                PdfSetStrokeColorSpaceOperator strokeOp = input as PdfSetStrokeColorSpaceOperator;
                PdfSetFillColorSpaceOperator fillOp;

                if (strokeOp != null)
                {
                    colorSpaceName = strokeOp.ColorSpaceID;
                }
                else
                {
                    fillOp = input as PdfSetFillColorSpaceOperator;
                    colorSpaceName = fillOp.ColorSpaceID;
                }

                // Context is the container being processed; a missing entry gets an empty cache
                // before the lookup.
                if (!pageColorSpaces.ContainsKey(Context))
                {
                    pageColorSpaces[Context] = new Dictionary<PdfCosName, PdfColorSpace>();
                }

                Dictionary<PdfCosName, PdfColorSpace> knownColorSpaces = pageColorSpaces[Context];
                // A cached name skips parsing. Device names are built straight from the name, and
                // /Pattern gets a pattern space with no base. Any other name is looked up in the
                // container's /ColorSpace resources, and if that lookup fails colorSpace stays
                // null.
                if (knownColorSpaces.ContainsKey(colorSpaceName))
                {
                    colorSpace = knownColorSpaces[colorSpaceName];
                }
                else if (colorSpaceName.Value == "/DeviceRGB" || colorSpaceName.Value == "/DeviceCMYK" ||
                         colorSpaceName.Value == "/DeviceGray")
                {
                    colorSpace = PdfColorSpace.CreateFromCosColorSpace(colorSpaceName);
                }
                else if (colorSpaceName.Value == "/Pattern")
                {
                    colorSpace = new PdfPatternColorSpace(null);
                }
                else
                {
                    // When the resources, the /ColorSpace dictionary or the named entry is
                    // missing, colorSpace stays null, the stack is not updated and the original
                    // operator is emitted unchanged.
                    PdfCosDictionary resources = Context.ContentStreamContainer[PdfNames.Resources] as PdfCosDictionary;

                    if (resources != null)
                    {
                        PdfCosDictionary colorSpaces = resources[PdfNames.ColorSpace] as PdfCosDictionary;

                        if (colorSpaces != null)
                        {
                            PdfCosObject cosColorSpace = colorSpaces[colorSpaceName];

                            if (cosColorSpace != null)
                            {
                                colorSpace = PdfColorSpace.CreateFromCosColorSpace(cosColorSpace);
                            }
                        }
                    }
                }

                if (colorSpace != null)
                {
                    // Indexed spaces are initialized here so their color table is ready before
                    // sc/scn values are mapped through them.
                    if (colorSpace.Type == PdfColorSpaceType.Indexed)
                    {
                        colorSpace.Init();
                    }

                    if (input.Type == PdfContentStreamOperatorType.SetStrokeColorSpace)
                    {
                        // Replacing the top entry, rather than pushing, keeps the stack depth tied
                        // to q/Q only.
                        strokeColorSpaces[strokeColorSpaces.Count - 1] = colorSpace;

                        // Pattern spaces keep their original operator, because pattern names and
                        // any pattern components cannot be expressed in DeviceCMYK.
                        if (colorSpace.Type != PdfColorSpaceType.Pattern)
                        {
                            input = new PdfSetStrokeColorSpaceOperator(PdfNames.DeviceCMYK);
                        }
                    }
                    else
                    {
                        fillColorSpaces[fillColorSpaces.Count - 1] = colorSpace;

                        if (colorSpace.Type != PdfColorSpaceType.Pattern)
                        {
                            input = new PdfSetFillColorSpaceOperator(PdfNames.DeviceCMYK);
                        }
                    }

                    // Only successfully resolved spaces are cached, so an unresolved name is
                    // looked up again each time it appears.
                    knownColorSpaces[colorSpaceName] = colorSpace;
                }
            }
            else if (input.Type == PdfContentStreamOperatorType.SetStrokeColor)
            {
                // Maps the SC components through the current stroke space to device values, then
                // to CMYK. For example, DeviceRGB values (1, 0, 0) go through ConvertRgbToCmyk,
                // while a gray of 0.2 becomes (0, 0, 0, 0.8).
                double[] color = new double[4];
                PdfSetStrokeColorOperator op = input as PdfSetStrokeColorOperator;
                strokeColorSpaces[strokeColorSpaces.Count - 1].ToDeviceComponents(op.ColorComponents, 0, colorBuffer, 0);
                // The branch goes by DeviceType, the space the values resolve to, so for example
                // an indexed space with an RGB base follows the RGB path.
                if (strokeColorSpaces[strokeColorSpaces.Count - 1].DeviceType == PdfColorSpaceType.Rgb)
                {
                    PdfColorUtility.ConvertRgbToCmyk(colorBuffer[0], colorBuffer[1], colorBuffer[2], out color[0], out color[1], out color[2], out color[3]);
                }
                else if (strokeColorSpaces[strokeColorSpaces.Count - 1].DeviceType == PdfColorSpaceType.Cmyk)
                {
                    for (int i = 0; i < color.Length; i++)
                    {
                        color[i] = colorBuffer[i];
                    }
                }
                else if (strokeColorSpaces[strokeColorSpaces.Count - 1].DeviceType == PdfColorSpaceType.Gray)
                {
                    // For gray the new array leaves C, M and Y at zero, so only K is set, as the
                    // inverse of the gray level.
                    color[3] = 1 - colorBuffer[0];
                }

                input = new PdfSetStrokeColorOperator(color);
            }
            else if (input.Type == PdfContentStreamOperatorType.SetFillColor)
            {
                // Same conversion as the stroke branch, using the current fill space and emitting
                // an sc with four CMYK components.
                double[] cmyk = new double[4];
                PdfSetFillColorOperator op = input as PdfSetFillColorOperator;
                fillColorSpaces[fillColorSpaces.Count - 1].ToDeviceComponents(op.ColorComponents, 0, colorBuffer, 0);
                if (fillColorSpaces[fillColorSpaces.Count - 1].DeviceType == PdfColorSpaceType.Rgb)
                {
                    PdfColorUtility.ConvertRgbToCmyk(colorBuffer[0], colorBuffer[1], colorBuffer[2], out cmyk[0], out cmyk[1], out cmyk[2], out cmyk[3]);
                }
                else if (fillColorSpaces[fillColorSpaces.Count - 1].DeviceType == PdfColorSpaceType.Cmyk)
                {
                    for (int i = 0; i < cmyk.Length; i++)
                    {
                        cmyk[i] = colorBuffer[i];
                    }
                }
                else if (fillColorSpaces[fillColorSpaces.Count - 1].DeviceType == PdfColorSpaceType.Gray)
                {
                    cmyk[3] = 1 - colorBuffer[0];
                }
                input = new PdfSetFillColorOperator(cmyk);
            }
            else if (input.Type == PdfContentStreamOperatorType.SetStrokeColorN)
            {
                double[] color = new double[4];

                PdfSetStrokeColorNOperator op = input as PdfSetStrokeColorNOperator;

                // With a pattern as the current stroke space the SCN operator is emitted
                // unchanged, which matches the pattern spaces keeping their own CS operator.
                if (strokeColorSpaces[strokeColorSpaces.Count - 1].Type != PdfColorSpaceType.Pattern)
                {
                    strokeColorSpaces[strokeColorSpaces.Count - 1].ToDeviceComponents(op.ColorComponents, 0, colorBuffer, 0);

                    if (strokeColorSpaces[strokeColorSpaces.Count - 1].DeviceType == PdfColorSpaceType.Rgb)
                    {
                        PdfColorUtility.ConvertRgbToCmyk(colorBuffer[0], colorBuffer[1], colorBuffer[2], out color[0], out color[1], out color[2], out color[3]);
                    }
                    else if (strokeColorSpaces[strokeColorSpaces.Count - 1].DeviceType == PdfColorSpaceType.Cmyk)
                    {
                        for (int k = 0; k < color.Length; k++)
                        {
                            color[k] = colorBuffer[k];
                        }
                    }
                    else if (strokeColorSpaces[strokeColorSpaces.Count - 1].DeviceType == PdfColorSpaceType.Gray)
                    {
                        color[3] = 1 - colorBuffer[0];
                    }

                    // The SCN is replaced by a plain SC, since DeviceCMYK needs no pattern name.
                    input = new PdfSetStrokeColorOperator(color);
                }
            }
            else if (input.Type == PdfContentStreamOperatorType.SetFillColorN)
            {
                double[] color = new double[4];

                PdfSetFillColorNOperator op = input as PdfSetFillColorNOperator;

                // The fill counterpart of the SCN branch: pattern fills pass through, and any
                // other space is converted to an sc with four CMYK components.
                if (fillColorSpaces[fillColorSpaces.Count - 1].Type != PdfColorSpaceType.Pattern)
                {
                    fillColorSpaces[fillColorSpaces.Count - 1].ToDeviceComponents(op.ColorComponents, 0, colorBuffer, 0);

                    if (fillColorSpaces[fillColorSpaces.Count - 1].DeviceType == PdfColorSpaceType.Rgb)
                    {
                        PdfColorUtility.ConvertRgbToCmyk(colorBuffer[0], colorBuffer[1], colorBuffer[2], out color[0], out color[1], out color[2], out color[3]);
                    }
                    else if (fillColorSpaces[fillColorSpaces.Count - 1].DeviceType == PdfColorSpaceType.Cmyk)
                    {
                        for (int k = 0; k < color.Length; k++)
                        {
                            color[k] = colorBuffer[k];
                        }
                    }
                    else if (fillColorSpaces[fillColorSpaces.Count - 1].DeviceType == PdfColorSpaceType.Gray)
                    {
                        color[3] = 1 - colorBuffer[0];
                    }

                    input = new PdfSetFillColorOperator(color);
                }
            }
            else if (input.Type == PdfContentStreamOperatorType.SetGrayStroke)
            {
                PdfSetGrayStrokeOperator op = input as PdfSetGrayStrokeOperator;
                // Gray G maps to pure black ink K = 1 - G, for example g 0.25 becomes k 0 0 0
                // 0.75.
                input = new PdfSetCmykStrokeOperator(0, 0, 0, 1 - op.G);
                // The operator now writes CMYK, but the stack records gray so that later sc values
                // under this state are still read as one gray component.
                strokeColorSpaces[strokeColorSpaces.Count - 1] = new PdfGrayColorSpace();
            }
            else if (input.Type == PdfContentStreamOperatorType.SetGrayFill)
            {
                PdfSetGrayFillOperator op = input as PdfSetGrayFillOperator;
                input = new PdfSetCmykFillOperator(0, 0, 0, 1 - op.G);
                fillColorSpaces[fillColorSpaces.Count - 1] = new PdfGrayColorSpace();
            }
            else if (input.Type == PdfContentStreamOperatorType.SetRgbStroke)
            {
                PdfSetRgbStrokeOperator op = input as PdfSetRgbStrokeOperator;
                double[] rgb = new double[3]
            {
                op.R, op.G, op.B
            };
                double[] cmyk = new double[4];
                // The three RGB operands are converted once and emitted as a K operator with four
                // components.
                PdfColorUtility.ConvertRgbToCmyk(rgb[0], rgb[1], rgb[2], out cmyk[0], out cmyk[1], out cmyk[2], out cmyk[3]);
                input = new PdfSetCmykStrokeOperator(cmyk[0], cmyk[1], cmyk[2], cmyk[3]);
                // Recording RGB lets later SC values in this state be read as three RGB
                // components.
                strokeColorSpaces[strokeColorSpaces.Count - 1] = new PdfRgbColorSpace();
            }
            else if (input.Type == PdfContentStreamOperatorType.SetRgbFill)
            {
                PdfSetRgbFillOperator op = input as PdfSetRgbFillOperator;
                double[] rgb = new double[3]
            {
                op.R, op.G, op.B
            };
                double[] cmyk = new double[4];
                PdfColorUtility.ConvertRgbToCmyk(rgb[0], rgb[1], rgb[2], out cmyk[0], out cmyk[1], out cmyk[2], out cmyk[3]);
                input = new PdfSetCmykFillOperator(cmyk[0], cmyk[1], cmyk[2], cmyk[3]);
                fillColorSpaces[fillColorSpaces.Count - 1] = new PdfRgbColorSpace();
            }
            else if (input.Type == PdfContentStreamOperatorType.SetCmykStroke)
            {
                // CMYK operators need no rewrite; only the current space is recorded so that
                // following SC values are read as four components.
                strokeColorSpaces[strokeColorSpaces.Count - 1] = new PdfCmykColorSpace();
            }
            else if (input.Type == PdfContentStreamOperatorType.SetCmykFill)
            {
                fillColorSpaces[fillColorSpaces.Count - 1] = new PdfCmykColorSpace();
            }
            else if (input.Type == PdfContentStreamOperatorType.DisplayXObject)
            {
                // Only image XObjects are handled. The cast yields null for other XObject kinds,
                // which then pass through untouched.
                PdfDisplayImageXObjectOperator op = input as PdfDisplayImageXObjectOperator;

                if (op != null)
                {
                    PdfCosDictionary resources = Context.ContentStreamContainer[PdfNames.Resources] as PdfCosDictionary;

                    if (resources != null)
                    {
                        PdfCosDictionary xObjects = resources[PdfNames.XObject] as PdfCosDictionary;

                        if (xObjects != null)
                        {
                            PdfCosStream imageStream = xObjects[op.ImageID] as PdfCosStream;

                            if (imageStream != null)
                            {
                                // The image's own /ColorSpace entry decides the conversion. Gray
                                // and CMYK images are left as they are, since neither needs RGB
                                // conversion.
                                PdfColorSpace colorSpace = PdfColorSpace.CreateFromCosColorSpace(imageStream[PdfNames.ColorSpace]);

                                if (colorSpace != null && colorSpace.Type != PdfColorSpaceType.Gray && colorSpace.Type != PdfColorSpaceType.Cmyk)
                                {
                                    PdfCosStream cosDictionary = ConvertImageToCmyk(imageStream, colorSpace);

                                    // The resource entry is overwritten in place, so every later
                                    // Do with this name in the container draws the converted
                                    // image.
                                    xObjects[op.ImageID] = cosDictionary;
                                }
                            }
                        }
                    }
                }
            }

            // Every operator is emitted exactly once, either rewritten or the original one.
            output.Add(input);
        }

        protected override void CleanUp()
        {
            PdfCosDictionary resources = Context.ContentStreamContainer[PdfNames.Resources] as PdfCosDictionary;
        }

        /// <summary>
        /// Converts specified image to cmyk color space.
        /// </summary>
        /// <param name="imageStream">Image stream.</param>
        /// <param name="colorSpace">Image color space</param>
        /// <returns>Converted image.</returns>
        private PdfCosStream ConvertImageToCmyk(PdfCosStream imageStream, PdfColorSpace colorSpace)
        {
            // The soft mask is read before any conversion, because the image stream is rebuilt
            // from scratch and would otherwise lose its /SMask entry.
            PdfCosDictionary mask = imageStream[PdfNames.SMask] as PdfCosDictionary;
            // Indexed images keep their pixel indices, and only the palette is converted. Other
            // images are decoded and have every pixel converted.
            if (colorSpace.Type == PdfColorSpaceType.Indexed)
            {
                PdfIndexedColorSpace indexedColorSpace = colorSpace as PdfIndexedColorSpace;

                // Palettes whose base is already gray or CMYK are left unchanged.
                if (indexedColorSpace.BaseColorSpace.DeviceType != PdfColorSpaceType.Gray && indexedColorSpace.BaseColorSpace.DeviceType != PdfColorSpaceType.Cmyk)
                {
                    indexedColorSpace.Init();

                    double[] palette = indexedColorSpace.ComponentColorTable;

                    // The palette is read as three components per entry. For example, 6 values
                    // give 2 entries and an 8-byte CMYK table, with 4 bytes per entry.
                    int colorCount = palette.Length / 3;
                    double[] color = new double[4];
                    byte[] colorTable = new byte[colorCount * 4];

                    for (int i = 0; i < colorCount; i++)
                    {
                        PdfColorUtility.ConvertRgbToCmyk(palette[3 * i], palette[3 * i + 1], palette[3 * i + 2], out color[0], out color[1], out color[2], out color[3]);

                        // Adding 0.5 before the truncating cast rounds to the nearest byte: 0.5 *
                        // 255 + 0.5 = 128.0, which gives 128.
                        colorTable[4 * i] = (byte)(color[0] * 255 + 0.5);
                        colorTable[4 * i + 1] = (byte)(color[1] * 255 + 0.5);
                        colorTable[4 * i + 2] = (byte)(color[2] * 255 + 0.5);
                        colorTable[4 * i + 3] = (byte)(color[3] * 255 + 0.5);
                    }

                    // Changing the base to CMYK together with the 4-byte table keeps the index
                    // values in the samples valid.
                    indexedColorSpace.BaseColorSpace = new PdfCmykColorSpace();
                    indexedColorSpace.ColorTable = colorTable;
                }
            }
            else
            {
                // The decoded image supplies width, height, bit depth and a sample stream read by
                // ConvertVisualImageToCmyk.
                PdfVisualImage image = PdfImageDecoder.Decode(imageStream, true);

                // Only 8-bit samples can be converted; other depths keep the original image.
                if (image.BitsPerComponent != 8)
                {
                    return imageStream;
                }

                imageStream = ConvertVisualImageToCmyk(image);

                // The mask saved earlier is reattached, since the new stream carries only the keys
                // that ConvertVisualImageToCmyk sets.
                imageStream[PdfNames.SMask] = mask;
            }

            // A soft mask's /Matte holds a color in the parent image's color space, so it is
            // converted as well to stay consistent with the CMYK samples.
            if (mask != null)
            {
                PdfCosArray matte = mask[PdfNames.Matte] as PdfCosArray;

                if (matte != null)
                {
                    // The matte is converted through the same colorSpace object that was passed
                    // in, using the same rules as the color operators.
                    mask[PdfNames.Matte] = ConvertColorToCmyk(matte, colorSpace);
                }
            }
            return imageStream;
        }

        /// <summary>
        /// Converts specified image to cmyk color space.
        /// </summary>
        /// <param name="image">The image to convert.</param>
        /// <returns>Converted image.</returns>
        private PdfCosStream ConvertVisualImageToCmyk(PdfVisualImage image)
        {
            // buffer and workBuffer are the same array: each pixel's input bytes are read into it
            // and its four CMYK bytes are written back into it. It must therefore hold at least
            // the larger of the component count and 4.
            byte[] buffer = workBuffer;
            PdfBlockStream outStream = new PdfBlockStream();

            int coms = image.ColorSpace.ColorComponentCount;

            // Only 8-bit samples are converted; the caller keeps images of other depths.
            if (image.BitsPerComponent == 8)
            {
                double[] vals = new double[coms];
                double[] cmyk = new double[4];

                // Reads one pixel of coms bytes at a time, and stops at the first short read, so a
                // trailing partial pixel is dropped.
                while (image.ImageStream.Read(workBuffer, 0, coms) == coms)
                {
                    for (int i = 0; i < coms; i++)
                    {
                        // 8-bit samples are scaled to the 0 to 1 range that ToDeviceComponents
                        // expects, for example 255 becomes 1.0.
                        vals[i] = buffer[i] / 255.0;
                    }

                    // Mapping through the color space first lets spaces such as calibrated RGB
                    // reach a device RGB, CMYK or gray value before conversion.
                    image.ColorSpace.ToDeviceComponents(vals, 0, colorBuffer, 0);

                    if (image.ColorSpace.DeviceType == PdfColorSpaceType.Rgb)
                    {
                        PdfColorUtility.ConvertRgbToCmyk(colorBuffer[0], colorBuffer[1], colorBuffer[2], out cmyk[0], out cmyk[1], out cmyk[2], out cmyk[3]);
                    }
                    else if (image.ColorSpace.DeviceType == PdfColorSpaceType.Cmyk)
                    {
                        for (int i = 0; i < cmyk.Length; i++)
                        {
                            cmyk[i] = colorBuffer[i];
                        }
                    }
                    else if (image.ColorSpace.DeviceType == PdfColorSpaceType.Gray)
                    {
                        // cmyk is reused across pixels, so C, M and Y must be cleared here or a
                        // gray pixel would keep the previous pixel's ink.
                        cmyk[0] = cmyk[1] = cmyk[2] = 0;
                        cmyk[3] = 1 - colorBuffer[0];
                    }

                    // Same rounding as the palette path, turning 0 to 1 ink values back into
                    // bytes.
                    buffer[0] = (byte)(cmyk[0] * 255 + 0.5);
                    buffer[1] = (byte)(cmyk[1] * 255 + 0.5);
                    buffer[2] = (byte)(cmyk[2] * 255 + 0.5);
                    buffer[3] = (byte)(cmyk[3] * 255 + 0.5);

                    // Each pixel becomes exactly four bytes, so the output holds Width * Height *
                    // 4 bytes when the input stream was complete.
                    outStream.Write(buffer, 0, 4);
                }
            }

            // The stream is rewound so that EncodeFlate reads it from the start.
            outStream.Position = 0;

            // The new image dictionary carries only the type, size, Flate filter, DeviceCMYK and 8
            // bits per component set here. Any other keys of the source image are not copied.
            PdfCosStream image2 = new PdfCosStream();

            image2[PdfNames.Type] = PdfNames.XObject;
            image2[PdfNames.Subtype] = PdfNames.Image;
            image2[PdfNames.Width] = new PdfCosNumber(image.Width);
            image2[PdfNames.Height] = new PdfCosNumber(image.Height);
            image2[PdfNames.Filter] = PdfNames.FlateDecode;
            image2[PdfNames.ColorSpace] = PdfNames.DeviceCMYK;
            image2[PdfNames.BitsPerComponent] = new PdfCosNumber(8);
            image2.InternalStream = StreamFilters.EncodeFlate(outStream);

            return image2;
        }

        /// <summary>
        /// Converts color to color space.
        /// </summary>
        /// <param name="color">Color.</param>
        /// <param name="colorSpace">Color space.</param>
        /// <returns>Converted color.</returns>
        private PdfCosArray ConvertColorToCmyk(PdfCosArray color, PdfColorSpace colorSpace)
        {
            // Converts one color value, such as a /Matte array, from colorSpace to a four-entry
            // CMYK array, using the same branch rules as the color operators.
            double[] cmyk = new double[4];

            double[] vals = color.ToDoubleArray();

            // The array is read as doubles and mapped to device components in the shared
            // colorBuffer before the CMYK branch is chosen.
            colorSpace.ToDeviceComponents(vals, 0, colorBuffer, 0);

            if (colorSpace.DeviceType == PdfColorSpaceType.Rgb)
            {
                PdfColorUtility.ConvertRgbToCmyk(colorBuffer[0], colorBuffer[1], colorBuffer[2], out cmyk[0], out cmyk[1], out cmyk[2], out cmyk[3]);
            }
            else if (colorSpace.DeviceType == PdfColorSpaceType.Cmyk)
            {
                for (int i = 0; i < cmyk.Length; i++)
                {
                    cmyk[i] = colorBuffer[i];
                }
            }
            else if (colorSpace.DeviceType == PdfColorSpaceType.Gray)
            {
                // cmyk is freshly allocated, but all three channels are set explicitly anyway,
                // which keeps the gray rule the same as in the image path.
                cmyk[0] = cmyk[1] = cmyk[2] = 0;
                cmyk[3] = 1 - colorBuffer[0];
            }

            // When the device type is none of RGB, CMYK or gray, the result is all zeros, (0, 0,
            // 0, 0).
            return new PdfCosArray(cmyk);
        }
    }
}

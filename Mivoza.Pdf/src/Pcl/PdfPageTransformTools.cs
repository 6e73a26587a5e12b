/*
 * Converts points and rectangles between standard page space and a visual space whose origin is at
 * the top of the crop box, or of the media box when there is no crop box, with the page rotation
 * applied. The box-based StandardToVisual and VisualToStandard are inverses for every rotation
 * they handle, and the rectangle methods build on them. EmbedFontSubsets walks a resource
 * dictionary and its nested form XObjects, writing TrueType programs for fonts that still carry a
 * surrogate entry. MergeResources combines two resource dictionaries category by category through
 * CopyResources, and GetInheritedEntry resolves a key through the /Parent chain.
 */
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.Pcl
{
    /// <summary>
    /// Page coordinate and resource helper methods.
    /// </summary>
    internal class PdfPageTransformTools
    {
        #region Constructors
        public PdfPageTransformTools()
        {
        }
        #endregion Constructors

        #region Methods

        /// <summary>
        /// Converts a copy of the point, so the caller's point is left unchanged. The crop box
        /// takes precedence over the media box.
        /// </summary>
        internal static PdfPoint StandardToVisual(PdfPoint point, PdfPage page)
        {
            PdfStandardRectangle box = page.CropBox;

            if (box == null)
            {
                box = page.MediaBox;
            }

            PdfPoint result = new PdfPoint(point.x, point.y);

            StandardToVisual(result, box.LLX, box.LLY, box.URX, box.URY, page.Rotation);

            return result;
        }

        /// <summary>
        /// Converts in place relative to the box; at rotation 0, y is measured downward from the
        /// top edge. With box 0,0,612,792 and rotation 0, point (100,700) becomes (100,92). A
        /// rotation not listed in the cases sets the point to (0,0).
        /// </summary>
        internal static void StandardToVisual(PdfPoint point, double llx, double lly, double urx, double ury, int rotation)
        {
            double rotatedX = 0;
            double rotatedY = 0;

            switch (rotation)
            {
                case 0:
                    rotatedX = point.x - llx;
                    rotatedY = ury - point.y;
                    break;
                case 90:
                // -270 is the same orientation as 90, so both share this mapping, in which the
                // axes swap.
                case -270:
                    rotatedX = point.y - lly;
                    rotatedY = point.x - llx;
                    break;
                case 180:
                case -180:
                    rotatedX = urx - point.x;
                    rotatedY = point.y - lly;
                    break;
                case 270:
                case -90:
                    rotatedX = ury - point.y;
                    rotatedY = urx - point.x;
                    break;
            }

            point.x = rotatedX;
            point.y = rotatedY;
        }

        /// <summary>
        /// Reverses the box-based StandardToVisual for each handled rotation, so converting a point
        /// there and back returns the original. On a 0,0,612,792 box at rotation 0, (100,92) gives
        /// (100,700). Unhandled rotations give (0,0), and a new point is returned.
        /// </summary>
        internal static PdfPoint VisualToStandard(PdfPoint point, PdfPage page)
        {
            double rotatedX = 0;
            double rotatedY = 0;
            PdfStandardRectangle rectangle = page.CropBox;

            if (rectangle == null)
            {
                rectangle = page.MediaBox;
            }

            double llx = rectangle.LLX;
            double lly = rectangle.LLY;
            double urx = rectangle.URX;
            double ury = rectangle.URY;
            int rotation = page.Rotation;

            switch (rotation)
            {
                case 0:
                    rotatedX = llx + point.X;
                    rotatedY = ury - point.Y;
                    break;
                case 90:
                case -270:
                    rotatedX = llx + point.Y;
                    rotatedY = lly + point.X;
                    break;
                case 180:
                case -180:
                    rotatedX = urx - point.X;
                    rotatedY = lly + point.Y;
                    break;
                case 270:
                case -90:
                    rotatedX = urx - point.Y;
                    rotatedY = ury - point.X;
                    break;
            }

            PdfPoint result = new PdfPoint(rotatedX, rotatedY);

            return result;
        }

        internal static PdfVisualRectangle StandardToVisualRectangle(PdfStandardRectangle rectangle, PdfPage page)
        {
            // Rotation can swap or mirror the corners, so the visual rectangle is rebuilt from the
            // minimum coordinates and absolute differences rather than from corner order.
            PdfPoint ll = StandardToVisual(rectangle.LL, page);
            PdfPoint ur = StandardToVisual(rectangle.UR, page);

            double x = Math.Min(ll.X, ur.X);
            double y = Math.Min(ll.Y, ur.Y);
            double width = Math.Abs(ur.X - ll.X);
            double height = Math.Abs(ur.Y - ll.Y);

            PdfVisualRectangle result = new PdfVisualRectangle(x, y, width, height);

            return result;
        }

        internal static PdfStandardRectangle VisualToStandardRectangle(PdfVisualRectangle rectangle, PdfPage page)
        {
            // The visual top-left and bottom-right corners are mapped and passed in that order
            // without sorting. At rotation 0 the first has y = ury − Top and the second ury − Top
            // − Height, so the first y is the larger.
            PdfPoint ll = VisualToStandard(new PdfPoint(rectangle.Left, rectangle.Top), page);
            PdfPoint ur = VisualToStandard(new PdfPoint(rectangle.Left + rectangle.Width, rectangle.Top + rectangle.Height), page);
            PdfStandardRectangle result = new PdfStandardRectangle(ll.X, ll.Y, ur.X, ur.Y);

            return result;
        }

        /// <summary>
        /// Embeds the subsets of the fonts used in the resources and in nested forms.
        /// </summary>
        /// <param name="resources">The resource dictionary.</param>
        internal static void EmbedFontSubsets(PdfCosDictionary resources)
        {
            // Check whether the recursion guard is set.
            if (resources["/SubsetInProgress"] != null)
            {
                // A dictionary already being processed higher up the recursion returns here, which
                // stops forms that lead back to the same resources from recursing without end.
                return;
            }

            // Block attempts of the recursive method call from the same object.
            resources["/SubsetInProgress"] = new PdfCosBoolean(true);

            // Handle embedded fonts.
            PdfCosDictionary fonts = resources[PdfNames.Font] as PdfCosDictionary;

            if (fonts != null)
            {
                foreach (string key in fonts.Keys)
                {
                    PdfCosName fontName = PdfNames.GetMatchingName(key);
                    PdfCosDictionary font = fonts[fontName] as PdfCosDictionary;

                    if (font != null)
                    {
                        // Only fonts carrying the /XFPDF:P surrogate are processed. That entry is
                        // cleared at the end, so a second call skips fonts already embedded.
                        SurrogateObject surrogateObj2 = font["/XFPDF:P"] as SurrogateObject;

                        if (surrogateObj2 != null)
                        {

                            TrueTypeFontProgram fontInfo = surrogateObj2.Application as TrueTypeFontProgram;
                            string encoding = font.GetKeyValueAsString("/Encoding", "");

                            // Identity-H fonts get a /ToUnicode map built by the font program
                            // object, which lets glyph codes be mapped back to characters.
                            if (encoding == "/Identity-H")
                            {
                                font["/ToUnicode"] = fontInfo.CreateToUnicodeMap();
                            }

                            // buffer holds the uncompressed font program, and its length later
                            // goes into /Length1.
                            PdfBlockStream buffer = fontInfo.GetFontProgram();
                            bool removesubsetprefix = fontInfo.Subset;
                            bool uriformap = fontInfo.CloseDatabase;
                            string fontname = font.GetKeyValueAsString("/BaseFont", "");

                            // Process BaseFont name.
                            if (removesubsetprefix == false && fontname.IndexOf("+") != -1)
                            {
                                // Runs only when Subset is false and the name contains a plus. For
                                // /ABCDEF+Name, Substring(8) skips the slash, the six letters and
                                // the plus, leaving Name, and the slash is put back.
                                fontname = "/" + fontname.Substring(8);
                                font[PdfNames.BaseFont] = new PdfCosName(fontname);
                            }

                            PdfCosDictionary d = font[PdfNames.FontDescriptor] as PdfCosDictionary;

                            // Composite fonts keep their descriptor on the first descendant font,
                            // so the lookup continues there. The top font stays the one that is
                            // cleared below.
                            if (d == null)
                            {
                                PdfCosArray descendantFonts = font[PdfNames.DescendantFonts] as PdfCosArray;

                                if (descendantFonts != null)
                                {
                                    PdfCosDictionary descendantFont = descendantFonts[0] as PdfCosDictionary;

                                    if (descendantFont != null)
                                    {
                                        d = descendantFont[PdfNames.FontDescriptor] as PdfCosDictionary;
                                    }
                                }
                            }

                            // Without a descriptor the program is not stored, but the surrogate is
                            // still cleared below.
                            if (d != null)
                            {
                                // The descriptor's /FontName is set to the possibly shortened base
                                // name, so both names agree.
                                d[PdfNames.FontName] = new PdfCosName(fontname);
                                PdfCosStream ff = new PdfCosStream();
                                // The program is Flate-compressed for the stream body, while
                                // /Length1 records the uncompressed size that /FontFile2 streams
                                // expect.
                                ff.InternalStream = StreamFilters.EncodeFlate(buffer);
                                ff[PdfNames.Filter] = PdfNames.FlateDecode;
                                ff[PdfNames.Length1] = new PdfCosNumber(buffer.Length);
                                d[PdfNames.FontFile2] = ff;
                            }

                            // Clear the surrogate object, because we finished processing.
                            font["/XFPDF:P"] = null;
                        }
                    }
                }
            }

            // Handle forms.
            {
                // Form XObjects with their own /Resources are processed recursively, so fonts used
                // only inside nested forms are embedded too. Images and other subtypes are
                // skipped.
                PdfCosDictionary xObjects = resources[PdfNames.XObject] as PdfCosDictionary;

                if (xObjects != null)
                {
                    string[] keys = xObjects.Keys;
                    PdfCosName xObj = null;

                    for (int i = 0; i < keys.Length; i++)
                    {
                        xObj = PdfNames.GetMatchingName(keys[i]);
                        PdfCosDictionary xObject = xObjects[xObj] as PdfCosDictionary;

                        if (xObject != null)
                        {
                            string subtype = xObject.GetKeyValueAsString("/Subtype", "");

                            if (subtype == "/Form")
                            {
                                PdfCosDictionary nestedResourceDict = xObject[PdfNames.Resources] as PdfCosDictionary;

                                if (nestedResourceDict != null)
                                {
                                    EmbedFontSubsets(nestedResourceDict);
                                }
                            }
                        }
                    }
                }

                // The guard is removed only after the nested forms are done, so a form that
                // reaches back to this dictionary during the walk returns early.
                resources.RemoveKey("/SubsetInProgress");
            }
            // Resets the modified flag after the guard key was added and removed and the fonts
            // were changed.
            resources.IsModified = false;
        }

        /// <summary>
        /// Builds a new resource dictionary from seven categories, copied first from
        /// mergedResources and then from originalResources. Because CopyResources overwrites by
        /// key, a name present in both sources ends up with the original's value. Either source may
        /// be null.
        /// </summary>
        internal static PdfCosDictionary MergeResources(PdfCosDictionary mergedResources, PdfCosDictionary originalResources)
        {
            PdfCosDictionary result = new PdfCosDictionary();

            // Add merged resources.
            CopyResources("/Font", result, mergedResources);
            CopyResources("/XObject", result, mergedResources);
            CopyResources("/ExtGState", result, mergedResources);
            CopyResources("/Shading", result, mergedResources);
            CopyResources("/Pattern", result, mergedResources);
            CopyResources("/Properties", result, mergedResources);
            CopyResources("/ColorSpace", result, mergedResources);

            // Add original resources.
            CopyResources("/Font", result, originalResources);
            CopyResources("/XObject", result, originalResources);
            CopyResources("/ExtGState", result, originalResources);
            CopyResources("/Shading", result, originalResources);
            CopyResources("/Pattern", result, originalResources);
            CopyResources("/Properties", result, originalResources);
            CopyResources("/ColorSpace", result, originalResources);

            // /ProcSet is always set to this fixed list, whatever either source held.
            PdfCosArray procset = new PdfCosArray();
            procset.Add(new PdfCosName("/Pdf"));
            procset.Add(new PdfCosName("/Text"));
            procset.Add(new PdfCosName("/ImageB"));
            procset.Add(new PdfCosName("/ImageC"));
            result["/ProcSet"] = procset;
            return result;
        }

        /// <summary>
        /// Adds every entry of one resource category from source into the matching category
        /// dictionary of target, creating that dictionary when it is missing. Existing entries with
        /// the same key are overwritten.
        /// </summary>
        private static void CopyResources(string resourceType, PdfCosDictionary target, PdfCosDictionary source)
        {
            // A missing source or category leaves target untouched.
            if (source == null || source[resourceType] == null)
            {
                return;

            }
            PdfCosName resourceName = PdfNames.GetMatchingName(resourceType);
            PdfCosDictionary resources = target[resourceName] as PdfCosDictionary;

            if (resources == null)
            {
                resources = new PdfCosDictionary();
                target[resourceType] = resources;
            }

            // If the category entry exists but is not a dictionary, nothing is copied, yet the
            // empty category dictionary created above stays in target.
            source = source[resourceName] as PdfCosDictionary;

            if (source != null)
            {
                string[] keys = source.Keys;

                for (int i = 0; i < keys.Length; i++)
                {
                    resources[keys[i]] = source[keys[i]];
                }
            }
        }

        /// <summary>
        /// Returns the key's value from the dictionary itself, else from the nearest /Parent
        /// ancestor that has it, else null. A key absent from a page but set on its parent is taken
        /// from the parent.
        /// </summary>
        internal static PdfCosObject GetInheritedEntry(PdfCosDictionary dictionary, PdfCosName key)
        {
            PdfCosDictionary parent = null;
            PdfCosObject obj = dictionary[key];

            if (obj == null)
            {
                parent = dictionary[PdfNames.Parent] as PdfCosDictionary;

                while (parent != null)
                {
                    obj = parent[key];

                    if (obj != null)
                    {
                        break;
                    }

                    PdfCosDictionary parent2 = parent[PdfNames.Parent] as PdfCosDictionary;

                    // A parent that names itself as /Parent would loop forever, so the walk ends
                    // with null there.
                    if ((object)parent2 == parent)
                    {
                        obj = null;
                        break;
                    }

                    parent = parent2;
                }
            }
            return obj;
        }
        #endregion Methods
    }
}

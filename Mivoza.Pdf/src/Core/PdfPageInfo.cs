/*
 * Reads a page dictionary's five boundary boxes and its rotation, each of which may be inherited
 * from ancestor nodes of the page tree, and exposes them as read-only properties. The constructor
 * resolves each entry once through PdfPageTransformTools.GetInheritedEntry and wraps it in a
 * PdfStandardRectangle. Width and Height then combine the crop or media box with the normalised
 * rotation to give the displayed page size.
 */
using System;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Core
{
    public class PdfPageInfo
    {
        /// <summary>
        /// Each box field stays null when its entry is missing or is not a PdfCosArray; there is no
        /// fallback to the media box here.
        /// </summary>
        private PdfStandardRectangle mediaBox;
        private PdfStandardRectangle cropBox;
        private PdfStandardRectangle artBox;
        private PdfStandardRectangle trimBox;
        private PdfStandardRectangle bleedBox;
        private int rotation;

        /// <summary>
        /// Boxes are resolved independently, so a page may end up with, say, a trim box but no crop
        /// box.
        /// </summary>
        internal PdfPageInfo(PdfCosDictionary page)
        {
            PdfCosArray mediaBox = PdfPageTransformTools.GetInheritedEntry(page, PdfNames.MediaBox) as PdfCosArray;
            if (mediaBox != null)
            {
                this.mediaBox = new PdfStandardRectangle(mediaBox);
            }
            PdfCosArray cropBox = PdfPageTransformTools.GetInheritedEntry(page, PdfNames.CropBox) as PdfCosArray;
            if (cropBox != null)
            {
                this.cropBox = new PdfStandardRectangle(cropBox);
            }
            PdfCosArray artBox = PdfPageTransformTools.GetInheritedEntry(page, PdfNames.ArtBox) as PdfCosArray;
            if (artBox != null)
            {
                this.artBox = new PdfStandardRectangle(artBox);
            }
            PdfCosArray trimBox = PdfPageTransformTools.GetInheritedEntry(page, PdfNames.TrimBox) as PdfCosArray;
            if (trimBox != null)
            {
                this.trimBox = new PdfStandardRectangle(trimBox);
            }
            PdfCosArray bleedBox = PdfPageTransformTools.GetInheritedEntry(page, PdfNames.BleedBox) as PdfCosArray;
            if (bleedBox != null)
            {
                this.bleedBox = new PdfStandardRectangle(bleedBox);
            }
            // A Rotate entry that is absent or not a PdfCosNumber leaves rotation at 0; the int
            // cast drops any fraction, so 90.7 becomes 90.
            PdfCosNumber rotate = PdfPageTransformTools.GetInheritedEntry(page, PdfNames.Rotate) as PdfCosNumber;
            if (rotate != null)
            {
                // The constructor passes the number through the Rotation setter, so a value like
                // -90 or 450 is normalised.
                Rotation = (int)rotate.Value;
            }
        }

        public PdfStandardRectangle MediaBox
        {
            get
            {
                return mediaBox;
            }
        }

        public PdfStandardRectangle CropBox
        {
            get
            {
                return cropBox;
            }
        }

        public PdfStandardRectangle ArtBox
        {
            get
            {
                return artBox;
            }
        }

        public PdfStandardRectangle TrimBox
        {
            get
            {
                return trimBox;
            }
        }

        public PdfStandardRectangle BleedBox
        {
            get
            {
                return bleedBox;
            }
        }

        public double Width
        {
            get
            {
                // Any value other than 0 or 180, such as 45, falls to the default branch and swaps
                // the sides.
                int rotation = System.Math.Abs(Rotation);
                // At least one of CropBox or MediaBox must be set, because box is used without a
                // further null check.
                PdfStandardRectangle box = CropBox;
                if (box == null)
                {
                    box = MediaBox;
                }
                // Example: with Rotation 90 and a crop box 612 wide and 792 tall, Width returns
                // 792.
                switch (rotation)
                {
                    case 0:
                    case 180:
                        return box.Width;

                    default:
                        return box.Height;
                }
            }
        }

        public double Height
        {
            get
            {
                int rotation = System.Math.Abs(Rotation);
                PdfStandardRectangle box = CropBox;
                if (box == null)
                {
                    box = MediaBox;
                }
                // This mirrors Width: with Rotation 270 and the same 612 by 792 box, Height
                // returns 612.
                switch (rotation)
                {
                    case 0:
                    case 180:
                        return box.Height;

                    default:
                        return box.Width;
                }
            }
        }

        public int Rotation
        {
            get
            {
                return rotation;
            }

            // The value is brought into 0 to 359 by adding or subtracting 360 repeatedly, so -90
            // gives 270, 450 gives 90 and 720 gives 0; the loop count grows with the size of the
            // input.
            internal set
            {
                rotation = value;

                while (rotation < 0)
                {
                    rotation += 360;
                }

                while (rotation >= 360)
                {
                    rotation -= 360;
                }
            }
        }
    }
}

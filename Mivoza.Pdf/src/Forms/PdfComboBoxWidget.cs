/*
 * Renders the normal appearance stream of a combo box widget. GenerateAppearance builds a new
 * appearance sized to the widget, draws the background and border, and clips to the area inside
 * the border. When a font is set and an item is selected, it registers that font in the widget's
 * /DR and in the stream's resources, writes /DA, and draws the selected item's display name as one
 * line of text.
 */
using System;
using Mivoza.Pdf.Annotations;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Forms
{
    public class PdfComboBoxWidget : PdfFieldWidget
    {
        public PdfComboBoxWidget()
        {
        }

        internal PdfComboBoxWidget(PdfCosDictionary dictionary) : base(dictionary)
        {
        }

        /// <summary>
        /// Null when the widget has no field or its field is not a combo box.
        /// </summary>
        internal PdfComboBoxField ComboBoxField
        {
            get { return Field as PdfComboBoxField; }
        }

        internal override void GenerateAppearance()
        {
            // An empty rectangle leaves the existing appearance untouched.
            if (Rectangle.IsEmpty)
            {
                return;
            }
            var rectangle = Rectangle;

            var rotation = Rotation;
            var width = rectangle.Width;
            var height = rectangle.Height;

            // For quarter-turn rotations width and height swap, so the appearance is built
            // unrotated and the matrix from GetAppearanceMatrix turns it; a 100 by 20 widget at 90
            // degrees gets a 20 by 100 box.
            if (rotation == 90 || rotation == 270 || rotation == -90 || rotation == -270)
            {
                var temp = width;
                width = height;
                height = temp;
            }

            NormalAppearance = new PdfAnnotationAppearance(width, height);
            NormalAppearance.Graphics.Reset();

            var rotationArray = GetAppearanceMatrix();
            appearance.ContentStreamContainer[PdfNames.Matrix] = rotationArray;
            DrawBackground(appearance);

            // The clip rectangle starts at offsets[0], offsets[1] and shrinks by offsets[0] +
            // offsets[2] in width and offsets[1] + offsets[3] in height, so text drawn later stays
            // inside the border.
            var offsets = DrawBorder(appearance, false);
            PdfContentStreamWriter.RotatedRectangle(appearance.Graphics.ContentStream.InternalStream, offsets[0], offsets[1], width - offsets[0] - offsets[2], height - offsets[1] - offsets[3], 0);
            PdfContentStreamWriter.SetClipNonZero(appearance.Graphics.ContentStream.InternalStream);

            // With no font or no selection, only the background and border are drawn.
            if (Font == null || ComboBoxField.SelectedIndex == -1)
            {
                return;
            }

            var dr = AnnotationDictionary[PdfNames.DR] as PdfCosDictionary;
            if (dr == null)
            {
                dr = new PdfCosDictionary();
                AnnotationDictionary[PdfNames.DR] = dr;
            }

            // The /DR font dictionary is replaced by a new one that holds only this font, keyed by
            // its base font name without the subset tag; the stream's resource fonts below are
            // added to rather than replaced.
            var font = new PdfCosDictionary();
            dr[PdfNames.Font] = font;
            font[Font.BaseFontWithoutSubsetTag] = Font.FontDictionary;
            
            var daValue = BuildDefaultAppearance(Font, TextColor);
            AnnotationDictionary[PdfNames.DA] = new PdfCosString(daValue);

            var resources = appearance.ContentStreamContainer[PdfNames.Resources] as PdfCosDictionary;

            if (resources == null)
            {
                resources = new PdfCosDictionary();
                appearance.ContentStreamContainer[PdfNames.Resources] = resources;
            }

            var aFonts = resources[PdfNames.Font] as PdfCosDictionary;

            if (aFonts == null)
            {
                aFonts = new PdfCosDictionary();
                resources[PdfNames.Font] = aFonts;
            }

            aFonts[Font.BaseFontWithoutSubsetTag] = Font.FontDictionary;

            var procSet = new PdfCosArray();
            procSet.Add(PdfNames.PDF);
            procSet.Add(PdfNames.Text);
            procSet.Add(PdfNames.ImageC);
            procSet.Add(PdfNames.ImageB);
            procSet.Add(PdfNames.ImageI);
            resources[PdfNames.ProcSet] = procSet;

            ContentStreamWriter.WriteString(appearance.Graphics.ContentStream.InternalStream, "/Tx BMC\nBT\n");
            var dsValue = BuildDefaultAppearance(Font, TextColor);
            // A size of 0 means auto size in /DA. The content stream gets size 10 instead, and the
            // size is put back afterwards so the font and /DA keep 0.
            if (Font.Size == 0)
            {
                Font.Size = 10;
                dsValue = BuildDefaultAppearance(Font, TextColor);
                Font.Size = 0;
            }
            ContentStreamWriter.WriteString(appearance.Graphics.ContentStream.InternalStream, dsValue);
            ContentStreamWriter.WriteString(appearance.Graphics.ContentStream.InternalStream, "\n");

            // The text is centred vertically on the ascent: a height of 20 and a scaled ascent of
            // 8 give y = 6. A negative result is clamped to 1.
            var y = (height - Font.ScaledAscent) / 2;

            if (y < 0)
            {
                y = 1;
            }

            // The left inset is twice the left border offset, with a minimum of 2: an offset of 1
            // gives 2 and an offset of 3 gives 6.
            var x = Math.Max(offsets[0]*2, 2);

            ContentStreamWriter.WriteNumbers(appearance.Graphics.ContentStream.InternalStream, x, y);
            ContentStreamWriter.WriteString(appearance.Graphics.ContentStream.InternalStream, "Td\n");

            // The display name is drawn, not the export value.
            var bytes = Font.EncodeDelimitedString(ComboBoxField.SelectedItem.Name);
            appearance.Graphics.ContentStream.InternalStream.Write(bytes, 0, bytes.Length);
            ContentStreamWriter.WriteString(appearance.Graphics.ContentStream.InternalStream, " Tj\n");
            ContentStreamWriter.WriteString(appearance.Graphics.ContentStream.InternalStream, "ET\nEMC\n");

            appearance.Graphics.CompressAndClose();
        }
    }
}

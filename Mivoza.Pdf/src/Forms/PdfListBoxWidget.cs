/*
 * Builds the normal appearance stream for a list box widget. It sizes the stream to the widget
 * rectangle, swapping width and height for quarter-turn rotations, then draws the background and
 * border and clips to the area inside the border. It then registers the widget font in the
 * annotation's DR and in the stream's own resources and rewrites DA. Last, it writes the visible
 * item names as text rows and highlights the selected one. Items and selection come from the
 * owning PdfListBoxField through ListBoxField, so the field's Items and SelectedIndex must be
 * current before GenerateAppearance runs.
 */
using Mivoza.Pdf.Annotations;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Pcl;
using System;

namespace Mivoza.Pdf.Forms
{
    public class PdfListBoxWidget : PdfFieldWidget
    {
        #region PdfListBoxWidget ()

        public PdfListBoxWidget ()
            : base ()
        {
        }

        #endregion PdfListBoxWidget ()

        #region internal PdfListBoxWidget (PdfCosDictionary dictionary)

        internal PdfListBoxWidget (PdfCosDictionary dictionary)
            : base (dictionary)
        {
        }

        #endregion internal PdfListBoxWidget (PdfCosDictionary dictionary)

        #region internal PdfListBoxField ListBoxField

        /// <summary>
        /// Null when the widget's Field is not a list box field; GenerateAppearance relies on it
        /// being non-null whenever Font is set.
        /// </summary>
        internal PdfListBoxField ListBoxField
        {
            get
            {
                return Field as PdfListBoxField;
            }
        }

        #endregion internal PdfListBoxField ListBoxField

        #region internal override void GenerateAppearance ()

        internal override void GenerateAppearance ()
        {
            // An empty rectangle leaves the current appearance as it is.
            if (Rectangle.IsEmpty)
                return;

            // create appearance stream
            var rectangle = Rectangle;
            var angle = (int) Rotation;
            var width = rectangle.Width;
            var height = rectangle.Height;

            // Example: a 100 x 20 rectangle rotated 90 gives a 20 x 100 stream, so rows are laid
            // out along the rotated height.
            if (angle == 90 || angle == 270 || angle == -90 || angle == -270)
            {
                var temp = width;
                width = height;
                height = temp;
            }

            NormalAppearance = new PdfAnnotationAppearance (width, height);
            NormalAppearance.Graphics.Reset ();

            // create and add form matrix
            var formMatrix = GetAppearanceMatrix ();
            appearance.ContentStreamContainer [PdfNames.Matrix] = formMatrix;

            // update appearance paramenters
            DrawBackground (appearance);

            // calculate border width and clip borders

            var borderWidth = DrawBorder (appearance, false);
            // Border widths are read as left, bottom, right, top: the rectangle starts at the left
            // and bottom widths and shrinks by both pairs, and the clip set next keeps text and
            // highlight off the border.
            PdfContentStreamWriter.RotatedRectangle (appearance.Graphics.ContentStream.InternalStream, borderWidth [0], borderWidth [1], width - borderWidth [0] - borderWidth [2], height - borderWidth [1] - borderWidth [3], 0.0);

            // write page data

            PdfContentStreamWriter.SetClipNonZero (appearance.Graphics.ContentStream.InternalStream);

            // set font

            if (Font == null)
                return;

            // create helper resource dictionaries

            // create DR dictionary
            var drDictionary = AnnotationDictionary [PdfNames.DR] as PdfCosDictionary;

            if (drDictionary == null)
            {
                drDictionary = new PdfCosDictionary ();
                AnnotationDictionary [PdfNames.DR] = drDictionary;
            }

            // create font resource dictionary
            var fontResourceDictionary = new PdfCosDictionary ();
            // A fresh font dictionary is assigned each time, so DR lists only the current font,
            // keyed by its base name without subset tag; the same key is used in the stream
            // resources so both agree with DA.
            drDictionary [PdfNames.Font] = fontResourceDictionary;

            // add font to dictionary
            fontResourceDictionary [Font.BaseFontWithoutSubsetTag] = Font.FontDictionary;

            // update DA with current font

            var da = BuildDefaultAppearance (Font, TextColor);
            // DA is rebuilt from the current font and text color; the same string is written again
            // inside the text object below to select the font.
            AnnotationDictionary [PdfNames.DA] = new PdfCosString (da);

            // add font to /N stream of the field

            var resources = appearance.ContentStreamContainer [PdfNames.Resources] as PdfCosDictionary;

            if (resources == null)
            {
                resources = new PdfCosDictionary ();
                appearance.ContentStreamContainer [PdfNames.Resources] = resources;
            }

            var nomFontReturnDictionary = resources [PdfNames.Font] as PdfCosDictionary;

            if (nomFontReturnDictionary == null)
            {
                nomFontReturnDictionary = new PdfCosDictionary ();
                resources [PdfNames.Font] = nomFontReturnDictionary;
            }

            nomFontReturnDictionary [Font.BaseFontWithoutSubsetTag] = Font.FontDictionary;

            // ProcSet is replaced as a whole on every regeneration.
            var procSet = new PdfCosArray ();

            procSet.Add (PdfNames.PDF);
            procSet.Add (PdfNames.Text);
            procSet.Add (PdfNames.ImageC);
            procSet.Add (PdfNames.ImageB);
            procSet.Add (PdfNames.ImageI);

            resources [PdfNames.ProcSet] = procSet;

            // draw text

            var multiplier = 1.2f;
            // Row pitch is 1.2 times the font size; with a 10 pt font each row is 12 units tall.
            var size = Font.Size * multiplier;

            // The first baseline sits one font size below the top border; if that is negative the
            // text starts at 1.0 instead.
            var top = height - borderWidth [3] - Font.Size;

            if (top < 0.0)
                top = 1.0;

            // Whole rows that fit between bottom and top borders, truncated. Example: height 60,
            // borders 1, font 10 gives (60 - 1 - 1) / 12 = 4.8, so 4 rows.
            var displayCount = (int) ((height - borderWidth [1] - borderWidth [3]) / size);

            var start = 0;
            var end = ListBoxField.Items.Count - 1;

            // When not all items fit, the window scrolls so a selection past the first page
            // becomes the last visible row. Example: 10 items, 4 rows, SelectedIndex 6 gives start
            // 3 and end 6; with no selection or SelectedIndex below 4, rows 0 to 3 are shown. An
            // empty list gives end -1 and no rows.
            if (displayCount < ListBoxField.Items.Count)
            {
                if (ListBoxField.SelectedIndex != -1 && ListBoxField.SelectedIndex >= displayCount)
                {
                    end = ListBoxField.SelectedIndex;
                    start = end - displayCount + 1;
                }
                else
                {
                    end = displayCount - 1;
                }
            }

            // Highlight and text go inside a /Tx marked-content section, closed by EMC after ET.
            ContentStreamWriter.WriteString(appearance.Graphics.ContentStream.InternalStream, "/Tx BMC\n");

            if (ListBoxField.SelectedIndex != -1)
            {
                // The highlight is placed by the selection's row within the visible window.
                // Continuing the example: row 6 - 3 = 3, selTop = 60 - 2 - 12 = 46, selPos = 46 -
                // 3 * 12 = 10, and a full-width blue bar one row tall is filled there.
                var selRow = ListBoxField.SelectedIndex - start;
                var selTop = height - borderWidth [3] * 2.0 - size;
                var selPos = selTop - selRow * size;

                var selBrush = new PdfBrush(new PdfRgbColor(0, 0, 224));
                appearance.Graphics.DrawRectangle(selBrush, 0, selPos, width, size);
            }

            ContentStreamWriter.WriteString(appearance.Graphics.ContentStream.InternalStream, "BT\n");

            // write text

            var textColor = BuildDefaultAppearance (Font, TextColor);

            ContentStreamWriter.WriteString(appearance.Graphics.ContentStream.InternalStream, textColor);
            ContentStreamWriter.WriteString(appearance.Graphics.ContentStream.InternalStream, "\n");

            // Text starts at least 2 units in, or at twice the left border when that is larger.
            var y = top;
            var x = Math.Max (borderWidth [0] * 2.0, 2.0);

            // The first Td moves from the text origin to (x, top); later ones use x = 0 and y =
            // minus the row pitch, because Td offsets are relative to the previous line start, so
            // each row steps straight down.
            for (var i = start; i <= end; i++)
            {
                // top left position
                ContentStreamWriter.WriteNumbers(appearance.Graphics.ContentStream.InternalStream, x, y);
                ContentStreamWriter.WriteString(appearance.Graphics.ContentStream.InternalStream, "Td\n");

                // output text

                var textBytes = Font.EncodeDelimitedString (ListBoxField.Items [i].Name);
                // The font returns the name already encoded and delimited, so its bytes go
                // straight into the stream ahead of Tj.
                appearance.Graphics.ContentStream.InternalStream.Write(textBytes, 0, textBytes.Length);
                ContentStreamWriter.WriteString(appearance.Graphics.ContentStream.InternalStream, " Tj\n");

                // move to next row
                x = 0;
                y = -Font.Size * multiplier;
            }

            ContentStreamWriter.WriteString(appearance.Graphics.ContentStream.InternalStream, "ET\nEMC\n");

            // Finishes the stream; it is reached only when a font is set, since the font check
            // above returns first otherwise.
            appearance.Graphics.CompressAndClose ();
        }

        #endregion internal override void GenerateAppearance ()
    }
}

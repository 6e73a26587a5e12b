/*
 * Checks flow-document layout, form field behaviour and formatted content. The flow tests save a
 * PdfFlowDocument, count the pages of the reloaded file, and check that splitting a table over
 * pages leaves the caller's row and cell objects unchanged. The form tests exchange field data as
 * XFDF and XML and follow combo-box and list-box selection. The push-button tests read numbers
 * from the widget's normal appearance stream through AppearanceLines and Operands.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Mivoza.Pdf;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.FlowDocument;
using Mivoza.Pdf.Forms;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.FormattedContent;
using Xunit;

namespace Enterprise.Tests
{
    public class PdfFlowAndFormTests
    {
        [Fact]
        public void FlowDocumentStartsAPageBeforeAnyContent()
        {
            PdfFlowDocument document = new PdfFlowDocument();
            // The page is started before any content is added. The file must still hold a single
            // page, with the table on it.
            document.StartNewPage();
            PdfFlowTableContent table = new PdfFlowTableContent(1);
            table.Rows.Add(new PdfFlowTableRow("Gait report"));
            document.AddContent(table);
            MemoryStream output = new MemoryStream();
            document.Save(output);

            PdfFixedDocument loaded = new PdfFixedDocument(new MemoryStream(output.ToArray()));
            Assert.Equal(1, loaded.Pages.Count);
            Assert.Contains("Gait report", new PdfContentExtractor(loaded.Pages[0]).ExtractText());
        }

        [Fact]
        public void TableSplitAtSpannedCellsLeavesTheRowsAsGiven()
        {
            // Each row takes 400 of the page's 720, so the table breaks after row 0 and again
            // after row 1: first inside the two spans of row 0, then inside the span of row 1.
            PdfFlowTableContent table = new PdfFlowTableContent(3);
            // Rows 1 and 2 list fewer cells because spans cover the rest. Row 0's two spans fill
            // columns 0 and 1 of row 1, so "Left" sits in column 2 and spans into row 2. That
            // leaves "Right" and "Both" for columns 0 and 1 of row 2.
            PdfFlowTableRow first = table.Rows.AddRowWithCells("Heel", "Arch", "Toe");
            first.Cells[0].RowSpan = 2;
            first.Cells[1].RowSpan = 2;
            PdfFlowTableRow second = table.Rows.AddRowWithCells("Left");
            second.Cells[0].RowSpan = 2;
            PdfFlowTableRow third = table.Rows.AddRowWithCells("Right", "Both");
            foreach (PdfFlowTableRow row in table.Rows)
            {
                // Two rows at 400 each would need 800 of the page's 720, so every row gets its own
                // page, three in all.
                row.MinHeight = 400;
            }
            PdfFlowTableCell heel = first.Cells[0];

            PdfFlowDocument document = new PdfFlowDocument();
            document.AddContent(table);
            MemoryStream output = new MemoryStream();
            document.Save(output);

            Assert.Equal(3, new PdfFixedDocument(new MemoryStream(output.ToArray())).Pages.Count);
            // After the split, each row must keep its cell count, and each cell must be the same
            // object with the same owning row.
            Assert.Equal(new[] { 3, 1, 2 }, new[] { first.Cells.Count, second.Cells.Count, third.Cells.Count });
            Assert.Same(heel, first.Cells[0]);
            Assert.Same(second, second.Cells[0].Row);
        }

        /// <summary>
        /// The field is added to the page before its text is set, and is handed back so tests can
        /// change it.
        /// </summary>
        private static PdfFixedDocument MakeForm(string fieldName, string text, out PdfTextBoxField field)
        {
            PdfFixedDocument document = new PdfFixedDocument();
            field = new PdfTextBoxField(fieldName);
            document.Pages.Add().Fields.Add(field);
            field.Text = text;
            return document;
        }

        [Fact]
        public void FormDataExportedAsXfdfImportsBack()
        {
            PdfTextBoxField field;
            PdfFixedDocument document = MakeForm("patient", "Anna", out field);
            MemoryStream xfdf = new MemoryStream();
            document.Form.ExportData(xfdf, PdfFormDataFormat.XFDF, "report.pdf");

            // Clearing the text first shows that "Anna" comes back from the XFDF import.
            field.Text = "";
            document.Form.ImportData(new MemoryStream(xfdf.ToArray()), PdfFormDataFormat.XFDF);
            Assert.Equal("Anna", field.Text);
        }

        [Fact]
        public void FormDataExportedAsXmlKeepsANameThatIsNoElementName()
        {
            PdfTextBoxField field;
            PdfFixedDocument document = MakeForm("1st visit", "Anna", out field);
            MemoryStream xml = new MemoryStream();
            document.Form.ExportData(xml, PdfFormDataFormat.XML, null);

            System.Xml.XmlDocument written = new System.Xml.XmlDocument();
            written.Load(new MemoryStream(xml.ToArray()));
            // "1st visit" starts with a digit and contains a space, so it cannot be an element
            // name. It is written as a "field" element, with the real name in an "original"
            // attribute in the XFDF namespace.
            System.Xml.XmlElement element = (System.Xml.XmlElement)written.DocumentElement.FirstChild;
            Assert.Equal("field", element.LocalName);
            Assert.Equal("1st visit", element.GetAttribute("original", "http://ns.adobe.com/xfdf/"));
            Assert.Equal("Anna", element.InnerText);
        }

        [Fact]
        public void EditableComboBoxKeepsTypedTextAfterASelection()
        {
            PdfFixedDocument document = new PdfFixedDocument();
            PdfComboBoxField field = new PdfComboBoxField("foot");
            document.Pages.Add().Fields.Add(field);
            field.Items.Add(new PdfListItem("Left", "L"));
            field.Items.Add(new PdfListItem("Right", "R"));
            field.Editable = true;
            field.SelectedIndex = 0;

            // Because the box is editable, Value accepts text matching no item, and setting it
            // clears the selection to -1.
            field.Value = "Both";
            Assert.Equal("Both", field.Value);
            Assert.Equal(-1, field.SelectedIndex);
        }

        // A 100 x 40 push button with the caption "Go" and a 20 x 20 icon in the given layout.
        private static PdfPushButtonWidget ButtonWithIcon(PdfFixedDocument document, PdfPushButtonIconLayout layout)
        {
            PdfPushButtonField button = new PdfPushButtonField("go");
            document.Pages.Add().Fields.Add(button);
            PdfPushButtonWidget widget = (PdfPushButtonWidget)button.Widgets[0];
            // The button is 100 x 40 and the icon 20 x 20. The layout tests compare the icon's
            // placement with the caption's baseline.
            widget.VisualRectangle = new PdfVisualRectangle(50, 50, 100, 40);
            widget.IconLayout = layout;
            widget.Icon = new PdfFormXObject(20, 20);
            widget.Caption = "Go";
            return widget;
        }

        private static string[] AppearanceLines(PdfPushButtonWidget widget)
        {
            PdfStream data = ((PdfCosStream)widget.NormalAppearance.ContentStreamContainer).DecodedStream;
            byte[] bytes = new byte[data.Length];
            data.Read(bytes, 0, bytes.Length);
            return Encoding.ASCII.GetString(bytes).Split('\n');
        }

        // The numbers of the appearance's index-th line that ends with the operator: the icon is
        // placed by "1 0 0 1 x bottom cm" and scaled by "sx 0 0 sy 0 0 cm", the caption by "x baseline Td".
        private static double[] Operands(PdfPushButtonWidget widget, string op, int index)
        {
            string line = AppearanceLines(widget).Where(l => l.EndsWith(" " + op)).ElementAt(index);
            return line.Split(' ').Reverse().Skip(1).Reverse().Select(n => double.Parse(n, CultureInfo.InvariantCulture)).ToArray();
        }

        [Fact]
        public void LoadedPushButtonWithAnIconIsRedrawnWithItsCaption()
        {
            PdfFixedDocument document = new PdfFixedDocument();
            ButtonWithIcon(document, PdfPushButtonIconLayout.IconTop);
            MemoryStream output = new MemoryStream();
            document.Save(output);
            PdfFixedDocument loaded = new PdfFixedDocument(new MemoryStream(output.ToArray()));
            // The widget comes from the reloaded file. Changing its caption redraws the
            // appearance, which must still paint the icon with Do.
            PdfPushButtonWidget widget = (PdfPushButtonWidget)loaded.Form.Fields["go"].Widgets[0];

            widget.Caption = "Stop";
            Assert.Contains(AppearanceLines(widget), l => l.EndsWith(" Do"));
        }

        [Fact]
        public void CaptionOverAnIconSitsJustAboveIt()
        {
            PdfPushButtonWidget widget = ButtonWithIcon(new PdfFixedDocument(), PdfPushButtonIconLayout.IconBottom);

            // The first cm translation's sixth number is the icon's bottom. With the icon 20 high,
            // the caption baseline must sit at bottom + 20 + 1.
            Assert.Equal(Operands(widget, "cm", 0)[5] + 20 + 1, Operands(widget, "Td", 0)[1], 3);
        }

        [Fact]
        public void IconTopDrawsTheIconUprightAboveTheCaption()
        {
            PdfPushButtonWidget widget = ButtonWithIcon(new PdfFixedDocument(), PdfPushButtonIconLayout.IconTop);

            // With IconTop, the icon's bottom lies above the caption baseline. The second cm, the
            // scale, must have a vertical factor of 1, not a flipped or stretched one.
            Assert.True(Operands(widget, "cm", 0)[5] > Operands(widget, "Td", 0)[1]);
            Assert.Equal(1, Operands(widget, "cm", 1)[3]);
        }

        [Fact]
        public void ListSelectionStaysOnItsItemAsItemsAreRemoved()
        {
            PdfFixedDocument document = new PdfFixedDocument();
            PdfListBoxField field = new PdfListBoxField("foot");
            document.Pages.Add().Fields.Add(field);
            field.Items.Add(new PdfListItem("Left", "L"));
            field.Items.Add(new PdfListItem("Both", "B"));
            field.Items.Add(new PdfListItem("Right", "R"));
            // Index 2 is "Right". Inserting "None" at 0 moves it to index 3, and removing "Left"
            // at index 1 moves it back to 2.
            field.SelectedIndex = 2;

            field.Items.Insert(0, new PdfListItem("None", "N"));
            Assert.Equal("R", field.SelectedItem.Value);
            field.Items.RemoveAt(1);
            Assert.Equal("R", field.SelectedItem.Value);
            // After the earlier changes, index 2 is "Right" itself, so removing it leaves no
            // selection.
            field.Items.RemoveAt(2);
            Assert.Null(field.SelectedItem);
            field.SelectedIndex = 1;
            // Clearing the items after selecting "Both" leaves no selected item and an empty
            // Value.
            field.Items.Clear();
            Assert.Null(field.SelectedItem);
            Assert.Equal("", field.Value);
        }

        /// <summary>
        /// An empty block type, so the paragraph holds a block that is not text.
        /// </summary>
        private class MarkBlock : PdfFormattedBlock
        {
        }

        [Fact]
        public void FormattedParagraphWithANonTextBlockIsDrawn()
        {
            PdfFormattedContent content = new PdfFormattedContent();
            // The non-text block sits between the two text blocks. Extraction must still join them
            // as "Gait report".
            content.Paragraphs.Add(new PdfFormattedParagraph(new PdfFormattedTextBlock("Gait "), new MarkBlock(), new PdfFormattedTextBlock("report")));
            PdfFixedDocument document = new PdfFixedDocument();
            document.Pages.Add().Graphics.DrawFormattedContent(content, 50, 50, 300, 100);
            MemoryStream output = new MemoryStream();
            document.Save(output);

            PdfFixedDocument loaded = new PdfFixedDocument(new MemoryStream(output.ToArray()));
            Assert.Contains("Gait report", new PdfContentExtractor(loaded.Pages[0]).ExtractText());
        }
    }
}

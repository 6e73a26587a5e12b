/*
 * Keeps the glyph list in step with the owning font's CharProcs dictionary. Every insert, replace,
 * removal and clear goes through the base Collection and is then mirrored there. Each entry is
 * keyed by the glyph's code as a two-digit lowercase hex name, the same names that PdfType3Font
 * writes into its encoding's Differences array.
 */
using System.Collections.ObjectModel;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Represents type 3 font glyphs collection.
    /// </summary>
    public class PdfType3GlyphCollection : Collection<PdfType3Glyph>
    {

        #region Fields

        private PdfType3Font font;

        private PdfCosDictionary charProcs;

        #endregion

        #region Constructors

        /// <summary>
        ///  Initializes a new instance of the <see cref="PdfType3GlyphCollection"/> class.<br />
        /// </summary>
        internal PdfType3GlyphCollection(PdfType3Font font)
        {
            this.font = font;
            // The dictionary is looked up once; the cast gives null if the entry is not a
            // PdfCosDictionary.
            this.charProcs = font.FontDictionary[PdfNames.CharProcs] as PdfCosDictionary;
        }

        #endregion

        protected override void InsertItem(int index, PdfType3Glyph newItem)
        {
            base.InsertItem(index, newItem);

            // For example, code 10 gives "/0a" and code 255 gives "/ff", matching the encoding
            // names for those codes.
            string glyphId = string.Format("/{0:x02}", newItem.Code);
            charProcs[glyphId] = newItem.ContentStreamContainer;
        }

        protected override void SetItem(int index, PdfType3Glyph newItem)
        {
            base.SetItem(index, newItem);

            string glyphId = string.Format("/{0:x02}", newItem.Code);
            charProcs[glyphId] = newItem.ContentStreamContainer;
        }

        protected override void RemoveItem(int index)
        {
            // The glyph is read before removal because afterwards the index refers to a different
            // item or is out of range.
            PdfType3Glyph glyphToRemove = this[index];
            base.RemoveItem(index);

            string glyphId = string.Format("/{0:x02}", glyphToRemove.Code);
            charProcs.RemoveKey(glyphId);
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            // Clears every CharProcs entry, including any that were not added through this
            // collection.
            charProcs.Items.Clear();
        }
    }
}

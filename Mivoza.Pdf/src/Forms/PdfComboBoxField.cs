/*
 * Builds and configures a PDF choice field shown as a combo box. The public constructor creates a
 * new field whose dictionary also serves as its one widget annotation, wraps it in parent nodes
 * and loads that widget. The internal constructor adopts a dictionary read from an existing
 * document and fills the item list from /Opt. The flag properties read and write bits of
 * FieldFlags. FDF import writes the value with ReadOnly lifted, runs the base import, then applies
 * the flag masks.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Forms
{
    public class PdfComboBoxField : PdfListField
    {
        public PdfComboBoxField(string name)
            : base(name)
        {
            ValidateName(name);
            Type = PdfFieldType.ComboBox;

            ValidateName(name);
            Type = PdfFieldType.ComboBox;

            // standard PDF combo box
            FieldDictionary[PdfNames.FT] = PdfNames.Ch;
            // Only the Combo bit is set, so a new box starts not editable, unsorted, spell-checked
            // and not committing on selection change.
            FieldDictionary[PdfNames.Ff] = new PdfCosNumber(0x00020000);

            // Type, Subtype, Rect and F make the field dictionary a widget annotation as well, so
            // LoadWidgets finds one widget in it; the Rect of 0,0,1,1 is a placeholder size and F
            // of 4 is the Print annotation flag.
            FieldDictionary[PdfNames.Type] = PdfNames.Annot;
            FieldDictionary[PdfNames.Subtype] = PdfNames.Widget;
            FieldDictionary[PdfNames.Rect] = new PdfCosArray(new double[] { 0, 0, 1, 1 });
            FieldDictionary[PdfNames.F] = new PdfCosNumber(0x4);
            FieldDictionary[PdfNames.T] = new PdfCosString(name);
            FieldDictionary[PdfNames.Opt] = new PdfCosArray();
            var dictionary = new PdfCosDictionary();
            dictionary[PdfNames.S] = PdfNames.S;
            dictionary[PdfNames.W] = new PdfCosNumber(1);
            FieldDictionary[PdfNames.BS] = dictionary;

            // Parent nodes are created before LoadWidgets runs, and Widgets[0] below relies on
            // that load having produced a widget.
            SourceDictionary = PdfFieldFactory.CreateParentNodes(FieldDictionary);
            LoadWidgets();
            Widgets[0].Font = new PdfStandardFont(PdfStandardFontFace.Helvetica, 10);
            Widgets[0].TextColor = new PdfRgbColor(0, 0, 0);
        }

        internal PdfComboBoxField(string name, PdfCosDictionary dictionary, bool isImported)
            : base(name)
        {
            Type = PdfFieldType.ComboBox;

            // A missing or non-array /Opt is replaced by an empty array that is stored back, so
            // the field always carries /Opt.
            var optValue = dictionary[PdfNames.Opt] as PdfCosArray;

            if (optValue == null)
            {
                optValue = new PdfCosArray();
                dictionary[PdfNames.Opt] = optValue;
            }

            FieldDictionary = dictionary;

            // Only imported fields store the name again and get parent nodes created here.
            if (isImported)
            {
                this.name = name;
                SourceDictionary = PdfFieldFactory.CreateParentNodes(FieldDictionary);
            }

            // Widgets are loaded before PopulateField, which sets selectedIndex directly and so
            // regenerates no appearance.
            LoadWidgets();
            PopulateField();
        }

        public bool Editable
        {
            get
            {
                var flags = FieldFlags;
                // Bit 0x00040000 is the PDF Edit flag, which lets the user type text that is not
                // in the list.
                return (flags & 0x00040000) == 0x00040000;
            }
            set
            {
                var flags = FieldFlags;
                if (value)
                {
                    flags |= 0x00040000;
                }
                else
                {
                    flags &= ~0x00040000;
                }
                FieldFlags = flags;
                // Keeps the cached flag in step, since TextValue reads the cached field, not the
                // flags.
                edit = Editable;
            }
        }

        public bool EnableSpellCheck
        {
            get
            {
                var flags = FieldFlags;
                // Bit 0x00400000 is the PDF DoNotSpellCheck flag, so the property is true when
                // that bit is clear and the setter inverts it.
                return (flags & 0x00400000) != 0x00400000;
            }
            set
            {
                var flags = FieldFlags;
                if (value)
                {
                    flags &= ~0x00400000;
                }
                else
                {
                    flags |= 0x00400000;
                }
                FieldFlags = flags;
            }
        }

        internal override void ImportFdfData(FdfField token)
        {
            // The TextValue setter ignores writes while ReadOnly is set, so the flag is lifted for
            // this write and restored afterwards.
            var readOnly = ReadOnly;
            ReadOnly = false;
            TextValue = token.Value;
            ReadOnly = readOnly;

            base.ImportFdfData(token);

            // long.MaxValue marks a flag entry that the FDF token does not carry. A full flags
            // value sets all four properties and returns, so the set and clear masks are then not
            // read.
            if (token.FieldFlags != long.MaxValue)
            {
                Editable = (token.FieldFlags & 0x00040000) == 0x00040000;
                Sort = (token.FieldFlags & 0x00080000) == 0x00080000;
                EnableSpellCheck = (token.FieldFlags & 0x00400000) != 0x00400000;
                CommitOnSelectionChange = (token.FieldFlags & 0x04000000) == 0x04000000;
                return;
            }

            // Each property is taken from its bit in the set mask, so a clear bit turns the
            // property off as well.
            if (token.SetFieldFlags != long.MaxValue)
            {
                Editable = (token.SetFieldFlags & 0x00040000) == 0x00040000;
                Sort = (token.SetFieldFlags & 0x00080000) == 0x00080000;
                EnableSpellCheck = (token.SetFieldFlags & 0x00400000) != 0x00400000;
                CommitOnSelectionChange = (token.SetFieldFlags & 0x04000000) == 0x04000000;
            }

            // The clear mask is applied after the set mask, so when both are present it decides
            // all four properties; a bit in it turns the property off, or on for EnableSpellCheck.
            if (token.ClearFieldFlags != long.MaxValue)
            {
                Editable = (token.ClearFieldFlags & 0x00040000) != 0x00040000;
                Sort = (token.ClearFieldFlags & 0x00080000) != 0x00080000;
                EnableSpellCheck = (token.ClearFieldFlags & 0x00400000) == 0x00400000;
                CommitOnSelectionChange = (token.ClearFieldFlags & 0x04000000) != 0x04000000;
            }
        }
    }
}

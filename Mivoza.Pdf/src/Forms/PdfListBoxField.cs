using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Pcl;
namespace Mivoza.Pdf.Forms
{
    /// <summary>
    /// Provides functionality for the list box pdf form field.
    /// </summary>
    public class PdfListBoxField : PdfListField
    {
        #region Constructors (2) 

        /// <summary>
        /// Initializes a new instance of the PdfListBoxField class.
        /// </summary>
        /// <param name="name">A value for the Name property.</param>
        public PdfListBoxField(string name)
            : base(name)
        {
            // Builds a merged field and widget dictionary: a choice field (/FT /Ch) that is also a
            // widget annotation. It starts with a 1x1 rect, flag 4, an empty option list and a
            // 1-point border.
            ValidateName(name);

            Type = PdfFieldType.ListBox;

            FieldDictionary[PdfNames.FT] = PdfNames.Ch;

            FieldDictionary[PdfNames.Type] = PdfNames.Annot;
            FieldDictionary[PdfNames.Subtype] = PdfNames.Widget;
            FieldDictionary[PdfNames.Rect] = new PdfCosArray(new double[] {0, 0, 1, 1 });
            FieldDictionary[PdfNames.F] = new PdfCosNumber(4);
            FieldDictionary[PdfNames.T] = new PdfCosString(name);
            FieldDictionary[PdfNames.Opt] = new PdfCosArray();

            PdfCosDictionary borderStyleDictionary = new PdfCosDictionary();
            borderStyleDictionary[PdfNames.S] = PdfNames.S;
            borderStyleDictionary[PdfNames.W] = new PdfCosNumber(1);

            FieldDictionary[PdfNames.BS] = borderStyleDictionary;

            // The flag is computed once the dictionary is fully populated.
            SourceDictionary = PdfFieldFactory.CreateParentNodes(FieldDictionary);

            LoadWidgets();

            // The default appearance is 10-point black Helvetica.
            Widgets[0].Font = new PdfStandardFont(PdfStandardFontFace.Helvetica, 10);
            Widgets[0].TextColor = new PdfRgbColor(0, 0, 0);
        }
        internal PdfListBoxField(string name, PdfCosDictionary cosField, bool created)
            : base(name)
        {
            Type = PdfFieldType.ListBox;

            // Makes sure /Opt exists, adding an empty array when needed, so option handling can
            // rely on it.
            PdfCosArray optionsArray = cosField[PdfNames.Opt] as PdfCosArray;
            if (optionsArray == null)
            {
                optionsArray = new PdfCosArray();
                cosField[PdfNames.Opt] = optionsArray;
            }

            FieldDictionary = cosField;


            if (created)
            {
                this.name = name;
                SourceDictionary = PdfFieldFactory.CreateParentNodes(FieldDictionary);
            }

            LoadWidgets();

            PopulateField();
        }

		#endregion Constructors 
		#region Methods (1) 

        internal override void ImportFdfData(FdfField node)
        {
            // ReadOnly is turned off while TextValue is set and then restored, so the import works
            // on read-only fields.
            bool ro = ReadOnly;
            ReadOnly = false;
            TextValue = node.Value;
            ReadOnly = ro;

            base.ImportFdfData(node);

            // Bit 0x80000 maps to Sort and bit 0x4000000 to CommitOnSelectionChange. Each is set
            // from the matching bit in FieldFlags.
            if (node.FieldFlags != long.MaxValue)
            {
                Sort = (node.FieldFlags & 0x80000) == 0x80000;
                CommitOnSelectionChange = (node.FieldFlags & 0x4000000) == 0x4000000;
            }
            else
            {
                if (node.SetFieldFlags != long.MaxValue)
                {
                    Sort = (node.SetFieldFlags & 0x80000) == 0x80000;
                    CommitOnSelectionChange = (node.SetFieldFlags & 0x4000000) == 0x4000000;
                }

                // When ClearFieldFlags is present, both properties are set to the inverse of
                // their bits in ClearFieldFlags.
                if (node.ClearFieldFlags != long.MaxValue)
                {
                    Sort = !((node.ClearFieldFlags & 0x80000) == 0x80000);
                    CommitOnSelectionChange = !((node.ClearFieldFlags & 0x4000000) == 0x4000000);
                }
            }
        }

		#endregion Methods 
    }
}

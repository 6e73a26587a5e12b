/*
 * Creates push button form fields, either from scratch with a combined field and widget dictionary
 * or by wrapping an existing dictionary, and exposes the button caption through the first widget.
 * The public constructor fills the dictionary before building parent nodes and loading widgets. It
 * then sets a default font and color on Widgets[0], so a widget must exist once LoadWidgets has
 * run.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Pcl;
using System;

namespace Mivoza.Pdf.Forms
{
    public class PdfPushButtonField : PdfField
    {
        #region public PdfPushButtonField (string name)

        public PdfPushButtonField (string name)
            : base (name)
        {
            ValidateName (name);

            Type = PdfFieldType.PushButton;

            FieldDictionary[PdfNames.FT] = PdfNames.Btn;
            // Ff 0x10000 is bit 17, the push button flag for /Btn fields; H /I asks for inverted
            // highlighting, F 4 is the Print flag, and Rect starts as a 1 x 1 square.
            FieldDictionary[PdfNames.Ff] = new PdfCosNumber (0x00010000);
            FieldDictionary[PdfNames.Type] = PdfNames.Annot;
            FieldDictionary[PdfNames.Subtype] = PdfNames.Widget;
            FieldDictionary[PdfNames.H] = PdfNames.I;
            FieldDictionary[PdfNames.Rect] = new PdfCosArray (0, 0, 1, 1);
            FieldDictionary[PdfNames.F] = new PdfCosNumber (4);
            FieldDictionary[PdfNames.T] = new PdfCosString (name);

            var borderStyle = new PdfCosDictionary ();

            // Border style /S with width 1 gives a solid one-unit border.
            borderStyle [PdfNames.S] = PdfNames.S;
            borderStyle [PdfNames.W] = new PdfCosNumber (1.0);

            FieldDictionary[PdfNames.BS] = borderStyle;

            SourceDictionary = PdfFieldFactory.CreateParentNodes (FieldDictionary);

            LoadWidgets ();

            // widget defaults
            Widgets [0].Font = new PdfStandardFont (PdfStandardFontFace.Helvetica, 10);
            Widgets [0].TextColor = new PdfRgbColor (0, 0, 0);
        }

        #endregion public PdfPushButtonField (string name)

        #region internal PdfPushButtonField (string name, PdfCosDictionary dictionary, bool createName)

        /// <summary>
        /// Wraps the given dictionary without validating the name; the name is stored and parent
        /// nodes are built only when createName is true.
        /// </summary>
        internal PdfPushButtonField (string name, PdfCosDictionary dictionary, bool createName)
            : base (name)
        {
            Type = PdfFieldType.PushButton;

            FieldDictionary = dictionary;

            if (createName)
            {
                this.name = name;
                SourceDictionary = PdfFieldFactory.CreateParentNodes (FieldDictionary);
            }

            LoadWidgets ();
        }

        #endregion internal PdfPushButtonField (string name, PdfCosDictionary dictionary, bool createName)

        #region public string Caption

        public string Caption
        {
            get
            {
                // Expects the first widget to be a PdfPushButtonWidget; for any other widget type
                // the cast yields null.
                var widget = Widgets [0] as PdfPushButtonWidget;
                return widget.Caption;
            }
            set
            {
                var widget = Widgets [0] as PdfPushButtonWidget;
                widget.Caption = value;
            }
        }

        #endregion public string Caption

        #region public override string AlternateName

        public override string AlternateName
        {
            get
            {
                var name = base.AlternateName;

                // Only an empty alternate name falls back to the caption; a null from the base is
                // returned as it is.
                if (name == "")
                    name = Caption;

                return name;
            }
            set
            {
                base.AlternateName = value;
            }
        }

        #endregion public override string AlternateName
    }
}

using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Represent external graphic state.
    /// </summary>
    public class PdfExtendedGraphicState
    {
        #region Private

        private PdfCosDictionaryContainer cosDictionary;

        #endregion Private

        #region Constructors

        /// <summary>
        /// Initialize new instance of PdfExtendedGraphicState class.
        /// </summary>
        public PdfExtendedGraphicState()
            : this(new PdfCosDictionaryContainer())
        {
            // Only the public constructor sets /Type; wrapping an existing dictionary leaves its
            // entries as they are.
            cosDictionary[PdfNames.Type] = PdfNames.ExtGState; // Graphic state type.
        }

        /// <summary>
        /// The given dictionary is used directly, not copied, so changes made through this object
        /// also change that dictionary.
        /// </summary>
        internal PdfExtendedGraphicState(PdfCosDictionaryContainer cosDictionary)
        {
            this.cosDictionary = cosDictionary;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Replacing the dictionary here redirects every property below to the new one; nothing
        /// from the old dictionary is carried over.
        /// </summary>
        internal PdfCosDictionaryContainer DictionaryContainer
        {
            get { return cosDictionary; }
            set { cosDictionary = value; }
        }

        /// <summary>
        /// <para>Gets internal dictionary that describes this ExtGraphicState.</para>
        /// <para>This object can be of type: <see cref="PdfCosDictionary" />.</para>
        /// </summary>
        public PdfCosDictionary CosDictionary
        {
            get { return cosDictionary; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether stroking operation overprints.
        /// </summary>
        /// <value>
        /// <c>true</c>  if stroking operation overprints;<br />
        /// <c>false</c> otherwise.
        /// </value>
        /// <remarks>
        /// This is PDF 1.2 feature.
        /// </remarks>
        public bool StrokeOverprint
        {
            // Reads /OP as a boolean, falling back to false when the entry is absent.
            get { return cosDictionary.GetKeyValueAsBool("/OP", false); }
            set { cosDictionary[PdfNames.OP] = new PdfCosBoolean(value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether fill operation overprints.
        /// </summary>
        /// <value>
        /// <c>true</c>  if fill operation overprints;<br />
        /// <c>false</c> otherwise.
        /// </value>
        /// <remarks>
        /// This is PDF 1.2 feature.
        /// </remarks>
        public bool FillOverprint
        {
            // Lowercase /op is the fill key and is separate from the uppercase /OP stroke key.
            get { return cosDictionary.GetKeyValueAsBool("/op", false); }
            set { cosDictionary[PdfNames.op] = new PdfCosBoolean(value); }
        }

        /// <summary>
        /// Gets or sets a value controlling the interpretation of zero components
        /// in a CMYK image.
        /// </summary>
        /// <value>
        /// 0 - Any zero valued components of the image do not affect the corresponding
        /// components of the existing underlying color;<br />
        /// 1 - Any zero valued components of the image paint zero ink, which for colorant
        /// components paints zero coverage over the region.
        /// </value>
        /// <remarks>
        /// This is PDF 1.3 feature.
        /// </remarks>
        public int OverprintMode
        {
            // Reads /OPM, falling back to 0 when absent; the setter stores any integer without
            // checking it against 0 or 1.
            get { return cosDictionary.GetKeyValueAsInteger("/OPM", 0); }
            set { cosDictionary[PdfNames.OPM] = new PdfCosNumber(value); }
        }

        /// <summary>
        /// Gets or sets the current blend mode to be used in the transparent imaging model.
        /// </summary>
        /// <remarks>
        /// This is PDF 1.4 feature.
        /// </remarks>
        public PdfBlendMode BlendMode
        {
            get
            {
                PdfBlendMode blendMode = PdfBlendMode.None;
                // A missing /BM entry yields "/None", and any name not listed below also maps to
                // PdfBlendMode.None.
                string blendModeName = cosDictionary.GetKeyValueAsString("/BM", "/None");

                if (blendModeName == "/Normal")
                {
                    blendMode = PdfBlendMode.Normal;
                }
                else if (blendModeName == "/Multiply")
                {
                    blendMode = PdfBlendMode.Multiply;
                }
                else if (blendModeName == "/Screen")
                {
                    blendMode = PdfBlendMode.Screen;
                }
                else if (blendModeName == "/Overlay")
                {
                    blendMode = PdfBlendMode.Overlay;
                }
                else if (blendModeName == "/Darken")
                {
                    blendMode = PdfBlendMode.Darken;
                }
                else if (blendModeName == "/Lighten")
                {
                    blendMode = PdfBlendMode.Lighten;
                }
                else if (blendModeName == "/ColorBurn")
                {
                    blendMode = PdfBlendMode.ColorBurn;
                }
                else if (blendModeName == "/ColorDodge")
                {
                    blendMode = PdfBlendMode.ColorDodge;
                }
                else if (blendModeName == "/HardLight")
                {
                    blendMode = PdfBlendMode.HardLight;
                }
                else if (blendModeName == "/SoftLight")
                {
                    blendMode = PdfBlendMode.SoftLight;
                }
                else if (blendModeName == "/Difference")
                {
                    blendMode = PdfBlendMode.Difference;
                }
                else if (blendModeName == "/Exclusion")
                {
                    blendMode = PdfBlendMode.Exclusion;
                }
                else if (blendModeName == "/Hue")
                {
                    blendMode = PdfBlendMode.Hue;
                }
                else if (blendModeName == "/Saturation")
                {
                    blendMode = PdfBlendMode.Saturation;
                }
                else if (blendModeName == "/Color")
                {
                    blendMode = PdfBlendMode.Color;
                }
                else if (blendModeName == "/Luminosity")
                {
                    blendMode = PdfBlendMode.Luminosity;
                }
                return blendMode;
            }
            set
            {
                // None is not written as a name; it removes the /BM entry so that reading it back
                // gives None again.
                if (value == PdfBlendMode.None)
                {
                    cosDictionary[PdfNames.BM] = null;
                    return;
                }
                // The stored name is the enum member name with a leading slash, so the member
                // names must match the names the getter compares against for a value to read back
                // unchanged.
                cosDictionary[PdfNames.BM] = new PdfCosName("/" + value.ToString());
            }
        }

        /// <summary>
        /// Gets or sets the constant shape or constant opacity value to be used for stroking operation
        /// in the transparent imaging model.
        /// </summary>
        /// <remarks>
        /// This is PDF 1.4 feature.
        /// </remarks>
        public double StrokeAlpha
        {
            // Reads /CA, falling back to 1.0 when absent.
            get { return cosDictionary.GetKeyValueAsNumber("/CA", 1.0); }
            set
            {
                // -1 is a sentinel, checked before clamping, that removes the /CA entry so the
                // getter falls back to 1.0; without this check it would be clamped to 0.0 and
                // stored as fully transparent.
                if (value == -1)
                {
                    cosDictionary[PdfNames.CA] = null;
                    return;
                }

                // Any other value is clamped to the range 0 to 1, so 1.5 is stored as 1.0 and -0.2
                // as 0.0.
                if (value < 0.0)
                {
                    value = 0.0;
                }
                if (value > 1.0)
                {
                    value = 1.0;
                }

                cosDictionary[PdfNames.CA] = new PdfCosNumber(value);
            }
        }

        /// <summary>
        /// Gets or sets the constant shape or constant opacity value to be used for non-stroking operation
        /// in the transparent imaging model.
        /// </summary>
        /// <remarks>
        /// This is PDF 1.4 feature.
        /// </remarks>
        public double FillAlpha
        {
            // Reads lowercase /ca, the fill value, which is separate from the uppercase /CA stroke
            // value.
            get { return cosDictionary.GetKeyValueAsNumber("/ca", 1.0); }
            set
            {
                // -1 is checked before clamping and removes the /ca entry so the getter returns
                // its default of 1.0; any other negative value is stored as 0.0.
                if (value == -1)
                {
                    cosDictionary[PdfNames.ca] = null;
                    return;
                }

                // Values outside 0 to 1 are clamped rather than rejected, for example 2.0 is
                // stored as 1.0.
                if (value < 0.0)
                {
                    value = 0.0;
                }
                if (value > 1.0)
                {
                    value = 1.0;
                }

                cosDictionary[PdfNames.ca] = new PdfCosNumber(value);
            }
        }

        #endregion Properties
    }
}

/*
 * Wraps a COS dictionary describing the background placed around a 3D scene, and exposes its fill
 * colour and extend flag as typed properties. Each property reads and writes straight through to a
 * dictionary entry. The public constructor builds a new dictionary with fixed entries, while the
 * internal one adopts an existing dictionary, so reads reflect whatever it already holds. Nothing
 * is cached, so every get reparses the dictionary.
 */
using System;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Core;

namespace Mivoza.Pdf.Annotations
{
    #region Pdf3DBackground
    /// <summary>
    /// Represents background that surrounds U3D.
    /// </summary>
    public class Pdf3DBackground
    {
        #region Private Fields

        /// <summary>
        /// Single backing store for every property; the wrapper keeps no copies of values.
        /// </summary>
        PdfCosDictionary cosDictionary;

        #endregion

        #region Construcotros

        public Pdf3DBackground()
        {
            cosDictionary = new PdfCosDictionaryContainer();
            cosDictionary[PdfNames.Subtype] = PdfNames.SC;
            cosDictionary[PdfNames.Type] = PdfNames._3DBG;
            cosDictionary[PdfNames.CS] = PdfNames.DeviceRGB;
            cosDictionary[PdfNames.EA] = new PdfCosBoolean(false);

            // The default colour is white, stored as three components in the 0..1 range that the
            // Color getter expects.
            PdfCosArray color = new PdfCosArray(new double[] { 1d, 1d, 1d });
            cosDictionary[PdfNames.C] = color;
        }

        #endregion

        #region Internal Constructors

        internal Pdf3DBackground(PdfCosDictionary dictionary)
        {
            this.cosDictionary = dictionary;
        }

        #endregion

        #region Public Properies

        internal PdfCosDictionary CosDictionary
        {
            get
            {
                return cosDictionary;
            }
            set
            {
                cosDictionary = value;
            }
        }

        /// <summary>
        /// Insertion color of the background.
        /// </summary>
        public PdfRgbColor Color
        {
            get
            {
                PdfRgbColor color = null;
                PdfCosArray colorArray = cosDictionary[PdfNames.C] as PdfCosArray;

                // An array without exactly three entries yields null rather than a partial colour.
                // Each component is scaled to 0..255, and 0.5 is added before the truncating byte
                // cast, so it rounds to nearest: 0.5 gives 127.5 + 0.5 = 128.
                if (colorArray != null && colorArray.Length == 3)
                {
                    byte red = (byte)(colorArray.GetElementAsNumber(0) * 255 + 0.5);
                    byte green = (byte)(colorArray.GetElementAsNumber(1) * 255 + 0.5);
                    byte blue = (byte)(colorArray.GetElementAsNumber(2) * 255 + 0.5);

                    color = new PdfRgbColor(red, green, blue);
                }

                return color;
            }
            set
            {
                if (value != null)
                {
                    PdfCosArray colorArray = new PdfCosArray();

                    // Bytes are divided by 255 to store 0..1 values. Reading back gives r/255*255
                    // + 0.5, which truncates to r, so a set followed by a get returns the same
                    // bytes.
                    colorArray.Add(new PdfCosNumber(((double)value.R) / 255));
                    colorArray.Add(new PdfCosNumber(((double)value.G) / 255));
                    colorArray.Add(new PdfCosNumber(((double)value.B) / 255));
                    cosDictionary[PdfNames.C] = colorArray;
                }
                else
                {
                    cosDictionary[PdfNames.C] = null;
                }
            }
        }

        /// <summary>
        /// Spreading the background horizontally.
        /// </summary>
        public bool Extend
        {
            get
            {
                // Falls back to false when the entry is absent.
                return cosDictionary.GetKeyValueAsBool("/EA", false);
            }
            set
            {
                cosDictionary[PdfNames.EA] = new PdfCosBoolean(value);
            }
        }

        #endregion
    }
    #endregion

}

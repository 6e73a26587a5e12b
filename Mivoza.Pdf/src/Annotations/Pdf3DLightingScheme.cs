/*
 * Holds the lighting style of a 3D view in the /Subtype entry of a COS dictionary and translates
 * between that name and the Pdf3DLightingStyle enumeration. The public constructor starts with a
 * new dictionary set to the Artwork style; the internal one adopts an existing dictionary
 * unchanged. The style is recomputed from the stored name on every read.
 */
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Core;

namespace Mivoza.Pdf.Annotations
{
    #region Pdf3DLightingScheme
    /// <summary>
    /// Lighting scheme used to illuminate 3D scene.
    /// </summary>
    public class Pdf3DLightingScheme
    {
        #region Private Fields

        PdfCosDictionary cosDictionary;

        #endregion

        #region Constructors

        public Pdf3DLightingScheme()
        {
            cosDictionary = new PdfCosDictionary();
            Style = Pdf3DLightingStyle.Artwork;
        }
        
        #endregion

        #region Internal Constructors

        internal Pdf3DLightingScheme(PdfCosDictionary dictionary)
        {
            this.cosDictionary = dictionary;
        }

        #endregion

        #region Internal Public Properties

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
        /// Gets or sets the style of the lighting.
        /// </summary>
        public Pdf3DLightingStyle Style
        {
            get
            {
                // Artwork is the result both when /Subtype is missing and when it holds a name not
                // listed below. The checks are independent ifs, but the names are all distinct, so
                // at most one of them matches.
                Pdf3DLightingStyle style = Pdf3DLightingStyle.Artwork;
                string subType = cosDictionary.GetKeyValueAsString("/Subtype", "/Artwork");

                if (subType == "/Artwork")
                {
                    style = Pdf3DLightingStyle.Artwork;
                }
                if (subType == "/None")
                {
                    style = Pdf3DLightingStyle.None;
                }
                if (subType == "/White")
                {
                    style = Pdf3DLightingStyle.White;
                }
                if (subType == "/Day")
                {
                    style = Pdf3DLightingStyle.Day;
                }
                if (subType == "/Night")
                {
                    style = Pdf3DLightingStyle.Night;
                }
                if (subType == "/Hard")
                {
                    style = Pdf3DLightingStyle.Hard;
                }
                if (subType == "/Primary")
                {
                    style = Pdf3DLightingStyle.Primary;
                }
                if (subType == "/Blue")
                {
                    style = Pdf3DLightingStyle.Blue;
                }
                if (subType == "/Red")
                {
                    style = Pdf3DLightingStyle.Red;
                }
                if (subType == "/Cube")
                {
                    style = Pdf3DLightingStyle.Cube;
                }
                if (subType == "/CAD")
                {
                    style = Pdf3DLightingStyle.CAD;
                }
                if (subType == "/Headlamp")
                {
                    style = Pdf3DLightingStyle.Headlamp;
                }

                return style;
            }
            set
            {
                // The stored name is built from the enum member's name, so a value round-trips
                // only because each member name equals the string the getter compares against;
                // Headlamp, for example, is written as /Headlamp. Renaming a member would change
                // what gets stored.
                cosDictionary[PdfNames.Subtype] = new PdfCosName("/" + value.ToString());
            }
        }

        #endregion
    }

    #endregion
}

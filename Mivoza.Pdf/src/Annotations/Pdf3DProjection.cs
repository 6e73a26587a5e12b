/*
 * Describes the camera projection of a 3D view, stored in a COS dictionary: projection type,
 * clipping style, near and far distances, field of view, scaling and orthographic scale strategy.
 * Each property maps an enumeration or a number to a name or number entry and applies a default
 * when that entry is missing. Scaling uses a different key depending on the current projection
 * type. Type must therefore be set before Scaling for the value to land under the intended key.
 */
using System;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Core;

namespace Mivoza.Pdf.Annotations
{
    #region Pdf3DProjection class
    /// <summary>
    /// Represents 3D projection mechanics taking place into the scene.
    /// </summary>
    public class Pdf3DProjection
    {
        #region Private Fields

        PdfCosDictionary cosDictionary;

        #endregion

        #region Constructors

        public Pdf3DProjection()
        {
            // New projections start as perspective, with automatic near/far clipping and a
            // 90-degree field of view.
            cosDictionary = new PdfCosDictionaryContainer();
            cosDictionary[PdfNames.Subtype] = new PdfCosString("/P");
            cosDictionary[PdfNames.CS] = new PdfCosString("/ANF");
            cosDictionary[PdfNames.FOV] = new PdfCosNumber(90);
        }
        
        #endregion

        #region Internal Constructors

        internal Pdf3DProjection(PdfCosDictionary dictionary)
        {
            this.cosDictionary = dictionary;
        }

        #endregion

        #region Public Properies

        /// <summary>
        /// There is no setter, so the wrapper always works on the dictionary given or built at
        /// construction.
        /// </summary>
        internal PdfCosDictionary CosDictionary
        {
            get
            {
                return cosDictionary;
            }
        }

        /// <summary>
        /// Gets or sets the type of projection.
        /// </summary>
        public Pdf3DProjectionType Type
        {
            get
            {
                // Only /O, or a missing entry, reads as orthographic; every other value, including
                // /P, reads as perspective.
                string type = cosDictionary.GetKeyValueAsString("/Subtype", "/O");

                if (type == "/O")
                {
                    return Pdf3DProjectionType.Orthographic;
                }

                return Pdf3DProjectionType.Perspective;
            }
            set
            {
                // Every non-orthographic value is written as /P.
                string type = (value == Pdf3DProjectionType.Orthographic) ? "/O" : "/P";
                cosDictionary[PdfNames.Subtype] = new PdfCosString(type);
            }
        }

        /// <summary>
        /// Determines how to set a cut plane to intersect the 3D view frustum.
        /// </summary>
        public Pdf3DProjectionClippingStyle ClippingStyle
        {
            get
            {
                // A missing entry reads as automatic; anything other than /ANF, such as /XNF,
                // reads as explicit.
                string style = cosDictionary.GetKeyValueAsString("/CS", "/ANF");

                if (style == "/ANF")
                {
                    return Pdf3DProjectionClippingStyle.AutomaticNearFar;
                }

                return Pdf3DProjectionClippingStyle.ExplicitNearFar;
            }
            set
            {
                string style = (value == Pdf3DProjectionClippingStyle.AutomaticNearFar) ? "/ANF" : "/XNF";
                cosDictionary[PdfNames.CS] = new PdfCosString(style);
            }
        }

        /// <summary>
        /// Gets or sets the distance of the far clipping plane of the frustum view.
        /// </summary>
        public double FarClippingDistance
        {
            get
            {
                // Both clipping distances read as 0 when absent and are stored without range
                // checks.
                return cosDictionary.GetKeyValueAsNumber("/F", 0.0);
            }
            set
            {
                cosDictionary[PdfNames.F] = new PdfCosNumber(value);
            }
        }

        /// <summary>
        /// Gets or sets the distance of the near clipping plane of the frustum view.
        /// </summary>
        public double NearClippingDistance
        {
            get
            {
                return cosDictionary.GetKeyValueAsNumber("/N", 0.0);
            }
            set
            {
                cosDictionary[PdfNames.N] = new PdfCosNumber(value);
            }
        }

        /// <summary>
        /// Gets or sets the field of view angle of the perspective camera.
        /// </summary>
        public double FieldOfView
        {
            get
            {
                // Reads as 0 when absent, although the public constructor writes 90.
                return cosDictionary.GetKeyValueAsNumber("/FOV", 0.0);
            }
            set
            {
                // Clamped to 0..180: 200 is stored as 180 and -10 as 0.
                if (value > 180)
                {
                    value = 180;
                }
                if (value < 0)
                {
                    value = 0;
                }

                cosDictionary[PdfNames.FOV] = new PdfCosNumber(value);
            }
        }

        /// <summary>
        /// Gets or sets the scale factor is used to scale the projections.
        /// </summary>
        public double Scaling
        {
            get
            {
                // The key follows the current Type: /OS for orthographic, /PS otherwise. Changing
                // Type after setting Scaling makes the getter read the other key, which may be
                // absent and give 0.
                if (Type == Pdf3DProjectionType.Orthographic)
                {
                    return cosDictionary.GetKeyValueAsNumber("/OS", 0.0);
                }

                return cosDictionary.GetKeyValueAsNumber("/PS", 0.0);
            }
            set
            {
                // Negative values are raised to 0; there is no upper bound.
                if (value < 0)
                {
                    value = 0;
                }

                if (Type == Pdf3DProjectionType.Orthographic)
                {
                    cosDictionary[PdfNames.OS] = new PdfCosNumber(value);
                }
                else
                {
                    cosDictionary[PdfNames.PS] = new PdfCosNumber(value);
                }
                
            }
        }

        /// <summary>
        /// Gets or sets how the scale of the orthographic cameras will be displayed.
        /// </summary>
        public Pdf3DProjectionOrthoScaleStrategy OrthoScaleStrategy
        {
            get
            {
                Pdf3DProjectionOrthoScaleStrategy strategy = Pdf3DProjectionOrthoScaleStrategy.Absolute;
                // A missing entry and any unrecognised name, including /Absolute, fall through to
                // Absolute.
                string strategyValue = cosDictionary.GetKeyValueAsString("/OB", "");

                switch (strategyValue)
                {
                    case "/W":
                        strategy = Pdf3DProjectionOrthoScaleStrategy.Width;
                        break;

                    case "/H":
                        strategy = Pdf3DProjectionOrthoScaleStrategy.Height;
                        break;

                    case "/Min":
                        strategy = Pdf3DProjectionOrthoScaleStrategy.Min;
                        break;

                    case "/Max":
                        strategy = Pdf3DProjectionOrthoScaleStrategy.Max;
                        break;
                }


                return strategy;
            }
            set
            {
                // Absolute, and any value not listed below, is written as /Absolute.
                string strValue = "/Absolute";

                switch (value)
                {
                    case Pdf3DProjectionOrthoScaleStrategy.Width:
                        strValue = "/W";
                        break;

                    case Pdf3DProjectionOrthoScaleStrategy.Height:
                        strValue = "/H";
                        break;

                    case Pdf3DProjectionOrthoScaleStrategy.Min:
                        strValue = "/Min";
                        break;

                    case Pdf3DProjectionOrthoScaleStrategy.Max:
                        strValue = "/Max";
                        break;

                }

                cosDictionary[PdfNames.OB] = PdfNames.GetMatchingName(strValue);
            }
        }

        #endregion
    }
    #endregion
}

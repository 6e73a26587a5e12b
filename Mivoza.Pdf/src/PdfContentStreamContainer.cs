/*
 * Manages the Resources dictionary of an object that owns a content stream. Each Add method puts a
 * resource into its category subdictionary, creating Resources and the category when they are
 * absent. If an entry already holds the same object, as compared with ==, its existing key is
 * returned; otherwise the method builds a name from a category prefix and the first unused index.
 * The Get methods look names up through FindResource, which falls back to the Resources of Parent
 * dictionaries. The two coordinate-system hooks do nothing here and are overridden by
 * PdfFormXObject.
 */
using System;
using System.ComponentModel;

using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class PdfContentStreamContainer
    {
        /// <summary>
        /// Every resource addition and lookup goes through this dictionary; replacing it through
        /// the property redirects all later calls.
        /// </summary>
        protected PdfCosDictionaryContainer contentStreamContainer;

        [EditorBrowsable(EditorBrowsableState.Never)]
        public PdfContentStreamContainer(PdfCosDictionaryContainer contentStreamContainer)
        {
            this.contentStreamContainer = contentStreamContainer;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public PdfCosDictionaryContainer ContentStreamContainer
        {
            get
            {
                return contentStreamContainer;
            }
            set
            {
                contentStreamContainer = value;
            }
        }

        /// <summary>
        /// Does nothing by default; subclasses override it to switch their content stream back to
        /// PDF's native coordinates.
        /// </summary>
        internal virtual void ResetPdfCoordinateSystem()
        {
            
        }

        /// <summary>
        /// Does nothing by default; PdfFormXObject overrides it to write its y-down transform
        /// again.
        /// </summary>
        internal virtual void RestoreVisualCoordinateSystem()
        { 
        }

        /// <summary>
        /// Returns the resource name including its leading slash, such as "/XO0", ready to use in
        /// content stream operators.
        /// </summary>
        internal string AddXObjectResource(PdfCosDictionary xObject)
        {
            PdfCosDictionary resources = contentStreamContainer[PdfNames.Resources] as PdfCosDictionary;
            if (resources == null)
            {
                resources = new PdfCosDictionary();
                contentStreamContainer[PdfNames.Resources] = resources;
            }

            PdfCosDictionary xObjects = resources[PdfNames.XObject] as PdfCosDictionary;
            if (xObjects == null)
            {
                xObjects = new PdfCosDictionary();
                resources[PdfNames.XObject] = xObjects;
            }

            // Stays empty when no existing entry holds this object; a match reuses its key, so
            // adding the same object twice gives one name.
            string name = "";
            foreach (var xEntry in xObjects.Items)
            {
                if (xEntry.Value == xObject)
                {
                    name = xEntry.Key.Value;
                    break;
                }
            }

            if (name.Length == 0)
            {
                // Probes names in order and takes the first free one: with /XO0 and /XO1 present,
                // the result is /XO2, and if only /XO1 were present, /XO0 would be reused.
                int index = 0;
                name = string.Format("/XO{0}", index);
                while (xObjects[name] != null)
                {
                    index++;
                    name = string.Format("/XO{0}", index);
                }

                xObjects[name] = xObject;
            }

            return name;
        }

        /// <summary>
        /// Device RGB, CMYK and gray spaces return their device name directly and add no resource
        /// entry.
        /// </summary>
        internal string AddColorSpaceResource(PdfColorSpace colorSpace)
        {
            if (colorSpace.Type == PdfColorSpaceType.Rgb || colorSpace.Type == PdfColorSpaceType.Cmyk || colorSpace.Type == PdfColorSpaceType.Gray)
            {
                return colorSpace.DeviceName;
            }

            PdfCosDictionary resources = contentStreamContainer[PdfNames.Resources] as PdfCosDictionary;
            if (resources == null)
            {
                resources = new PdfCosDictionary();
                contentStreamContainer[PdfNames.Resources] = resources;
            }

            PdfCosDictionary colorSpaces = resources[PdfNames.ColorSpace] as PdfCosDictionary;
            if (colorSpaces == null)
            {
                colorSpaces = new PdfCosDictionary();
                resources[PdfNames.ColorSpace] = colorSpaces;
            }

            string name = "";
            foreach (var cSEntry in colorSpaces.Items)
            {
                // Matching compares against the colour space's underlying object, which is also
                // what gets stored below.
                if (cSEntry.Value == colorSpace.ColorSpaceObject)
                {
                    name = cSEntry.Key.Value;
                    break;
                }
            }

            if (name.Length == 0)
            {
                int index = 0;
                // Names use the /CS prefix and follow the same first-free-index probe as XObjects.
                name = string.Format("/CS{0}", index);
                while (colorSpaces[name] != null)
                {
                    index++;
                    name = string.Format("/CS{0}", index);
                }

                colorSpaces[name] = colorSpace.ColorSpaceObject;
            }

            return name;
        }

        /// <summary>
        /// Fonts are registered by their FontDictionary, so two PdfFont objects that share one
        /// dictionary get the same name.
        /// </summary>
        internal string AddFontResource(PdfFont font)
        {
            PdfCosDictionary resources = contentStreamContainer[PdfNames.Resources] as PdfCosDictionary;
            if (resources == null)
            {
                resources = new PdfCosDictionary();
                contentStreamContainer[PdfNames.Resources] = resources;
            }

            PdfCosDictionary fonts = resources[PdfNames.Font] as PdfCosDictionary;
            if (fonts == null)
            {
                fonts = new PdfCosDictionary();
                resources[PdfNames.Font] = fonts;
            }

            string name = "";
            foreach (var fEntry in fonts.Items)
            {
                if (fEntry.Value == font.FontDictionary)
                {
                    name = fEntry.Key.Value;
                    break;
                }
            }

            if (name.Length == 0)
            {
                int index = 0;
                // Names use the /F prefix, such as /F0 and /F1, chosen by the same probe.
                name = string.Format("/F{0}", index);
                while (fonts[name] != null)
                {
                    index++;
                    name = string.Format("/F{0}", index);
                }

                fonts[name] = font.FontDictionary;
            }

            return name;
        }

        /// <summary>
        /// Registers the state's DictionaryContainer under ExtGState with /GS names, using the same
        /// reuse-or-probe steps.
        /// </summary>
        internal string AddGraphicsStateResource(PdfExtendedGraphicState graphicState)
        {
            PdfCosDictionary resources = contentStreamContainer[PdfNames.Resources] as PdfCosDictionary;
            if (resources == null)
            {
                resources = new PdfCosDictionary();
                contentStreamContainer[PdfNames.Resources] = resources;
            }

            PdfCosDictionary extGState = resources[PdfNames.ExtGState] as PdfCosDictionary;
            if (extGState == null)
            {
                extGState = new PdfCosDictionary();
                resources[PdfNames.ExtGState] = extGState;
            }

            string name = "";
            foreach (var exgEntry in extGState.Items)
            {
                if (exgEntry.Value == graphicState.DictionaryContainer)
                {
                    name = exgEntry.Key.Value;
                    break;
                }
            }

            if (name.Length == 0)
            {
                int index = 0;
                name = string.Format("/GS{0}", index);
                while (extGState[name] != null)
                {
                    index++;
                    name = string.Format("/GS{0}", index);
                }

                extGState[name] = graphicState.DictionaryContainer;
            }

            return name;
        }

        /// <summary>
        /// Registers the pattern's CosResource under Pattern with /PAT names.
        /// </summary>
        internal string AddPatternResource(PdfPattern pattern)
        {
            PdfCosDictionary resources = contentStreamContainer[PdfNames.Resources] as PdfCosDictionary;
            if (resources == null)
            {
                resources = new PdfCosDictionary();
                contentStreamContainer[PdfNames.Resources] = resources;
            }

            PdfCosDictionary patterns = resources[PdfNames.Pattern] as PdfCosDictionary;
            if (patterns == null)
            {
                patterns = new PdfCosDictionary();
                resources[PdfNames.Pattern] = patterns;
            }

            string name = "";
            foreach (var pEntry in patterns.Items)
            {
                if (pEntry.Value == pattern.CosResource)
                {
                    name = pEntry.Key.Value;
                    break;
                }
            }

            if (name.Length == 0)
            {
                int index = 0;
                name = string.Format("/PAT{0}", index);
                while (patterns[name] != null)
                {
                    index++;
                    name = string.Format("/PAT{0}", index);
                }

                patterns[name] = pattern.CosResource;
            }

            return name;
        }

        /// <summary>
        /// Registers the shading's CosDictionary under Shading with /SH names.
        /// </summary>
        internal string AddShadingResource(PdfShading shading)
        {
            PdfCosDictionary resources = contentStreamContainer[PdfNames.Resources] as PdfCosDictionary;
            if (resources == null)
            {
                resources = new PdfCosDictionary();
                contentStreamContainer[PdfNames.Resources] = resources;
            }

            PdfCosDictionary shadings = resources[PdfNames.Shading] as PdfCosDictionary;
            if (shadings == null)
            {
                shadings = new PdfCosDictionary();
                resources[PdfNames.Shading] = shadings;
            }

            string name = "";
            foreach (var shEntry in shadings.Items)
            {
                if (shEntry.Value == shading.CosDictionary)
                {
                    name = shEntry.Key.Value;
                    break;
                }
            }

            if (name.Length == 0)
            {
                int index = 0;
                name = string.Format("/SH{0}", index);
                while (shadings[name] != null)
                {
                    index++;
                    name = string.Format("/SH{0}", index);
                }

                shadings[name] = shading.CosDictionary;
            }

            return name;
        }

        /// <summary>
        /// Searches this container's Resources first, then climbs the Parent chain and checks each
        /// ancestor's Resources. It stops at the first hit, or returns null when the chain ends
        /// without one.
        /// </summary>
        private PdfCosObject FindResource(PdfCosName resourceCategory, PdfCosName resourceID)
        {
            PdfCosObject resource = null;

            PdfCosDictionary resCategory = contentStreamContainer[PdfNames.Resources] as PdfCosDictionary;
            PdfCosDictionary searchDictionary = contentStreamContainer;

            while(resource == null)
            {
                // A level with no Resources dictionary, or without the requested category, is
                // skipped and the search still moves up to its Parent.
                if (resCategory != null)
                {
                    PdfCosDictionary searchContainer = resCategory[resourceCategory] as PdfCosDictionary;
                    if (searchContainer != null)
                    {
                        resource = searchContainer[resourceID];
                    }
                }

                if (resource == null)
                {
                    // The climb follows Parent links from the container itself, not from its
                    // Resources, so resources declared on an ancestor are found here.
                    searchDictionary = searchDictionary[PdfNames.Parent] as PdfCosDictionary;
                    if (searchDictionary == null)
                    {
                        break;
                    }
                    
                    resCategory = searchDictionary[PdfNames.Resources] as PdfCosDictionary;
                }
            }

            return resource;
        }

        /// <summary>
        /// The result is cast to a dictionary, so an entry of any other type gives null, just as a
        /// missing one does.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public PdfCosDictionary GetGraphicsStateResource(PdfCosName gsID)
        {
            return FindResource(PdfNames.ExtGState, gsID) as PdfCosDictionary;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public PdfCosStream GetXObjectResource(PdfCosName xObjectID)
        {
            // XObject entries are expected to be streams; anything else gives null.
            return FindResource(PdfNames.XObject, xObjectID) as PdfCosStream;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public PdfCosDictionary GetFontResource(PdfCosName fontID)
        {
            return FindResource(PdfNames.Font, fontID) as PdfCosDictionary;
        }

        /// <summary>
        /// Returns the raw object without a cast, since a colour space entry need not be a
        /// dictionary.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public PdfCosObject GetColorSpaceResource(PdfCosName colorSpaceID)
        {
            return FindResource(PdfNames.ColorSpace, colorSpaceID);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public PdfCosDictionary GetPatternResource(PdfCosName patternID)
        {
            return FindResource(PdfNames.Pattern, patternID) as PdfCosDictionary;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public PdfCosDictionary GetShadingResource(PdfCosName shadingID)
        {
            return FindResource(PdfNames.Shading, shadingID) as PdfCosDictionary;
        }
    }
}

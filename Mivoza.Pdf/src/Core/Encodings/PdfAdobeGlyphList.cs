using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;

namespace Mivoza.Pdf.Core.Encodings
{
    /// <summary>
    /// Represents Adobe Glyph List (AGL) for resolving glyph code for corresponding character name.
    /// </summary>
    /// <remarks>
    /// <para>
    /// This class maintains a hard-coded Adobe glyph list (AGL) that can be used to resolve glyph code for corresponding character name.
    /// </para>
    /// </remarks>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public partial class PdfAdobeGlyphList
    {
        static Dictionary<string, char> glyphCodes;

        /// <summary>
        /// Returns the same dictionary instance that lookups use, not a copy, so entries changed
        /// through it change LookupGlyphCode results.
        /// </summary>
        internal static Dictionary<string, char> GlyphCodes
        {
            get { return glyphCodes; }
        }

        /// <summary>
        /// Resolves glyph code for corresponding character name.
        /// </summary>
        /// <param name="charName">Name of the character.</param>
        /// <returns>
        /// Glyph code for corresponding character name.
        /// </returns>
        public static int LookupGlyphCode(string charName)
        {
            int index = charName.IndexOfAny(new[] {'.', '_'});
            if (index != -1)
                charName = charName.Substring(0, index);

            char code;
            if (glyphCodes.TryGetValue(charName, out code))
            {
                return (int) code;
            }

            // Stays 0 when no prefix matches or parsing fails, because TryParse sets its out value
            // to 0 on failure. "uni" is tested before "u" because every "uni" name also starts
            // with "u". For example, "uni0041" gives 65, "u1F600" gives 128512 and "a12" gives
            // decimal 12.
            int subsetCode = 0;
            if (charName.StartsWith("uni"))
                int.TryParse(charName.Substring(3), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out subsetCode);
            else if (charName.StartsWith("u"))
                int.TryParse(charName.Substring(1), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out subsetCode);
            else if (charName.StartsWith("a") && charName.Length >= 3)
                int.TryParse(charName.Substring(1), NumberStyles.Integer, CultureInfo.InvariantCulture, out subsetCode);

            return subsetCode;
        }
    }
}

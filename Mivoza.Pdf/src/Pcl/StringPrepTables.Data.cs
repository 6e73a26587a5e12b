using System.Collections.Generic;
using System.Globalization;

namespace Mivoza.Pdf.Pcl
{
    /// <summary>
    /// Fills the SASLprep (RFC 4013) character tables of RFC 3454 that password preparation
    /// (SaslPrep) checks, for the characters a .NET string holds (the Basic Multilingual Plane):
    /// A.1 unassigned, B.1 mapped to nothing, C.1.2 non-ASCII spaces, C.2.1 to C.9 prohibited
    /// characters, D.1 right-to-left and D.2 left-to-right characters. A.1 and D.2 are taken from
    /// the framework's Unicode categories (unassigned; letters and spacing marks that are not
    /// right-to-left).
    /// </summary>
    internal partial class StringPrepTables
    {
        static StringPrepTables()
        {
            TableB1 = new[] { '\u00AD', '\u034F', '\u1806', '\u180B', '\u180C', '\u180D', '\u200B', '\u200C', '\u200D', '\u2060',
                '\uFE00', '\uFE01', '\uFE02', '\uFE03', '\uFE04', '\uFE05', '\uFE06', '\uFE07', '\uFE08', '\uFE09', '\uFE0A', '\uFE0B',
                '\uFE0C', '\uFE0D', '\uFE0E', '\uFE0F', '\uFEFF' };
            TableC12 = new[] { '\u00A0', '\u1680', '\u2000', '\u2001', '\u2002', '\u2003', '\u2004', '\u2005', '\u2006', '\u2007',
                '\u2008', '\u2009', '\u200A', '\u200B', '\u202F', '\u205F', '\u3000' };
            TableC21 = Ranges("\u0000\u001F", "\u007F");
            TableC22 = Ranges("\u0080\u009F", "\u06DD", "\u070F", "\u180E", "\u200C", "\u200D", "\u2028", "\u2029", "\u2060\u2063",
                "\u206A\u206F", "\uFEFF", "\uFFF9\uFFFC");
            TableC3 = Ranges("\uE000\uF8FF");
            TableC4 = Ranges("\uFDD0\uFDEF", "\uFFFE\uFFFF");
            TableC5 = Ranges("\uD800\uDFFF");
            TableC6 = Ranges("\uFFF9\uFFFD");
            TableC7 = Ranges("\u2FF0\u2FFB");
            TableC8 = Ranges("\u0340\u0341", "\u200E", "\u200F", "\u202A\u202E", "\u206A\u206F");
            TableD1 = Ranges("\u05BE", "\u05C0", "\u05C3", "\u05D0\u05EA", "\u05F0\u05F4", "\u061B", "\u061F", "\u0621\u063A",
                "\u0640\u064A", "\u066D\u066F", "\u0671\u06D5", "\u06DD", "\u06E5\u06E6", "\u06FA\u06FE", "\u0700\u070D", "\u0710",
                "\u0712\u072C", "\u0780\u07A5", "\u07B1", "\u200F", "\uFB1D", "\uFB1F\uFB28", "\uFB2A\uFB36", "\uFB38\uFB3C", "\uFB3E",
                "\uFB40\uFB41", "\uFB43\uFB44", "\uFB46\uFBB1", "\uFBD3\uFD3D", "\uFD50\uFD8F", "\uFD92\uFDC7", "\uFDF0\uFDFC",
                "\uFE70\uFE74", "\uFE76\uFEFC");

            List<char[]> unassigned = new List<char[]>();
            List<char[]> leftToRight = new List<char[]>();
            // The counter is an int because a char counter would wrap at 0xFFFF and the loop would
            // never end. Each BMP code unit, surrogates included, is visited once in ascending
            // order, and Add relies on that order to merge runs.
            for (int c = 0; c <= 0xFFFF; c++)
            {
                // Categories come from the runtime's Unicode data, so A.1 and D.2 follow the
                // framework version in use rather than a fixed list.
                UnicodeCategory category = CharUnicodeInfo.GetUnicodeCategory((char)c);
                Add(unassigned, c, category == UnicodeCategory.OtherNotAssigned);
                bool letter = category == UnicodeCategory.UppercaseLetter || category == UnicodeCategory.LowercaseLetter ||
                    category == UnicodeCategory.TitlecaseLetter || category == UnicodeCategory.ModifierLetter ||
                    category == UnicodeCategory.OtherLetter || category == UnicodeCategory.SpacingCombiningMark;
                // TableD1 must be filled before this loop. D.2 here is every letter or spacing
                // mark that D.1 does not list, so without D.1 the right-to-left letters would land
                // in both tables.
                Add(leftToRight, c, letter && !InRanges((char)c, TableD1));
            }
            TableA1 = unassigned.ToArray();
            TableD2 = leftToRight.ToArray();
        }

        /// <summary>
        /// Each string is one inclusive range. One character stands for itself, and two characters
        /// are the first and the last.
        /// </summary>
        private static char[][] Ranges(params string[] ranges)
        {
            char[][] result = new char[ranges.Length][];
            for (int i = 0; i < ranges.Length; i++)
            {
                result[i] = ranges[i].ToCharArray();
            }
            return result;
        }

        /// <summary>
        /// Extends the last range when c directly follows its end; otherwise starts a one-character
        /// range. Calls must come in ascending order. Example: members 0x0378, 0x0379 and 0x0380
        /// give {0x0378, 0x0379} and {0x0380}.
        /// </summary>
        private static void Add(List<char[]> ranges, int c, bool member)
        {
            if (!member)
            {
                return;
            }
            char[] last = ranges.Count > 0 ? ranges[ranges.Count - 1] : null;
            if (last != null && last[last.Length - 1] == c - 1)
            {
                ranges[ranges.Count - 1] = new[] { last[0], (char)c };
            }
            else
            {
                ranges.Add(new[] { (char)c });
            }
        }

        /// <summary>
        /// Reads only the first and last element, so both one- and two-character ranges work.
        /// </summary>
        private static bool InRanges(char c, char[][] ranges)
        {
            foreach (char[] range in ranges)
            {
                if (c >= range[0] && c <= range[range.Length - 1])
                {
                    return true;
                }
            }
            return false;
        }
    }
}

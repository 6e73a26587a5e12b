/*
 * Converts a string to Unicode canonical composition form in three passes. First, each character
 * is decomposed: Hangul syllables by arithmetic, others through a sorted lookup table. Second,
 * combining marks are reordered by combining class. Third, neighbouring starter and mark pairs are
 * recombined. Every lookup goes through static tables held in other classes, indexed by the
 * character's high byte (page) and low byte (offset). The class keeps no state, and each call
 * works on its own StringBuilder.
 */
using System;
using System.Text;

namespace Mivoza.Pdf.Pcl
{
    /// <summary>
    /// Unicode canonical composition, including Hangul syllable decomposition and recomposition.
    /// </summary>
    internal class SelectionStream
    {
        #region Public methods

        /// <summary>
        /// Normalizes a string to the Unicode canonical composition form.
        /// </summary>
        /// <param name="rootCaption">String to normalize.</param>
        /// <returns>Normalized string.</returns>
        internal static string CloneReference(string rootCaption)
        {
            StringBuilder builder = new StringBuilder();
            for (int index = 0; index < rootCaption.Length; index++)
            {
                char character = rootCaption[index];
                // Hangul syllables split into jamo by arithmetic; every other character is looked
                // up in the decomposition table.
                if (character >= SBase && character <= SLast)
                {
                    builder.Append(DecomposeHangul(character));
                }
                else
                {
                    int decompositionIndex = FindDecomposition(character);
                    if (decompositionIndex == -1)
                    {
                        builder.Append(character);
                    }
                    else
                    {
                        // The table entry is appended as it stands, so each character is
                        // decomposed one step here.
                        builder.Append(PathScope.rootCaption[decompositionIndex]);
                    }
                }
            }

            // Marks have to be in canonical order before composing, because the composition pass
            // decides blocking by comparing the classes of neighbouring characters.
            ReorderCombiningMarks(builder);

            // starterIndex follows the most recent class-0 character, and lastClass holds the
            // class of the character before i; together they decide whether character i may still
            // combine with the starter.
            int lastClass = 0;
            int starterIndex = 0;
            for (int i = 0; i < builder.Length; i++)
            {
                int combiningClass = GetCombiningClass(builder[i]);
                if (i > 0)
                {
                    // A character may combine when the one before it is a starter or has a
                    // different class, so a mark cannot reach the starter past an earlier mark of
                    // the same class.
                    if (lastClass == 0 || lastClass != combiningClass)
                    {
                        char starter = builder[starterIndex];
                        char current = builder[i];
                        int composite = Compose(starter, current);
                        if (composite != -1)
                        {
                            // The starter is replaced in place and the absorbed character removed;
                            // stepping i back makes the loop increment land on the character that
                            // slid into the removed slot.
                            builder[starterIndex] = (char)composite;
                            builder.Remove(i, 1);
                            i--;
                            // When the removed character sat right after the starter, nothing
                            // separates the starter from the next character any more, so lastClass
                            // resets to 0.
                            if (i == starterIndex)
                            {
                                lastClass = 0;
                                continue;
                            }
                            lastClass = GetCombiningClass(builder[i - 1]);
                            continue;
                        }
                    }
                }
                // A class-0 character that did not combine becomes the starter for the characters
                // after it.
                if (combiningClass == 0)
                {
                    starterIndex = i;
                }
                lastClass = combiningClass;
            }
            return builder.ToString();
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Binary search over XmlFileStack.rootCaption read as pairs: even slots hold character
        /// codes in ascending order, odd slots hold an index into PathScope.rootCaption. Returns -1
        /// once the window shrinks to one pair without a match, including any character below the
        /// first code.
        /// </summary>
        private static int FindDecomposition(char character)
        {
            int low = 0;
            int high = XmlFileStack.rootCaption.Length / 2;
            int middle;
            int code;
            do
            {
                middle = (low + high) / 2;
                code = XmlFileStack.rootCaption[middle * 2];
                if (character == code)
                {
                    return XmlFileStack.rootCaption[middle * 2 + 1];
                }
                if (middle == low)
                {
                    return -1;
                }
                if (character > code)
                {
                    low = middle;
                }
                else
                {
                    high = middle;
                }
            } while (true);
        }

        /// <summary>
        /// Two-level lookup: the high byte picks a row through MemoryQueue.generatorHeader, where
        /// -1 means the whole page has class 0, and the low byte picks the column. For U+0301 the
        /// page is 3 and the offset 1.
        /// </summary>
        private static int GetCombiningClass(char character)
        {
            int page = character >> 8;
            int offset = character & 0xff;
            int pageIndex = MemoryQueue.generatorHeader[page];
            if (pageIndex > -1)
            {
                return MemoryQueue.rootCaption[pageIndex, offset];
            }
            return 0;
        }

        /// <summary>
        /// Passes repeat until one makes no swap. A nonzero-class mark that follows a higher class
        /// is shifted left until the character before it has an equal or lower class. Starters have
        /// class 0 and stop the shift, so marks never cross a starter, and marks of equal class
        /// keep their order.
        /// </summary>
        private static void ReorderCombiningMarks(StringBuilder text)
        {
            bool sorted = false;
            while (!sorted)
            {
                sorted = true;
                int previousClass = 0;
                if (text.Length > 0)
                {
                    previousClass = GetCombiningClass(text[0]);
                }
                for (int index = 0; index < text.Length - 1; index++)
                {
                    int nextClass = GetCombiningClass(text[index + 1]);

                    if (nextClass != 0 && previousClass > nextClass)
                    {
                        for (int position = index + 1; position > 0; position--)
                        {
                            if (GetCombiningClass(text[position - 1]) <= nextClass)
                            {
                                break;
                            }
                            char swap = text[position];
                            text[position] = text[position - 1];
                            text[position - 1] = swap;
                            sorted = false;
                        }
                        // The larger class that was passed over stays the comparison base for the
                        // next character.
                        nextClass = previousClass;
                    }

                    previousClass = nextClass;
                }
            }
        }

        /// <summary>
        /// Uses the same paged scheme as GetCombiningClass, but checks the page against the table
        /// length first; -1 means the character takes no part in composition.
        /// </summary>
        private static int GetCompositionIndex(char character)
        {
            if (character >> 8 >= PaneSet.valuesID.Length)
            {
                return -1;
            }
            int pageIndex = PaneSet.valuesID[character >> 8];
            if (pageIndex == -1)
            {
                return -1;
            }
            return PaneSet.addressCollection[pageIndex, character & 0xff];
        }

        private static int Compose(char first, char second)
        {
            // first Hangul composition
            int hangul = ComposeHangul(first, second);
            if (hangul != -1)
            {
                return hangul;
            }
            // then composition tables
            int firstIndex = GetCompositionIndex(first);
            // Indices in the range activeOutput up to childMessage mark a first character with
            // exactly one partner, stored in generatorHeader as a (second, result) pair.
            if (firstIndex >= PaneSet.activeOutput && firstIndex < PaneSet.childMessage)
            {
                if (second == PaneSet.generatorHeader[firstIndex - PaneSet.activeOutput, 0])
                {
                    return PaneSet.generatorHeader[firstIndex - PaneSet.activeOutput, 1];
                }
                return -1;
            }
            int secondIndex = GetCompositionIndex(second);
            // Indices from childMessage up mark a second character that combines with only one
            // first character, stored in keywordsMap as a (first, result) pair.
            if (secondIndex >= PaneSet.childMessage)
            {
                if (first == PaneSet.keywordsMap[secondIndex - PaneSet.childMessage, 0])
                {
                    return PaneSet.keywordsMap[secondIndex - PaneSet.childMessage, 1];
                }
                return -1;
            }
            // Otherwise a first index below filterToken picks a row of PaneSet.rootCaption, and
            // the second index's offset from filterToken picks the column; a zero cell means no
            // composite.
            if (firstIndex >= 0 && firstIndex < PaneSet.filterToken &&
                secondIndex >= PaneSet.filterToken && secondIndex < PaneSet.activeOutput)
            {
                char[] row = PaneSet.rootCaption[firstIndex];
                if (secondIndex - PaneSet.filterToken < row.Length)
                {
                    char composite = row[secondIndex - PaneSet.filterToken];
                    if (composite == 0)
                    {
                        return -1;
                    }
                    return composite;
                }
            }
            return -1;
        }

        // decompositions
        private static string DecomposeHangul(char syllable)
        {
            // For U+AC01, index 1 gives leading 0x1100 + 1/588 = U+1100, vowel 0x1161 + (1%588)/28
            // = U+1161, and trailing 0x11A7 + 1 = U+11A8.
            int syllableIndex = syllable - SBase;
            if (syllableIndex < 0 || syllableIndex >= SCount)
            {
                return syllable.ToString();
            }

            StringBuilder result = new StringBuilder();
            int leading = LBase + syllableIndex / NCount;
            int vowel = VBase + syllableIndex % NCount / TCount;
            int trailing = TBase + syllableIndex % TCount;
            result.Append((char)leading);
            result.Append((char)vowel);
            // trailing equals TBase when the syllable has no final consonant, as for U+AC00, and
            // then only two jamo are emitted.
            if (trailing != TBase)
            {
                result.Append((char)trailing);
            }
            return result.ToString();
        }

        /// <summary>
        /// Joins a leading consonant with a vowel into an LV syllable, or an LV syllable that has
        /// no final consonant with a trailing jamo. For example, U+1100 and U+1161 give 0xAC00 +
        /// (0*21 + 0)*28 = U+AC00. Then U+AC00 and U+11A8 give U+AC01.
        /// </summary>
        private static int ComposeHangul(char first, char second)
        {
            int leadingIndex = first - LBase;
            int vowelIndex;
            if (0 <= leadingIndex && leadingIndex < LCount)
            {
                vowelIndex = second - VBase;
                if (0 <= vowelIndex && vowelIndex < VCount)
                {
                    return SBase + (leadingIndex * VCount + vowelIndex) * TCount;
                }
            }
            int syllableIndex = first - SBase;
            if (0 <= syllableIndex && syllableIndex < SCount && syllableIndex % TCount == 0)
            {
                int trailingIndex = second - TBase;
                if (0 <= trailingIndex && trailingIndex <= TCount)
                {
                    return first + trailingIndex;
                }
            }
            return -1;
        }
        #endregion

        #region Private constants
        /// <summary>
        /// Hangul syllable algorithm constants: NCount = 21*28 = 588 syllables per leading
        /// consonant, and SCount = 19*588 = 11172 syllables in all.
        /// </summary>
        private const int SBase = 0xAC00, SLast = 0xD7AF, LBase = 0x1100, VBase = 0x1161, TBase = 0x11A7, LCount = 19, VCount = 21, TCount = 28,
            NCount = VCount * TCount, SCount = LCount * NCount;
        #endregion
    }
}

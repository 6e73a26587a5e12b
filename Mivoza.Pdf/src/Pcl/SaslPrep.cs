#region Using Directives

using System;
using System.Text;

#endregion

namespace Mivoza.Pdf.Pcl
{
    /// <summary>
    /// Prepares document passwords by removing, mapping and checking characters against the
    /// character tables held in StringPrepTables.
    /// </summary>
    internal class SaslPrep
    {
        #region Internals

        /// <summary>
        /// Prepares the password: removes and maps characters, normalizes the text and checks it for prohibited characters.
        /// Returns the prepared password.
        /// </summary>
        /// <param name="password">Not prepared password.</param>
        internal static string Prepare(string password)
        {
            // A null password is rejected before any work, so an empty string is the smallest
            // input that reaches the checks below.
            if (password == null)
                throw new NullReferenceException();

            StringBuilder builder = new StringBuilder(password);

            // Unassigned code points are rejected on the raw input, before any removal or mapping
            // could hide them.
            if (ContainsAny(builder, StringPrepTables.TableA1))
                throw new ArgumentException("Password contains unassigned codepoints.");

            // Characters in this table are deleted outright, so the result can be shorter than the
            // input.
            RemoveAll(builder, StringPrepTables.TableB1);

            // Characters in this table are replaced one for one with a plain space, so the length
            // does not change here.
            for (int index = 0; index < builder.Length; ++index)
            {
                if (Array.IndexOf(StringPrepTables.TableC12, builder[index]) != -1)
                    builder[index] = ' ';
            }

            // Normalisation runs only after removal and mapping; doing it first would check a
            // different set of characters.
            builder = new StringBuilder(builder.ToString().Normalize(NormalizationForm.FormC));

            // The prohibited-character checks run on the normalised text, because normalisation
            // can produce characters the input did not contain.
            if (ContainsAny(builder, StringPrepTables.TableC12) ||
                ContainsAny(builder, StringPrepTables.TableC21) ||
                ContainsAny(builder, StringPrepTables.TableC22) ||
                ContainsAny(builder, StringPrepTables.TableC3) ||
                ContainsAny(builder, StringPrepTables.TableC4) ||
                ContainsAny(builder, StringPrepTables.TableC5) ||
                ContainsAny(builder, StringPrepTables.TableC6) ||
                ContainsAny(builder, StringPrepTables.TableC7) ||
                ContainsAny(builder, StringPrepTables.TableC8))
                throw new ArgumentException("Password contains prohibited characters.");

            // The two direction flags are computed once and then checked together, since each rule
            // below needs both of them.
            bool rtl = ContainsAny(builder, StringPrepTables.TableD1);
            bool ltr = ContainsAny(builder, StringPrepTables.TableD2);

            if (rtl && ltr)
                throw new ArgumentException("Password contains an invalid combination or LTR and RTL characters.");

            // Text with right-to-left characters must start and end with one. A password emptied
            // by the removal step cannot reach this line, because rtl is then false.
            if (rtl && (!ContainsAny(builder[0], StringPrepTables.TableD1) || !ContainsAny(builder[builder.Length - 1], StringPrepTables.TableD1)))
                throw new ArgumentException("Password contains an invalid combination or LTR and RTL characters.");

            return builder.ToString();
        }

        /// <summary>
        /// Tests if a string contains at least one of the characters from the given array.
        /// </summary>
        /// <param name="text">Text to check for chars.</param>
        /// <param name="chars">The array of characters to check for.</param>
        /// <returns>Returns true when at least one of the chars is found in the string.</returns>
        private static bool ContainsAny(StringBuilder text, char[] chars)
        {
            // Returns on the first match. The cost is the number of chars times the text length,
            // which is fine for short passwords.
            for (int i = 0; i < chars.Length; ++i)
            {
                char currentChar = chars[i];

                for (int j = 0; j < text.Length; ++j)
                {
                    if (currentChar == text[j])
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Tests if a string contains at least one of the characters from the given range array.
        /// </summary>
        /// <param name="text">Text to check for chars.</param>
        /// <param name="ranges">The array of character ranges to check within.</param>
        /// <returns>Returns true when at least one of the chars is found within the ranges.</returns>
        private static bool ContainsAny(StringBuilder text, char[][] ranges)
        {
            // Each entry holds either one character or an inclusive pair [begin, end]. Entries of
            // any other length are skipped without error.
            for (int i = 0; i < ranges.Length; ++i)
            {
                char[] range = ranges[i];

                if (1 == range.Length)
                {
                    char rangeBegin = range[0];

                    for (int j = 0; j < text.Length; ++j)
                    {
                        if (rangeBegin == text[j])
                            return true;
                    }
                }
                else if (2 == range.Length)
                {
                    char rangeBegin = range[0];
                    char rangeEnd = range[1];

                    for (int j = 0; j < text.Length; ++j)
                    {
                        if (rangeBegin <= text[j] && rangeEnd >= text[j])
                            return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Same range rule as the StringBuilder overload, applied to one character; used to test
        /// the first and last characters of the text.
        /// </summary>
        private static bool ContainsAny(char value, char[][] ranges)
        {
            for (int i = 0; i < ranges.Length; ++i)
            {
                char[] range = ranges[i];

                if (1 == range.Length)
                {
                    if (value == range[0])
                        return true;
                }
                else if (2 == range.Length)
                {
                    char rangeBegin = range[0];
                    char rangeEnd = range[1];

                    if (rangeBegin <= value && rangeEnd >= value)
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Removes the chars from the string.
        /// </summary>
        /// <param name="text">The text to be processed.</param>
        /// <param name="chars">The chars to remove.</param>
        private static void RemoveAll(StringBuilder text, char[] chars)
        {
            for (int i = 0; i < chars.Length; ++i)
            {
                char currentChar = chars[i];

                // After a removal the next character shifts into index j, so j must stay put or
                // adjacent matches would be skipped.
                for (int j = 0; j < text.Length; /*incremented only when the current char is not removed*/)
                {
                    if (currentChar == text[j])
                        text.Remove(j, 1);
                    else
                        ++j;
                }
            }
        }

        /// <summary>
        /// Removes the characters in text that are withing the defined ranges.
        /// </summary>
        /// <param name="text">The text to be processed.</param>
        /// <param name="ranges">The ranges specifing the chars to remove.</param>
        private static void RemoveAll(StringBuilder text, char[][] ranges)
        {
            for (int i = 0; i < ranges.Length; ++i)
            {
                char[] range = ranges[i];

                if (1 == range.Length)
                {
                    char rangeBegin = range[0];

                    for (int j = 0; j < text.Length; /*incremented only when the current char is not removed*/)
                    {
                        if (rangeBegin == text[j])
                            text.Remove(j, 1);
                        else
                            ++j;
                    }
                }
                else if (2 == range.Length)
                {
                    char rangeBegin = range[0];
                    char rangeEnd = range[1];

                    // Both bounds are inclusive, so a pair with begin equal to end matches exactly
                    // one character.
                    for (int j = 0; j < text.Length; /*incremented only when the current char is not removed*/)
                    {
                        if (rangeBegin <= text[j] && rangeEnd >= text[j])
                            text.Remove(j, 1);
                        else
                            ++j;
                    }
                }
            }
        }

        /// <summary>
        /// Searches for char occurence and replaces it with a string.
        /// </summary>
        /// <param name="text">The text to be processed.</param>
        /// <param name="chars">The chars to search for</param>
        /// <param name="strings">The array of strings to be inserted in place of char occurences.</param>
        private static void ReplaceAll(StringBuilder text, char[] chars, string[] strings)
        {
            // strings[i] replaces chars[i], so both arrays must be at least as long as chars. A
            // null entry deletes the character.
            for (int i = 0; i < chars.Length; ++i)
            {
                char currentChar = chars[i];

                for (int j = 0; j < text.Length; /*incremented only when the current char is not replaced*/)
                {
                    if (currentChar != text[j])
                    {
                        ++j;
                    }
                    else
                    {
                        text.Remove(j, 1);

                        if (strings[i] != null)
                        {
                            text.Insert(j, strings[i]);
                            // Skips the inserted text so it is not scanned again. An empty string
                            // gives -1, and the next step's ++j on the else branch is not taken,
                            // so j then points before the next character.
                            j += strings[i].Length - 1;
                        }
                    }
                }
            }
        }

        #endregion
    }
}

using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace Mivoza.Pdf.Pcl
{
    internal class AfmParser
    {
        public AfmParser()
        {
        }

        /// <summary>
        /// Reads the header line, then key/value lines up to StartCharMetrics, per-character lines
        /// up to EndCharMetrics, then skips to EndFontMetrics. Each missing part throws.
        /// </summary>
        internal static Type1FontInfo Parse(Stream stream)
        {
            // The reader is never disposed, so the caller's stream stays open.
            StreamReader reader = new StreamReader(stream, Encoding.UTF8);
            string line = reader.ReadLine();
            if (line == null)
                throw new Exception("The AFM stream is empty.");

            if (!line.StartsWith("StartFontMetrics"))
                throw new Exception("The AFM Stream is not valid because it does not starts with StartFontMetrics tag.");

            Type1FontInfo metrics = new Type1FontInfo();
            bool hasCharMetrics = false;
            string[] tokens;
            do
            {
                line = reader.ReadLine();
                if (line == null)
                    break;

                tokens = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                // Lines holding only a key are skipped. Values take only the first token, so a
                // multi-word FullName keeps its first word.
                if (tokens.Length > 1)
                {
                    string key = tokens[0];
                    switch (key)
                    {
                        case "FontName":
                            metrics.FontName = tokens[1];

                            // Inside a do-while, continue jumps to the condition, so reading goes
                            // on while hasCharMetrics is false.
                            continue;

                        case "FullName":
                            metrics.FullName = tokens[1];

                            continue;

                        case "FamilyName":
                            metrics.FamilyName = tokens[1];

                            continue;

                        case "Weight":
                            metrics.Weight = tokens[1];

                            continue;

                        // Needs four numbers after the key; fewer tokens throw.
                        case "FontBBox":
                            metrics.FontBBox = new double[] { double.Parse(tokens[1], CultureInfo.InvariantCulture), double.Parse(tokens[2], CultureInfo.InvariantCulture), double.Parse(tokens[3], CultureInfo.InvariantCulture), double.Parse(tokens[4], CultureInfo.InvariantCulture) };
                            continue;

                        case "EncodingScheme":
                            metrics.EncodingScheme = tokens[1];

                            continue;

                        case "CharacterSet":
                            metrics.CharacterSet = tokens[1];

                            continue;

                        case "CapHeight":
                            metrics.CapHeight = double.Parse(tokens[1], CultureInfo.InvariantCulture);

                            continue;

                        case "XHeight":
                            metrics.XHeight = double.Parse(tokens[1], CultureInfo.InvariantCulture);

                            continue;

                        case "Ascender":
                            metrics.Ascender = double.Parse(tokens[1], CultureInfo.InvariantCulture);

                            continue;

                        case "Descender":
                            metrics.Descender = double.Parse(tokens[1], CultureInfo.InvariantCulture);

                            continue;

                        case "StdHW":
                            metrics.StdHW = double.Parse(tokens[1], CultureInfo.InvariantCulture);

                            continue;

                        case "StdVW":
                            metrics.StdVW = double.Parse(tokens[1], CultureInfo.InvariantCulture);

                            continue;

                        case "UnderlinePosition":
                            metrics.UnderlinePosition = double.Parse(tokens[1], CultureInfo.InvariantCulture);

                            continue;

                        case "UnderlineThickness":
                            metrics.UnderlineThickness = double.Parse(tokens[1], CultureInfo.InvariantCulture);

                            continue;

                        case "ItalicAngle":
                            metrics.ItalicAngle = double.Parse(tokens[1], CultureInfo.InvariantCulture);

                            continue;

                        case "IsFixedPitch":
                            // Only the exact lowercase token true sets the flag.
                            metrics.IsFixedPitch = (tokens[1] == "true");

                            continue;

                        case "StartCharMetrics":
                            hasCharMetrics = true;
                            // This break leaves only the switch; the loop then ends through its
                            // condition.
                            break;
                    }
                }
            } while (!hasCharMetrics);

            if (!hasCharMetrics)
                throw new Exception("The StartCharMetrics section is missing in AFM stream.");

            bool hasEndCharMetrics = false;
            double spaceWidth = 0, maxWidth = 0;
            // These start values make the first accepted code both the first and the last char.
            // Codes of 999 or more never lower firstChar.
            int firstChar = 999, lastChar = 0;
            while (true)
            {
                line = reader.ReadLine();
                if (line == null)
                    break;

                if (line.StartsWith("EndCharMetrics"))
                {
                    hasEndCharMetrics = true;
                    break;
                }

                // Splitting on spaces and semicolons turns "C 32 ; WX 250 ; N space ;" into C, 32,
                // WX, 250, N, space.
                string[] parts = line.Split(new char[] { ' ', ';' }, StringSplitOptions.RemoveEmptyEntries);

                int code = 0;
                for (int index = 0; index < parts.Length; index++)
                {
                    bool hasWidth = false;
                    switch (parts[index])
                    {
                        case "C":
                            code = int.Parse(parts[index + 1]);
                            break;

                        case "WX":
                            metrics.Widths[code] = double.Parse(parts[index + 1], CultureInfo.InvariantCulture);
                            hasWidth = true;
                            break;
                    }

                    // Parsing stops at WX, so fields after it on the line are not read.
                    if (hasWidth)
                        break;
                }

                // A code of -1 is left out of the space, first, last and maximum width figures.
                if (code != -1)
                {
                    if (code == 32)
                        spaceWidth = metrics.Widths[code];
                    if (code < firstChar)
                        firstChar = code;

                    if (code > lastChar)
                        lastChar = code;

                    if (metrics.Widths[code] > maxWidth)
                        maxWidth = metrics.Widths[code];
                }

                code = -1;
            }

            // DefaultWidth is the width of code 32, or 0 if no such line was seen.
            metrics.DefaultWidth = spaceWidth;
            metrics.FirstChar = firstChar;
            metrics.LastChar = lastChar;
            metrics.MaxWidth = maxWidth;
            if (!hasEndCharMetrics)
                throw new Exception("The EndCharMetrics section is missing in AFM stream.");

            bool hasEndFontMetrics = false;
            while (true)
            {
                line = reader.ReadLine();
                if (line == null)
                    break;

                if (line.StartsWith("EndFontMetrics"))
                {
                    hasEndFontMetrics = true;
                    break;
                }
            }

            if (!hasEndFontMetrics)
                throw new Exception("The EndFontMetrics section is missing in AFM stream.");

            return metrics;
        }
    }
}

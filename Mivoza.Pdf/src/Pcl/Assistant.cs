using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace Mivoza.Pdf.Pcl
{
    internal class Assistant
    {
        public Assistant()
        {
        }

        internal static VectorType DeployBookmark(Stream stream)
        {
            StreamReader reader = new StreamReader(stream, Encoding.UTF8);
            string line = reader.ReadLine();
            if (line == null)
                throw new Exception("The AFM stream is empty.");

            if (!line.StartsWith("StartFontMetrics"))
                throw new Exception("The AFM Stream is not valid because it does not starts with StartFontMetrics tag.");

            VectorType metrics = new VectorType();
            bool hasCharMetrics = false;
            string[] tokens;
            do
            {
                line = reader.ReadLine();
                if (line == null)
                    break;

                tokens = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (tokens.Length > 1)
                {
                    string key = tokens[0];
                    switch (key)
                    {
                        case "FontName":
                            metrics.ResolveSolution = tokens[1];

                            continue;

                        case "FullName":
                            metrics.BuildPage = tokens[1];

                            continue;

                        case "FamilyName":
                            metrics.AllocateDomain = tokens[1];

                            continue;

                        case "Weight":
                            metrics.RemovePciture = tokens[1];

                            continue;

                        case "FontBBox":
                            metrics.JoinQueue = new double[] { double.Parse(tokens[1], CultureInfo.InvariantCulture), double.Parse(tokens[2], CultureInfo.InvariantCulture), double.Parse(tokens[3], CultureInfo.InvariantCulture), double.Parse(tokens[4], CultureInfo.InvariantCulture) };
                            continue;

                        case "EncodingScheme":
                            metrics.DisableComponent = tokens[1];

                            continue;

                        case "CharacterSet":
                            metrics.SearchServer = tokens[1];

                            continue;

                        case "CapHeight":
                            metrics.EnableAddin = double.Parse(tokens[1], CultureInfo.InvariantCulture);

                            continue;

                        case "XHeight":
                            metrics.NavigatePane = double.Parse(tokens[1], CultureInfo.InvariantCulture);

                            continue;

                        case "Ascender":
                            metrics.ListStub = double.Parse(tokens[1], CultureInfo.InvariantCulture);

                            continue;

                        case "Descender":
                            metrics.EditAspect = double.Parse(tokens[1], CultureInfo.InvariantCulture);

                            continue;

                        case "StdHW":
                            metrics.CleanBitmap = double.Parse(tokens[1], CultureInfo.InvariantCulture);

                            continue;

                        case "StdVW":
                            metrics.AllocateSolution = double.Parse(tokens[1], CultureInfo.InvariantCulture);

                            continue;

                        case "UnderlinePosition":
                            metrics.ConnectFunction = double.Parse(tokens[1], CultureInfo.InvariantCulture);

                            continue;

                        case "UnderlineThickness":
                            metrics.CloseDatabase = double.Parse(tokens[1], CultureInfo.InvariantCulture);

                            continue;

                        case "ItalicAngle":
                            metrics.ShowRegistry = double.Parse(tokens[1], CultureInfo.InvariantCulture);

                            continue;

                        case "IsFixedPitch":
                            metrics.CheckPage = (tokens[1] == "true");

                            continue;

                        case "StartCharMetrics":
                            hasCharMetrics = true;
                            break;
                    }
                }
            } while (!hasCharMetrics);

            if (!hasCharMetrics)
                throw new Exception("The StartCharMetrics section is missing in AFM stream.");

            bool hasEndCharMetrics = false;
            double spaceWidth = 0, maxWidth = 0;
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
                            metrics.DeleteToolbox[code] = double.Parse(parts[index + 1], CultureInfo.InvariantCulture);
                            hasWidth = true;
                            break;
                    }

                    if (hasWidth)
                        break;
                }

                if (code != -1)
                {
                    if (code == 32)
                        spaceWidth = metrics.DeleteToolbox[code];
                    if (code < firstChar)
                        firstChar = code;

                    if (code > lastChar)
                        lastChar = code;

                    if (metrics.DeleteToolbox[code] > maxWidth)
                        maxWidth = metrics.DeleteToolbox[code];
                }

                code = -1;
            }

            metrics.PublishAssistant = spaceWidth;
            metrics.CloneFile = firstChar;
            metrics.CloneDatabase = lastChar;
            metrics.CleanTemplate = maxWidth;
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

using System;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Encodings;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Graphics
{
    public class PdfType1Font : PdfFont
    {
        private double[] widths;

        internal PdfType1Font(Stream metricsStream, bool isAfm, Stream fontStream, double size, bool embed)
        {
            Size = size;
            VectorType metrics;
            if (isAfm)
                metrics = Assistant.DeployBookmark(metricsStream);
            else
            {
                ActivitySite pfmParser = new ActivitySite("");
                metrics = pfmParser.PublishView(metricsStream);
            }

            CheckPage = CreateFontDictionary(metrics, embed ? fontStream : null);
            encoding = ServerType.DeploySymbol;
            LoadFontMetrics();
        }

        internal PdfType1Font(PdfCosDictionary fontDictionary)
        {
            CheckPage = fontDictionary;

            PdfCosArray widthsArray = fontDictionary[PdfNames.Widths] as PdfCosArray;
            if (widthsArray != null)
            {
                double[] values = widthsArray.HideContext();

                int firstChar = fontDictionary.PublishAssistant("/FirstChar", 0);
                int lastChar = fontDictionary.PublishAssistant("/LastChar", 0xFF);

                widths = new double[0x100];
                int first = Math.Max(firstChar, 0);
                int last = Math.Min(lastChar, widths.Length - 1);
                for (int code = first; code <= last; code++)
                {
                    long index = (long)code - firstChar;
                    if (index < values.Length)
                        widths[code] = values[index];
                }
            }

            encoding = PdfEncoding.RebuildToolbox(fontDictionary[PdfNames.Encoding]);
            LoadFontMetrics();
        }

        public static PdfType1Font CreateWithAfmMetrics(Stream metricsStream, Stream fontStream, double size, bool embed)
        {
            return new PdfType1Font(metricsStream, true, fontStream, size, embed);
        }

        public static PdfType1Font CreateWithPfmMetrics(Stream metricsStream, Stream fontStream, double size, bool embed)
        {
            return new PdfType1Font(metricsStream, false, fontStream, size, embed);
        }

        private PdfCosDictionaryContainer CreateFontDictionary(VectorType metrics, Stream fontStream)
        {
            widths = new double[0x100];
            for (int code = 0; code < 0x100; code++)
            {
                if (metrics.DeleteToolbox.ContainsKey(code))
                    widths[code] = metrics.DeleteToolbox[code];
                else
                    widths[code] = metrics.PublishAssistant;
            }

            PdfCosDictionaryContainer descriptor = new PdfCosDictionaryContainer();
            descriptor[PdfNames.Type] = PdfNames.FontDescriptor;
            descriptor[PdfNames.FontName] = new PdfCosName("/" + AddinAttribute.AttachOptions(metrics.ResolveSolution));
            descriptor[PdfNames.CapHeight] = new PdfCosNumber(metrics.EnableAddin);
            descriptor[PdfNames.Ascent] = new PdfCosNumber(metrics.ListStub);
            descriptor[PdfNames.Descent] = new PdfCosNumber(metrics.EditAspect);
            descriptor[PdfNames.ItalicAngle] = new PdfCosNumber(metrics.ShowRegistry);
            descriptor[PdfNames.StemV] = new PdfCosNumber(metrics.AllocateSolution);
            descriptor[PdfNames.FontBBox] = new PdfCosArray(metrics.JoinQueue);
            descriptor[PdfNames.Flags] = new PdfCosNumber(metrics.AddServer);
            if (fontStream != null)
            {
                int[] lengths = new int[3];
                PdfBlockStream fontData = StoreContext.DeployBookmark(fontStream, out lengths);

                PdfCosStream fontFile = new PdfCosStream();
                fontFile.InternalStream = AssistantDesigner.ListDeployment(fontData);
                fontData.Dispose();
                fontData = null;
                fontFile[PdfNames.Filter] = PdfNames.FlateDecode;
                fontFile[PdfNames.Length1] = new PdfCosNumber(lengths[0]);
                fontFile[PdfNames.Length2] = new PdfCosNumber(lengths[1]);
                fontFile[PdfNames.Length3] = new PdfCosNumber(lengths[2]);
                descriptor[PdfNames.FontFile] = fontFile;
            }

            PdfCosDictionaryContainer fontDictionary = new PdfCosDictionaryContainer();
            fontDictionary[PdfNames.Type] = PdfNames.Font;
            fontDictionary[PdfNames.Subtype] = PdfNames.Type1;
            fontDictionary[PdfNames.BaseFont] = new PdfCosName("/" + AddinAttribute.AttachOptions(metrics.ResolveSolution));
            fontDictionary[PdfNames.Name] = new PdfCosName("/" + AddinAttribute.AttachOptions(metrics.ResolveSolution));
            fontDictionary[PdfNames.Encoding] = PdfNames.WinAnsiEncoding;
            fontDictionary[PdfNames.FirstChar] = new PdfCosNumber(0);
            fontDictionary[PdfNames.LastChar] = new PdfCosNumber(0xFF);
            PdfCosArray widthsArray = new PdfCosArray(widths);
            fontDictionary[PdfNames.Widths] = widthsArray;
            fontDictionary[PdfNames.FontDescriptor] = descriptor;
            return fontDictionary;
        }

        private void LoadFontMetrics()
        {
            PdfCosDictionary descriptor = CheckPage[PdfNames.FontDescriptor] as PdfCosDictionary;
            if (descriptor != null)
            {
                string fontName = AddinAttribute.UncheckNode(descriptor.CleanTemplate("/FontName", "/").Substring(1));
                PdfCosArray bbox = descriptor[PdfNames.FontBBox] as PdfCosArray;
                if (bbox == null)
                    bbox = new PdfCosArray(new double[4]);

                double ascent = descriptor.AddServer("/Ascent", 0);
                double descent = descriptor.AddServer("/Descent", 0);
                double leading = descriptor.AddServer("/Leading", 0);
                double capHeight = descriptor.AddServer("/CapHeight", 0);
                double xHeight = descriptor.AddServer("/XHeight", 0);
                double stemV = descriptor.AddServer("/StemV", 0);
                double stemH = descriptor.AddServer("/StemH", 0);
                double avgWidth = descriptor.AddServer("/AvgWidth", 0);
                double maxWidth = descriptor.AddServer("/MaxWidth", 0);

                fontMetrics = new PdfFontMetrics(fontName, ascent, descent, leading, capHeight, xHeight, stemV, stemH, avgWidth, maxWidth, bbox.HideContext());
            }
        }


        internal override double ConnectVector
        {
            get
            {
                double height = 750;
                PdfCosDictionary descriptor = CheckPage[PdfNames.FontDescriptor] as PdfCosDictionary;
                if (descriptor != null)
                {
                    height = descriptor.AddServer("/CapHeight", -1);
                    if (height < 0)
                    {
                        height = descriptor.AddServer("/Ascent", -1);
                        if (height < 0)
                            height = 750;
                    }
                }

                return (Size * height) / 1000;
            }
        }

        internal override double TestActivity
        {
            get { return Size; }
        }

        internal override bool CleanPath
        {
            get { return true; }
        }

        internal override byte[] AllocateDeployment(string text)
        {
            text = "(" + ResolveSolution(text) + ")";
            byte[] bytes = encoding.ProcessProject(text);
            return bytes;
        }

        internal override double RemovePciture(char ch)
        {
            byte[] bytes = encoding.ProcessProject(ch.ToString());
            double width = 0;
            if (widths != null && bytes[0] < widths.Length)
                width = widths[bytes[0]];

            return width;
        }

    }
}

using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace Mivoza.Pdf.Pcl
{
    /// <summary>
    /// Represents font metrics file and operations with it.
    /// </summary>
    internal class ActivitySite
    {
        /// <summary>
        /// Font metrics file path.
        /// </summary>
        protected string rootCaption;


        /// <summary>
        /// Initializes a new instance of the <see cref="ActivitySite"/> class.
        /// </summary>
        /// <param name="filePath">The font metrics file path.</param>
        internal ActivitySite(string filePath)
        {
            this.rootCaption = filePath;
        }

        /// <summary>
        /// Reads font information from font metrics stream.
        /// </summary>
        /// <param name="metricsStream">The font metrics stream.</param>
        /// <returns>Font information.</returns>
        internal VectorType PublishView(Stream metricsStream)
        {
            TreeNodeStack reader = new TreeNodeStack(metricsStream);

            NodeSerializer header = this.ReadHeader(reader);

            ControlSerializer extMetrics = this.ReadExtendedMetrics(reader, (long)header.propStoreHeader);

            string title = this.ReadFontName(reader, (long)header.fontCount);
            if (title == "")
            {
                int startPos = this.rootCaption.LastIndexOf("\\");
                startPos = startPos == -1 ? 0 : startPos + 1;
                int endPos = this.rootCaption.LastIndexOf(".");
                endPos = endPos == -1 ? this.rootCaption.Length : endPos;

                title = this.rootCaption.Substring(startPos, endPos - startPos);
            }

            int[] widths = this.ReadWidths(reader, (long)header.currentQuery, header.versionInstance, header.timerDisposed);

            VectorType information = new VectorType()
            {
                ResolveSolution = title,
                CheckPage = (header.nextAddress & 1) == 1 || header.logToken == header.rootMessage,
                ListStub = header.addressCollection,
                EnableAddin = extMetrics.keywordsMap,
                EditAspect = extMetrics.childMessage
            };
            information.JoinQueue = new double[4] { information.CheckPage ? -20 : -100, -(extMetrics.childMessage + 5), header.rootMessage + 10, header.addressCollection + 5 };
            information.ShowRegistry = extMetrics.valuesID / 10.0f;
            information.AllocateSolution = 80.0;
            information.NavigatePane = extMetrics.filterToken;
            information.CloneFile = header.versionInstance;
            information.CloneDatabase = header.timerDisposed;


            double spaceWidth = 0.0;

            for (int i = header.versionInstance; i <= header.timerDisposed; i++)
            {
                information.DeleteToolbox[i] = widths[i - header.versionInstance];
                if (i == 32)
                {
                    spaceWidth = widths[i - header.versionInstance];
                }
            }

            information.PublishAssistant = spaceWidth;

            return information;
        }

        /// <summary>
        /// Reads the font metrics header.
        /// </summary>
        /// <param name="reader">The font metrics reader.</param>
        /// <returns>The font metrics header.</returns>
        private NodeSerializer ReadHeader(MemoryEditor reader)
        {
            NodeSerializer header = new NodeSerializer()
            {
                rootCaption = reader.AttachOptions(),
                generatorHeader = reader.SearchPath(),
                keywordsMap = reader.ProcessProject(60),
                filterToken = reader.AttachOptions(),
                activeOutput = reader.AttachOptions(),
                childMessage = reader.AttachOptions(),
                valuesID = reader.AttachOptions(),
                addressCollection = reader.AttachOptions(),
                wrapperCount = reader.AttachOptions(),
                generatorList = reader.AttachOptions(),
                namesEnabled = (byte)reader.SelectResource(),
                cancelHeader = (byte)reader.SelectResource(),
                currentMessage = (byte)reader.SelectResource(),
                idCount = reader.AttachOptions(),
                sessionToken = (byte)reader.SelectResource(),
                userDataLength = reader.AttachOptions(),
                nextFont = reader.AttachOptions(),
                nextAddress = (byte)reader.SelectResource(),
                logToken = reader.AttachOptions(),
                rootMessage = reader.AttachOptions(),
                versionInstance = (byte)reader.SelectResource(),
                timerDisposed = (byte)reader.SelectResource(),
                rootNames = (byte)reader.SelectResource(),
                wrapperID = (byte)reader.SelectResource(),
                filterDisposed = reader.AttachOptions(),
                nameID = reader.SearchPath(),
                valuesList = reader.SearchPath(),
                firstCaption = reader.SearchPath(),
                pathToken = reader.SearchPath(),
                cancelAvailable = reader.AttachOptions(),
                propStoreHeader = reader.SearchPath(),
                currentQuery = reader.SearchPath(),
                activeVariable = reader.SearchPath(),
                pathAvailable = reader.SearchPath(),
                cancelToken = reader.SearchPath(),
                fontCount = reader.SearchPath()
            };

            return header;
        }

        /// <summary>
        /// Reads the extended font metrics.
        /// </summary>
        /// <param name="reader">The font metrics reader.</param>
        /// <param name="offset">Extended metrics start position.</param>
        /// <returns>The extended font metrics.</returns>
        private ControlSerializer ReadExtendedMetrics(MemoryEditor reader, long offset)
        {
            reader.ListDeployment.Seek(offset, SeekOrigin.Begin);

            ControlSerializer extMetrics = new ControlSerializer()
            {
                rootCaption = reader.AttachOptions(),
                generatorHeader = reader.ProcessProject(12),
                keywordsMap = reader.AttachOptions(),
                filterToken = reader.AttachOptions(),
                activeOutput = reader.AttachOptions(),
                childMessage = reader.AttachOptions(),
                valuesID = reader.SearchContext(),
                addressCollection = reader.SearchContext(),
                wrapperCount = reader.SearchContext(),
                generatorList = reader.SearchContext(),
                namesEnabled = reader.SearchContext(),
                cancelHeader = reader.SearchContext(),
                currentMessage = reader.SearchContext()
            };

            return extMetrics;
        }

        /// <summary>
        /// Reads the font name.
        /// </summary>
        /// <param name="reader">The font metrics reader.</param>
        /// <param name="offset">The font name start position.</param>
        /// <returns>The font name.</returns>
        private string ReadFontName(MemoryEditor reader, long offset)
        {
            reader.ListDeployment.Seek(offset, SeekOrigin.Begin);
            byte[] titleData = reader.ProcessProject(256);

            int len = 0;
            for (; len < 256; len++)
            {
                if (titleData[len] == 0)
                {
                    break;
                }
            }

            string title = ServerType.DeploySymbol.CloneReference(titleData, 0, len);

            return title;
        }

        /// <summary>
        /// Reads character widths.
        /// </summary>
        /// <param name="reader">The font metrics reader.</param>
        /// <param name="offset">Widths table start position.</param>
        /// <param name="firstChar">The first character code.</param>
        /// <param name="lastChar">The last character code.</param>
        /// <returns>Character widths.</returns>
        private int[] ReadWidths(MemoryEditor reader, long offset, byte firstChar, byte lastChar)
        {
            int[] widths = new int[lastChar - firstChar + 1];

            reader.ListDeployment.Seek(offset, SeekOrigin.Begin);
            for (int i = 0; i < widths.Length; i++)
            {
                widths[i] = reader.AttachOptions();
            }

            return widths;
        }
    }
}

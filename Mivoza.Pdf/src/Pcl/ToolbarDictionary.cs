using System;
using System.Collections.Generic;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Filters;
using Mivoza.Pdf.Imaging.Tiff;

namespace Mivoza.Pdf.Pcl
{
    internal class ToolbarDictionary
    {
        internal ToolbarDictionary(MemoryEditor inStream, bool deferred)
        {
            this.activeOutput = inStream;
            this.rootCaption = deferred;
            this.childMessage = new Dictionary<OutlineSite, PaneHelper>();
            this.wrapperCount = new List<byte[]>();
            this.generatorList = new List<byte[]>();
        }

        internal Dictionary<OutlineSite, PaneHelper> GeneratePartition
        {
            get { return childMessage; }
        }

        internal List<byte[]> ShowFile
        {
            get { return wrapperCount; }
        }

        internal List<byte[]> DeploySymbol
        {
            get { return generatorList; }
        }
        
        internal byte[] NavigateTextFile
        {
            get { return namesEnabled; }
            set { namesEnabled = value; }
        }

        internal uint[] ConnectVector
        {
            get { return cancelHeader; }
            set { cancelHeader = value; }
        }

        internal uint[] TestActivity
        {
            get { return currentMessage; }
            set { currentMessage = value; }
        }

        internal int CleanPath
        {
            get
            {                
                int pathOffset = -1;           
                if (childMessage.ContainsKey(OutlineSite.keywordsMap))
                {
                    PaneHelper pathOffsetTag = childMessage[OutlineSite.keywordsMap];
                    pathOffset = (int)pathOffsetTag.SearchPath;
                }

                return pathOffset;
            }
        }

        internal int AllocateDeployment
        {
            get
            {                
                int imageLength = -1;    
                if (childMessage.ContainsKey(OutlineSite.filterToken))
                {
                    PaneHelper imageLengthTag = childMessage[OutlineSite.filterToken];
                    imageLength = (int)imageLengthTag.SearchPath;
                }

                return imageLength;
            }
        }

        internal int QuoteFile
        {
            get
            {                
                int stripOffset = -1;   
                if (childMessage.ContainsKey(OutlineSite.currentOptions))
                {
                    PaneHelper stripOffsetTag = childMessage[OutlineSite.currentOptions];
                    stripOffset = (int)stripOffsetTag.SearchPath;                    
                }

                return stripOffset;
            }
        }

        internal int ResolveSolution
        {
            get
            {                
                int stripLength = -1;            
                if (childMessage.ContainsKey(OutlineSite.uriInitialized))
                {
                    PaneHelper stripLengthTag = childMessage[OutlineSite.uriInitialized];
                    stripLength = (int)stripLengthTag.SearchPath;                    
                }

                return stripLength;
            }
        }

        internal void BuildPage()
        {
            if (childMessage.ContainsKey(OutlineSite.managerCount) && childMessage.ContainsKey(OutlineSite.parentCancel))
            {
                AllocateDomain();
            }
            else if (childMessage.ContainsKey(OutlineSite.userDataLength) && childMessage.ContainsKey(OutlineSite.rootMessage))
            {
                ShowRegistry();
            }
        }

        internal void AllocateDomain()
        {           
            if (childMessage.ContainsKey(OutlineSite.managerCount) && childMessage.ContainsKey(OutlineSite.parentCancel))
            {                
                //read strip offset tags                
                PaneHelper stripOffsetTag = childMessage[OutlineSite.managerCount];
                if (stripOffsetTag.ListDeployment != 1 && !IsWithinStream(stripOffsetTag.SearchPath, (long)stripOffsetTag.ListDeployment * 2))
                {
                    System.Diagnostics.Debug.WriteLine("Strip offsets exceed the file length.");
                    return;
                }

                uint[] stripOffsets = new uint[stripOffsetTag.ListDeployment];

                if (stripOffsets.Length == 1)
                {
                    stripOffsets[0] = stripOffsetTag.SearchPath;
                }
                else
                {
                    this.activeOutput.ListDeployment.Seek(stripOffsetTag.SearchPath, SeekOrigin.Begin);
                    for (int i = 0; i < stripOffsets.Length; i++)
                    {
                        if (stripOffsetTag.UncheckNode == IconManager.keywordsMap)
                        {
                            stripOffsets[i] = this.activeOutput.SearchPath();
                        }
                        else
                        {
                            stripOffsets[i] = this.activeOutput.AttachOptions();
                        }
                    }
                }

                //read strip bytes count tags                
                PaneHelper stripByteCountTag = childMessage[OutlineSite.parentCancel];
                if (stripByteCountTag.ListDeployment != 1 && !IsWithinStream(stripByteCountTag.SearchPath, (long)stripByteCountTag.ListDeployment * 2))
                {
                    System.Diagnostics.Debug.WriteLine("Strip byte counts exceed the file length.");
                    return;
                }

                uint[] stripSizes = new uint[stripByteCountTag.ListDeployment];

                if (stripSizes.Length == 1)
                {
                    stripSizes[0] = stripByteCountTag.SearchPath;
                }
                else
                {
                    this.activeOutput.ListDeployment.Seek(stripByteCountTag.SearchPath, SeekOrigin.Begin);

                    for (int i = 0; i < stripSizes.Length; i++)
                    {
                        if (stripByteCountTag.UncheckNode == IconManager.keywordsMap)
                        {
                            stripSizes[i] = this.activeOutput.SearchPath();
                        }
                        else
                        {
                            stripSizes[i] = this.activeOutput.AttachOptions();
                        }
                    }
                }

                if (stripSizes.Length != stripOffsets.Length)
                {
                    return;
                }

                for (int i = 0; i < stripOffsets.Length; i++)
                {
                    if (!IsWithinStream(stripOffsets[i], stripSizes[i]))
                    {
                        System.Diagnostics.Debug.WriteLine("Strip exceeds the file length.");
                        return;
                    }

                    byte[] stripBuf = new byte[stripSizes[i]];                    
                    this.activeOutput.ListDeployment.Seek(stripOffsets[i], SeekOrigin.Begin);
                    int readed = this.activeOutput.ListDeployment.Read(stripBuf, 0, stripBuf.Length);

                    if (readed != stripBuf.Length)
                    {
                        System.Diagnostics.Debug.WriteLine("Read less then specified strip length.");
                        return;
                    }

                    this.generatorList.Add(stripBuf);
                }
            }
        }

        private uint[] valuesID;
        private uint[] addressCollection;

        private bool IsWithinStream(long offset, long length)
        {
            return offset >= 0 && length >= 0 && length <= this.activeOutput.ListDeployment.Length - offset;
        }

        private void RemovePciture()
        {
            if (childMessage.ContainsKey(OutlineSite.userDataLength) && childMessage.ContainsKey(OutlineSite.rootMessage))
            {                
                PaneHelper stripOffsetTag = childMessage[OutlineSite.userDataLength];
                if (stripOffsetTag.ListDeployment != 1 && !IsWithinStream(stripOffsetTag.SearchPath, (long)stripOffsetTag.ListDeployment * 2))
                {
                    this.valuesID = null;
                    return;
                }

                this.valuesID = new uint[stripOffsetTag.ListDeployment];
                if (this.valuesID.Length == 1)
                {
                    this.valuesID[0] = stripOffsetTag.SearchPath;
                }
                else
                {
                    this.activeOutput.ListDeployment.Seek(stripOffsetTag.SearchPath, SeekOrigin.Begin);
                    for (int i = 0; i < this.valuesID.Length; i++)
                    {
                        if (stripOffsetTag.UncheckNode == IconManager.keywordsMap)
                        {
                            this.valuesID[i] = this.activeOutput.SearchPath();
                        }
                        else
                        {
                            this.valuesID[i] = this.activeOutput.AttachOptions();
                        }
                    }
                }

                PaneHelper stripByteCountTag = childMessage[OutlineSite.rootMessage];
                if (stripByteCountTag.ListDeployment != 1 && !IsWithinStream(stripByteCountTag.SearchPath, (long)stripByteCountTag.ListDeployment * 2))
                {
                    this.valuesID = null;
                    return;
                }

                this.addressCollection = new uint[stripByteCountTag.ListDeployment];
                if (this.addressCollection.Length == 1)
                {
                    this.addressCollection[0] = stripByteCountTag.SearchPath;
                }
                else
                {
                    this.activeOutput.ListDeployment.Seek(stripByteCountTag.SearchPath, SeekOrigin.Begin);
                    for (int i = 0; i < this.addressCollection.Length; i++)
                    {
                        if (stripByteCountTag.UncheckNode == IconManager.keywordsMap)
                        {
                            this.addressCollection[i] = this.activeOutput.SearchPath();
                        }
                        else
                        {
                            this.addressCollection[i] = this.activeOutput.AttachOptions();
                        }
                    }
                }

                if (this.addressCollection.Length != this.valuesID.Length)
                {
                    this.valuesID = null;
                }
            }
        }

        private void ShowRegistry()
        {
            RemovePciture();

            if (this.valuesID != null)
            {
                for (int i = 0; i < this.valuesID.Length; i++)
                {
                    if (!IsWithinStream(this.valuesID[i], this.addressCollection[i]))
                    {
                        System.Diagnostics.Debug.WriteLine("Strip exceeds the file length.");
                        return;
                    }

                    byte[] bytes = new byte[this.addressCollection[i]];
                    this.activeOutput.ListDeployment.Seek(this.valuesID[i], SeekOrigin.Begin);
                    int readed = this.activeOutput.ListDeployment.Read(bytes, 0, bytes.Length);

                    if (readed != bytes.Length)
                    {
                        System.Diagnostics.Debug.WriteLine("Read less then specified strip length.");
                        return;
                    }

                    this.wrapperCount.Add(bytes);
                }
            }
        }

        internal void CheckPage()
        {
            if (childMessage.ContainsKey(OutlineSite.fontPosition))
            {
                //get palette tag                                
                PaneHelper paletteTag = childMessage[OutlineSite.fontPosition];
                if (!IsWithinStream(paletteTag.SearchPath, (long)paletteTag.ListDeployment * 2))
                {
                    return;
                }
                
                this.namesEnabled = new byte[paletteTag.ListDeployment];
                int colorCount = paletteTag.ListDeployment / 3;
                this.activeOutput.ListDeployment.Seek(paletteTag.SearchPath, SeekOrigin.Begin);

                for (int red = 0; red < colorCount; red++)
                {
                    ushort temp = (ushort)this.activeOutput.SearchContext();
                    this.namesEnabled[3 * red] = (byte)(255 * temp / 65535.0 + 0.5);
                }

                for (int green = 0; green < colorCount; green++)
                {
                    ushort temp = (ushort)this.activeOutput.SearchContext ();
                    this.namesEnabled[(3 * green) + 1] = (byte)(255 * temp / 65535.0 + 0.5);
                }

                for (int blue = 0; blue < colorCount; blue++)
                {
                    ushort temp = (ushort)this.activeOutput.SearchContext();
                    this.namesEnabled[(3 * blue) + 2] = (byte)(255 * temp / 65535.0 + 0.5);
                }
            }
        }

        internal void SearchServer()
        {
            if (childMessage.ContainsKey(OutlineSite.activeOutput))
            {
                PaneHelper sampleFormatTag = childMessage[OutlineSite.activeOutput];
                if (sampleFormatTag.ListDeployment == 1)
                {
                    this.ConnectVector = new uint[1];
                    this.ConnectVector[0] = sampleFormatTag.SearchPath;
                }
                else
                {
                    this.activeOutput.ListDeployment.Seek(sampleFormatTag.SearchPath, SeekOrigin.Begin);
                    
                    this.ConnectVector = new uint[sampleFormatTag.ListDeployment];
                    
                    for (int i = 0; i < sampleFormatTag.ListDeployment; i++)
                    {
                        if (sampleFormatTag.UncheckNode == IconManager.generatorHeader)
                        {
                            this.ConnectVector[i] = this.activeOutput.AttachOptions();
                        }
                        else
                        {
                            this.ConnectVector[i] = this.activeOutput.SearchPath();
                        }
                    }
                }
            }
        }

        internal void JoinQueue()
        {
            if (childMessage.ContainsKey(OutlineSite.activeReason))
            {
                PaneHelper sSampleFormatTag = childMessage[OutlineSite.activeReason];
                if (sSampleFormatTag.ListDeployment == 1)
                {
                    this.TestActivity = new uint[1];
                    this.TestActivity[0] = sSampleFormatTag.SearchPath;
                }
                else
                {
                    this.activeOutput.ListDeployment.Seek(sSampleFormatTag.SearchPath, SeekOrigin.Begin);

                    this.TestActivity = new uint[sSampleFormatTag.ListDeployment];
                    for (int i = 0; i < sSampleFormatTag.ListDeployment; i++)
                    {
                        if (sSampleFormatTag.UncheckNode == IconManager.generatorHeader)
                        {
                            this.TestActivity[i] = this.activeOutput.AttachOptions();
                        }
                        else
                        {
                            this.TestActivity[i] = this.activeOutput.SearchPath();
                        }
                    }
                }
            }
        }

        internal PdfCosStream ConnectFunction(bool disposeStream)
        {
            PaneHelper ifdTag = null;
            this.keywordsMap = ContextType.rootCaption;

            if (!childMessage.ContainsKey(OutlineSite.valuesID))
                throw new TiffDecodeException("Invalid TIFF frame, unknown colorspace.");

            ifdTag = childMessage[OutlineSite.valuesID];
            this.keywordsMap = (ContextType)ifdTag.SearchPath;


            this.generatorHeader = StubCollection.rootCaption;

            if (childMessage.ContainsKey(OutlineSite.childMessage))
            {
                PaneHelper compressionTag = childMessage[OutlineSite.childMessage];
                this.generatorHeader = (StubCollection)compressionTag.SearchPath;
            }

            this.filterToken = 1;

            if (childMessage.ContainsKey(OutlineSite.categoryInstance))
            {
                PaneHelper predictorTag = childMessage[OutlineSite.categoryInstance];
                this.filterToken = (int)predictorTag.SearchPath;
            }

            PdfCosStream retval = CloseDatabase (this.generatorHeader, this.filterToken, this.keywordsMap, disposeStream);


            switch (this.keywordsMap)
            {
                case ContextType.rootCaption:
                case ContextType.generatorHeader:
                    {
                        retval[PdfNames.ColorSpace] = PdfNames.DeviceGray;
                        break;
                    }
                case ContextType.keywordsMap:
                    {
                        retval[PdfNames.ColorSpace] = PdfNames.DeviceRGB;
                        break;
                    }
                case ContextType.filterToken:
                    {
                        if (this.namesEnabled != null)
                        {
                            //pallette
                            PdfCosStream pallette = new PdfCosStream();
                            pallette[PdfNames.Filter] = PdfNames.FlateDecode;
                            pallette.InternalStream = AssistantDesigner.ListDeployment(new MemoryStream(this.namesEnabled));

                            PdfCosArray colorSpaceArr = new PdfCosArray();
                            colorSpaceArr.Add(PdfNames.Indexed);
                            colorSpaceArr.Add(PdfNames.DeviceRGB);
                            colorSpaceArr.Add(new PdfCosNumber(this.namesEnabled.Length / 3 - 1));
                            colorSpaceArr.Add(pallette);

                            retval[PdfNames.ColorSpace] = colorSpaceArr;
                        }
                        else
                        {
                            retval[PdfNames.ColorSpace] = PdfNames.DeviceGray;
                        }

                        break;
                    }
                case ContextType.childMessage:
                    {
                        retval[PdfNames.ColorSpace] = PdfNames.DeviceCMYK;
                        break;
                    }
            }

            return retval;
        }

        private bool rootCaption;
        private StubCollection generatorHeader;
        private ContextType keywordsMap;
        private int filterToken;
        private MemoryEditor activeOutput;
        private Dictionary<OutlineSite, PaneHelper> childMessage;
        private byte[] namesEnabled;
        private uint[] cancelHeader;
        private uint[] currentMessage;
        private List<byte[]> wrapperCount;
        private List<byte[]> generatorList;
        private bool maskNonOpaque;

        private PdfCosStream CloseDatabase(StubCollection compression, int predictor, ContextType imageType, bool disposeStream)
        {            
            PdfCosStream imageDictionary = null;
            PdfBlockStream imageData = new PdfBlockStream();

            if (!this.rootCaption)
            {
                imageDictionary = new PdfCosStream();
            }
            else
            {
                GroupFactory xImageDictionary = new GroupFactory(this.activeOutput.ListDeployment,
                                                                    this.currentMessage == null && disposeStream);
                xImageDictionary.userDataLength += this.EnableAddin;

                imageDictionary = xImageDictionary;
            }

            imageDictionary[PdfNames.Subtype] = PdfNames.Image;
            imageDictionary[PdfNames.Width] = new PdfCosNumber(this.CleanPath);
            imageDictionary[PdfNames.Height] = new PdfCosNumber(this.AllocateDeployment);            
            
            if (this.cancelHeader != null)
            {
                imageDictionary[PdfNames.BitsPerComponent] = new PdfCosNumber(this.cancelHeader[0]);
            }
            else
            {
                switch (compression)
                {
                    case StubCollection.keywordsMap:
                    case StubCollection.filterToken:
                    {
                        imageDictionary[PdfNames.BitsPerComponent] = new PdfCosNumber(1);
                        break;
                    }
                    default:
                        throw new TiffDecodeException("BitsPerComponent cannot be determined for TIFF image.");
                }
            }

            PdfBlockStream currentMask = null;

            if (this.currentMessage != null)
            {
                currentMask = new PdfBlockStream();
                this.maskNonOpaque = false;
            }

            switch (compression)
            {
                case StubCollection.rootCaption:
                {                                                           
                    if (!this.rootCaption)
                    {
                        if (this.currentMessage != null)
                        {
                            for (int i = 0; i < wrapperCount.Count; i++)
                            {
                                MemoryStream ms = new MemoryStream(wrapperCount[i]);
                                PdfBlockStream tmpImageData = DisableComponent(ms, imageType, currentMask);
                                tmpImageData.WriteTo(imageData);
                            }
                        }
                        else
                        {
                            for (int i = 0; i < wrapperCount.Count; i++)
                            {
                                imageData.Write(wrapperCount[i], 0, wrapperCount[i].Length);
                            }
                        }

                        imageData.Position = 0;
                        imageDictionary.InternalStream = AssistantDesigner.ListDeployment(imageData);
                    }

                    imageDictionary[PdfNames.Filter] = PdfNames.FlateDecode;
                    break;
                }
                case StubCollection.addressCollection:
                case StubCollection.wrapperCount:
                {                    
                    if (!this.rootCaption)
                    {
                        for (int i = 0; i < wrapperCount.Count; i++)
                        {
                            MemoryStream ms = new MemoryStream(wrapperCount[i]);
                            PdfBlockStream interleavedData = AssistantDesigner.SearchPath(ms);

                            if (this.currentMessage != null)
                            {
                                interleavedData = DisableComponent(interleavedData, imageType, currentMask);
                            }

                            interleavedData.WriteTo(imageData);
                        }

                        imageData.Position = 0;
                        imageDictionary.InternalStream = AssistantDesigner.ListDeployment(imageData);
                    }

                    imageDictionary[PdfNames.Filter] = PdfNames.FlateDecode;
                    break;
                }
                case StubCollection.activeOutput:
                {
                    if (!this.rootCaption)
                    {
                        PdfCosDictionary imageParms = new PdfCosDictionary();
                        imageParms[PdfNames.Colors] = new PdfCosNumber(this.cancelHeader.Length);
                        imageParms[PdfNames.BitsPerComponent] = new PdfCosNumber(this.cancelHeader[0]);
                        imageParms[PdfNames.Columns] = imageDictionary[PdfNames.Width];
                        imageParms[PdfNames.Predictor] = new PdfCosNumber(2);

                        DomainInfo imageDecoder = new DomainInfo(null);                        

                        for (int i = 0; i < wrapperCount.Count; i++)
                        {
                            imageDecoder.ListDeployment(null, false);
                            PdfBlockStream tmpImageData = imageDecoder.EnableXmlFile(new MemoryStream(wrapperCount[i]));
                            if (predictor == 2)
                            {
                                tmpImageData = AssistantDesigner.ProcessProject(tmpImageData, imageParms);
                            }
                            if (this.currentMessage != null)
                            {
                                tmpImageData = DisableComponent(tmpImageData, imageType, currentMask);
                            }

                            tmpImageData.WriteTo(imageData);
                        }

                        imageData.Position = 0;
                        imageDictionary.InternalStream = AssistantDesigner.ListDeployment(imageData);
                    }

                    imageDictionary[PdfNames.Filter] = PdfNames.FlateDecode;
                    break;
                }
                case StubCollection.generatorHeader:
                case StubCollection.keywordsMap:
                case StubCollection.filterToken:
                {
                    PdfCosDictionary imageParms = new PdfCosDictionary();
                    imageParms[PdfNames.Columns] = new PdfCosNumber(this.CleanPath);
                    imageParms[PdfNames.K] = new PdfCosNumber(compression == StubCollection.generatorHeader ? 1 : compression == StubCollection.keywordsMap ? 0 : -1);

                    if (imageType == ContextType.rootCaption)
                    {
                        imageParms[PdfNames.BlackIs1] = new PdfCosBoolean(true);
                    }
                        
                                        
                    if (!this.rootCaption)
                    {
                        if (compression == StubCollection.filterToken)
                        {
                            int rowsPerStrip = 0;
                            int fillOrder = 1;

                            if (childMessage.ContainsKey(OutlineSite.logToken))
                            {
                                rowsPerStrip = (int)childMessage[OutlineSite.logToken].SearchPath;
                            }

                            if (childMessage.ContainsKey(OutlineSite.namesEnabled))
                            {
                                fillOrder = (int)childMessage[OutlineSite.namesEnabled].SearchPath;
                            }

                            SymbolOptions strip = new SymbolOptions(compression, this.CleanPath, this.AllocateDeployment, rowsPerStrip, wrapperCount, fillOrder);
                            imageData = strip.UpdateAssembly();
                        }
                        else
                        {
                            if (childMessage.ContainsKey(OutlineSite.logToken))
                            {
                                imageParms[PdfNames.Rows] = new PdfCosNumber(childMessage[OutlineSite.logToken].SearchPath);
                            }

                            OutlineStack strip = new OutlineStack(imageParms);

                            for (int i = 0; i < wrapperCount.Count; i++)
                            {
                                PdfBlockStream tmpImageData = strip.OpenDomain(new MemoryStream(wrapperCount[i]));

                                tmpImageData.WriteTo(imageData);
                                strip.DeleteToolbox();
                            }

                            imageParms[PdfNames.Rows] = null;
                        }

                        imageData.Position = 0;

                        CcittEncoder ccittEncoder = new CcittEncoder (CleanPath, AllocateDeployment, imageData);
                        imageDictionary.InternalStream = ccittEncoder.Encode ();
                    }

                    imageDictionary[PdfNames.Filter] = PdfNames.CCITTFaxDecode;

                    imageParms[PdfNames.K] = new PdfCosNumber(-1);
                    imageParms[PdfNames.BlackIs1] = new PdfCosBoolean(false);

                    imageDictionary[PdfNames.DecodeParms] = imageParms;

                    break;
                }
                case StubCollection.childMessage:
                case StubCollection.valuesID:
                    break;
            }

            if (currentMask != null && !this.maskNonOpaque)
            {
                currentMask.SetLength(0);
            }

            if ((currentMask != null && currentMask.Length > 0) || (this.rootCaption && this.currentMessage != null))
            {
                PdfCosStream maskDictionary = null;

                if (this.rootCaption)
                {
                    GroupFactory xMaskDictionary = new GroupFactory(this.activeOutput.ListDeployment, disposeStream);
                    xMaskDictionary.userDataLength += this.NavigatePane;

                    maskDictionary = xMaskDictionary;
                }
                else
                {
                    maskDictionary = new PdfCosStream();
                }

                maskDictionary[PdfNames.Width] = new PdfCosNumber(this.CleanPath);
                maskDictionary[PdfNames.Height] = new PdfCosNumber(this.AllocateDeployment);
                maskDictionary[PdfNames.BitsPerComponent] = new PdfCosNumber(8);
                maskDictionary[PdfNames.Subtype] = PdfNames.Image;
                maskDictionary[PdfNames.ColorSpace] = PdfNames.DeviceGray;
                maskDictionary[PdfNames.Filter] = PdfNames.FlateDecode;

                if (!this.rootCaption)
                {
                    maskDictionary.InternalStream = AssistantDesigner.ListDeployment(currentMask);
                }

                imageDictionary[PdfNames.SMask] = maskDictionary;
            }

            return imageDictionary;
        }

        private PdfBlockStream DisableComponent(Stream inputStream, ContextType metadata, Stream outputMask)
        {
            PdfBlockStream tmpBlockStream = new PdfBlockStream();
            int copyStep = 0;
            int splitStep = 0;
            int columnCount = CleanPath;
            bool nonOpaqueFound = false;
            
            int colorCount = metadata == ContextType.keywordsMap ? 3 : (metadata == ContextType.childMessage ? 4 : 1);
            copyStep = cancelHeader.Length * columnCount;
            splitStep = colorCount * columnCount;

            byte[] inBuf = new byte[copyStep];
            byte[] outBuf = new byte[splitStep];
           
            while (inputStream.Read(inBuf, 0, inBuf.Length) > 0)
            {
                for (int i = 0; i < columnCount; i++)
                {
                    Array.Copy(inBuf, i * cancelHeader.Length, outBuf, colorCount * i, colorCount);
                }

                if (outputMask != null)
                {
                    for (int i = 0; i < columnCount; i++)
                    {
                        outputMask.WriteByte(inBuf[(cancelHeader.Length * i) + colorCount]);
                        if (inBuf[(cancelHeader.Length * i) + colorCount] != 0xFF)
                        {
                            nonOpaqueFound = true;
                        }
                    }                                          
                }

                tmpBlockStream.Write(outBuf, 0, outBuf.Length);
            }

            if (nonOpaqueFound)
            {
                this.maskNonOpaque = true;
            }

            return tmpBlockStream;
        }

        private void EnableAddin(Stream inputStream, SelectionTable fencoder, long fd)
        {
            RemovePciture();

            if (this.valuesID == null)
            {
                return;
            }

            byte[] dataBuf = new byte[0x100000];
            byte[] pixelBuf = new byte[0x100000];
            byte[] mbuf = new byte[0x500000];
            MemoryStream ms = new MemoryStream(mbuf);

            DockingPaneAttribute pixelReader = new DockingPaneAttribute(ms, AspectQueue.rootCaption, OptionsOptions.wrapperCount);
            int readed = 0;

            switch (this.generatorHeader)
            {
                case StubCollection.rootCaption:
                    {
                        fencoder.ProcessProject.SearchServer((int)fd, 0);

                        for (int i = 0; i < this.valuesID.Length; i++)
                        {
                            inputStream.Seek(this.valuesID[i], SeekOrigin.Begin);                            
                            DomainSerializer bytesReader = new DomainSerializer(inputStream, this.addressCollection[i]);
                            readed = bytesReader.Read(dataBuf, 0, dataBuf.Length);

                            while (readed > 0)
                            {
                                if (this.currentMessage != null)
                                {   
                                    int pixelIndex = 0;
                                    for (int n = 0; n < readed; n += 4)
                                    {
                                        //copy RGB groups
                                        pixelBuf[pixelIndex++] = dataBuf[n + 0];
                                        pixelBuf[pixelIndex++] = dataBuf[n + 1];
                                        pixelBuf[pixelIndex++] = dataBuf[n + 2];
                                    }

                                    ms.Position = 0;
                                    pixelReader.RebuildToolbox(pixelBuf, 0, pixelIndex);

                                    fencoder.ProcessProject.JoinQueue(mbuf, 0, (int)ms.Position, fencoder.ListDeployment);
                                }
                                else
                                {
                                    ms.Position = 0;
                                    pixelReader.RebuildToolbox(dataBuf, 0, readed);
                                    fencoder.ProcessProject.JoinQueue(mbuf, 0, (int)ms.Position, fencoder.ListDeployment);
                                }

                                readed = bytesReader.Read(dataBuf, 0, dataBuf.Length);
                            }
                        }

                        //process remaining bits
                        ms.Position = 0;
                        pixelReader.GeneratePartition();
                        pixelReader.ShowFile();
                        fencoder.ProcessProject.JoinQueue(mbuf, 0, (int)ms.Position, fencoder.ListDeployment);
                        fencoder.ProcessProject.ConnectFunction(fencoder.ListDeployment);
                        break;
                    }
                case StubCollection.addressCollection:
                case StubCollection.wrapperCount:
                    {                        
                        byte[] outBuf = null;
                        long outCount = 0;
                        PdfMemoryStream outStream = new PdfMemoryStream(0x800000);//8MB output buffer                        
                        DockingPaneAttribute packBitsReader = new DockingPaneAttribute(outStream, AspectQueue.generatorHeader, OptionsOptions.wrapperCount);

                        fencoder.ProcessProject.SearchServer((int)fd, 0);

                        for (int i = 0; i < this.valuesID.Length; i++)
                        {
                            inputStream.Seek(this.valuesID[i], SeekOrigin.Begin);                            
                            DomainSerializer bytesReader = new DomainSerializer(inputStream, this.addressCollection[i]);
                            readed = bytesReader.Read(dataBuf, 0, dataBuf.Length);

                            while (readed > 0)
                            {
                                outStream.Position = 0;
                                packBitsReader.RebuildToolbox(dataBuf, 0, readed);
                                outBuf = outStream.Buffer;
                                outCount = outStream.Position;

                                if (this.currentMessage != null)
                                {
                                    int pixelIndex = 0;
                                    for (int n = 0; n < outCount; n += 4)
                                    {
                                        if (pixelIndex + 3 > pixelBuf.Length)
                                        {
                                            ms.Position = 0;
                                            pixelReader.RebuildToolbox(pixelBuf, 0, pixelIndex);
                                            fencoder.ProcessProject.JoinQueue(mbuf, 0, (int)ms.Position, fencoder.ListDeployment);
                                            pixelIndex = 0;
                                        }
                                        //copy RGB groups
                                        pixelBuf[pixelIndex++] = outBuf[n + 0];
                                        if (n + 1 < outCount)
                                        {
                                            pixelBuf[pixelIndex++] = outBuf[n + 1];
                                        }
                                        if (n + 2 < outCount)
                                        {
                                            pixelBuf[pixelIndex++] = outBuf[n + 2];
                                        }
                                    }

                                    ms.Position = 0;
                                    pixelReader.RebuildToolbox(pixelBuf, 0, pixelIndex);

                                    fencoder.ProcessProject.JoinQueue(mbuf, 0, (int)ms.Position, fencoder.ListDeployment);
                                }
                                else
                                {
                                    ms.Position = 0;
                                    pixelReader.RebuildToolbox(outBuf, 0, (int)outCount);
                                    fencoder.ProcessProject.JoinQueue(mbuf, 0, (int)ms.Position, fencoder.ListDeployment);
                                }

                                readed = bytesReader.Read(dataBuf, 0, dataBuf.Length);
                            }

                            outStream.Position = 0;
                            packBitsReader.GeneratePartition();
                            packBitsReader.ShowFile();

                            outBuf = outStream.Buffer;
                            outCount = outStream.Position;
                            if (outCount > 0)
                            {
                                if (this.currentMessage != null)
                                {
                                    int pixelIndex = 0;
                                    for (int n = 0; n < outCount; n += 4)
                                    {
                                        //copy RGB groups
                                        pixelBuf[pixelIndex++] = outBuf[n + 0];
                                        if (n + 1 < outCount)
                                        {
                                            pixelBuf[pixelIndex++] = outBuf[n + 1];
                                        }
                                        if (n + 2 < outCount)
                                        {
                                            pixelBuf[pixelIndex++] = outBuf[n + 2];
                                        }
                                    }

                                    ms.Position = 0;
                                    pixelReader.RebuildToolbox(pixelBuf, 0, pixelIndex);

                                    fencoder.ProcessProject.JoinQueue(mbuf, 0, (int)ms.Position, fencoder.ListDeployment);
                                }
                                else
                                {
                                    ms.Position = 0;
                                    pixelReader.RebuildToolbox(outBuf, 0, (int)outCount);
                                    fencoder.ProcessProject.JoinQueue(mbuf, 0, (int)ms.Position, fencoder.ListDeployment);
                                }
                            }
                        }

                        //process remaining bits
                        ms.Position = 0;
                        pixelReader.GeneratePartition();
                        pixelReader.ShowFile();
                        fencoder.ProcessProject.JoinQueue(mbuf, 0, (int)ms.Position, fencoder.ListDeployment);
                        fencoder.ProcessProject.ConnectFunction(fencoder.ListDeployment);
                        break;
                    }
                case StubCollection.activeOutput:
                    {
                        //buffer for field delta predictor inverter
                        MemoryStream ims = new MemoryStream(dataBuf);
                        PdfMemoryStream outStream = new PdfMemoryStream(0x800000);
                        DomainInfo flatePredictorDecoder = new DomainInfo(null, true);
                        byte[] outBuf = null;
                        long outCount = 0;

                        //for field delta prediction the value of each row is calculated seperately
                        int[] fpPredictors = new int[4];//fp prediction value for color channel
                        int inBytes = 0;
                        int fpChannelIndex = 0;
                        //set per colorspace below
                        int fpStride = 0;

                            //special handle to stride size
                        switch (this.keywordsMap)
                        {
                            case ContextType.keywordsMap:
                                fpStride = 3;
                                break;
                            case ContextType.childMessage:
                                fpStride = 4;
                                break;
                            default:
                                fpStride = 1;
                                break;
                        }

                            //add 1 to stride if we have transparency channel
                        if (this.currentMessage != null)
                        {
                            fpStride++;
                        }

                        int ImageWidth = this.CleanPath;

                        fencoder.ProcessProject.SearchServer((int)fd, 0);

                        for (int i = 0; i < this.valuesID.Length; i++)
                        {
                                //cleanly rest the fp predictors and in flatePredictorDecoder fields
                            fpPredictors[0] = fpPredictors[1] = fpPredictors[2] = fpPredictors[3] = 0;
                            inBytes = 0;
                            fpChannelIndex = 0;
                            flatePredictorDecoder.ListDeployment(null, true);
                            flatePredictorDecoder.CloneReference();

                            inputStream.Seek(this.valuesID[i], SeekOrigin.Begin);                            
                            DomainSerializer bytesReader = new DomainSerializer(inputStream, this.addressCollection[i]);
                            readed = bytesReader.Read(dataBuf, 0, dataBuf.Length);

                            while (readed > 0)
                            {
                                ims.Position = 0;

                                outStream.Position = 0;
                                flatePredictorDecoder.ProcessProject();
                                flatePredictorDecoder.EnableXmlFile(ims, outStream);

                                outBuf = outStream.Buffer;
                                outCount = outStream.Position;

                                    //process fp, theoretically there is no filter which will produce multiple filter-blocks so fp is not reset at new block
                                if (this.filterToken == 2)
                                {
                                    for (int n = 0; n < outCount; n++)
                                    {
                                        fpChannelIndex = n % fpStride;
                                        outBuf[n] = (byte)((outBuf[n] + fpPredictors[fpChannelIndex]) % 256);
                                        fpPredictors[fpChannelIndex] = outBuf[n];
                                        inBytes++;

                                            //check and end fp if the end of the line (row) is reached
                                        inBytes %= (ImageWidth * fpStride);

                                        if (inBytes == 0)
                                        {
                                                //reset fp predictions on new row
                                            fpPredictors[0] = fpPredictors[1] = fpPredictors[2] = fpPredictors[3] = 0;
                                            inBytes = 0;
                                            fpChannelIndex = 0;
                                        }
                                    }
                                }

                                if (this.currentMessage != null)
                                {
                                    int pixelIndex = 0;
                                    for (int n = 0; n < outCount; n += 4)
                                    {
                                        if (pixelIndex + 3 > pixelBuf.Length)
                                        {
                                            ms.Position = 0;
                                            pixelReader.RebuildToolbox(pixelBuf, 0, pixelIndex);
                                            fencoder.ProcessProject.JoinQueue(mbuf, 0, (int)ms.Position, fencoder.ListDeployment);
                                            pixelIndex = 0;
                                        }
                                            //copy RGB groups
                                        pixelBuf[pixelIndex++] = outBuf[n + 0];
                                        if (n + 1 < outCount)
                                        {
                                            pixelBuf[pixelIndex++] = outBuf[n + 1];
                                        }
                                        if (n + 2 < outCount)
                                        {
                                            pixelBuf[pixelIndex++] = outBuf[n + 2];
                                        }
                                    }

                                    ms.Position = 0;
                                    pixelReader.RebuildToolbox(pixelBuf, 0, pixelIndex);

                                    fencoder.ProcessProject.JoinQueue(mbuf, 0, (int)ms.Position, fencoder.ListDeployment);
                                }
                                else
                                {
                                    ms.Position = 0;
                                    pixelReader.RebuildToolbox(outBuf, 0, (int)outCount);
                                    fencoder.ProcessProject.JoinQueue(mbuf, 0, (int)ms.Position, fencoder.ListDeployment);
                                }

                                readed = bytesReader.Read(dataBuf, 0, dataBuf.Length);
                            }
                        }

                            //process remaining bits
                        ms.Position = 0;
                        pixelReader.GeneratePartition();
                        pixelReader.ShowFile();
                        fencoder.ProcessProject.JoinQueue(mbuf, 0, (int)ms.Position, fencoder.ListDeployment);
                        fencoder.ProcessProject.ConnectFunction(fencoder.ListDeployment);
                        break;
                    }
            }
        }

        private void NavigatePane(Stream inputStream, SelectionTable fencoder, long fd)
        {      
            if (this.valuesID == null)
            {
                RemovePciture();
            }

            if (this.valuesID == null)
            {
                return;
            }

            byte[] dataBuf = new byte[0x10000];
            byte[] pixelBuf = new byte[0x10000];
            int pixels = 0;
            byte[] mbuf = new byte[0x15F90];
            MemoryStream ms = new MemoryStream(mbuf);
            
            DockingPaneAttribute pixelReader = 
            new DockingPaneAttribute (ms, AspectQueue.rootCaption, OptionsOptions.wrapperCount);
            int readed = 0;
            
            switch (this.generatorHeader)
            {
                case StubCollection.rootCaption:
                    {
                        fencoder.ProcessProject.SearchServer((int)fd, 0);

                        for (int i = 0; i < this.valuesID.Length; i++)
                        {
                            inputStream.Seek(this.valuesID[i], SeekOrigin.Begin);                            
                            DomainSerializer bytesReader = new DomainSerializer(inputStream, this.addressCollection[i]);
                            readed = bytesReader.Read(dataBuf, 0, dataBuf.Length);

                            while (readed > 0)
                            {
                                pixels = 0;
                                for (int n = 0; n < readed; n += 4)
                                {
                                    //read alpha components only
                                    pixelBuf[pixels++] = dataBuf[n + 3];
                                }

                                ms.Position = 0;
                                pixelReader.RebuildToolbox(pixelBuf, 0, pixels);

                                fencoder.ProcessProject.JoinQueue(mbuf, 0, (int)ms.Position, fencoder.ListDeployment);

                                readed = bytesReader.Read(dataBuf, 0, dataBuf.Length);
                            }
                        }

                        //process remaining bits
                        ms.Position = 0;
                        pixelReader.GeneratePartition();
                        pixelReader.ShowFile();
                        fencoder.ProcessProject.JoinQueue(mbuf, 0, (int)ms.Position, fencoder.ListDeployment);
                        fencoder.ProcessProject.ConnectFunction(fencoder.ListDeployment);
                        break;
                    }
                case StubCollection.addressCollection:
                case StubCollection.wrapperCount:
                    {                      
                        byte[] outBuf = null;
                        long outCount = 0;
                        PdfMemoryStream outStream = new PdfMemoryStream(0x800000);//8MB output buffer                        
                        DockingPaneAttribute packBitsReader = new DockingPaneAttribute(outStream, AspectQueue.generatorHeader, OptionsOptions.wrapperCount);

                        fencoder.ProcessProject.SearchServer((int)fd, 0);

                        for (int i = 0; i < this.valuesID.Length; i++)
                        {
                            inputStream.Seek(this.valuesID[i], SeekOrigin.Begin);                            
                            DomainSerializer bytesReader = new DomainSerializer(inputStream, this.addressCollection[i]);
                            readed = bytesReader.Read(dataBuf, 0, dataBuf.Length);

                            while (readed > 0)
                            {
                                outStream.Position = 0;
                                packBitsReader.RebuildToolbox(dataBuf, 0, readed);
                                outBuf = outStream.Buffer;
                                outCount = outStream.Position;

                                pixels = 0;
                                for (int n = 0; n < outCount; n += 4)
                                {
                                    if (pixels == pixelBuf.Length)
                                    {
                                        ms.Position = 0;
                                        pixelReader.RebuildToolbox(pixelBuf, 0, pixels);
                                        fencoder.ProcessProject.JoinQueue(mbuf, 0, (int)ms.Position, fencoder.ListDeployment);
                                        pixels = 0;
                                    }
                                    if (n + 3 < outCount)
                                    {
                                        //read alpha components only
                                        pixelBuf[pixels++] = outBuf[n + 3];
                                    }
                                }

                                ms.Position = 0;
                                pixelReader.RebuildToolbox(pixelBuf, 0, pixels);

                                fencoder.ProcessProject.JoinQueue(mbuf, 0, (int)ms.Position, fencoder.ListDeployment);

                                readed = bytesReader.Read(dataBuf, 0, dataBuf.Length);
                            }

                            outStream.Position = 0;
                            packBitsReader.GeneratePartition();
                            packBitsReader.ShowFile();

                            outBuf = outStream.Buffer;
                            outCount = outStream.Position;
                            if (outCount > 0)
                            {
                                pixels = 0;
                                for (int n = 0; n < outCount; n += 4)
                                {
                                    if (n + 3 < outCount)
                                    {
                                        //read alpha components only
                                        pixelBuf[pixels++] = outBuf[n + 3];
                                    }
                                }

                                ms.Position = 0;
                                pixelReader.RebuildToolbox(pixelBuf, 0, pixels);

                                fencoder.ProcessProject.JoinQueue(mbuf, 0, (int)ms.Position, fencoder.ListDeployment);
                            }
                        }

                        //process remaining bits
                        ms.Position = 0;
                        pixelReader.GeneratePartition();
                        pixelReader.ShowFile();
                        fencoder.ProcessProject.JoinQueue(mbuf, 0, (int)ms.Position, fencoder.ListDeployment);
                        fencoder.ProcessProject.ConnectFunction(fencoder.ListDeployment);
                        break;
                    }
                case StubCollection.activeOutput:
                    {                     
                        //buffer for field delta predictor inverter
                        MemoryStream ims = new MemoryStream(dataBuf);
                        PdfMemoryStream outStream = new PdfMemoryStream(0x800000);
                        DomainInfo flatePredictorDecoder = new DomainInfo(null, true);
                        byte[] outBuf = null;
                        long outCount = 0;

                        //for field delta prediction the value of each row is calculated seperately
                        int[] fpPredictors = new int[4];//fp prediction value for color channel
                        int inBytes = 0;
                        int fpChannelIndex = 0;
                        int fpStride = 3;
                        //add 1 to stride if we have transparency channel
                        if (this.currentMessage != null)
                        {
                            fpStride++;
                        }

                        int ImageWidth = this.CleanPath;

                        fencoder.ProcessProject.SearchServer((int)fd, 0);

                        for (int i = 0; i < this.valuesID.Length; i++)
                        {
                            //cleanly rest the fp predictors and in flatePredictorDecoder fields
                            fpPredictors[0] = fpPredictors[1] = fpPredictors[2] = fpPredictors[3] = 0;
                            inBytes = 0;
                            fpChannelIndex = 0;
                            flatePredictorDecoder.ListDeployment(null, true);
                            flatePredictorDecoder.CloneReference();

                            inputStream.Seek(this.valuesID[i], SeekOrigin.Begin);                            
                            DomainSerializer bytesReader = new DomainSerializer(inputStream, this.addressCollection[i]);
                            readed = bytesReader.Read(dataBuf, 0, dataBuf.Length);

                            while (readed > 0)
                            {
                                ims.Position = 0;
                                outStream.Position = 0;
                                flatePredictorDecoder.EnableXmlFile(ims, outStream);

                                outBuf = outStream.Buffer;
                                outCount = outStream.Position;

                                    //process fp, theoretically there is no filter which will produce multiple filter-blocks so fp is not reset at new block
                                if (this.filterToken == 2)
                                {
                                    for (int n = 0; n < outCount; n++)
                                    {
                                        fpChannelIndex = n % fpStride;
                                        outBuf[n] = (byte)((outBuf[n] + fpPredictors[fpChannelIndex]) % 256);
                                        fpPredictors[fpChannelIndex] = outBuf[n];
                                        inBytes++;

                                            //check and end fp if the end of the line (row) is reached
                                        inBytes %= (ImageWidth * fpStride);

                                        if (inBytes == 0)
                                        {
                                                //reset fp predictions on new row
                                            fpPredictors[0] = fpPredictors[1] = fpPredictors[2] = fpPredictors[3] = 0;
                                            inBytes = 0;
                                            fpChannelIndex = 0;
                                        }
                                    }
                                }
                                pixels = 0;
                                for (int n = 0; n < outCount; n += 4)
                                {
                                    if (pixels == pixelBuf.Length)
                                    {
                                        ms.Position = 0;
                                        pixelReader.RebuildToolbox(pixelBuf, 0, pixels);
                                        fencoder.ProcessProject.JoinQueue(mbuf, 0, (int)ms.Position, fencoder.ListDeployment);
                                        pixels = 0;
                                    }
                                    if (n + 3 < outCount)
                                    {
                                        //read alpha components only
                                        pixelBuf[pixels++] = outBuf[n + 3];
                                    }
                                }

                                ms.Position = 0;
                                pixelReader.RebuildToolbox(pixelBuf, 0, pixels);

                                fencoder.ProcessProject.JoinQueue(mbuf, 0, (int)ms.Position, fencoder.ListDeployment);

                                readed = bytesReader.Read(dataBuf, 0, dataBuf.Length);
                            }
                        }

                            //process remaining bits
                        ms.Position = 0;
                        pixelReader.GeneratePartition();
                        pixelReader.ShowFile();
                        fencoder.ProcessProject.JoinQueue(mbuf, 0, (int)ms.Position, fencoder.ListDeployment);
                        fencoder.ProcessProject.ConnectFunction(fencoder.ListDeployment);
                        break;
                    }
            }
        }
    }
}

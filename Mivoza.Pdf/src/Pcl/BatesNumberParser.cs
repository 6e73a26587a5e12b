using System;
using System.Collections.Generic;
using System.Linq;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Operators;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Pcl
{
    /// <summary>
    /// Content parser with two modes: collecting Bates number strings from /BatesN marked content
    /// (including nested form XObjects), or copying the content stream to outputStream with /BatesN
    /// marked sections left out.
    /// </summary>
    internal class BatesNumberParser : PdfContentParser
    {
        List<string> batesNumbers;
        internal BatesNumberParser()
        {
            batesNumbers = new List<string>();
            outputStream = new PdfBlockStream();
            // Copy chunk size; operators longer than this are copied in several reads.
            copyBuffer = new byte[16384];
            // Depth of marked-content nesting inside the current /BatesN section; 0 means outside
            // any such section.
            batesNestingLevel = 0;
            // Stream offset of the operator that opened the current /BatesN section, or -1 when
            // none is open.
            batesStartIndex = -1;
        }
        private bool copyMode;
        internal bool CopyMode
        {
            get { return this.copyMode; }
            set { this.copyMode = value; }
        }
        private PdfBlockStream outputStream;
        internal PdfBlockStream OutputStream
        {
            get { return this.outputStream; }
            set { this.outputStream = value; }
        }
        internal List<string> BatesNumbers
        { get { return this.batesNumbers; } }
        private byte[] copyBuffer;
        private int batesNestingLevel;
        private long batesStartIndex;
        /// <summary>
        /// CopyMode selects the mode: true copies the content, false collects Bates numbers.
        /// </summary>
        public override void HandleOperator(PdfContentStreamOperatorType op, double[] doubleOperands, List<PdfCosObject> objectOperands)
        {
            if (this.copyMode)
		{
			this.CopyWithoutBatesNumbers(op, doubleOperands, objectOperands);
		}
		else
		{
			this.CollectBatesNumbers(op, doubleOperands, objectOperands);
		}
        }
        internal void CollectBatesNumbers(PdfContentStreamOperatorType op, double[] doubleOperands, List<PdfCosObject> objectOperands)
        {
            if (op == PdfContentStreamOperatorType.DisplayXObject)
            {
                PdfCosName name = objectOperands[0] as PdfCosName;
                // The form is looked up in this parser's context resources, so the context must be
                // set before parsing.
                PdfCosStream xObject = this.FindXObjectInResources(this.context as PdfCosDictionary, name);
                if (xObject != null)
                {
                    string subType = xObject.GetKeyValueAsString("/Subtype", "");
                    if (subType == "/Form")
                    {
                        BatesNumberParser nextParser = new BatesNumberParser();
                        // The form's Parent is pointed at the current context for the nested parse
                        // and cleared afterwards, so the stored XObject is not left with a link to
                        // this page.
                        xObject[PdfNames.Parent] = this.context as PdfCosDictionary;
                        nextParser.Context = xObject;
                        // The nested parser uses the same mode, but only its Bates numbers are
                        // merged back; in copy mode its output stream is discarded.
                        nextParser.CopyMode = this.copyMode;
                        nextParser.ParseContent(xObject.DecodedStream, false, true);
                        xObject[PdfNames.Parent] = null;
                        // Numbers from the form are appended after those already found, keeping
                        // document order.
                        for (int i = 0; i < nextParser.BatesNumbers.Count; i++)
                        {
                            this.batesNumbers.Add(nextParser.BatesNumbers[i]);
                        }
                        return;
                    }
                }
            }
            else if (op == PdfContentStreamOperatorType.BeginImage)
            {
                // Inline image data is raw bytes that the tokenizer cannot parse, so it is skipped
                // by scanning for the end-of-image marker.
                this.lexer.ParseDictionary(this.workBuffer, 0, 0);
                int current = this.lexer.Stream.ReadByte();
                // A CR LF pair after the image-data operator is taken as one separator, so the
                // first data byte is read after it.
                if (current == 13 && this.lexer.Stream.Peek() == 10) current = this.lexer.Stream.ReadByte();
                int previous = 0;
                while (current != -1)
                {
                    if (current == 69)
                    {
                        current = this.lexer.Stream.ReadByte();
                        // The byte pair is only taken as the end marker when a delimiter follows;
                        // a match inside binary data is skipped unless a delimiter, '>' or '~'
                        // comes just before it, which is how hex and ASCII85 encoded data end.
                        if (current == 73 && PdfUtils.IsWhiteSpace(this.lexer.Stream.Peek()))
                        {
                            if (PdfUtils.IsWhiteSpace(previous) || previous == 62) return;
                            if (previous == 126) return;
                        }
                    }
                    previous = current;
                    current = this.lexer.Stream.ReadByte();
                }
                // If the stream ends without a marker, parsing just returns with the rest
                // consumed.
                return;
            }
            else if (op == PdfContentStreamOperatorType.BeginMarkedContentPropertyList && objectOperands.Count > 1)
            {
                PdfCosDictionary propertyList = objectOperands[1] as PdfCosDictionary;
                if (propertyList != null)
                {
                    string groupType = propertyList.GetKeyValueAsString("/Subtype", "");
                    // Only property lists whose Subtype is /BatesN count; an empty /Contents adds
                    // nothing.
                    if (groupType == "/BatesN")
                    {
                        string nState = propertyList.GetKeyValueAsString("/Contents", "");
                        if (nState != "")
                        {
                            this.batesNumbers.Add(nState);
                        }
                    }
                }
            }
        }
        internal void CopyWithoutBatesNumbers(PdfContentStreamOperatorType op, double[] doubleOperands, List<PdfCosObject> objectOperands)
        {
            // Byte length of the operator and its operands in the source, used to copy it
            // verbatim.
            long length = this.operatorEndIndex - this.operatorStartIndex;
            if (op == PdfContentStreamOperatorType.BeginMarkedContentPropertyList)
            {
                // Inside a Bates section every nested BDC or BMC raises the depth so that the
                // matching EMC closes the right level.
                if (this.batesNestingLevel > 0)
                {
                    ++this.batesNestingLevel;
                }
                else if (objectOperands.Count > 1)
                {
                    PdfCosDictionary propertyList = objectOperands[1] as PdfCosDictionary;
                    if (propertyList != null)
                    {
                        string subType = propertyList.GetKeyValueAsString("/Subtype", "");
                        if (subType == "/BatesN")
                        {
                            ++this.batesNestingLevel;
                            // Remembered so that the closing EMC of this section can be told apart
                            // from an ordinary EMC.
                            this.batesStartIndex = this.operatorStartIndex;
                        }
                    }
                }
            }
            else if (op == PdfContentStreamOperatorType.BeginMarkedContent)
            {
                if (this.batesNestingLevel > 0)
                {
                    ++this.batesNestingLevel;
                }
            }
            else if (op == PdfContentStreamOperatorType.EndMarkedContent)
            {
                if (this.batesNestingLevel > 0)
                {
                    --this.batesNestingLevel;
                }
            }
            // Operators are written only outside Bates sections, so the whole section, its BDC
            // included, is dropped.
            if (this.batesNestingLevel == 0)
            {
                // The EMC that closes a Bates section (batesStartIndex set) is also dropped, since
                // the depth is already 0 by then; any other EMC is copied.
                if (op != PdfContentStreamOperatorType.EndMarkedContent || (op == PdfContentStreamOperatorType.EndMarkedContent && this.batesStartIndex < 0))
                {
                    base.HandleOperator(op, doubleOperands, objectOperands);
                    // The base handler may move the read position, so it is reset to the operator
                    // start before copying its bytes.
                    this.lexer.Stream.Position = this.operatorStartIndex;
                    while (length > 0)
                    {
                        int l = (int)Math.Min(length, (long)copyBuffer.Length);
                        l = this.lexer.Stream.Read(copyBuffer, 0, l);
                        this.outputStream.Write(copyBuffer, 0, l);
                        length -= l;
                    }
                }
                if (op == PdfContentStreamOperatorType.EndMarkedContent && batesStartIndex >= 0)
                {
                    // Resetting here makes later EMCs at depth 0 get copied again.
                    batesStartIndex = -1;
                }
            }
        }
    }
}

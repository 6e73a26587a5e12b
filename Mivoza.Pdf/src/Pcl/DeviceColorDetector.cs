using System.Collections.Generic;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics.Operators;

namespace Mivoza.Pdf.Pcl
{
    /// <summary>
    /// Walks a content stream, following form XObjects, and records whether the content uses device
    /// RGB, CMYK or gray colour.
    /// </summary>
    internal class DeviceColorDetector : PdfContentParser
    {
        bool usesDeviceRgb;
        bool usesDeviceCmyk;
        bool usesDeviceGray;
        /// <summary>
        /// This list is shared with nested detectors to track the forms currently being parsed, so
        /// a form that draws itself, directly or through others, is not entered again.
        /// </summary>
        List<PdfCosStream> openForms = new List<PdfCosStream>();

        internal DeviceColorDetector()
        { }

        private bool IsFormOpen(PdfCosStream form)
        {
            foreach (PdfCosStream open in this.openForms)
            {
                // Compares by reference, because the same stream object can be reached under
                // different names.
                if (object.ReferenceEquals(open, form))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// True when RGB device colour was seen. Form results are merged in with OR.
        /// </summary>
        internal bool UsesDeviceRgb
        {
            get { return this.usesDeviceRgb; }
        }

        internal bool UsesDeviceCmyk
        {
            get { return this.usesDeviceCmyk; }
        }

        internal bool UsesDeviceGray
        {
            get { return this.usesDeviceGray; }
        }

        public override void HandleOperator(PdfContentStreamOperatorType op, double[] doubleOperands, List<PdfCosObject> objectOperands)
        {
            if (op == PdfContentStreamOperatorType.DisplayXObject)
            {
                PdfCosName name = objectOperands[0] as PdfCosName;
                PdfCosStream xObject = this.FindXObjectInResources(this.context as PdfCosDictionary, name);
                if (xObject != null)
                {
                    string subtype = xObject.GetKeyValueAsString("/Subtype", "");
                    // Only Form XObjects are followed. Image and other subtypes are ignored, and a
                    // form already on the open list is skipped to stop endless recursion.
                    if (subtype == "/Form" && !this.IsFormOpen(xObject))
                    {
                        DeviceColorDetector detector = new DeviceColorDetector();
                        detector.openForms = this.openForms;

                        this.openForms.Add(xObject);
                        // Parent is set for the duration of the parse so that resource lookups
                        // inside the form can fall back to the enclosing context, and it is
                        // cleared afterwards. Add and RemoveAt act as a stack and must stay
                        // paired.
                        xObject[PdfNames.Parent] = this.context as PdfCosDictionary;
                        detector.Context = xObject;
                        detector.ParseContent(xObject.DecodedStream, false, true);
                        xObject[PdfNames.Parent] = null;
                        this.openForms.RemoveAt(this.openForms.Count - 1);

                        this.usesDeviceRgb = this.usesDeviceRgb || detector.UsesDeviceRgb;
                        this.usesDeviceCmyk = this.usesDeviceCmyk || detector.UsesDeviceCmyk;
                        this.usesDeviceGray = this.usesDeviceGray || detector.UsesDeviceGray;
                    }
                }
            }
            else if (op == PdfContentStreamOperatorType.BeginImage)
            {
                // Inline image data is binary and cannot be tokenised. It is skipped by scanning
                // raw bytes for the end marker.
                this.lexer.ParseDictionary(this.workBuffer, 0, 0);
                int letter = this.lexer.Stream.ReadByte();
                // A CR LF pair after the start marker counts as one separator.
                if (letter == '\r' && this.lexer.Stream.Peek() == '\n')
                {
                    letter = this.lexer.Stream.ReadByte();
                }

                int loop = 0;
                while (letter != -1)
                {
                    if (letter == 'E')
                    {
                        letter = this.lexer.Stream.ReadByte();
                        if (letter == 'I')
                        {
                            // "EI" counts as the end only when followed by a byte that
                            // IsWhiteSpace accepts, and when the byte before E passes the same
                            // check or is 0x3e, so that EI bytes inside the image data are not
                            // taken as the end.
                            if (PdfUtils.IsWhiteSpace(this.lexer.Stream.Peek()))
                            {
                                if (PdfUtils.IsWhiteSpace(loop) || loop == 0x3e)
                                {
                                    break;
                                }
                                else if (loop == 0x7e)
                                {
                                    // After the byte 0x7e, the whole operator handling stops
                                    // instead of leaving the loop. Reaching end of stream also
                                    // ends the scan quietly.
                                    return;
                                }
                            }
                        }
                    }

                    loop = letter;
                    letter = this.lexer.Stream.ReadByte();
                }
            }
            else if (op == PdfContentStreamOperatorType.SetStrokeColorSpace)
            {
                PdfCosName name = objectOperands[0] as PdfCosName;

                // The name operand is dereferenced without a null check, so an operand that is not
                // a name throws.
                this.usesDeviceRgb = this.usesDeviceRgb || name.Value == "/DeviceRGB";
                this.usesDeviceCmyk = this.usesDeviceCmyk || name.Value == "/DeviceCMYK";
                this.usesDeviceGray = this.usesDeviceGray || name.Value == "/DeviceGray";
            }
            else if (op == PdfContentStreamOperatorType.SetFillColorSpace)
            {
                PdfCosName name = objectOperands[0] as PdfCosName;
                this.usesDeviceRgb = this.usesDeviceRgb || name.Value == "/DeviceRGB";
                this.usesDeviceCmyk = this.usesDeviceCmyk || name.Value == "/DeviceCMYK";
                this.usesDeviceGray = this.usesDeviceGray || name.Value == "/DeviceGray";
            }
            else if (op == PdfContentStreamOperatorType.SetRgbStroke || op == PdfContentStreamOperatorType.SetRgbFill)
            {
                // The rg and RG family imply device RGB without any colour space operator.
                this.usesDeviceRgb = true;
            }
            else if (op == PdfContentStreamOperatorType.SetCmykStroke || op == PdfContentStreamOperatorType.SetCmykFill)
            {
                this.usesDeviceCmyk = true;
            }
            else if (op == PdfContentStreamOperatorType.SetGrayStroke || op == PdfContentStreamOperatorType.SetGrayFill)
            {
                this.usesDeviceGray = true;
            }
        }
    }
}

/*
 * Base for two-dimensional barcodes whose payload may be raw bytes rather than text, with smaller
 * default module sizes than the base class.
 */
namespace Mivoza.Pdf.Graphics
{
    public abstract class Pdf2DBarcode : PdfBarcode
    {
        protected byte[] binaryData;
        
        public Pdf2DBarcode()
        {
            data = null;
            xDimension = 0.8640000224113464D;
            yDimension = 9.0D;
        }

        public byte[] BinaryData
        {
            get
            {
                return binaryData;
            }
            set
            {
                binaryData = value;
            }
        }

        /// <summary>
        /// BinaryData takes priority over Data, which is encoded with WinAnsiEncoding only when no
        /// bytes are set; null results when neither is set.
        /// </summary>
        protected byte[] GetData()
        {
            if (binaryData != null)
            {
                return binaryData;
            }

            if (data != null)
            {
                return Pcl.WinAnsiEncoding.Instance.Encode(data);
            }

            return null;
        }

        protected internal override bool ValidateData(string rawData)
        {
            return true;
        }
    }
}

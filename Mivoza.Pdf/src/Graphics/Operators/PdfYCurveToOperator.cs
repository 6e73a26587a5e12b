/*
 * Holds four coordinates, X1, Y1, X3 and Y3, for a curve operator and writes them ahead of the
 * base Write; it carries no X2 or Y2.
 */
using System.IO;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Graphics.Operators
{
    public class PdfYCurveToOperator : PdfContentStreamOperator
    {
        private double x1;

        private double y1;

        private double x3;

        private double y3;

        public PdfYCurveToOperator()
            : base(PdfContentStreamOperatorType.YCurveTo)
        {

        }

        public PdfYCurveToOperator(double x1, double y1, double x3, double y3)
            : base(PdfContentStreamOperatorType.YCurveTo)
        {
            this.x1 = x1;
            this.y1 = y1;
            this.x3 = x3;
            this.y3 = y3;
        }

        public double X1 
        {
            get { return this.x1; }
            set { this.x1 = value; } 
        }

        public double Y1 
        {
            get { return this.y1; }
            set { this.y1 = value; } 
        }

        public double X3 
        {
            get { return this.x3; }
            set { this.x3 = value; } 
        }

        public double Y3 
        {
            get { return this.y3; }
            set { this.y3 = value; } 
        }

        internal override void Write(Stream stream)
        {
            // Always writes, in the order x1, y1, x3, y3. Values left unset by the parameterless
            // constructor go out as zeros; for example, setting only X3 = 10 and Y3 = 20 writes 0
            // 0 10 20.
            ContentStreamWriter.WriteNumbers(stream, this.x1, this.y1, this.x3, this.y3);
            base.Write(stream);
        }
    }
}

/*
 * Holds four coordinates, X2, Y2, X3 and Y3, for a curve operator and writes them to a content
 * stream ahead of the base Write. There is no X1 or Y1 here; these two points are all this
 * operator carries.
 */
using System.IO;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Graphics.Operators
{
    public class PdfVCurveToOperator : PdfContentStreamOperator
    {
        private double x2;

        private double y2;

        private double x3;

        private double y3;

        public PdfVCurveToOperator()
            : base(PdfContentStreamOperatorType.VCurveTo)
        {

        }

        public PdfVCurveToOperator(double x2, double y2, double x3, double y3)
            : base(PdfContentStreamOperatorType.VCurveTo)
        {
            this.x2 = x2;
            this.y2 = y2;
            this.x3 = x3;
            this.y3 = y3;
        }

        public double X2 
        {
            get { return this.x2; }
            set { this.x2 = value; } 
        }

        public double Y2 
        {
            get { return this.y2; }
            set { this.y2 = value; } 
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
            // Unlike the text operators, Write has no guard, so a parameterless instance writes 0
            // 0 0 0. The numbers go out in field order: x2, y2, x3, y3.
            ContentStreamWriter.WriteNumbers(stream, this.x2, this.y2, this.x3, this.y3);
            base.Write(stream);
        }
    }
}

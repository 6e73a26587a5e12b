/*
 * Stores the origin and size operands of a rectangle operator and writes them as four numbers
 * before the base.Write output.
 */
using System.IO;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Graphics.Operators
{
    public class PdfRectangleOperator : PdfContentStreamOperator
    {
        public PdfRectangleOperator() : base(PdfContentStreamOperatorType.Rectangle)
        {
        }

        /// <summary>
        /// Width and height are not validated, so negative or zero sizes are stored and written
        /// unchanged.
        /// </summary>
        public PdfRectangleOperator(double x, double y, double width, double height)
            : base(PdfContentStreamOperatorType.Rectangle)
        {
            m_x = x;
            m_y = y;
            m_width = width;
            m_height = height;
        }

        public double X
        {
            get { return m_x; }
            set { m_x = value; }
        }

        public double Y
        {
            get { return m_y; }
            set { m_y = value; }
        }

        public double Width
        {
            get { return m_width; }
            set { m_width = value; }
        }

        public double Height
        {
            get { return m_height; }
            set { m_height = value; }
        }

        internal override void Write(Stream stream)
        {
            // Operand order is x y width height. For example, 10, 20, 100, 50 describes a box
            // whose corners are (10, 20) and (110, 70).
            ContentStreamWriter.WriteNumbers(stream , m_x, m_y, m_width, m_height);

            base.Write(stream);
        }

        double m_x;

        double m_y;

        double m_width;

        double m_height;
    }
}

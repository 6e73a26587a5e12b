using System;
using System.Text;

namespace Mivoza.Pdf.Pcl
{
    /// <summary>
    /// Bit matrix stored row by row. Each row starts on a fresh int, so rows never share a word.
    /// </summary>
    internal sealed class BitMatrix
    {
        internal int width;
        
        internal int height;

        internal int rowSize; // row stride in ints

        /// <summary>
        /// <para>Represents all of the bits in a two-dimensional array. Each row begins 
        /// at a new index into the array.</para> 
        /// </summary>
        internal int[] bits;

        /// <summary>
        ///  Creates an empty square matrix having <code>dimension</code>x<code>dimension</code> cells.
        /// </summary>
        /// <param name="dimension">The number of rows and columns in the matrix.</param>
        internal BitMatrix(int dimension)
            : this(dimension, dimension)
        {
        }

        /// <summary>
        /// Creates an empty rectangular matrix having <code>width</code> columns and <code>height</code> rows.
        /// </summary>
        /// <param name="width">The number of columns in the matrix.</param>
        /// <param name="height">The number of rows in the matrix.</param>
        internal BitMatrix(int width, int height)
        {
            if (width < 1 || height < 1)
                throw new ArgumentException("Width and Height cannot be less than zero.");
            this.width = width;
            this.height = height;
            // Width rounded up to whole ints: width 33 gives 2 ints per row.
            int stride = width >> 5;
            if ((width & 0x1f) != 0)
                stride++; // w/32 rounded up
            rowSize = stride;
            this.bits = new int[stride * height];
        }

        /// <summary>
        /// Retuns value of a bit at a given location.
        /// </summary>
        /// <param name="x">The column to select.</param>
        /// <param name="y">The row to select.</param>
        /// <returns>value of this.bits[x, y]</returns>
        internal bool Get(int x, int y)
        {
            // Within a row, x uses the same least-significant-first order as BitVector.
            int offset = y * rowSize + (x >> 5);
            return ((bits[offset] >> (x & 0x1f)) & 1) != 0;
        }

        /// <summary>
        /// Sets a cell value to 1.
        /// </summary>
        /// <param name="x">The column to set.</param>
        /// <param name="y">The row to set.</param>
        internal void Set(int x, int y)
        {
            int offset = y * rowSize + (x >> 5);
            bits[offset] |= 1 << (x & 0x1f);
        }

        /// <summary>
        /// Flips the value of a cell.
        /// </summary>
        /// <param name="x">The column to set.</param>
        /// <param name="y">The row to set.</param>
        internal void Flip(int x, int y)
        {
            int offset = y * rowSize + (x >> 5);
            bits[offset] ^= 1 << (x & 0x1f);
        }

        /// <summary>
        /// Clears the matrix.
        /// </summary>
        internal void Clear()
        {
            for (int i = bits.Length, j = 0; j < i; j++)
                bits[j] = 0;
        }

        /// <summary>
        /// Sets a square region of the matrix to 1.
        /// </summary>
        /// <param name="left">The horizontal position to begin at (inclusive).</param>
        /// <param name="top">The vertical position to begin at (inclusive).</param>
        /// <param name="width">The width of the region.</param>
        /// <param name="height">The height of the region.</param>
        internal void SetRegion(int left, int top, int width, int height)
        {
            if (top < 0 || left < 0)
                throw new ArgumentException("Left and top must be greater than 0.");
            if (height < 1 || width < 1)
                throw new ArgumentException("Height and Width must greater than 1");              
            // right and bottom are exclusive.
            int right = left + width;
            int bottom = top + height;
            if (bottom > this.height || right > this.width)
                throw new ArgumentException("Region does not fit the matrix");                
            for (int y = top; y < bottom; y++)
            {
                int offset = y * this.rowSize;
                for (int x = left; x < right; x++)
                    this.bits[offset + (x >> 5)] |= 1 << (x & 0x1f);                    
            }            
        }

        /// <summary>
        /// Converts a row into a strem of bytes.
        /// </summary>
        /// <param name="y">The selected row.</param>
        /// <param name="row">An array which will be populated with row values.</param>
        /// <returns>The modified row.</returns>
        internal BitVector GetRow(int y, BitVector row)
        {
            // A supplied row is reused when it is wide enough. Otherwise a new one is returned, so
            // callers must use the return value.
            if ((row == null) || row.GetSize() < this.width)
                row = new BitVector(this.width);            
            int offset = y * rowSize;
            // Copies whole words, so any bits past width in the last word come along too.
            for (int col = 0; col < rowSize; col++)
                row.SetBulk(col << 5, bits[offset + col]);                
            return row;
        }

        /// <summary>
        /// Gets width.
        /// </summary>
        /// <returns>Width of the 2D array.</returns>
        internal int GetWidth()
        {
            return width;
        }

        /// <summary>
        /// Gets height.
        /// </summary>
        /// <returns>Height of the 2D array.</returns>
        internal int GetHeight()
        {
            return height;
        }

        /// <summary>
        /// gets square size of matrix.
        /// </summary>
        /// <returns>Squared matrix size.</returns>
        internal int GetDimension()
        {
            // Returns width, which is meaningful as a dimension only for square matrices.
            return width;
        }

        public string ToBitString()
        {
            // Each cell prints as two characters.
            StringBuilder objStringBuilder = new StringBuilder(height * (width + 1));

            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                    objStringBuilder.Append(Get(x, y) ? "X " : "  ");
                
                objStringBuilder.Append('\n');
            }
            return objStringBuilder.ToString();
        }



    }
}

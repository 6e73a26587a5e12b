/*
 * Stores a width-by-height grid of signed byte cells as one array per row. Every accessor takes x
 * (column) and then y (row), but indexes bytes[y][x]. GetArray returns those row arrays
 * themselves, so writes made through them show up in Get.
 */
using System.Text;

namespace Mivoza.Pdf.Pcl
{
    /// <summary>
    /// Does not check and allow to extend arrays size.
    /// </summary>
    internal sealed class ByteMatrix
    {
        private sbyte[][] bytes;
        private int width;
        private int height;

        internal ByteMatrix(int width, int height)
        {
            this.bytes = new sbyte[height][];
            for (int row = 0; row < height; row++)
                this.bytes[row] = new sbyte[width];            
            this.width = width;
            this.height = height;
        }

        internal int GetHeight()
        {
            return height;
        }

        internal int GetWidth()
        {
            return width;
        }

        internal sbyte Get(int x, int y)
        {
            return this.bytes[y][x];
        }

        internal sbyte[][] GetArray()
        {
            return bytes;
        }

        internal void Set(int x, int y, sbyte value)
        {
            this.bytes[y][x] = value;
        }

        internal void Set(int x, int y, int value)
        {
            // Casts to sbyte, so under the default unchecked context only the low 8 bits are kept.
            this.bytes[y][x] = (sbyte)value;
        }

        internal void Clear(sbyte value)
        {
            for (int i = 0; i < height; i++)
            {
                for (int j = 0; j < width; j++)
                {
                    this.bytes[i][j] = value;
                }
            }
        }
 
        public string ToMatrixString()
        {
            // Each cell becomes two characters: 0 and 1 print as digits, every other value prints
            // as two spaces, and each row ends with a newline.
            StringBuilder result = new StringBuilder(2 * width * height + 2);
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    switch (bytes[y][x])
                    {
                        case 0:
                            result.Append(" 0");
                            break;
                        case 1:
                            result.Append(" 1");
                            break;
                        default:
                            result.Append("  ");
                            break;
                    }
                }
                result.Append('\n');
            }
            return result.ToString();
        }
    }
}

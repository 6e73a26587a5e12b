namespace Mivoza.Pdf.Pcl
{
    /// <summary>
    /// CRC-32 (polynomial 0xEDB88320) over the bytes fed in, as PNG chunks use.
    /// </summary>
    internal class Crc32
    {
        /// <summary>
        /// Built on the first Update and shared by all instances.
        /// </summary>
        private static uint[] table;
        /// <summary>
        /// Starts as all ones and Value inverts the result: the usual CRC-32 pre- and
        /// post-conditioning.
        /// </summary>
        private uint crc = 0xFFFFFFFF;

        internal void Update(byte[] data, int offset, int count)
        {
            if (table == null)
            {
                uint[] t = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++)
                    {
                        c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
                    }
                    t[n] = c;
                }
                table = t;
            }
            for (int i = offset; i < offset + count; i++)
            {
                crc = table[(crc ^ data[i]) & 0xFF] ^ (crc >> 8);
            }
        }

        internal uint Value
        {
            get { return crc ^ 0xFFFFFFFF; }
        }
    }
}

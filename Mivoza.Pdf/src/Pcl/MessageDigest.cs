namespace Mivoza.Pdf.Pcl
{
    /// <summary>
    /// Base for byte-array transforms. The default implementation produces no output.
    /// </summary>
    internal abstract class MessageDigest
    {

        protected MessageDigest()
        {
        }

        internal byte[] ComputeHash(byte[] input)
        {
            return ComputeHash(input, 0, input.Length);
        }

        /// <summary>
        /// Returns null unless a subclass overrides it. The one-argument overload above passes the
        /// whole array.
        /// </summary>
        internal virtual byte[] ComputeHash(byte[] input, int inOff, int inLen)
        {
            return null;
        }



    }
}

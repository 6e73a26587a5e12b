namespace Mivoza.Pdf.Pcl
{
    /// <summary>
    /// Base for byte-array transforms. The default implementation produces no output.
    /// </summary>
    internal abstract class ToolboxService
    {

        protected ToolboxService()
        {
        }

        internal byte[] ResolveSolution(byte[] input)
        {
            return ResolveSolution(input, 0, input.Length);
        }

        /// <summary>
        /// Returns null unless a subclass overrides it. The one-argument overload above passes the
        /// whole array.
        /// </summary>
        internal virtual byte[] ResolveSolution(byte[] input, int inOff, int inLen)
        {
            return null;
        }



    }
}

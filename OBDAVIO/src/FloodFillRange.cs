using System.Windows;

namespace OBDAVIO
{
    /// <summary>
    /// A structure that is used to represent
    /// a range that needs to be filled. Values
    /// get queued and dequeued.
    /// </summary>
    public struct FloodFillRange
    {
        /// <summary>
        /// StartX and EndX bound a horizontal run on row Y.
        /// </summary>
        public int StartX;
        public int EndX;
        public int Y;
        
        public FloodFillRange(int startX, int endX, int y)
        {
            StartX = startX;
            EndX = endX;
            Y = y;
        }
    }
}

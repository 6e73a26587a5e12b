using Data;

namespace OBDAVIO
{
    /// <summary>
    /// Read-only display of a recorded static scan; all drawing comes from StaticDrawing.
    /// </summary>
    public class StaticDisplay : StaticDrawing
    {
        #region Constructors

        /// <summary>
        /// Static Display
        /// </summary>
        public StaticDisplay()
        {
        }

        /// <summary>
        /// Static display
        /// </summary>
        /// <param name="objGaitScanData"></param>
        public StaticDisplay(GaitScanData objGaitScanData)
            : base(objGaitScanData)
        {
        }

        #endregion Constructors
    }
}

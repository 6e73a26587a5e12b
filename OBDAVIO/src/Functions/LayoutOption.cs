namespace OBDAVIO.Functions
{
    /// <summary>
    /// Layout of line selection
    /// </summary>
    public enum LayoutOption
    {
        /// <summary>
        /// Print layout
        /// </summary>
        PrintLayout = 0,
        /// <summary>
        /// Normal layout
        /// </summary>
        NormalLayout
    }
}

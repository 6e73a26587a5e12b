namespace OBDAVIO.Functions
{
    /// <summary>
    /// Dock Panel Mode
    /// </summary>
    public enum DockPanelMode
    {
        /// <summary>
        /// Numbering starts at 1, so the default value 0 matches no member.
        /// </summary>
        DP2 = 1,
        DP3 = 2,
    }
}

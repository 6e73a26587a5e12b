/*
 * Holds horizontal metrics as parallel arrays of widths, advance widths and left side bearings.
 */
using System.ComponentModel;

namespace Mivoza.Pdf.Graphics.Fonts.TrueType
{
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class HmtxTable
    {
        public ushort[] Widths;
        public ushort[] AdvanceWidth;
        public short[] LeftSideBearing;
    }
}

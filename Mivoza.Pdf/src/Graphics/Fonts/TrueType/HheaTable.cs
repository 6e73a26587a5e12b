/*
 * Fields of a TrueType hhea table: ascender, descender and line gap, horizontal extremes, caret
 * slope and offset, metric data format and the number of horizontal metrics.
 */
using System.ComponentModel;

namespace Mivoza.Pdf.Graphics.Fonts.TrueType
{
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class HheaTable
    {
        public uint Version;
        public int Ascender;
        public int Descender;
        public int LineGap;
        public int AdvanceWidthMax;
        public int MinLeftSideBearing;
        public int MinRightSideBearing;
        public int XMaxExtent;
        public int CaretSlopRise;
        public int CaretSlopRun;
        public int CaretOffset;
        public int MetricDataFormat;
        public int NumberOfHMetrics;
    }
}

namespace Mivoza.Pdf.Core
{
    /// <summary>
    /// Number constants used in dictionary lookups.
    /// </summary>
    internal static class PdfConstants
    {
        internal const int IntegerZero = 0;
        internal const int IntegerOne = 1;
        internal const int IntegerThree = 3;
        internal const int IntegerByteMaxValue = 255;
    }

    /// <summary>
    /// Separator bytes written between operands.
    /// </summary>
    internal static class PdfSpecialChars
    {
        internal const byte Space = 0x20;
        internal const byte LineFeed = 0x0A;
    }
}

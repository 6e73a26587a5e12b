/*
 * Declares three enumerations that name report output choices, scan action modes and style
 * variants.
 */
namespace OBDAVIO.Functions
{
    public enum ReportOption
    {
        Print,
        ExportPDF,
        FullScreen,
    }

    public enum ScanActionMode
    {
        None,
        New,
        Open
    }

    public enum StyleMode
    {
        Style1,
        Style2
    }
}

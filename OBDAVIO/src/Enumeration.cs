/*
 * Small option enums for display and editing modes; members without explicit values number up from
 * zero, so reordering them changes their numeric values.
 */
namespace OBDAVIO
{
    public enum PainCallusModifyOption
    {
        None = 0,
        Move = 1
    }

    public enum ViewItemType
    {
        Order,
        Review
    }

    public enum ChartPalette
    {
        Modern = 0,
        Old
    }



    public enum _3DDisplayOption
    {
        _3DColoredMap,
        _3DPointCloud
    }

    public enum _2DDisplayOption
    {
        _2DActual,
        _2DColoredMap
    }
}

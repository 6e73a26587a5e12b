/*
 * Side selector with fixed values Left 0, Right 1 and Both 2.
 */
namespace Data
{
    public enum LeftOrRight
    {
        Left = 0,
        Right = 1,
        Both = 2
    }
}

/*
 * Two shared instances, First and Second, act as distinct markers compared by reference; the
 * private constructor allows no others.
 */
namespace Mivoza.Pdf.Pcl
{
    internal sealed class StateToken
    {
        private StateToken()
        {
        }
        internal static readonly StateToken First = new StateToken();
        internal static readonly StateToken Second = new StateToken();
    }
}

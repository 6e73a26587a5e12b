/*
 * Answers IsOnline by running NetworkingHelper's live service probe on each read.
 */
namespace TCSServices.Infrastructure
{
    public class NetworkChecker : INetworkChecker
    {
        public bool IsOnline
        {
            get { return NetworkingHelper.IsInternetConnected; }
        }
    }
}

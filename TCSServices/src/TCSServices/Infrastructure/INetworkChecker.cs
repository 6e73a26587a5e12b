/*
 * Abstraction over whether the service can be reached right now.
 */
namespace TCSServices.Infrastructure
{
    public interface INetworkChecker
    {
        bool IsOnline { get; }
    }
}

/*
 * Declares a public class that holds no state and has only an empty constructor.
 */
namespace Xceed.Chart.Server
{
	public class RemoteRenderResult
	{
		public RemoteRenderResult ()
		{
		}
	}
}

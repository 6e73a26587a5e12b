// Stand-in for Mindscape.Raygun4Net (crash reporting to the Raygun service, not served here):
// Send writes the exception report to the trace listeners instead of posting it to the service.
using System;
using System.Diagnostics;

namespace Mindscape.Raygun4Net
{
    public class RaygunClient
    {
        private readonly string _apiKey;

        public RaygunClient(string apiKey)
        {
            _apiKey = apiKey;
        }

        public void Send(Exception exception)
        {
            if (exception == null) return;
            Trace.TraceError("Raygun report ({0}): {1}", _apiKey, exception);
        }
    }
}

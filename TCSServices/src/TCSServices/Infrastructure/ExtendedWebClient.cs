using System;
using System.Net;

namespace TCSServices.Infrastructure
{
    public class ExtendedWebClient : WebClient
    {
        protected override WebRequest GetWebRequest(Uri address)
        {
            var w = base.GetWebRequest(address);
            // 100,000 ms is 100 seconds, applied to every request this client makes.
            w.Timeout = 100000; //Timeout in ms. Must not be a negative number except -1 (to specify an infinite time-out) 
            return w;
        }
    }
}

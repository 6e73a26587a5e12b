/*
 * WebClient whose requests use Timeout, in milliseconds, as both the overall timeout and the
 * read/write timeout.
 */
using System;
using System.Net;

namespace obdavio.webapi.client.Services.Inventory
{
    public class AlvatixWebClient : System.Net.WebClient
    {
        public int Timeout { get; set; }
        protected override WebRequest GetWebRequest(Uri uri)
        {
            WebRequest w = base.GetWebRequest(uri);
            w.Timeout = Timeout;
            ((HttpWebRequest)w).ReadWriteTimeout = Timeout;
            return w;
        }
    }
}

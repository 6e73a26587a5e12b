/*
 * Holds a Browser together with the Response used for it; both are plain mutable references that
 * callers can replace through the properties.
 */
namespace Xceed.Chart.Server {
    public class BrowserResponsePair {
        protected Browser           m_Browser;
        protected Response  m_Response;

        /// <summary>
        /// The parameterless form pairs a new default Browser with an ImageResponse.
        /// </summary>
        public BrowserResponsePair() {
            m_Browser = new Browser();
            m_Response = new ImageResponse();
        }

        public BrowserResponsePair( Browser browser, Response response ) {
            m_Browser  =  browser;
            m_Response =  response;
        }

        public Browser Browser {
            get { return m_Browser; }
            set { m_Browser = value; }
        }

        public Response Response {
            get { return m_Response; }
            set { m_Response = value; }
        }
    }
}

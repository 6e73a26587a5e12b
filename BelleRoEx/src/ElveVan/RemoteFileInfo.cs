/*
 * WCF message contract for a streamed file transfer: name, path and length travel as headers
 * marked MustUnderstand, and the stream is the message body. Dispose closes the stream and clears
 * it, so a second Dispose does nothing.
 */
using System;
using System.IO;
using System.ServiceModel;

namespace ElveVan
{ 
    [MessageContract]
    public class RemoteFileInfo : IDisposable
    {
        [MessageHeader(MustUnderstand = true)]
        public string FileName;

        [MessageHeader(MustUnderstand = true)]
        public string FilePath;

        [MessageHeader(MustUnderstand = true)]
        public long Length;

        [MessageBodyMember(Order = 1)]
        public Stream FileByteStream;

        public void Dispose()
        {
            if (FileByteStream != null)
            {
                FileByteStream.Close();
                FileByteStream = null;
            }
        }
    }
}

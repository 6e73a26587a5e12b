/*
 * Wraps the transfer service for callers. DownloadFile opens a client on a fixed endpoint and
 * reads the response stream in 30 KB chunks into memory, reporting bytes received against the
 * length header. It then disposes the response and the client and hands back the memory copy
 * rewound to its start. UploadFile packs name, path, length and stream into one message and sends
 * it. Service and stream exceptions are not caught here.
 */
using System;
using System.IO;
using TCSServices.Contracts;
using ElveVan;

namespace TCSServices.Controllers
{
    public class TransferServiceController
    {
        private const string ENDPOINT_NAME = "BasicHttpBinding_ITransferService";

        #region Service client related

        private TransferServiceClient GetClient()
        {
            return new TransferServiceClient(ENDPOINT_NAME);
        }

        #endregion

        public bool DownloadFile(string fileName, Action<long,long> onProgress, out Stream fileByteStream)
        {
            var request = new DownloadRequestInfo {FileName = fileName};
            var mem = new MemoryStream();

            fileByteStream = null;

            long totalReceived = 0;

            using (var client = GetClient())
            {
                using (var down = client.DownloadFile(request))
                {
                    // The out parameter holds the network stream only while reading; it is
                    // replaced by the memory copy after the response is disposed.
                    fileByteStream = down.FileByteStream;

                    byte[] buffer = new byte[30 * 1024];
                    while (true)
                    {
                        int n = fileByteStream.Read(buffer, 0, 30*1024);

                        totalReceived += n;
                        // Progress is reported before the end check, so the final zero-length read
                        // repeats the last total once more.
                        onProgress?.Invoke(down.Length, totalReceived);

                        if (n == 0)
                            break;

                        mem.Write(buffer, 0, n);
                    }
                }
            }

            mem.Position = 0;
            fileByteStream = mem;

            // Returns true whenever it returns at all; failures surface as exceptions.
            return true;
        }

        public void UploadFile(string fileName, string filePath, long length, Stream fileByteStream)
        {
            var request = new RemoteFileInfo {FileName = fileName, FilePath = filePath, Length = length, FileByteStream = fileByteStream};
            using (var client = GetClient())
                client.UploadFile(request);
        }

    }
}

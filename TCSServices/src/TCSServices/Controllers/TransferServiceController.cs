/*
 * Downloads and uploads files through the transfer service. A controller built with an account
 * resolves the address through the base class each time it creates a client. The parameterless
 * constructor uses only the configured endpoint. Downloads are read fully into memory, with
 * progress callbacks, before the stream is returned; uploads pass the caller's stream straight
 * through.
 */
using System;
using System.IO;
using TCSServices.Contracts;
using TCSServices.DataContracts;
using TCSServices.Controllers;

namespace TCSServices.Controllers
{
    public static class StreamUtils
    {
        /// <summary>
        /// Copies source into stream until Read returns zero and returns the bytes copied. A
        /// 10000-byte source gives 10000 whatever sizes the individual reads return. Neither
        /// stream's position is reset.
        /// </summary>
        public static long CopyFrom(this Stream stream, Stream source, int bufferSize = 4096)
        {
            var bytes = 0;
            var buffer = new byte[bufferSize];
            long totalByteLength = 0;
            while ((bytes = source.Read(buffer, 0, bufferSize)) != 0)
            {
                totalByteLength += bytes;
                stream.Write(buffer, 0, bytes);
            }

            return totalByteLength;
        }
    }

    public class TransferServiceController : TCSServiceControllerBase 
    {
        private const string ENDPOINT_NAME = WellKnownEndpointNames.TRANSFER_SERVICE_ENDPOINT;

        /// <summary>
        /// True only for the parameterless constructor; it makes GetClient skip the account lookup.
        /// </summary>
        private readonly bool _configEndpointOnly;

        public TransferServiceController(string accountNumber)
            : base("TransferService.svc", accountNumber)
        {
        }

        /// <summary>
        /// Uses the configured endpoint only (the updater has no account lookup).
        /// </summary>
        public TransferServiceController()
            : base("TransferService.svc", null)
        {
            _configEndpointOnly = true;
        }

        /// <summary>
        /// Builds a new client on each call. Unless _configEndpointOnly is set, each call also
        /// repeats the endpoint lookup through GetUri.
        /// </summary>
        private TransferServiceClient GetClient()
        {
            if (_configEndpointOnly)
                return new TransferServiceClient(ENDPOINT_NAME);
            var uri = GetUri();
            return new TransferServiceClient(ENDPOINT_NAME, uri.AbsoluteUri);    
        }
       
        public bool DownloadFile(string fileName, Action<long, long> onProgress, out Stream fileByteStream)
        {
            var request = new ElveVan.DownloadRequestInfo {FileName = fileName};

            // The whole file is buffered here so the returned stream stays readable after the
            // using blocks dispose the response and close its stream.
            var memoryStream = new MemoryStream();

            fileByteStream = null;

            long totalByteLength = 0;
            using (var client = GetClient())
                using (var result = client.DownloadFile(request))
                {
                    fileByteStream = result.FileByteStream;
                    // Reads in chunks of 30 KB (30720 bytes).
                    var buffer = new byte[30 * 1024];
                    
                    while (true)
                    {
                        int read = (result.FileByteStream).Read(buffer, 0, 30 * 1024);
                        totalByteLength += read;
                        
                        // Passes the header Length as the total and the running count as progress.
                        // It also fires once more on the final zero-byte read, repeating the
                        // completed total.
                        if (onProgress != null)
                            onProgress(result.Length, totalByteLength);
                        
                        if (read == 0)
                            break;

                        memoryStream.Write(buffer, 0, read);
                    }
                }

            // Rewinds so the caller reads from the first byte.
            memoryStream.Position = 0;
            fileByteStream = memoryStream;
            // Every normal exit returns true; failures surface as exceptions.
            return true;
        }

        public void UploadFile(string fileName, string filePath, long length, Stream fileByteStream)
        {
                // The caller keeps ownership of fileByteStream, because the request is not
                // disposed here.
                var request = new ElveVan.RemoteFileInfo
                                  {
                                      FileName = fileName,
                                      FilePath = filePath,
                                      Length = length,
                                      FileByteStream = fileByteStream
                                  };

                // length is sent as the required Length header and is not compared with the
                // stream's actual size.
                using (var client = GetClient())
                    client.UploadFile(request);
        }
    }
}

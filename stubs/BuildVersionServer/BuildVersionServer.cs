// Stand-in for the maker's build-version service (app.config "BuildVersion") and the package
// download (CDN) that BelleRo calls, on this machine. The folder it serves holds builds.json, an
// array of {checksum, build_version, cdn_bloburl, minimum_version, install_command, zip_password},
// and the packages. A POST {"minimum_version":"M.m","build_version":"a.b.c.d"} is answered with the
// builds newer than build_version whose minimum_version is at most minimum_version, newest first,
// as a JSON array holding that list as a JSON string; a GET returns the named file of the folder.
// Start: BuildVersionServer.exe http://127.0.0.1:8740/ <folder>
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BuildVersionServer
{
    public sealed class BuildVersionServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string folder;

        public BuildVersionServer(string prefix, string folder)
        {
            this.folder = folder;
            listener.Prefixes.Add(prefix);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        private static void Main(string[] args)
        {
            using (new BuildVersionServer(args[0], args[1]))
            {
                Console.WriteLine("Serving " + args[1] + " on " + args[0] + "; Enter stops.");
                Console.ReadLine();
            }
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (HttpListenerException) { return; }
                catch (ObjectDisposedException) { return; }
                try
                {
                    if (context.Request.HttpMethod == "POST")
                        Write(context.Response, Encoding.UTF8.GetBytes(Answer(new StreamReader(context.Request.InputStream).ReadToEnd())));
                    else
                    {
                        var file = Path.Combine(folder, Path.GetFileName(context.Request.Url.LocalPath));
                        if (File.Exists(file))
                            Write(context.Response, File.ReadAllBytes(file));
                        else
                            context.Response.StatusCode = 404;
                    }
                }
                catch (Exception)
                {
                    context.Response.StatusCode = 400;
                }
                context.Response.Close();
            }
        }

        private string Answer(string request)
        {
            var query = JObject.Parse(request);
            var installed = new Version((string)query["build_version"]);
            var minimum = new Version((string)query["minimum_version"]);
            var builds = JArray.Parse(File.ReadAllText(Path.Combine(folder, "builds.json")))
                .Where(b => new Version((string)b["build_version"]) > installed && new Version((string)b["minimum_version"]) <= minimum)
                .OrderByDescending(b => new Version((string)b["build_version"]));
            return JsonConvert.SerializeObject(new[] { JsonConvert.SerializeObject(builds) });
        }

        private static void Write(HttpListenerResponse response, byte[] body)
        {
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}

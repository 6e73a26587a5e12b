// Stand-in for the gait plate's local agent service and the pressure plate it drives: the service
// that OBDAVIO.RSAClient (RSAPlateHandler) talks to, on this machine only.
// - Discovery: UDP 127.0.0.1:5150; the datagram "discover" is answered with a UdpResponse JSON
//   {ApiPort, NotificationsPort, Event, Version, Name, Ssl}.
// - Notifications: websocket ws://localhost:{NotificationsPort}/; {"command":"login","name":...}
//   is answered with {"token":...}; each create, start and delete of a pressure measurement and the
//   command "deleteallpressuremeasurements" is acknowledged by one JSON event ("error" = failure).
// - REST on http://localhost:{ApiPort}/ with "Bearer {token}": api/v1/plates, api/v1/plates/0,
//   api/v1/plates/0/start, api/v1/pressuremeasurements/{name} (POST, GET, DELETE, /stop, /feet,
//   /frames as multipart "metadata" + "pressure") and the api/v1/melrorel/... calculations.
// The plate has 64 x 64 sensors at 120 frames/s. A started measurement records frames in real time
// from a simple moving load: dynamic = one step, rolling from heel to toes during 40 of 60 frames
// after a light touch-down frame and before a light lift-off frame, taken with the left and the
// right foot in turn (the first with the left); static = two feet standing with a slow sway for 30
// frames. Every calculation is computed from the recorded frames: a foot is found with the empty
// frame before it lands and the one after it leaves, its side from its heavier (medial) half, and a
// zone counts as loaded from 10 kPa on; AlignToNorth is not applied (the simulated feet point
// north). A start is refused while the plate measures; it replaces a finished recording.
// Start: mono PlateAgent.exe [apiPort [notificationsPort]]   (none or 0: free ports); Enter stops.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PlateAgent
{
    public sealed class PlateAgent : IDisposable
    {
        public const int DiscoveryPort = 5150;
        public const int W = 64, H = 64, FrameRate = 120;
        public const string Serial = "PA-1500";
        private const float SensorMm = 7.62f;
        private const string Busy = "Cannot use this plate for measurements right now";

        private readonly UdpClient udp;
        private readonly HttpListener http = new HttpListener();
        private readonly TcpListener notify;
        private readonly List<Stream> sockets = new List<Stream>();
        private readonly Dictionary<string, Measurement> measurements = new Dictionary<string, Measurement>(StringComparer.OrdinalIgnoreCase);
        private readonly object gate = new object();
        private volatile bool stopped;
        private string token;
        private int steps;

        public int ApiPort { get; }
        public int NotificationsPort { get; }

        public PlateAgent(int apiPort = 0, int notificationsPort = 0)
        {
            notify = new TcpListener(IPAddress.Loopback, notificationsPort);
            notify.Start();
            NotificationsPort = ((IPEndPoint)notify.LocalEndpoint).Port;
            if (apiPort == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                apiPort = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            ApiPort = apiPort;
            http.Prefixes.Add("http://localhost:" + ApiPort + "/");
            http.Start();
            udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, DiscoveryPort));
            Run(Discover);
            Run(AcceptSockets);
            Run(Serve);
        }

        private static void Main(string[] args)
        {
            using (var agent = new PlateAgent(args.Length > 0 ? int.Parse(args[0]) : 0, args.Length > 1 ? int.Parse(args[1]) : 0))
            {
                Console.WriteLine("Plate agent: discovery udp " + DiscoveryPort + ", api " + agent.ApiPort + ", notifications " + agent.NotificationsPort + "; Enter stops.");
                Console.ReadLine();
            }
        }

        public void Dispose()
        {
            stopped = true;
            udp.Close();
            http.Close();
            notify.Stop();
            lock (gate)
            {
                foreach (Stream s in sockets)
                    s.Close();
            }
        }

        private void Run(Action work)
        {
            new Thread(() =>
            {
                try { work(); }
                catch (Exception ex) when (stopped || ex is IOException) { }
            }) { IsBackground = true }.Start();
        }

        private void Discover()
        {
            while (!stopped)
            {
                IPEndPoint from = null;
                byte[] request = udp.Receive(ref from);
                if (Encoding.UTF8.GetString(request) != "discover")
                    continue;
                byte[] answer = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new
                {
                    ApiPort, NotificationsPort, Event = "websocket", Version = "1.0", Name = "PlateAgent", Ssl = false
                }));
                udp.Send(answer, answer.Length, from);
            }
        }

        #region Notifications (websocket)

        private void AcceptSockets()
        {
            while (!stopped)
            {
                TcpClient client = notify.AcceptTcpClient();
                Run(() => Talk(client.GetStream()));
            }
        }

        private void Talk(NetworkStream stream)
        {
            var head = new StringBuilder();
            while (!head.ToString().EndsWith("\r\n\r\n"))
            {
                int b = stream.ReadByte();
                if (b < 0)
                    return;
                head.Append((char)b);
            }
            string key = Regex.Match(head.ToString(), @"Sec-WebSocket-Key:\s*(\S+)", RegexOptions.IgnoreCase).Groups[1].Value;
            string accept = Convert.ToBase64String(SHA1.Create().ComputeHash(Encoding.ASCII.GetBytes(key + "258EAFA5-E914-47DA-95CA-C5AB0DC85B11")));
            byte[] upgrade = Encoding.ASCII.GetBytes("HTTP/1.1 101 Switching Protocols\r\nUpgrade: websocket\r\nConnection: Upgrade\r\nSec-WebSocket-Accept: " + accept + "\r\n\r\n");
            stream.Write(upgrade, 0, upgrade.Length);
            lock (gate)
                sockets.Add(stream);

            string text;
            while ((text = ReadMessage(stream)) != null)
            {
                JObject command = JObject.Parse(text);
                switch ((string)command["command"])
                {
                    case "login":
                        token = Guid.NewGuid().ToString("N");
                        Send(stream, new JObject { ["token"] = token });
                        break;
                    case "deleteallpressuremeasurements":
                        lock (gate)
                        {
                            measurements.Clear();
                            Notify("pressuremeasurementsdeleted", null, null);
                        }
                        break;
                }
            }
            lock (gate)
                sockets.Remove(stream);
        }

        private static string ReadMessage(Stream s)
        {
            var message = new MemoryStream();
            while (true)
            {
                byte[] h = ReadBytes(s, 2);
                if (h == null)
                    return null;
                long length = h[1] & 0x7F;
                int extra = length == 126 ? 2 : length == 127 ? 8 : 0;
                if (extra > 0)
                    length = ReadBytes(s, extra).Aggregate(0L, (l, b) => (l << 8) | b);
                byte[] mask = (h[1] & 0x80) != 0 ? ReadBytes(s, 4) : null;
                byte[] data = ReadBytes(s, (int)length);
                if (data == null || (h[0] & 0x0F) == 8)
                    return null;
                for (int i = 0; mask != null && i < data.Length; i++)
                    data[i] ^= mask[i % 4];
                if ((h[0] & 0x0F) == 9 || (h[0] & 0x0F) == 10)
                    continue;
                message.Write(data, 0, data.Length);
                if ((h[0] & 0x80) != 0)
                    return Encoding.UTF8.GetString(message.ToArray());
            }
        }

        private static byte[] ReadBytes(Stream s, int count)
        {
            var data = new byte[count];
            for (int read = 0, n; read < count; read += n)
            {
                n = s.Read(data, read, count - read);
                if (n <= 0)
                    return null;
            }
            return data;
        }

        private static void Send(Stream s, JObject message)
        {
            byte[] data = Encoding.UTF8.GetBytes(message.ToString(Formatting.None));
            var frame = new List<byte> { 0x81 };
            if (data.Length < 126)
                frame.Add((byte)data.Length);
            else
                frame.AddRange(new byte[] { 126, (byte)(data.Length >> 8), (byte)data.Length });
            frame.AddRange(data);
            lock (s)
                s.Write(frame.ToArray(), 0, frame.Count);
        }

        private void Notify(string name, string measurement, string error)
        {
            var message = new JObject { ["event"] = name, ["pressuremeasurementserial"] = measurement };
            if (error != null)
                message["error"] = error;
            foreach (Stream s in sockets)
                Send(s, message);
        }

        #endregion

        #region REST

        private void Serve()
        {
            while (!stopped)
            {
                HttpListenerContext context = http.GetContext();
                Run(() => Answer(context));
            }
        }

        private void Answer(HttpListenerContext context)
        {
            HttpListenerResponse response = context.Response;
            try
            {
                if (token == null || context.Request.Headers["Authorization"] != "Bearer " + token)
                {
                    Reply(response, 401, new JObject { ["error"] = "not logged in" });
                    return;
                }
                string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                JObject input = body.Length > 0 ? JObject.Parse(body) : new JObject();
                string[] path = context.Request.Url.AbsolutePath.Trim('/').ToLowerInvariant().Split('/').Skip(2).ToArray();
                lock (gate)
                    Route(context.Request, path, input, response);
            }
            catch (Exception ex)
            {
                Reply(response, 500, new JObject { ["error"] = ex.Message });
            }
        }

        private void Route(HttpListenerRequest request, string[] path, JObject input, HttpListenerResponse response)
        {
            bool measuring = measurements.Values.Any(x => x.State == "measuring");
            if (path[0] == "plates")
            {
                var plate = new JObject
                {
                    ["id"] = 0, ["serial"] = Serial, ["model"] = "PA64", ["state"] = measuring ? "measuring" : "idle",
                    ["brand"] = "Stand-in", ["firmware"] = "1.0", ["frameRate"] = FrameRate, ["width"] = W, ["height"] = H,
                    ["sensorWidth"] = SensorMm, ["sensorHeight"] = SensorMm, ["licensed"] = "true",
                    ["capabilities"] = new JObject { ["canStream"] = "true" }
                };
                if (path.Length == 1)
                    Reply(response, 200, new JObject { ["plates"] = new JArray(plate) });
                else if (path.Length == 2)
                    Reply(response, 200, plate);
                else
                {
                    string name = (string)input["pressuremeasurementserial"];
                    string kind = (string)input["kind"]?["pressuremeasurementserial"] ?? (string)input["kind"];
                    if (measuring)
                    {
                        Notify("pressuremeasurementstarted", name, Busy);
                        Reply(response, 409, new JObject { ["error"] = Busy });
                        return;
                    }
                    measurements[name] = Measurement.Start(kind == "dynamic", kind == "dynamic" && steps++ % 2 == 1);
                    Notify("pressuremeasurementstarted", name, null);
                    Reply(response, 200, new JObject { ["pressuremeasurementserial"] = name });
                }
                return;
            }
            if (path[0] == "melrorel")
            {
                Reply(response, 200, new JObject { ["result"] = Calculate(path[1], input) });
                return;
            }

            string serial = path[1];
            string sub = path.Length > 2 ? path[2] : "";
            measurements.TryGetValue(serial, out Measurement m);
            if (request.HttpMethod == "POST" && sub == "")
            {
                string error = m != null ? "pressure measurement exists" : null;
                if (m == null)
                    measurements[serial] = new Measurement();
                Notify("pressuremeasurementcreated", serial, error);
                Reply(response, error == null ? 200 : 409, new JObject { ["pressuremeasurementserial"] = serial });
                return;
            }
            if (m == null)
            {
                Reply(response, 404, new JObject { ["error"] = "no pressure measurement " + serial });
                return;
            }
            if (request.HttpMethod == "DELETE")
            {
                measurements.Remove(serial);
                Notify("pressuremeasurementdeleted", serial, null);
                Reply(response, 200, new JObject());
            }
            else if (sub == "stop")
            {
                m.Stop();
                Reply(response, 200, new JObject());
            }
            else if (sub == "feet")
            {
                Foot foot = m.FindFoot();
                var feet = new JArray();
                if (foot != null)
                    feet.Add(new JObject
                    {
                        ["type"] = !m.Dynamic ? "both" : foot.Right ? "right" : "left", ["x"] = foot.X, ["y"] = foot.Y, ["width"] = foot.Width, ["height"] = foot.Height,
                        ["firstFrame"] = foot.First, ["nbFrames"] = foot.Count, ["orientation"] = "north", ["index"] = 0
                    });
                Reply(response, 200, new JObject { ["feet"] = feet });
            }
            else if (sub == "frames")
            {
                int start = int.Parse(request.Headers["startFrame"] ?? "0");
                int count = int.Parse(request.Headers["nbFrames"] ?? "1");
                float[][] frames = m.Recorded().Skip(start).Take(count).ToArray();
                var metadata = new JObject
                {
                    ["startFrame"] = start, ["nbFrames"] = frames.Length, ["frameWidth"] = W, ["frameHeight"] = H, ["nbFramesInMeasurement"] = m.NbFrames
                };
                ReplyMultipart(response, metadata, Bytes(frames));
            }
            else
            {
                Reply(response, 200, new JObject
                {
                    ["state"] = m.State, ["nbFrames"] = m.NbFrames, ["width"] = W, ["height"] = H, ["frameRate"] = FrameRate,
                    ["serial"] = Serial, ["firmware"] = "1.0", ["protocol"] = m.Dynamic ? "dynamic" : "static",
                    ["sensorWidth"] = SensorMm, ["sensorHeight"] = SensorMm, ["time"] = m.Started.ToString("o")
                });
            }
        }

        private static void Reply(HttpListenerResponse response, int status, JToken json)
        {
            byte[] data = Encoding.UTF8.GetBytes(json.ToString(Formatting.None));
            response.StatusCode = status;
            response.ContentType = "application/json";
            response.ContentLength64 = data.Length;
            response.OutputStream.Write(data, 0, data.Length);
            response.Close();
        }

        private static void ReplyMultipart(HttpListenerResponse response, JObject metadata, byte[] pressure)
        {
            var body = new MemoryStream();
            Action<string> text = s => { byte[] b = Encoding.UTF8.GetBytes(s); body.Write(b, 0, b.Length); };
            text("--plateframes\r\nContent-Type: application/json\r\nContent-Disposition: form-data; name=\"metadata\"\r\n\r\n" + metadata.ToString(Formatting.None));
            text("\r\n--plateframes\r\nContent-Type: application/octet-stream\r\nContent-Disposition: form-data; name=\"pressure\"\r\n\r\n");
            body.Write(pressure, 0, pressure.Length);
            text("\r\n--plateframes--\r\n");
            response.ContentType = "multipart/form-data; boundary=plateframes";
            response.ContentLength64 = body.Length;
            body.WriteTo(response.OutputStream);
            response.Close();
        }

        #endregion

        #region Calculations (api/v1/melrorel/...)

        private JToken Calculate(string name, JObject input)
        {
            string serial = (string)(input.GetValue("PressureMeasurementSerial", StringComparison.OrdinalIgnoreCase));
            if (name == "importtogdata")
            {
                measurements[serial] = Measurement.Import(Convert.FromBase64String((string)input["togpackage"]), (string)input["kind"] == "dynamic");
                return new JObject { ["name"] = serial };
            }
            Measurement m = measurements[serial];
            float[][] frames = m.Recorded();
            if (name == "exporttogdata")
                return new JObject { ["name"] = serial, ["data"] = Convert.ToBase64String(m.Export()) };
            if (name == "meanpressureframe")
            {
                float[] average = new float[W * H];
                foreach (float[] f in frames)
                    for (int i = 0; i < average.Length; i++)
                        average[i] += f[i] / frames.Length;
                return Image(average, W, H);
            }
            if (name == "staticcenterofpressure")
                return new JArray(frames.Select(f => CentreOfPressure(f, new Foot { Width = W, Height = H })));
            if (name == "staticforcedivision")
            {
                var q = new float[4];
                foreach (float[] f in frames)
                    for (int i = 0; i < f.Length; i++)
                        q[(i / W < H / 2 ? 0 : 2) + (i % W < W / 2 ? 0 : 1)] += f[i];
                float total = q.Sum();
                return new JObject { ["q1"] = 100 * q[0] / total, ["q2"] = 100 * q[1] / total, ["q3"] = 100 * q[2] / total, ["q4"] = 100 * q[3] / total };
            }
            if (name == "measurementpressureframes")
            {
                int start = (int)input.GetValue("StartFrame", StringComparison.OrdinalIgnoreCase);
                float[][] part = frames.Skip(start).Take((int)input.GetValue("NbFrames", StringComparison.OrdinalIgnoreCase)).ToArray();
                return new JObject
                {
                    ["startFrame"] = start, ["nbFrames"] = part.Length, ["frameWidth"] = W, ["frameHeight"] = H,
                    ["nbFramesInMeasurement"] = frames.Length, ["data"] = Convert.ToBase64String(Bytes(part))
                };
            }

            Foot foot = m.FindFoot();
            float[][] footFrames = frames.Skip(foot.First).Take(foot.Count).Select(foot.Crop).ToArray();
            float[] max = new float[foot.Width * foot.Height];
            foreach (float[] f in footFrames)
                for (int i = 0; i < max.Length; i++)
                    max[i] = Math.Max(max[i], f[i]);
            byte[] zones = max.Select((p, i) => p > 0 ? foot.Zone(i) : (byte)255).ToArray();
            // Per zone (0..9) and foot frame: mean and peak pressure of the zone's loaded cells.
            var mean = new float[10][];
            var peak = new float[10][];
            for (int z = 0; z < 10; z++)
            {
                mean[z] = new float[footFrames.Length];
                peak[z] = new float[footFrames.Length];
                for (int t = 0; t < footFrames.Length; t++)
                {
                    float[] cells = footFrames[t].Where((p, i) => zones[i] == z && p > 0).ToArray();
                    mean[z][t] = cells.Length > 0 ? cells.Average() : 0;
                    peak[z][t] = cells.Length > 0 ? cells.Max() : 0;
                }
            }
            var result = new JObject();
            switch (name)
            {
                case "footpressureframes":
                    return new JObject
                    {
                        ["x"] = foot.X, ["y"] = foot.Y, ["width"] = foot.Width, ["height"] = foot.Height, ["nbFrames"] = foot.Count,
                        ["data"] = Convert.ToBase64String(Bytes(footFrames))
                    };
                case "maxofmaxpressureframe":
                    return Image(max, foot.Width, foot.Height);
                case "zones":
                    return new JObject { ["width"] = foot.Width, ["height"] = foot.Height, ["data"] = Convert.ToBase64String(zones) };
                case "centerofpressure":
                    return new JArray(footFrames.Select(f => CentreOfPressure(f, foot)));
                case "pressureperzone":
                case "pressureperzoneoldstyle":
                    for (int z = 0; z < 10; z++)
                        result["pressureZone" + (z + 1)] = new JArray(name == "pressureperzone" ? mean[z] : peak[z]);
                    return result;
                case "relativeimpulse":
                case "relativeimpulseoldstyle":
                    float[] impulse = (name == "relativeimpulse" ? mean : peak).Select(s => s.Sum()).ToArray();
                    for (int z = 0; z < 10; z++)
                        result["relativeImpulseZone" + (z + 1)] = 100 * impulse[z] / impulse.Sum();
                    return result;
                case "timingperzone":
                    for (int z = 0; z < 10; z++)
                        result["timingZone" + (z + 1)] = JObject.FromObject(Timing(mean[z]));
                    return result;
                case "gaitphasesduration":
                    var timing = mean.Select(Timing).ToArray();
                    int heelStrike = Math.Min(timing[8].startFrame, timing[9].startFrame);
                    int firstMet = timing.Skip(2).Take(5).Min(x => x.startFrame);
                    int allMet = timing.Skip(2).Take(5).Max(x => x.startFrame);
                    int heelOff = Math.Max(timing[8].stopFrame, timing[9].stopFrame);
                    float n = footFrames.Length / 100f;
                    return new JObject
                    {
                        ["initialContactPhase"] = (firstMet - heelStrike) / n, ["midstancePhase"] = (allMet - firstMet) / n,
                        ["footFlatPhase"] = (heelOff - allMet) / n, ["propulsionPhase"] = (footFrames.Length - 1 - heelOff) / n
                    };
            }
            throw new InvalidOperationException("unknown calculation " + name);
        }

        private static JObject Image(float[] data, int width, int height)
        {
            return new JObject
            {
                ["width"] = width, ["height"] = height, ["data"] = Convert.ToBase64String(Bytes(new[] { data })),
                ["maximum"] = data.Max().ToString(CultureInfo.InvariantCulture)
            };
        }

        /// <summary>Pressure-weighted centre in sensors (and mm) inside the foot's rectangle; null when unloaded.</summary>
        private static JObject CentreOfPressure(float[] frame, Foot foot)
        {
            double sum = 0, sx = 0, sy = 0;
            for (int i = 0; i < frame.Length; i++)
            {
                sum += frame[i];
                sx += frame[i] * (i % foot.Width + 0.5);
                sy += frame[i] * (i / foot.Width + 0.5);
            }
            float? x = sum > 0 ? (float?)(sx / sum) : null, y = sum > 0 ? (float?)(sy / sum) : null;
            return new JObject { ["pxInSensors"] = x, ["pyInSensors"] = y, ["pxInMm"] = x * SensorMm, ["pyInMm"] = y * SensorMm };
        }

        private sealed class ZoneTiming
        {
            public int startFrame, stopFrame, nbFrames, peakFrame;
        }

        /// <summary>The frames in which a zone's mean pressure reaches 10 kPa (1 N/cm²).</summary>
        private static ZoneTiming Timing(float[] series)
        {
            int start = Array.FindIndex(series, p => p >= 10), stop = Array.FindLastIndex(series, p => p >= 10);
            return start < 0 ? new ZoneTiming()
                : new ZoneTiming { startFrame = start, stopFrame = stop, nbFrames = stop - start + 1, peakFrame = Array.IndexOf(series, series.Max()) };
        }

        private static byte[] Bytes(float[][] frames)
        {
            var data = new byte[frames.Sum(f => f.Length) * sizeof(float)];
            int offset = 0;
            foreach (float[] f in frames)
            {
                Buffer.BlockCopy(f, 0, data, offset, f.Length * sizeof(float));
                offset += f.Length * sizeof(float);
            }
            return data;
        }

        #endregion
    }

    /// <summary>
    /// The loaded rectangle of a recording (sensors), its frames from the empty one before the load
    /// to the empty one after it, and its side: a right foot bears more on its left (medial) half.
    /// </summary>
    internal sealed class Foot
    {
        public int X, Y, Width, Height, First, Count;
        public bool Right;

        public float[] Crop(float[] frame)
        {
            var part = new float[Width * Height];
            for (int r = 0; r < Height; r++)
                Array.Copy(frame, (Y + r) * PlateAgent.W + X, part, r * Width, Width);
            return part;
        }

        /// <summary>
        /// Zone 0..9 (T1, T2-5, M1..M5, midfoot, medial heel, lateral heel) of a cell of the
        /// rectangle, from its place along the foot (toes at the top) and across it (medial to the right
        /// of a left foot, to the left of a right one).
        /// </summary>
        public byte Zone(int cell)
        {
            double u = (cell / Width + 0.5) / Height, v = (cell % Width + 0.5) / Width;
            if (Right)
                v = 1 - v;
            if (u < 0.25)
                return (byte)(v >= 0.6 ? 0 : 1);
            if (u < 0.45)
                return (byte)(2 + Math.Min(4, (int)((1 - v) * 5)));
            if (u < 0.7)
                return 7;
            return (byte)(v >= 0.5 ? 8 : 9);
        }
    }

    /// <summary>One pressure measurement; its frames become available at the plate's frame rate.</summary>
    internal sealed class Measurement
    {
        public bool Dynamic;
        public DateTime Started = DateTime.MaxValue;
        private float[][] frames = new float[0][];
        private int stopAt = int.MaxValue;

        public static Measurement Start(bool dynamic, bool right)
        {
            return new Measurement { Dynamic = dynamic, Started = DateTime.UtcNow, frames = Record(dynamic, right) };
        }

        public static Measurement Import(byte[] package, bool dynamic)
        {
            var frames = new float[package.Length / (PlateAgent.W * PlateAgent.H * sizeof(float))][];
            for (int f = 0; f < frames.Length; f++)
            {
                frames[f] = new float[PlateAgent.W * PlateAgent.H];
                Buffer.BlockCopy(package, f * frames[f].Length * sizeof(float), frames[f], 0, frames[f].Length * sizeof(float));
            }
            return new Measurement { Dynamic = dynamic, Started = DateTime.MinValue, frames = frames };
        }

        public byte[] Export()
        {
            var data = new byte[frames.Length * PlateAgent.W * PlateAgent.H * sizeof(float)];
            for (int f = 0; f < frames.Length; f++)
                Buffer.BlockCopy(frames[f], 0, data, f * frames[f].Length * sizeof(float), frames[f].Length * sizeof(float));
            return data;
        }

        public int NbFrames
        {
            get
            {
                double elapsed = Started == DateTime.MaxValue ? 0 : (DateTime.UtcNow - Started).TotalSeconds * PlateAgent.FrameRate;
                return (int)Math.Min(Math.Min(frames.Length, stopAt), Math.Max(0, elapsed));
            }
        }

        public string State
        {
            get
            {
                if (Started == DateTime.MaxValue)
                    return "empty";
                return NbFrames < Math.Min(frames.Length, stopAt) ? "measuring" : "finished";
            }
        }

        public void Stop()
        {
            stopAt = NbFrames;
        }

        public float[][] Recorded()
        {
            return frames.Take(NbFrames).ToArray();
        }

        public Foot FindFoot()
        {
            float[][] recorded = Recorded();
            int x0 = PlateAgent.W, y0 = PlateAgent.H, x1 = -1, y1 = -1, first = -1, last = -1;
            double lateral = 0;
            for (int f = 0; f < recorded.Length; f++)
                for (int i = 0; i < recorded[f].Length; i++)
                    if (recorded[f][i] > 0)
                    {
                        x0 = Math.Min(x0, i % PlateAgent.W);
                        x1 = Math.Max(x1, i % PlateAgent.W);
                        y0 = Math.Min(y0, i / PlateAgent.W);
                        y1 = Math.Max(y1, i / PlateAgent.W);
                        first = first < 0 ? f : first;
                        last = f;
                    }
            for (int f = 0; f < recorded.Length && first >= 0; f++)
                for (int i = 0; i < recorded[f].Length; i++)
                    lateral += Math.Sign(x0 + x1 - 2 * (i % PlateAgent.W)) * recorded[f][i];
            if (first < 0)
                return null;
            first = Math.Max(0, first - 1);
            last = Math.Min(recorded.Length - 1, last + 1);
            return new Foot { X = x0, Y = y0, Width = x1 - x0 + 1, Height = y1 - y0 + 1, First = first, Count = last - first + 1, Right = lateral > 0 };
        }

        private static float[][] Record(bool dynamic, bool right)
        {
            int count = dynamic ? 60 : 30;
            var recorded = new float[count][];
            for (int f = 0; f < count; f++)
            {
                recorded[f] = new float[PlateAgent.W * PlateAgent.H];
                if (dynamic && f >= 9 && f <= 50)
                    Load(recorded[f], right ? 26 : 22, 10, 18, 44, Math.Min(1, Math.Max(0, (f - 10) / 39.0)), f == 9 || f == 50 ? 0.05 : 1, right);
                else if (!dynamic)
                {
                    double sway = 0.15 * Math.Sin(2 * Math.PI * f / count);
                    Load(recorded[f], 12, 12, 16, 40, -1, 1 + sway, false);
                    Load(recorded[f], 36, 12, 16, 40, -1, 1 - sway, true);
                }
            }
            return recorded;
        }

        /// <summary>
        /// Pressure (kPa) of one foot in the rectangle x, y, w, h with the toes at row y. Walking
        /// (roll 0..1) a load peak moves from the heel to the toes while the load rises and falls;
        /// standing (roll &lt; 0) the load rests on the heel and the forefoot. The medial half (the
        /// right of a left foot) bears more.
        /// </summary>
        private static void Load(float[] frame, int x, int y, int w, int h, double roll, double scale, bool right)
        {
            for (int r = 0; r < h; r++)
                for (int c = 0; c < w; c++)
                {
                    double u = (r + 0.5) / h, v = (c + 0.5) / w;
                    if ((u - 0.5) * (u - 0.5) + (v - 0.5) * (v - 0.5) * (u > 0.45 && u < 0.7 ? 2 : 1) > 0.25)
                        continue;
                    double p = roll >= 0
                        ? 300 * Math.Exp(-Math.Pow((u - 0.9 + 0.8 * roll) / 0.25, 2)) * (0.5 + 0.5 * Math.Sin(Math.PI * roll))
                        : 60 + 80 * Math.Exp(-Math.Pow((u - 0.8) / 0.15, 2)) + 60 * Math.Exp(-Math.Pow((u - 0.3) / 0.15, 2));
                    p *= scale * (0.8 + 0.4 * (right ? 1 - v : v));
                    frame[(y + r) * PlateAgent.W + x + c] = p < 5 ? 0 : (float)p;
                }
        }
    }
}

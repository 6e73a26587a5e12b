// Stand-in for the maker's inventory web API (the WebApiHost server that obdavio.webapi.client calls):
// holds catalogue rows per target type and answers the hash-model, row and delete-confirmation routes
// from them. A row's hash is Base64(SHA-1(UTF-16LE text of its values + leading 298 bytes of each binary
// value)), the scheme of obdavio.webapi.shared CacheManager, taken over all columns of the row.
// The same server's /TCS30 API (the main program's TCS30APIServices): a sign-in that issues a token to any user,
// user registration (answered as sent), and each table's rows (held under its inventory target) by list or by key, for that token only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace InventoryWebApi
{
    public class InventoryServer : IDisposable
    {
        private const string Prefix = "/api/Inventory/";

        // CacheManager's fingerprint of a row where the stand-in has it: its text columns (the first, the id, trimmed and
        // upper-cased), the first 298 bytes of each image, then the text of its last columns. Other targets hash every value.
        private static readonly Dictionary<string, string[][]> HashColumns = new Dictionary<string, string[][]>
        {
            { "AddMods", new[] { new[] { "ADDMODID", "ADDMODNAME", "THUMBNAILIMAGEPATH", "SMALLTHUMBNAILIMAGEPATH", "DETAILIMAGEPATH", "LARGEIMAGEPATH", "DESCRIPTION",
                "FORUSEDESC", "LABRECOMMENDATION", "CONTRAINDICATION", "ADDMODTYPE", "FOOTAREA", "FOOTAREADESC", "IMPORTANCELEVEL" },
                new[] { "THUMBNAILIMAGE", "SMALLTHUMBNAILIMAGE", "DETAILIMAGE", "LARGEIMAGE" }, new[] { "ADDSMODSSTATUS", "BILATDEFAULTON" } } },
        };

        // Key columns of each target and their case, as the keys are formed by CacheManager.
        private static readonly Dictionary<string, Tuple<string[], int>> KeyColumns = new Dictionary<string, Tuple<string[], int>>
        {
            { "AddMods", Key(0, "ADDMODID") }, { "AddModLanguages", Key(0, "ADDMODID") }, { "AddModCombinations", Key(0, "ADDMODCOMBINATIONID") },
            { "FootwearProducts", Key(0, "PRODUCTID") }, { "FootwearProductLanguages", Key(0, "FOOTWEARPRODUCTID") },
            { "FootwearProductImages", Key(0, "WEBPRODUCTCOLORID") }, { "FootwearBrandLogoImages", Key(0, "FOOTWEARBRANDID") },
            { "OrthoticAddMods", Key(-1, "TOPCOVERLENGTHID", "ADDMODID", "ADDMODDETAILID") },
            { "OrthoticAddModLanguages", Key(1, "TOPCOVERLENGTHID", "ADDMODID", "ADDMODDETAILID") },
            { "OrthoticControlOptionImages", Key(0, "ID") },
            { "OrthoticProducts", Key(0, "PRODUCTID", "THICKNESSTYPE") }, { "OrthoticProducts20", Key(0, "PRODUCTID", "THICKNESSTYPE") },
            { "OrthoticProductLanguages", Key(1, "PRODUCTID", "THICKNESSTYPE") },
            { "OrthoticProductImages", Key(0, "ORTHOTICIMAGEID") }, { "OrthoticTopCovers", Key(0, "ORTHOTICTOPCOVERID") },
            { "OrthoticTopCoverLanguages", Key(0, "ORTHOTICTOPCOVERID") }, { "OrthoticTopcoverLengthImages", Key(0, "TOPCOVERLENGTHID") },
            { "OtherProducts", Key(0, "PRODUCTID") }, { "OtherProductLanguages", Key(0, "PRODUCTID") },
            { "TorsaliaProducts", Key(0, "PRODUCTID") }, { "TorsaliaProductLanguages", Key(0, "PRODUCTID") },
            { "TorsaliaProductImages", Key(0, "TORSALIACOLORID") },
        };

        private const string Tcs30Prefix = "/TCS30/";

        // Key column of the rows of each /TCS30 controller; its rows are those of target <controller>s.
        private static readonly Dictionary<string, string> Tcs30Keys = new Dictionary<string, string>
        {
            { "OrthoticProduct", "ID" }, { "OrthoticProductImage", "ORTHOTICIMAGEID" }, { "OrthoticTopCover", "ORTHOTICTOPCOVERID" },
            { "OrthoticTopcoverLengthImage", "TOPCOVERLENGTHID" }, { "OrthoticAddMod", "ID" }, { "OrthoticControlOptionImage", "ID" },
            { "AddMod", "ADDMODID" }, { "OrthoticAddModLanguage", "ORTHOTICADDMODLANGUAGEID" },
            { "OrthoticProductLanguage", "ORTHOTICPRODUCTLANGUAGEID" }, { "OrthoticTopCoverLanguage", "ORTHOTICTOPCOVERLANGUAGEID" },
        };

        private readonly HashSet<string> _tokens = new HashSet<string>();

        private readonly Dictionary<string, List<JObject>> _rows = new Dictionary<string, List<JObject>>();
        private readonly HttpListener _listener = new HttpListener();

        public string BaseUrl { get; }

        public InventoryServer(int port)
        {
            BaseUrl = "http://127.0.0.1:" + port;
            _listener.Prefixes.Add(BaseUrl + "/");
        }

        private static Tuple<string[], int> Key(int casing, params string[] columns)
        {
            return Tuple.Create(columns, casing);
        }

        /// <summary>Replaces the rows held for a target type (its name in UpdateTargetType).</summary>
        public void Put(string targetType, IEnumerable<object> rows)
        {
            lock (_rows)
                _rows[targetType] = rows.Select(JObject.FromObject).ToList();
        }

        /// <summary>Loads every &lt;TargetType&gt;.json file (a JSON array of rows) of a folder.</summary>
        public void LoadFolder(string folder)
        {
            foreach (var file in Directory.GetFiles(folder, "*.json"))
                lock (_rows)
                    _rows[Path.GetFileNameWithoutExtension(file)] = JArray.Parse(File.ReadAllText(file)).Cast<JObject>().ToList();
        }

        public void Start()
        {
            _listener.Start();
            _listener.BeginGetContext(OnContext, null);
        }

        private void OnContext(IAsyncResult result)
        {
            HttpListenerContext context;
            try
            {
                context = _listener.EndGetContext(result);
                _listener.BeginGetContext(OnContext, null);
            }
            catch (Exception)
            {
                return; // closed
            }
            try { Serve(context); }
            catch (Exception ex) { Answer(context.Response, 500, "{\"Message\":" + JsonConvert.ToString(ex.Message) + "}"); }
        }

        public void Dispose()
        {
            _listener.Close();
        }

        private void Serve(HttpListenerContext context)
        {
            var request = context.Request;
            if (request.Url.AbsolutePath.StartsWith(Tcs30Prefix))
            {
                ServeTcs30(context);
                return;
            }
            var route = request.Url.AbsolutePath.StartsWith(Prefix) ? request.Url.AbsolutePath.Substring(Prefix.Length) : "";
            var lang = request.QueryString["lang"];
            string answer = null;
            if (request.HttpMethod == "GET" && (route == "GetUpdateModelByGuidKey" || route == "GetUpdateModelByStringKey"))
            {
                var target = request.QueryString["targetType"];
                var rows = Rows(target, lang);
                // A key held twice keeps its first row, as CacheManager keeps the first hash.
                if (rows != null)
                    answer = new JObject(rows.GroupBy(r => KeyOf(target, r)).Select(g => new JProperty(g.Key, Hash(target, g.First())))).ToString(Formatting.None);
            }
            else if (request.HttpMethod == "POST" && (route.StartsWith("Get") || route.StartsWith("ConfirmToDelete")))
            {
                var delete = route.StartsWith("ConfirmToDelete");
                var target = delete ? route.Substring("ConfirmToDelete".Length) : route.Substring("Get".Length);
                // The client confirms Orthotic deletions at ConfirmToDeleteTeclasions.
                if (target == "Teclasions")
                    target = "OrthoticProducts";
                string body;
                using (var reader = new StreamReader(request.InputStream))
                    body = reader.ReadToEnd();
                var keys = new HashSet<string>(JArray.Parse(body).Select(k => k.ToString()), StringComparer.OrdinalIgnoreCase);
                var rows = Rows(target, lang);
                if (rows != null)
                    answer = delete
                        ? new JArray(keys.Where(k => !rows.Any(r => string.Equals(KeyOf(target, r), k, StringComparison.OrdinalIgnoreCase)))).ToString(Formatting.None)
                        : new JArray(rows.Where(r => keys.Contains(KeyOf(target, r)))).ToString(Formatting.None);
            }
            Answer(context.Response, answer == null ? 404 : 200, answer ?? "{\"Message\":\"No route or no data for " + route + "\"}");
        }

        private void ServeTcs30(HttpListenerContext context)
        {
            var request = context.Request;
            var route = request.Url.AbsolutePath.Substring(Tcs30Prefix.Length).Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            string body, answer = null, key;
            using (var reader = new StreamReader(request.InputStream))
                body = reader.ReadToEnd();
            if (route.Length == 0)
            {
                Answer(context.Response, 200, "{}");
                return;
            }
            if (request.HttpMethod == "POST" && string.Join("/", route) == "Account/Login")
            {
                var token = Guid.NewGuid().ToString("N");
                lock (_tokens)
                    _tokens.Add(token);
                Answer(context.Response, 200, new JObject(new JProperty("Token", token)).ToString(Formatting.None));
                return;
            }
            var authorization = request.Headers["Authorization"] ?? "";
            bool signedIn;
            lock (_tokens)
                signedIn = authorization.StartsWith("Bearer ") && _tokens.Contains(authorization.Substring("Bearer ".Length));
            if (!signedIn)
            {
                Answer(context.Response, 401, "{\"Message\":\"Authorization has been denied for this request.\"}");
                return;
            }
            if (request.HttpMethod == "POST" && string.Join("/", route) == "Account/RegisterUser")
                answer = JObject.Parse(body).ToString(Formatting.None);
            else if (request.HttpMethod == "GET" && route.Length >= 2 && Tcs30Keys.TryGetValue(route[0], out key))
            {
                var rows = Rows(route[0] + "s", null);
                if (rows != null && route[1].StartsWith("GetAll"))
                    answer = new JArray(rows).ToString(Formatting.None);
                else if (rows != null && route.Length == 3)
                    answer = rows.FirstOrDefault(r => r[key] != null && string.Equals(Text(r[key]), route[2], StringComparison.OrdinalIgnoreCase))?.ToString(Formatting.None);
            }
            Answer(context.Response, answer == null ? 404 : 200, answer ?? "{\"Message\":\"No route or no data for " + string.Join("/", route) + "\"}");
        }

        private static void Answer(HttpListenerResponse response, int status, string json)
        {
            response.StatusCode = status;
            response.ContentType = "application/json";
            var bytes = Encoding.UTF8.GetBytes(json);
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }

        /// <summary>Rows of a target; for a language the rows whose LANG is that language.</summary>
        private List<JObject> Rows(string targetType, string lang)
        {
            lock (_rows)
            {
                List<JObject> rows;
                if (targetType == null || !KeyColumns.ContainsKey(targetType) || !_rows.TryGetValue(targetType, out rows))
                    return null;
                return rows.Where(r => string.IsNullOrEmpty(lang) || (string)r["LANG"] == lang).ToList();
            }
        }

        private static string KeyOf(string targetType, JObject row)
        {
            var spec = KeyColumns[targetType];
            var key = string.Concat(spec.Item1.Select(c => row[c] == null || row[c].Type == JTokenType.Null ? "" : Text(row[c]).Trim()));
            return spec.Item2 > 0 ? key.ToUpper() : spec.Item2 < 0 ? key.ToLower() : key;
        }

        private static string Text(JToken value)
        {
            return value.Type == JTokenType.String ? (string)value : value.ToString(Formatting.None).Trim('"');
        }

        private static string Hash(string targetType, JObject row)
        {
            string[][] spec;
            if (HashColumns.TryGetValue(targetType, out spec))
            {
                Func<string, string> text = c => row[c] == null || row[c].Type == JTokenType.Null ? "" : Text(row[c]);
                IEnumerable<byte> hashed = Encoding.Unicode.GetBytes(text(spec[0][0]).Trim().ToUpper() + string.Concat(spec[0].Skip(1).Select(text)));
                foreach (var image in spec[1])
                    hashed = hashed.Concat(row[image] != null && row[image].Type == JTokenType.Bytes ? ((byte[])row[image]).Take(298) : new byte[0]);
                hashed = hashed.Concat(Encoding.Unicode.GetBytes(string.Concat(spec[2].Select(text))));
                using (var sha1 = SHA1.Create())
                    return Convert.ToBase64String(sha1.ComputeHash(hashed.ToArray()));
            }
            var values = row.Properties().Select(p => p.Value).ToList();
            IEnumerable<byte> bytes = Encoding.Unicode.GetBytes(string.Concat(values.Where(v => v.Type != JTokenType.Bytes && v.Type != JTokenType.Null).Select(Text)));
            foreach (var binary in values.Where(v => v.Type == JTokenType.Bytes))
                bytes = bytes.Concat(((byte[])binary).Take(298));
            using (var sha1 = SHA1.Create())
                return Convert.ToBase64String(sha1.ComputeHash(bytes.ToArray()));
        }
    }
}

/*
 * Fetches inventory sync data from the server's /api/Inventory endpoints and turns it into typed
 * dictionaries and lists. GetUpdateModel downloads a key-to-value update map for one target type.
 * GetProductsForUpdate and ConfirmProductsForDelete post the chosen keys in slices of 200 to
 * per-target endpoints and join the replies in order. Every public method, and each per-slice
 * call, catches its own exceptions, reports them through onError and returns what it has, often an
 * empty collection, so callers get partial or empty results instead of exceptions. A non-empty
 * language adds a lang query parameter to every URL.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using obdavio.webapi.shared.Models.Inventory;
using System.IO;
using Newtonsoft.Json;
using System;
using System.Net.Cache;
using log4net;
using System.Threading;

namespace obdavio.webapi.client.Services.Inventory
{
    public class InventoryServiceClient : IInventoryServiceClient
    {
        private static log4net.ILog log = log4net.LogManager.GetLogger(typeof(InventoryServiceClient));
        private readonly string _serverBaseUrl;

        public InventoryServiceClient(string serverBaseUrl)
        {
            _serverBaseUrl = serverBaseUrl;
        }

        /// <summary>
        /// U picks the endpoint (see GenerateGetUpdateModelUrl) and UD is the value type of the
        /// map. When a connection callback is set and returns false, it fails before any request;
        /// when no callback is set, the check is skipped.
        /// </summary>
        public Dictionary<U, UD> GetUpdateModel<U, UD>(UpdateTargetType updateType, Action<string, Exception> onError, string lang)
        {
            try
            {
                if (InventoryHelper.OnQueryInternetConnection != null && !InventoryHelper.OnQueryInternetConnection())
                {
                    throw new Exception($"Cannot retrieve update model: no Internet connection is available");
                }

                using (var client = new AlvatixWebClient())
                {
                    log.Debug($"GetUpdateModel {updateType.ToString()}: Language: {lang}");
                    client.Headers[HttpRequestHeader.ContentType] = "application/json";
                    client.Headers[HttpRequestHeader.KeepAlive] = "false";
                    // Ten minutes, which AlvatixWebClient applies to both the request timeout and
                    // the read/write timeout.
                    client.Timeout = 600000;
                    var url = GenerateGetUpdateModelUrl<U>(updateType, lang);
                    log.Debug($"{updateType.ToString()}: URL: {url}");
                    var data = client.DownloadString(url);

                    var result = JsonConvert.DeserializeObject<Dictionary<U, UD>>(data);

                    return result;
                }

            }
            catch (Exception ex)
            {
                var type = updateType.ToString();
                onError?.Invoke($"GetUpdateModel:{type}\n{ex.Message}", ex);
                // An empty dictionary makes UpdatePerformer return early for this target, so all
                // its counts stay at zero.
                return new Dictionary<U, UD>();
            }
        }
        /// <summary>
        /// Splits ids into consecutive slices of 200 and fetches each through GetProducts,
        /// appending the replies in order. For example, 450 ids become requests of 200, 200 and 50.
        /// A slice that fails adds nothing, so the result can hold fewer products than there are
        /// ids.
        /// </summary>
        public List<T> GetProductsForUpdate<T, U>(U[] ids, UpdateTargetType targetType, Action<string, Exception> onError, string lang = "")
        {
            try
            {
                if (InventoryHelper.OnQueryInternetConnection != null && !InventoryHelper.OnQueryInternetConnection())
                {
                    throw new Exception($"Cannot retrieve product list for update: no internet connection is available");
                }

                if (ids.Length == 0) return new List<T>();
                var results = new List<T>();
                for (var i = 0; i < ids.Length; i += 200)
                {
                    results.AddRange(GetProducts<T, U>(ids.Skip(i).Take(200).ToArray(), targetType, onError, lang));
                }
                return results;
            }
            catch (Exception e)
            {
                var type = targetType.ToString();
                onError?.Invoke($"GetProductsForUpdate:{type}\n{e.Message}", e);
                return new List<T>();
            }
        }

        public List<U> ConfirmProductsForDelete<U>(U[] ids, UpdateTargetType targetType, Action<string, Exception> onError, string lang = "")
        {
            try
            {
                // The delete URL is built from the target name, so Orthotic keys are confirmed
                // through the Teclasions endpoint; error messages below also show Teclasions.
                if (targetType == UpdateTargetType.Orthotic)
                    targetType = UpdateTargetType.Teclasions;

                // Unlike the fetch methods, a null connection callback counts as offline here, so
                // deletions are confirmed only when a check is available and passes.
                if (InventoryHelper.OnQueryInternetConnection == null || !InventoryHelper.OnQueryInternetConnection())
                {
                    throw new Exception($"Cannot retrieve product list for update: no internet connection is available");
                }


                if (ids.Length == 0) return new List<U>();
                var results = new List<U>();
                for (var i = 0; i < ids.Length; i += 200)
                {
                    results.AddRange(GetProductKeysToDelete<U>(ids.Skip(i).Take(200).ToArray(), targetType, onError, lang));
                }
                return results;
            }
            catch (Exception e)
            {
                var type = targetType.ToString();
                onError?.Invoke($"ConfirmProductsForDelete:{type}\n{e.Message}", e);
                return new List<U>();
            }
        }

        /// <summary>
        /// Posts one batch of keys and deserializes the reply into List&lt;T&gt;. When the failure
        /// message contains "timed out", the batch is retried in halves at the default timeout,
        /// down to single keys with a growing timeout. For example, 200 keys that time out become
        /// 100, 50, 25, 12, 6 and then 3; 3 halves to 1, so each key is retried alone at 630000 ms.
        /// </summary>
        private List<T> GetProducts<T, U>(U[] ids, UpdateTargetType targetType, Action<string, Exception> onError, string lang, int timeout = 600000)
        {
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(GenerateGetProductUrl(targetType, lang));
                // NoCacheNoStore makes every batch go to the server instead of being served from a
                // local cache.
                var policy = new HttpRequestCachePolicy(HttpRequestCacheLevel.NoCacheNoStore);
                request.CachePolicy = policy;
                request.Timeout = timeout;
                request.Method = "POST";
                var postParams = JsonConvert.SerializeObject(ids);
                var postData = Encoding.ASCII.GetBytes(postParams);
                log.Debug($"GetProducts: {targetType.ToString()}: url: {request.RequestUri.ToString()}");
                request.ContentType = "application/json";
                request.ContentLength = postData.Length;
                using (var stream = request.GetRequestStream())
                {
                    stream.Write(postData, 0, postData.Length);
                    var response = request.GetResponse();
                    using (var sr = new StreamReader(response.GetResponseStream()))
                    {
                        var def = sr.ReadToEnd();
                        // Rewrites every ":true" and ":false" in the raw text to ":1" and ":0"
                        // before deserializing into T.
                        def = def.Replace(":true", ":1").Replace(":false", ":0");
                        var results = JsonConvert.DeserializeObject<List<T>>(def);
                        return results;
                    }
                }
            }
            catch (Exception e)
            {
                var type = targetType.ToString();
                // A timeout is recognised only by its message text; every other failure falls
                // through to onError below.
                if (e.Message.ToLower().Contains("timed out"))
                {
                    var results = new List<T>();
                    var chop = ids.Length / 2;
                    if (chop <= 1)
                    {
                        // Each round of single-key retries adds 30 seconds. Starting from 600000,
                        // the timeout passes 1,800,000 ms (30 minutes) after 40 rounds, and the
                        // key is then reported and dropped.
                        timeout += (30000);
                        if (timeout >= 30000 * 60)
                        {
                            onError?.Invoke($"GetProducts:{type}timeout:{(timeout).ToString()}{e.Message}", e);
                            return new List<T>();
                        }
                        // chop is 0 when only one key is left; setting it to 1 makes the loop
                        // advance.
                        chop = 1;
                        for (var i2 = 0; i2 < ids.Length; i2 += chop)
                        {
                            results.AddRange(GetProducts<T, U>(ids.Skip(i2).Take(chop).ToArray(), targetType, onError, lang, timeout));
                        }
                        return results;
                    }
                    log.Debug($"GetProducts:{type}reduce download items to:{chop.ToString()}timeout:{timeout.ToString()}\n{e.Message}");
                    for (var i2 = 0; i2 < ids.Length; i2 += chop)
                    {
                        // Halved retries pass no timeout, so each one starts again at the 600000
                        // ms default.
                        results.AddRange(GetProducts<T, U>(ids.Skip(i2).Take(chop).ToArray(), targetType, onError, lang));
                    }
                    return results;
                }

                onError?.Invoke($"GetProducts:{type}\n{e.Message}", e);
                return new List<T>();
            }
        }

        /// <summary>
        /// Posts one batch of keys and returns the keys the server sends back, reading the JSON
        /// straight from the response stream into List&lt;U&gt;. Unlike GetProducts, a timeout here
        /// is not retried; the batch is reported and returns empty.
        /// </summary>
        private List<U> GetProductKeysToDelete<U>(U[] ids, UpdateTargetType targetType, Action<string, Exception> onError, string lang)
        {
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(GenerateGetProductKeysToDeleteUrl(targetType, lang));

                log.Debug($"GetProductKeysToDelete: {targetType.ToString()}: url: {request.RequestUri.ToString()}");

                var policy = new HttpRequestCachePolicy(HttpRequestCacheLevel.NoCacheNoStore);
                request.CachePolicy = policy;
                request.Timeout = 600000;
                request.Method = "POST";
                var postParams = JsonConvert.SerializeObject(ids);
                var postData = Encoding.ASCII.GetBytes(postParams);

                log.Debug($"GetProductKeysToDelete: {targetType.ToString()}: url: {request.RequestUri.ToString()}");

                request.ContentType = "application/json";
                request.ContentLength = postData.Length;
                using (var stream = request.GetRequestStream())
                {
                    stream.Write(postData, 0, postData.Length);
                    var response = (HttpWebResponse)request.GetResponse();
                    using (var sr = new StreamReader(response.GetResponseStream()))
                    using (var jsonTextReader = new JsonTextReader(sr))
                    {
                        var jsonSerializer = new JsonSerializer();
                        return jsonSerializer.Deserialize<List<U>>(jsonTextReader);
                    }
                }
            }
            catch (Exception e)
            {
                var type = targetType.ToString();
                onError?.Invoke($"GetProductKeysToDelete:{type}\n{e.Message}", e);
                return new List<U>();
            }
        }

        /// <summary>
        /// Appends the target name directly, for example ConfirmToDeleteCossie, adding ?lang= only
        /// when a language is given.
        /// </summary>
        private string GenerateGetProductKeysToDeleteUrl(UpdateTargetType targetType, string lang = "")
        {

            return string.IsNullOrEmpty(lang)
                    ? $"{_serverBaseUrl}/api/Inventory/ConfirmToDelete{targetType}"
                    : $"{_serverBaseUrl}/api/Inventory/ConfirmToDelete{targetType}?lang={lang}";

        }

        /// <summary>
        /// Orthotic has its own product endpoint; every other target maps to Get followed by its
        /// enum name.
        /// </summary>
        private string GenerateGetProductUrl(UpdateTargetType targetType, string lang = "")
        {
            if (targetType == UpdateTargetType.Orthotic)
            {
                return string.IsNullOrEmpty(lang)
                    ? $"{_serverBaseUrl}/api/Inventory/GetOrthoticProducts"
                    : $"{_serverBaseUrl}/api/Inventory/GetOrthoticProducts?lang={lang}";
            }
            else
            {
                return string.IsNullOrEmpty(lang)
                    ? $"{_serverBaseUrl}/api/Inventory/Get{targetType}"
                    : $"{_serverBaseUrl}/api/Inventory/Get{targetType}?lang={lang}";
            }
        }


        /// <summary>
        /// Only string keys use GetUpdateModelByStringKey; any other key type uses
        /// GetUpdateModelByGuidKey. For example, lang "de" gives ...?targetType=Cossie&amp;lang=de.
        /// </summary>
        private string GenerateGetUpdateModelUrl<T>(UpdateTargetType targetType, string lang = "")
        {
            var m = "GetUpdateModelByGuidKey";
            if (typeof(T) == typeof(string))
                m = "GetUpdateModelByStringKey";
            return string.IsNullOrEmpty(lang)
                ? $"{_serverBaseUrl}/api/Inventory/{m}?targetType={targetType}"
                : $"{_serverBaseUrl}/api/Inventory/{m}?targetType={targetType}&lang={lang}";
        }
    }
}

/*
 * Wraps a local HTTP API for pressure plates in static methods that block until done. Each public
 * operation builds a relative URL, often with a JSON body serialized from an anonymous object,
 * calls one of the transport helpers (Get, Post, PostMutiPart, GetMutiPart or DeleteEx) and waits
 * on the result. Every transport helper creates a fresh HttpClient and sets it up through
 * RunClient, so the base address, Accept header and bearer token are read from JalsaliaAppSettings
 * on each request. The create, start and delete operations take their success flag from
 * WebSocketHelper.Receive after the HTTP call, not from the HTTP body. The analysis methods return
 * the raw response string for the caller to parse, and public operations log failures and return
 * null, false or an empty object instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using OBDAVIO.RSAClient.Models;
using Newtonsoft.Json;
using System.Threading.Tasks;
using welvario.logger;
using System.Collections.ObjectModel;
using System.Net.WebSockets;

namespace OBDAVIO.RSAClient.Helpers
{
    /// <summary>
    /// Static wrapper over the local pressure-plate service; every call targets the measurement
    /// named by JalsaliaAppSettings.MeasurementName, so that setting must be set before any
    /// measurement call.
    /// </summary>
    public static class ApiHelper
    {
        /// <summary>
        /// Returns a default-constructed ApiResponse rather than null when anything fails. If Get
        /// yields null, DeserializeObject throws on the null string, the catch logs it, and the
        /// empty object created first is returned.
        /// </summary>
        public static ApiResponse GetAllPlates()
        {
            ApiResponse apiResponse = new ApiResponse();
            try
            {
                // Get blocks internally until the response body is read, so .Result waits for the
                // whole request; a null here means the request failed or returned a non-success
                // status.
                string result = Get("api/v1/plates").Result;
                apiResponse = JsonConvert.DeserializeObject<ApiResponse>(result);
                Utils.LogInfo("RSAClient: ApiHelper: GetPlateById: " + result);
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError("RSAClient: ApiHelper: GetAllPlates: ", ex);
            }
            return apiResponse;

        }

        /// <summary>
        /// Unlike GetAllPlates, this returns null on any failure, so callers such as
        /// AbortMeasurement must expect a null plate.
        /// </summary>
        public static Plate GetPlateById(int plateId)
        {
            Plate plate = null;
            try
            {
                // The id is appended to the path, so plate 0 is requested as api/v1/plates/0.
                string result = Get("api/v1/plates/" + plateId).Result;
                plate = JsonConvert.DeserializeObject<Plate>(result);
                Utils.LogInfo("RSAClient: ApiHelper: GetPlateById: " + result);
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError("RSAClient: ApiHelper: GetPlateById: ", ex);
            }
            return plate;

        }

        /// <summary>
        /// Registers a measurement under JalsaliaAppSettings.MeasurementName by POSTing with no
        /// body. The POST response is discarded; the result is whatever WebSocketHelper.Receive
        /// reports after the request, and false if either step throws.
        /// </summary>
        public static bool CreateMeasurementName()
        {
            bool bSuccess = false;
            try
            {
                // Post turns the null body into an empty string before building the request
                // content.
                string _ = Post("/api/v1/pressuremeasurements/" + JalsaliaAppSettings.MeasurementName, null).Result;
                bSuccess = WebSocketHelper.Receive();
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError("RSAClient: ApiHelper: CreateMeasurementName: ", ex);
            }
            return bSuccess;
        }

        public static bool StartMeasurement(int protocol)
        {
            bool bSuccess = false;
            // Only 0 maps to "static"; any other value, such as 1, 2 or -1, is sent as "dynamic".
            var protocolString = (protocol == 0) ? "static" : "dynamic"; 
            try
            {
                // The protocol string is nested inside a kind object here, whereas
                // LoadIntoMeasurementStore sends kind as a plain string.
                var postData = JsonConvert.SerializeObject(new
                {
                    pressuremeasurementserial = JalsaliaAppSettings.MeasurementName,
                    highframerate = false,
                    kind = new { pressuremeasurementserial = protocolString }
                }) ;

                // The start request always targets plate 0, the same plate AbortMeasurement
                // inspects before stopping.
                string _ = Post("api/v1/plates/0/start", postData).Result;
                // The POST body is ignored; success comes from the websocket message read after
                // the request.
                bSuccess = WebSocketHelper.Receive();
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError("RSAClient: ApiHelper: StartMeasurement: ", ex);
            }
            return bSuccess;
        }

        public static bool AbortMeasurement()
        {
            bool bSuccess = false;
            try
            {
                // When no measurement was started the abort counts as done; on the started path
                // a running measurement is stopped first.
                if (JalsaliaAppSettings.IsMeasurementStarted)
                {
                    //Check the plate state
                    Plate plate = GetPlateById(0);
                    // If GetPlateById returned null, reading state throws, the catch logs it and
                    // the method returns false. ToLower makes the comparison ignore case, so
                    // "Measuring" also triggers the stop.
                    if (plate.state.ToLower() == "measuring")
                    {
                        // The stop is sent with an empty body and its response is not inspected,
                        // so a non-null or null result both lead to true below.
                        string result = Post("/api/v1/pressuremeasurements/" + JalsaliaAppSettings.MeasurementName + "/stop", "").Result;
                    }
                    bSuccess = true;
                }
                else
                {
                    bSuccess = true;
                }
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError("RSAClient: ApiHelper: AbortMeasurement: ", ex);
            }
            return bSuccess;
        }


        /// <summary>
        /// Deletes the named measurement and reports success from WebSocketHelper.Receive. On a
        /// non-success status DeleteEx throws a plain Exception that its own HttpRequestException
        /// handler does not catch, so .Result throws here, the catch logs it and false is returned.
        /// </summary>
        public static bool DeleteMeasurementName()
        {
            bool bSuccess = false;
            try
            {
                string _ = DeleteEx("/api/v1/pressuremeasurements/" + JalsaliaAppSettings.MeasurementName).Result;
                bSuccess = WebSocketHelper.Receive();
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError("RSAClient: ApiHelper: DeleteMeasurementName: ", ex);
            }
            return bSuccess;
        }



        /// <summary>
        /// Fetches the stored measurement record by name and parses it; returns null when the
        /// request fails, the body is empty or parsing throws.
        /// </summary>
        public static PressureMeasurement StatusMeasurementInStore()
        {
            PressureMeasurement pressureMeasurement = null;
            try
            {
                // GetFrameRate and GetSerialNumberOfPlate request the same URL but return the raw
                // JSON instead of a parsed object.
                Task<string> taskResult = Get("/api/v1/pressuremeasurements/" + JalsaliaAppSettings.MeasurementName);

                string result = null;
                // Get blocks until the response is read, so on the normal path its task is already
                // complete. If the task faulted, Result is skipped, result stays null and no
                // exception is raised here.
                if (taskResult.Status == TaskStatus.RanToCompletion)
                {
                    result = taskResult.Result;       
                }
                Utils.LogInfo("RSAClient: ApiHelper: StatusMeasurementInStore: " + result);

                // A null or empty body leaves the return value null instead of handing an empty
                // string to the deserializer.
                if (!string.IsNullOrEmpty(result))
                {
                    pressureMeasurement = JsonConvert.DeserializeObject<PressureMeasurement>(result);
                }
             }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError("RSAClient: ApiHelper: StatusMeasurementInStore: ", ex);
            }
            return pressureMeasurement;
        }


        /// <summary>
        /// Asks the service to export the named measurement and returns the raw response body, or
        /// null when Post fails or the call throws.
        /// </summary>
        public static string RetrieveFromStore()
        {
            string strResult = null;
            try
            {
                var postData = JsonConvert.SerializeObject(new
                {
                    pressuremeasurementserial = JalsaliaAppSettings.MeasurementName
                });

                strResult = Post("/api/v1/melrorel/exporttogdata", postData).Result;

            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError("RSAClient: ApiHelper: RetrieveFromStore: ", ex);
            }
            return strResult;
        }

        /// <summary>
        /// Imports a base64 package into the store under the configured measurement name. The kind
        /// is a top-level string ("static" for protocol 0, "dynamic" otherwise), and the response
        /// body is discarded.
        /// </summary>
        public static bool LoadIntoMeasurementStore(int protocol, string base64Data)
        {
            bool bSucess = false;
            var protocolString = (protocol == 0) ? "static" : "dynamic";
            try
            {
                var postData = JsonConvert.SerializeObject(new
                {
                    togpackage = base64Data,
                    pressuremeasurementserial = JalsaliaAppSettings.MeasurementName,
                    kind = protocolString
                });

                string _ = Post("/api/v1/melrorel/importtogdata", postData).Result;

            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError("RSAClient: ApiHelper: StartMeasurement: ", ex);
            }
            return bSucess;
        }

        /// <summary>
        /// The thread is created when the class is initialized and runs RunLiveStream only after
        /// Start is called on it; a Thread object can be started once only.
        /// </summary>
        private static Thread _thReadLiveStream = new Thread(RunLiveStream);
        /// <summary>
        /// The flag is set to true before the blocking live-stream receive and back to false after
        /// it returns, so other code can poll IsLiveStreamThreadRunning to see whether the receive
        /// loop is still active.
        /// </summary>
        private static void RunLiveStream()
        {
            JalsaliaAppSettings.IsLiveStreamThreadRunning = true;
            Utils.LogInfo("RSAClient: ApiHelper: RunLiveStream: Start");


            WebSocketHelper.ReceiveLiveStream();

            Utils.LogInfo("RSAClient: ApiHelper: RunLiveStream: End");
            JalsaliaAppSettings.IsLiveStreamThreadRunning = false;
        }



        /// <summary>
        /// The SbFrames argument is sent as NbFrames. For example, StartFrame 10 and SbFrames 5
        /// serialize to PressureMeasurementSerial set to the measurement name, StartFrame 10,
        /// NbFrames 5, and AlignToNorth from the dynamic-scan setting.
        /// </summary>
        public static string GetFrameMeasurementStore(int StartFrame, int SbFrames)
        {
            try
            {
                var postData = JsonConvert.SerializeObject(new
                {
                    PressureMeasurementSerial = JalsaliaAppSettings.MeasurementName,
                    StartFrame = StartFrame,
                    NbFrames = SbFrames,
                    AlignToNorth = JalsaliaAppSettings.DynamicScanRotateToNorthOrientation
                });

                // PostMutiPart catches every exception and returns null on failure, so this method
                // returns null both from there and from its own catch.
                string strResponse = PostMutiPart("/api/v1/melrorel/measurementPressureFrames", postData)
                    .Result;
                return strResponse;
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError("RSAClient: ApiHelper: GetFrameMeasurementStore: ", ex);
            }
            return null;

        }

        /// <summary>
        /// FootMaxColors is sent as 0, and orientation follows the dynamic-scan setting like the
        /// other dynamic analyses.
        /// </summary>
        public static string GetFootPressureFrames()
        {
            try
            {
                var postData = JsonConvert.SerializeObject(new
                {
                    PressureMeasurementSerial = JalsaliaAppSettings.MeasurementName,
                    FootMaxColors = 0,
                    AlignToNorth = JalsaliaAppSettings.DynamicScanRotateToNorthOrientation
                });

                string strResponse = PostMutiPart("/api/v1/melrorel/footPressureFrames", postData)
                    .Result;
                return strResponse;
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError("RSAClient: ApiHelper: GetFootPressureFrames: ", ex);
            }
            return null;

        }



        /// <summary>
        /// Reads a window of frames from the named measurement. The window is passed as request
        /// headers, not as a body, and the multipart reply is split into JSON metadata and pressure
        /// bytes.
        /// </summary>
        public static MultiResponse Preview(int startFrame, int nbFrames)
        {
            MultiResponse multiResponse = null;
            try
            {
                // Both values are sent as decimal strings, so startFrame 0 and nbFrames 50 become
                // the headers startFrame: 0 and nbFrames: 50.
                List<KeyValuePair<string, string>> headerList = new List<KeyValuePair<string, string>>()
                {
                    new KeyValuePair<string, string>("startFrame", startFrame.ToString()),
                    new KeyValuePair<string, string>("nbFrames", nbFrames.ToString())
                };

                System.Threading.Tasks.Task<MultiResponse> taskResult = GetMutiPart("/api/v1/pressuremeasurements/" + JalsaliaAppSettings.MeasurementName + "/frames", headerList);
                // A faulted task, such as one from GetMutiPart throwing on a non-success status,
                // is not read, so the method returns null instead of throwing.
                if (taskResult.Status == TaskStatus.RanToCompletion)
                {
                    multiResponse = taskResult.Result;
                }

            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError("RSAClient: ApiHelper: GetFrameMeasurementStore: ", ex);
            }
            return multiResponse;

        }


        /// <summary>
        /// The static analyses (mean pressure, centre-of-pressure path, load distribution) fill
        /// AlignToNorth from StaticScanRotate180Degrees. The dynamic ones use
        /// DynamicScanRotateToNorthOrientation instead.
        /// </summary>
        public static string GetMeanPressure()
        {
            string strResponse = null;
            try
            {
                var postData = JsonConvert.SerializeObject(new
                {
                    PressureMeasurementSerial = JalsaliaAppSettings.MeasurementName,
                    PressureRange = "full",
                    AlignToNorth =JalsaliaAppSettings.StaticScanRotate180Degrees
                });


                // Returns the raw JSON body, or null when Post reports a non-success status or the
                // call throws.
                strResponse = Post("/api/v1/melrorel/meanPressureFrame", postData).Result;

            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError("RSAClient: ApiHelper: GetMeanPressure: ", ex);
            }
            return strResponse;

        }

        /// <summary>
        /// Same request shape as GetLoadDistribution: measurement name plus the static orientation
        /// flag. Returns the raw body or null.
        /// </summary>
        public static string GetCoPPath()
        {
            string strResponse = null;
            try
            {
                var postData = JsonConvert.SerializeObject(new
                {
                    PressureMeasurementSerial = JalsaliaAppSettings.MeasurementName,
                    AlignToNorth = JalsaliaAppSettings.StaticScanRotate180Degrees
                });

                strResponse = Post("/api/v1/melrorel/staticcenterofpressure", postData).Result;

            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError("RSAClient: ApiHelper: CoPPath: ", ex);
            }
            return strResponse;

        }

        /// <summary>
        /// Returns the raw body from the static force-division endpoint, or null on failure.
        /// </summary>
        public static string GetLoadDistribution()
        {
            string strResponse = null;
            try
            {
                var postData = JsonConvert.SerializeObject(new
                {
                    PressureMeasurementSerial = JalsaliaAppSettings.MeasurementName,
                    AlignToNorth = JalsaliaAppSettings.StaticScanRotate180Degrees
                });

                strResponse = Post("/api/v1/melrorel/staticforcedivision", postData).Result;

            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError("RSAClient: ApiHelper: GetLoadDistribution: ", ex);
            }
            return strResponse;

        }


        /// <summary>
        /// Returns the raw JSON of the feet found in the named measurement, or null if the request
        /// failed or its task did not complete successfully; the result is logged either way.
        /// </summary>
        public static string GetFootRecognized()
        {
            string strResult = null;
            try
            {
                Task<string> taskResult = Get("/api/v1/pressuremeasurements/" + JalsaliaAppSettings.MeasurementName + "/feet");
                if (taskResult.Status == TaskStatus.RanToCompletion)
                {
                    strResult = taskResult.Result;
                }
                Utils.LogInfo("RSAClient: ApiHelper: GetFootRecognized: " + strResult);
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError("RSAClient: ApiHelper: GetFootRecognized: ", ex);
            }
            return strResult;
        }

        /// <summary>
        /// MaximumMode is fixed to "active" and orientation follows the dynamic-scan setting.
        /// Returns the raw body or null.
        /// </summary>
        public static string GetMaxOfMax()
        {
            string strResult = null;
            try
            {
                var postData = JsonConvert.SerializeObject(new
                {
                    PressureMeasurementSerial = JalsaliaAppSettings.MeasurementName,
                    MaximumMode = "active",
                    AlignToNorth = JalsaliaAppSettings.DynamicScanRotateToNorthOrientation
                });

                strResult = Post("/api/v1/melrorel/maxofmaxpressureframe", postData).Result;
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError("RSAClient: ApiHelper: GetMaxOfMax: ", ex);
            }
            return strResult;
        }


        /// <summary>
        /// Foot is fixed to 0 and DensityUnit to 1.0, and both are sent unchanged in the JSON.
        /// Returns the raw body or null.
        /// </summary>
        public static string GetCoP()
        {
            string strResult = null;
            try
            {
                var postData = JsonConvert.SerializeObject(new
                {
                    PressureMeasurementSerial = JalsaliaAppSettings.MeasurementName,
                    Foot = 0,
                    DensityUnit = 1.0f,
                    AlignToNorth = JalsaliaAppSettings.DynamicScanRotateToNorthOrientation
                });


                strResult = Post("/api/v1/melrorel/centerofpressure", postData).Result;
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError("RSAClient: ApiHelper: GetCoP: ", ex);
            }
            return strResult;
        }

        /// <summary>
        /// Sends only the measurement name and Foot 0, with no orientation flag. Returns the raw
        /// body or null.
        /// </summary>
        public static string GetLocalPressureData()
        {
            string strResult = null;
            try
            {
                var postData = JsonConvert.SerializeObject(new
                {
                    PressureMeasurementSerial = JalsaliaAppSettings.MeasurementName,
                    Foot = 0
                });


                strResult = Post("/api/v1/melrorel/pressureperzone", postData).Result;
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError("RSAClient: ApiHelper: GetLocalPressureData: ", ex);
            }
            return strResult;
        }



        /// <summary>
        /// Same body as GetLocalPressureData, sent to the timing endpoint. Returns the raw body or
        /// null.
        /// </summary>
        public static string GetTimingVariables()
        {
            string strResult = null;
            try
            {
                var postData = JsonConvert.SerializeObject(new
                {
                    PressureMeasurementSerial = JalsaliaAppSettings.MeasurementName,
                    Foot = 0
                });


                strResult = Post("/api/v1/melrorel/timingperzone", postData).Result;
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError("RSAClient: ApiHelper: GetTimingVariables: ", ex);
            }
            return strResult;
        }

        /// <summary>
        /// Same body shape as GetTimingVariables. Returns the raw gait-phase JSON or null.
        /// </summary>
        public static string GetGaitPhasesDuration()
        {
            string strResult = null;
            try
            {
                var postData = JsonConvert.SerializeObject(new
                {
                    PressureMeasurementSerial = JalsaliaAppSettings.MeasurementName,
                    Foot = 0
                });


                strResult = Post("/api/v1/melrorel/gaitphasesduration", postData).Result;
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError("RSAClient: ApiHelper: GetGaitPhasesDuration: ", ex);
            }
            return strResult;
        }


        /// <summary>
        /// Same fields as GetCoP except AlignToNorth. Returns the raw body or null.
        /// </summary>
        public static string GetRelativeImpulse()
        {
            string strResult = null;
            try
            {
                var postData = JsonConvert.SerializeObject(new
                {
                    PressureMeasurementSerial = JalsaliaAppSettings.MeasurementName,
                    Foot = 0,
                    DensityUnit = 1.0f
                });


                strResult = Post("/api/v1/melrorel/relativeimpulse", postData).Result;
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError("RSAClient: ApiHelper: GetRelativeImpulse: ", ex);
            }
            return strResult;
        }


        /// <summary>
        /// Uses the same FootMaxColors and orientation fields as GetFootPressureFrames but goes
        /// through Post, so a failed call logs the service's error body.
        /// </summary>
        public static string GetZones()
        {
            string strResult = null;
            try
            {
                var postData = JsonConvert.SerializeObject(new
                {
                    PressureMeasurementSerial = JalsaliaAppSettings.MeasurementName,
                    FootMaxColors = 0,
                    AlignToNorth = JalsaliaAppSettings.DynamicScanRotateToNorthOrientation
                });


                strResult = Post("/api/v1/melrorel/zones", postData).Result;
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError("RSAClient: ApiHelper: GetZones: ", ex);
            }
            return strResult;
        }


        /// <summary>
        /// Returns the whole measurement record as raw JSON; the caller extracts the frame rate
        /// itself. Null on failure.
        /// </summary>
        public static string GetFrameRate()
        {
            string strResult = null;
            try
            {
                Task<string> taskResult = Get("/api/v1/pressuremeasurements/" + JalsaliaAppSettings.MeasurementName);
                if (taskResult.Status == TaskStatus.RanToCompletion)
                {
                    strResult = taskResult.Result;
                }
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError("RSAClient: ApiHelper: GetFrameRate: ", ex);
            }
            return strResult;
        }


        /// <summary>
        /// Same body as GetLocalPressureData, sent to the old-style endpoint. Returns the raw body
        /// or null.
        /// </summary>
        public static string GetOldStyleLocalPressure()
        {
            string strResult = null;
            try
            {
                var postData = JsonConvert.SerializeObject(new
                {
                    PressureMeasurementSerial = JalsaliaAppSettings.MeasurementName,
                    Foot = 0
                });


                strResult = Post("/api/v1/melrorel/pressureperzoneoldstyle", postData).Result;
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError("RSAClient: ApiHelper: GetZones: ", ex);
            }
            return strResult;
        }


        /// <summary>
        /// Same body as GetRelativeImpulse, sent to the old-style endpoint. Returns the raw body or
        /// null.
        /// </summary>
        public static string GetOldStyleRelativeImpulse()
        {
            string strResult = null;
            try
            {
                var postData = JsonConvert.SerializeObject(new
                {
                    PressureMeasurementSerial = JalsaliaAppSettings.MeasurementName,
                    Foot = 0,
                    DensityUnit = 1.0f
                });


                strResult = Post("/api/v1/melrorel/relativeimpulseoldstyle", postData).Result;
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError("RSAClient: ApiHelper: GetOldStyleRelativeImpulse: ", ex);
            }
            return strResult;
        }


        /// <summary>
        /// Returns the same raw measurement record as GetFrameRate; the caller reads the serial
        /// number from it. Null on failure.
        /// </summary>
        public static string GetSerialNumberOfPlate()
        {
            string strResult = null;
            try
            {
                Task<string> taskResult = Get("/api/v1/pressuremeasurements/" + JalsaliaAppSettings.MeasurementName);
                if (taskResult.Status == TaskStatus.RanToCompletion)
                {
                    strResult = taskResult.Result;
                }
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError("RSAClient: ApiHelper: GetSerialNumberOfPlate: ", ex);
            }
            return strResult;
        }


        public static void RunClient(HttpClient httpClient)
        {
            httpClient.BaseAddress = JalsaliaAppSettings.Ssl ? new Uri("https://localhost:" + JalsaliaAppSettings.ApiPort)
                : new Uri("http://localhost:" + JalsaliaAppSettings.ApiPort);
            httpClient.DefaultRequestHeaders.Accept.Clear();
            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            // The bearer token is read from settings each time a client is set up, so a changed
            // token applies to the next request.
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", JalsaliaAppSettings.ApiToken);
        }

        /// <summary>
        /// Returns the body of a successful GET, or null on a non-success status. The method blocks
        /// on both the request and the body read, so the task it returns is normally already
        /// complete when the caller reads it.
        /// </summary>
        public static async Task<string> Get(string apiUrl)
        {
            Task<string> apiResponse = null;
            try
            {
                using (var client = new HttpClient())
                {
                    RunClient(client);

                    // GetAsync returns a task, and the using disposes that task, not the response
                    // message.
                    using (var response = client.GetAsync(apiUrl))
                    {
                        response.Wait();
                        HttpResponseMessage message = response.Result;
                        // On a non-success status the status code and reason are logged at info
                        // level and control falls through to return null.
                        if (message.IsSuccessStatusCode)
                        {
                            apiResponse = message.Content.ReadAsStringAsync();
                            apiResponse.Wait();
                            return await apiResponse;
                        }
                        Utils.LogInfo(string.Format("RSAClient: ApiHelper: Get: {0}: Failed: {1} {2}",
                                    apiUrl, message.StatusCode, message.ReasonPhrase));
                    }
                }
            }
            catch (HttpRequestException ex)
            {
                LoggerAsync.Current.LogError("RSAClient: ApiHelper: Get: " + apiUrl, ex);
            }
            // apiResponse is assigned only on the success path, which already returned, so this
            // normally yields null.
            return apiResponse == null ? null : await apiResponse;
        }

        /// <summary>
        /// Returns the body of a successful DELETE. The request blocks through .Result, and the
        /// call is used by DeleteMeasurementName.
        /// </summary>
        public static async Task<string> DeleteEx(string apiUrl)
        {
            string outputResponse = null;
            try
            {
                using (var client = new HttpClient())
                {
                    RunClient(client);
                    using (var response = client.DeleteAsync(apiUrl).Result)
                    {
                        if (response.IsSuccessStatusCode)
                        {
                            outputResponse = await response.Content.ReadAsStringAsync();

                            return outputResponse;
                        }
                        else
                        {
                            // This plain Exception is not an HttpRequestException, so the catch
                            // below does not handle it and the returned task faults with it.
                            throw new Exception(string.Format("{0} {1}", response.StatusCode
                                                                , response.ReasonPhrase));
                        }
                    }
                }
            }
            catch (HttpRequestException ex)
            {
                LoggerAsync.Current.LogError("RSAClient: ApiHelper: Delete: " + apiUrl, ex);
            }
            return outputResponse;

        }

        /// <summary>
        /// Same request, body handling and exception behaviour as DeleteEx.
        /// </summary>
        public static async Task<string> Delete(string apiUrl)
        {
            string outputResponse = null;
            try
            {


                using (var client = new HttpClient())
                {
                    RunClient(client);

                    using (var response = client.DeleteAsync(apiUrl).Result)
                    {
                        if (response.IsSuccessStatusCode)
                        {
                            outputResponse = await response.Content.ReadAsStringAsync();

                            return outputResponse;
                        }
                        else
                        {
                            throw new Exception(string.Format("{0} {1}", response.StatusCode
                                                                , response.ReasonPhrase));
                        }
                    }
                }
            }
            catch (HttpRequestException ex)
            {
                LoggerAsync.Current.LogError("RSAClient: ApiHelper: Delete: " + apiUrl, ex);
            }
            return outputResponse;

        }

        /// <summary>
        /// Posts a JSON string and returns the response body as text. Every exception, including
        /// the one thrown for a non-success status, is caught here, logged with the URL, and turned
        /// into null.
        /// </summary>
        public static async Task<string> PostMutiPart(string apiUrl, object postData)
        {
            try
            {
                using (var client = new HttpClient())
                {
                    RunClient(client);
                    // A null body becomes an empty string so that the StringContent constructor
                    // below always receives text.
                    postData = (((dynamic)postData == null) ? string.Empty : postData);
                    // The dynamic cast selects the constructor overload at run time from the
                    // actual type; callers here pass a serialized JSON string.
                    using (StringContent content = new StringContent((dynamic)postData, Encoding.UTF8, "application/json"))
                    {
                        using (var response = client.PostAsync(apiUrl, content))
                        {
                            response.Wait();
                            HttpResponseMessage message = response.Result;
                            if (message.IsSuccessStatusCode)
                            {
                                string outputResponse = await message.Content.ReadAsStringAsync();
                                return outputResponse;
                            }
                            else
                            {
                                // Only the reason phrase is kept; the catch below logs it and the
                                // method returns null.
                                throw new Exception(message.ReasonPhrase);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError("RSAClient: ApiHelper: PostMutiPart: " + apiUrl, ex);
            }
            return null;

        }

        /// <summary>
        /// GETs a multipart response and collects the part whose name contains "metadata" as
        /// JsonContent text and the part whose name contains "pressure" as ImageContent bytes.
        /// Parts matching neither name are ignored, and a field with no matching part stays null.
        /// </summary>
        public static async Task<MultiResponse> GetMutiPart(string apiUrl, List<KeyValuePair<string, string>> headerList = null)
        {
            MultiResponse multiResponse = new MultiResponse();
            try
            {
                using (var client = new HttpClient())
                {
                    RunClient(client);
                    if (headerList != null)
                    {
                        foreach (KeyValuePair<string, string> item in headerList)
                        {
                            // Extra headers go on this request's own fresh client, so they do not
                            // carry over to other calls.
                            client.DefaultRequestHeaders.Add(item.Key, item.Value);
                        }
                    }

                    using (var response = client.GetAsync(apiUrl))
                    {
                        response.Wait();
                        HttpResponseMessage message = response.Result;
                        if (message.IsSuccessStatusCode)
                        {
                            // All parts are buffered in memory before being read.
                            MultipartMemoryStreamProvider provider = message.Content.ReadAsMultipartAsync().Result;
                            Collection<HttpContent> parts = provider.Contents;

                            foreach (HttpContent item in parts)
                            {
                                // Names are matched by substring, and a name containing "metadata"
                                // is taken as JSON before the "pressure" test is tried.
                                if (item.Headers.ContentDisposition.Name.Contains("metadata"))
                                {
                                    multiResponse.JsonContent = await item.ReadAsStringAsync();
                                }
                                else if (item.Headers.ContentDisposition.Name.Contains("pressure"))
                                {
                                    multiResponse.ImageContent = await item.ReadAsByteArrayAsync();
                                }
                            }
                            return multiResponse;
                        }
                        else
                        {
                            // Not an HttpRequestException, so it escapes the catch below and the
                            // task faults; Preview then sees a faulted task and returns null.
                            throw new Exception(message.ReasonPhrase);
                        }
                    }
                }
            }
            catch (HttpRequestException ex)
            {
                LoggerAsync.Current.LogError("RSAClient: ApiHelper: GetMutiPart: " + apiUrl, ex);
            }
            // Reached only after an HttpRequestException, returning the empty MultiResponse
            // created at the start.
            return multiResponse;

        }


        /// <summary>
        /// Returns the response body on success; on a non-success status the error body is logged
        /// and null is returned, as Get and PostMutiPart do.
        /// </summary>
        public static async Task<string> Post(string apiUrl, object postData)
        {
            // Null until a response is read; it is reset to null after a failed response so
            // callers see only success bodies.
            string outputResponse = null;
            try
            {
                using (var client = new HttpClient())
                {
                    RunClient(client);
                    // A null body becomes an empty string; CreateMeasurementName relies on this
                    // when it passes null.
                    postData = (((dynamic)postData == null) ? string.Empty : postData);
                    using (StringContent content = new StringContent((dynamic)postData, Encoding.UTF8, "application/json"))
                    {
                        // GetAwaiter().GetResult() rethrows the original exception instead of
                        // wrapping it in an AggregateException, so a transport
                        // HttpRequestException reaches the catch below.
                        using (var response = client.PostAsync(apiUrl, content).GetAwaiter().GetResult())
                        {
                            if (response.IsSuccessStatusCode)
                            {
                                outputResponse = await response.Content.ReadAsStringAsync();
                                return outputResponse;
                            }
                            else
                            {
                                // The error body is read so it can be logged with the status
                                // before null is returned.
                                outputResponse = await response.Content.ReadAsStringAsync();
                                // This one service message is logged at info level instead of as
                                // an error; any other failure body is logged as an error.
                                if (outputResponse.Contains("Cannot use this plate for measurements right now"))
                                {
                                    Utils.LogInfo(string.Format("{0}: {1} {2}, {3}", apiUrl, response.StatusCode, response.ReasonPhrase, outputResponse));
                                }
                                else
                                {
                                    LoggerAsync.Current.LogError(string.Format("{0}: {1} {2}, {3}", apiUrl, response.StatusCode, response.ReasonPhrase, outputResponse));               
                                }
                                outputResponse = null;
                            }
                        }
                    }
                }
            }
            catch (HttpRequestException ex)
            {
                // Logs the URL together with the request body for a transport failure, then
                // returns null.
                LoggerAsync.Current.LogError(string.Format("RSAClient: ApiHelper: Post: {0}, {1}", apiUrl, postData), ex);
            }
            return outputResponse;
        }

    }
}

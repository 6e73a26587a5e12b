/*
 * Static entry points, returning integer status codes that are mostly 0 for success and negative
 * for failure, that forward calls to Helpers.ApiHelper, WebSocketHelper or UdpHelper and cache
 * results in static fields shared across calls. A session authenticates, enumerates and connects.
 * StartNewMeasurement or LoadIntoMeasurementStore then clears all caches and fixes the protocol
 * and interpolation used later. StatusMeasurementInStore is polled until done; in dynamic mode it
 * records the first recognized foot, whose frame window shapes frame reads and per-frame
 * calculations. Each calculation takes two calls: its Size method fetches, decodes and caches
 * data, and the matching getter copies that cache out.
 */
namespace OBDAVIO.RSAClient
{
    using System;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Text;

    public static class RSAPlateHandler
    {
        /// <summary>
        /// Raw bytes of a stored measurement, filled by StoreFromMeasurements and read by StoreSize
        /// and RetrieveFromStore. ResetBuffers sets it to an empty array, so those two calls then
        /// report and copy zero bytes.
        /// </summary>
        private static byte[] _retrievedData;
        /// <summary>
        /// Calculation caches. Each array is filled by its Get...Size method and copied out by the
        /// matching getter, so a getter returns data only after its Size call has run since the
        /// last ResetBuffers, which empties them all.
        /// </summary>
        private static float[] _meanPressureData;
        private static float[] _coPPathData;
        private static float[] _loadDistributionData;
        private static float[] _footLocationData;
        private static float[] _maxOfMaxData;
        private static float[] _leftOrRightFootData;
        private static float[] _coPData;
        private static float[] _localPressureData;
        private static float[] _timingVariablesData;
        private static float[] _relativeImpulseData;
        private static float[] _zonesInterpolatedData;
        private static float[] _frameRateData;
        private static float[] _oldStyleLocalPressureData;
        private static float[] _oldStyleRelativeImpulseData;
        private static float[] _serialNumberOfPlateData;
        /// <summary>
        /// Every frame of the first recognized foot. GetFrameMeasurementStore downloads it once and
        /// reuses it for later frame indexes until ResetBuffers sets it back to null.
        /// </summary>
        private static Models.MultiResponse _recognizedFrames;
        /// <summary>
        /// Frame window of the first recognized foot, set by StatusMeasurementInStore in dynamic
        /// mode. Its buffer first frame and total frame count decide frame lookup and the slot
        /// layout of the CoP and local pressure arrays.
        /// </summary>
        private static Models.Calculations.RSMeasurementInfo _measurementInfo;
        /// <summary>
        /// Protocol of the current measurement: 0 is static and 1 is dynamic throughout this class.
        /// It selects which calculation each CalculationID maps to and which branch the status call
        /// takes.
        /// </summary>
        private static int _protocol;
        /// <summary>
        /// Interpolation setting passed to AlgorithmHelper for every frame and pressure map. It is
        /// taken from StartNewMeasurement or LoadIntoMeasurementStore; the interpolate argument of
        /// the first Preview overload is only logged.
        /// </summary>
        private static int _interP;
        /// <summary>
        /// Holds 1 when a measurement was started with startFromOBDAVIO 1, which lets a finished
        /// static measurement report done. Only DeleteAllMeasurementsFromStores and
        /// AbortMeasurement set it back to 0.
        /// </summary>
        private static int _startFromOBDAVIO;

        #region Device Discovery, Enumeration And Identification

        /// <summary>
        /// Reports true on every call without querying any device.
        /// </summary>
        public static bool IsPlateConnected()
        {
            return true;
        }
        /// <summary>
        /// Returns 0 only when UDP discovery of the API and notification ports succeeds and
        /// WebSocket authentication then succeeds; any failure returns -1. logRSAClientInfo is
        /// stored in app settings before the first log line of this method.
        /// </summary>
        public static int Authenticate(String user_phrase, bool logRSAClientInfo)
        {
            Models.JalsaliaAppSettings.LogRSAClientInfo = logRSAClientInfo;
            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: Authenticate: Start");
            int nRet = -1;

            bool discoverApiAndNotificationsPortResult = Helpers.UdpHelper.DiscoverApiAndNotificationsPort();

            // Authentication is attempted only after discovery reports success, so a failed
            // discovery never reaches the WebSocket step and nRet stays -1.
            if (discoverApiAndNotificationsPortResult == true)
            {
                bool authenticateResult = Helpers.WebSocketHelper.Authenticate();

                if (authenticateResult == true)
                {
                    nRet = 0;
                }
            }

            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: Authenticate: End");
            return nRet;
        }

        public static int SetThreshold(float Threshold)
        {
            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: SetThreshold: Start: Threshold: {Threshold}");
            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: SetThreshold: End");
            return 0;
        } 

        /// <summary>
        /// Counts the plates returned by the API; a null plates list counts as 0 devices. The
        /// return code is 0 whatever the count.
        /// </summary>
        public static int Enumerate(out int devices)
        {
            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: Enumerate: Start");
            Models.ApiResponse result = Helpers.ApiHelper.GetAllPlates();

            devices = result.plates == null ? 0 : result.plates.Count;
            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: Enumerate: End: devices: {devices}");
            return 0;
        }

        /// <summary>
        /// Outputs start as type 0, serial 0 and an unchanged name. They are filled only when the
        /// plate has both a serial and a model, which is also the only case that returns 0. The
        /// lookup always uses plate id 0; index is only logged.
        /// </summary>
        public static int DeviceInfo(int index, out uint type, out uint serial_number, StringBuilder name)
        {
            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: DeviceInfo: Start: Index: {index}");

            int nRet = -1;

            Models.Plate result = Helpers.ApiHelper.GetPlateById(0);

            type = 0;
            serial_number = 0;
            // The builder is appended to and never cleared, so the caller should pass an empty one
            // to receive just the model name.
            name.Append("");

            if (result != null && result.serial != null && result.model != null)
            {
                type = 237764631; 
                // The serial number is the run of digits at the end of the serial string: for
                // "PL-00417" the match is "00417" and the result is 417. The serial must end in
                // digits that fit in a UInt32 for the parse to succeed.
                serial_number = UInt32.Parse(System.Text.RegularExpressions.Regex.Match(result.serial, @"\d+$").Value);
                name.Append(result.model);

                // A newly identified plate puts the session back on the scan measurement name with
                // north rotation off, before any measurement is started.
                Models.JalsaliaAppSettings.MeasurementName = "scanmeasurement";
                Models.JalsaliaAppSettings.DynamicScanRotateToNorthOrientation = false;

                nRet = 0;
            }

            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: DeviceInfo: End: Index: {index}, type: {type}, serial_number: {serial_number}, name: {name.ToString()}");
            return nRet;
        }

        /// <summary>
        /// Connection succeeds with 0 only if an API token is already present in app settings; a
        /// null or empty token gives -100. index and xml_path are only logged.
        /// </summary>
        public static int Connect(int index, string xml_path)
        {
            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: Connect: Start: Index: {index}, xml_path: {xml_path}");

            int nRet = -100;

            if(String.IsNullOrEmpty(Models.JalsaliaAppSettings.ApiToken) == false)
            {
                nRet = 0;
            }

            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: Connect: End");
            return nRet;
        }

        #endregion

        #region Connection And Measurement

        /// <summary>
        /// Disconnecting deletes all measurements on the server and resets local flags through
        /// DeleteAllMeasurementsFromStores, then returns that method's code.
        /// </summary>
        public static int Disconnect()
        {
            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: Disconnect: Start");

            int nRet = DeleteAllMeasurementsFromStores();

            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: Disconnect: End");
            return nRet;
        }
        /// <summary>
        /// Returns 0 when the WebSocket delete succeeds and -100 otherwise. The flag and name
        /// resets below run in both cases.
        /// </summary>
        public static int DeleteAllMeasurementsFromStores()
        {
            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: DeleteAllMeasurementsFromStores: Start");
            // Clearing the acquisition flag here means a later static measurement finishes as done
            // only if StartNewMeasurement is called again with startFromOBDAVIO 1.
            _startFromOBDAVIO = 0;

            int nRet = -100;

            if (Helpers.WebSocketHelper.DeleteAllMeasurementsFromStores() == true)
            {
                nRet = 0;
            }

            // The measurement name is restored and created again, and both the started and loaded
            // flags are cleared. The next StartNewMeasurement therefore issues a fresh start, and
            // StatusMeasurementInStore no longer takes the loaded shortcut.
            Models.JalsaliaAppSettings.MeasurementName = "scanmeasurement";
            Helpers.ApiHelper.CreateMeasurementName();

            Models.JalsaliaAppSettings.IsMeasurementStarted = false;
            Models.JalsaliaAppSettings.IsMeasurementLoaded = false;

            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: DeleteAllMeasurementsFromStores: End");
            return nRet;
        } 

        /// <summary>
        /// Returns 0 when a measurement is already running or the API start succeeds, and -1 when
        /// the start fails. storeID is always 0 and footSize is only logged. protocol and interp
        /// are recorded for later status polling and interpolation.
        /// </summary>
        public static int StartNewMeasurement(int protocol, out int storeID, int footSize, int interp, int startFromOBDAVIO = 1 /* Optional input argument */ /* 1 = started from OBDAVIO (acquisition), 0 = started from the Online viewer */)
        {
            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: StartNewMeasurement: Start: IsMeasurementStarted: {Models.JalsaliaAppSettings.IsMeasurementStarted}, " +
                $"MeasuremenName: {Models.JalsaliaAppSettings.MeasurementName}, protocol: {protocol}, footSize: {footSize}, interp: {interp}, startFromOBDAVIO: {startFromOBDAVIO}");

            int nRet = -1;

            // Caches from any earlier measurement are dropped first, including _recognizedFrames
            // and _measurementInfo, so old results cannot be copied out under the new protocol.
            ResetBuffers();

            _protocol = protocol;
            _interP = interp;

            // A 0 argument never clears a flag that is already set to 1.
            if (startFromOBDAVIO == 1) // When StartNewMeasurement is not called from OBDAVIO software acquisition (e.g. called from the Online viewer or another test tool), ignore this option.
            {
                _startFromOBDAVIO = startFromOBDAVIO;
            }

            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: StartNewMeasurement: protocol: {protocol}, footSize: {footSize}, interp: {interp}, startFromOBDAVIO: {_startFromOBDAVIO}");

            storeID = 0;

            // A running measurement is kept rather than restarted, so callers such as the second
            // Preview overload can call this on each call. In that case only the cache reset and
            // the protocol and interpolation updates take effect.
            if (Models.JalsaliaAppSettings.IsMeasurementStarted)
            {
                nRet = 0;
            }
            else
            {
                // The scan name is set before the API start; LoadIntoMeasurementStore may have
                // left "loadmeasurement" in place.
                Models.JalsaliaAppSettings.MeasurementName = "scanmeasurement";
                bool newMeasurementResult = Helpers.ApiHelper.StartMeasurement(protocol);

                if (newMeasurementResult)
                {
                   Models.JalsaliaAppSettings.IsMeasurementStarted = true;
                   nRet = 0;
                }
            }           

            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: StartNewMeasurement: End: storeID: {storeID}");
            return nRet;
        }
        /// <summary>
        /// Local state is cleared even if the API abort fails: the acquisition flag drops to 0 and
        /// IsMeasurementStarted to false, so the next StartNewMeasurement issues a new start.
        /// Returns 0 only when the abort call succeeds.
        /// </summary>
        public static int AbortMeasurement()
        {
            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: AbortMeasurement: Start");

            _startFromOBDAVIO = 0;
            int nRet = -1;

            if (Helpers.ApiHelper.AbortMeasurement())
            {
                nRet = 0;
            }

            Models.JalsaliaAppSettings.IsMeasurementStarted = false;

            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: AbortMeasurement: End");
            return nRet;
        } 

        /// <summary>
        /// Maps the server state to codes 1 empty, 3 measuring, 4 failed and 5 done. frameCounter
        /// gets the measurement's frames, and contactCounter the frames of the detected foot or of
        /// the measurement. Returns 0 after a successful status query, and -1 when the query
        /// returns null, leaving status 1 and counters 0.
        /// </summary>
        public static int StatusMeasurementInStore(int storeID, out int measurementStatus, out int frameCounter, out int contactCounter)
        {
            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: StatusMeasurementInStore: Start: storeID: {storeID}");

            // After LoadIntoMeasurementStore in static mode, the loaded data is reported as done
            // with fixed counters and no server call.
            if (_protocol == 0) // Wait for static mode to be completed.
            {
                if (Models.JalsaliaAppSettings.IsMeasurementLoaded == true && Models.JalsaliaAppSettings.MeasurementName == "loadmeasurement")
                {
                    measurementStatus = 5;
                    frameCounter = 99;
                    contactCounter = 99;
                    Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: StatusMeasurementInStore: End without call: measurementStatus: {measurementStatus}, frameCounter: {frameCounter}, contactCounter: {contactCounter}");
                    return 0;
                }
            }

            int nRet = -1;
            measurementStatus = 1;
            frameCounter = 0;
            contactCounter = 0;

            // While the live stream thread runs, the API is not queried and status 3 is reported
            // with zero counters. nRet stays -1 here because it is set to 0 only after a status
            // query.
            if (Models.JalsaliaAppSettings.IsLiveStreamThreadRunning == true)
            {
                measurementStatus = 3; // 3 = measuring, 5 = done, 4 = failed
            }
            else
            {
                Models.PressureMeasurement result = Helpers.ApiHelper.StatusMeasurementInStore();

                if (result != null)
                {
                    // An unrecognized state string matches no case: status stays 1 while
                    // frameCounter is still filled and 0 is returned.
                    switch (result.state)
                    {
                        case "empty":
                            measurementStatus = 1; // 3 = measuring, 5 = done, 4 = failed
                            break;
                        case "failed":
                            measurementStatus = 4; // 3 = measuring, 5 = done, 4 = failed
                            break;
                        case "measuring":
                            measurementStatus = 3; // 3 = measuring, 5 = done, 4 = failed
                            break;
                        case "finished":
                            {
                                // contactCounter starts as the whole measurement's frame count. It
                                // is replaced by the first foot's frame count when recognition
                                // data is usable; status is 5 either way.
                                if (_protocol == 1) // Dynamic Mode
                                {
                                    contactCounter = result.nbFrames;

                                    string footRecognized = Helpers.ApiHelper.GetFootRecognized();

                                    // Responses of 25 characters or fewer are not parsed, which
                                    // leaves _measurementInfo and the rotation flag as they were.
                                    if (!string.IsNullOrEmpty(footRecognized) && footRecognized.Length > 25)
                                    {
                                        Models.Calculations.RSFeetRecognized recognized = Newtonsoft.Json.JsonConvert.DeserializeObject<Models.Calculations.RSFeetRecognized>(footRecognized);

                                        // Only the first recognized foot is kept, and its window
                                        // is re-based to start at client frame 0. A foot with
                                        // firstFrame 40 and nbFrames 60 is served as client frames
                                        // 0 to 59, and the CoP and local pressure arrays get 60
                                        // slots per series.
                                        _measurementInfo = new Models.Calculations.RSMeasurementInfo
                                        {
                                            type = recognized.feet[0].type, // string "left" or "right"
                                            x = recognized.feet[0].x, // int
                                            y = recognized.feet[0].y, // int
                                            width = recognized.feet[0].width, // int
                                            height = recognized.feet[0].height, // int
                                            firstFrame = recognized.feet[0].firstFrame, // int
                                            nbFrames = recognized.feet[0].nbFrames, // int
                                            orientation = recognized.feet[0].orientation, // orientation "north" or "south"
                                            index = recognized.feet[0].index, // int
                                            nbFramesInMeasurement = result.nbFrames, // int

                                            RSAClientFramesBufferFirstFrame = 0,
                                            RSAClientFramesBufferTotalFrames = recognized.feet[0].nbFrames
                                        };

                                        contactCounter = recognized.feet[0].nbFrames;

                                        // A south-facing foot sets the north-rotation flag; any
                                        // other orientation value clears it.
                                        if (recognized.feet[0].orientation == "south")
                                        {
                                            Models.JalsaliaAppSettings.DynamicScanRotateToNorthOrientation = true;
                                        }
                                        else
                                        {
                                            Models.JalsaliaAppSettings.DynamicScanRotateToNorthOrientation = false;
                                        }
                                    }

                                    measurementStatus = 5; // 3 = measuring, 5 = done, 4 = failed
                                }
                                else // Static Mode
                                {
                                    // On the acquisition path the finished static measurement is
                                    // reported done and IsMeasurementStarted is cleared, so the
                                    // next StartNewMeasurement starts a new one. Otherwise the
                                    // measurement is started again at once and status stays 1, so
                                    // this branch keeps fresh frames coming and never reports
                                    // done.
                                    if (_startFromOBDAVIO == 1)
                                    {
                                        Models.JalsaliaAppSettings.IsMeasurementStarted = false;
                                        measurementStatus = 5; // 3 = measuring, 5 = done, 4 = failed
                                        contactCounter = result.nbFrames;
                                    }
                                    else
                                    {
                                        Helpers.ApiHelper.StartMeasurement(_protocol);
                                    }
                                }
                                break;
                            }
                    }

                    // Runs for every state, including unrecognized ones.
                    frameCounter = result.nbFrames;
                    nRet = 0;
                }
            }

            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: StatusMeasurementInStore: End: measurementStatus: {measurementStatus}, frameCounter: {frameCounter}, contactCounter: {contactCounter}");
            return nRet;
        }

        /// <summary>
        /// Shows the latest frame by requesting 1 frame starting at index nbFrames - 1. Its bytes
        /// become a width × height float grid, which is interpolated with _interP and copied into
        /// pBuffer. Returns -100 only when the status query fails; with no frames yet or an empty
        /// image it returns 0 and leaves pBuffer unchanged.
        /// </summary>
        public static int Preview(float[] pBuffer, int interpolate)
        {
            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: Preview: Start: Buffer Size: {pBuffer.Length}, Interpolate: {interpolate}");

            Models.PressureMeasurement status = Helpers.ApiHelper.StatusMeasurementInStore();

            if (status != null)
            {
                if (status.nbFrames != 0)
                {
                    Models.MultiResponse response = Helpers.ApiHelper.Preview(status.nbFrames - 1, 1);

                    if (response != null && response.ImageContent != null && response.ImageContent.Length > 0)
                    {
                        // The grid is sized from the status dimensions, and the image bytes are
                        // copied in as raw floats in the machine's byte order. A 64 × 48 plate
                        // gives 3072 floats, or 12288 bytes, which the image must not exceed.
                        float[] temp1 = new float[status.width * status.height];

                        Buffer.BlockCopy(response.ImageContent, 0, temp1, 0, response.ImageContent.Length);

                        float[] temp2 = Helpers.AlgorithmHelper.InterpolateRawData(status.width, status.height, temp1, _interP);

                        // pBuffer must hold at least the interpolated float count, which depends
                        // on _interP and the grid size.
                        Buffer.BlockCopy(temp2, 0, pBuffer, 0, temp2.Length * sizeof(float));

                        Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: Preview: frame origin length: {response.ImageContent.Length}, after interpolate: {pBuffer.Length}");
                    }
                }
            }
            else
            {
                Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: Preview: Dynamic preview failed");
                return -100;
            }

            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: Preview: End");
            return 0;
        }

        /// <summary>
        /// This overload first starts or keeps a static measurement on the viewer path
        /// (startFromOBDAVIO 0), so that frames keep flowing. rotate is only logged.
        /// </summary>
        public static int Preview(float[] pBuffer, int interpolate, int rotate)
        {
            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: Preview: Start: Buffer Size: {pBuffer.Length}, Interpolate: {interpolate}, rotate: {rotate}");

            int store_ID = 0;
            // Static protocol on the viewer path (startFromOBDAVIO 0): 24 is only logged as
            // footSize, and interpolate becomes _interP. StartNewMeasurement always runs
            // ResetBuffers, so each preview also drops all cached calculations and recognized
            // frames and sets _protocol to 0. A measurement is started here only when none is
            // running.
            StartNewMeasurement(0, out store_ID, 24, interpolate, 0);

            Models.PressureMeasurement status = Helpers.ApiHelper.StatusMeasurementInStore();

            if (status != null)
            {
                if (status.nbFrames != 0)
                {
                    // From here the body matches the first overload, except that _interP now
                    // equals this call's interpolate.
                    Models.MultiResponse response = Helpers.ApiHelper.Preview(status.nbFrames - 1, 1);

                    if (response != null && response.ImageContent != null && response.ImageContent.Length > 0)
                    {
                        float[] temp1 = new float[status.width * status.height];

                        Buffer.BlockCopy(response.ImageContent, 0, temp1, 0, response.ImageContent.Length);

                        float[] temp2 = Helpers.AlgorithmHelper.InterpolateRawData(status.width, status.height, temp1, _interP);

                        Buffer.BlockCopy(temp2, 0, pBuffer, 0, temp2.Length * sizeof(float));

                        Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: Preview: frame origin length: {response.ImageContent.Length}, after interpolate: {pBuffer.Length}");
                    }
                }
            }
            else
            {
                Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: Preview: Dynamic preview failed");
                return -100;
            }

            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: Preview: End");
            return 0;
        }

        /// <summary>
        /// Serves one frame of the first recognized foot. The whole window is downloaded on the
        /// first call after _recognizedFrames is cleared, then sliced per frameIndex, interpolated
        /// with _interP and copied into pBuffer. Indexes outside the window or missing data leave
        /// pBuffer untouched. The return code and timestamp are always 0.
        /// </summary>
        public static int GetFrameMeasurementStore(int frameIndex, int StoreID, float[] pBuffer, int interp, out double timestamp)
        {
            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: GetFrameMeasurementStore: Start: frame: {frameIndex}, interp: {interp}");

            // The download runs only while no frames are cached. A failed or empty response leaves
            // _recognizedFrames null, so the next call tries again.
            if (_measurementInfo != null && _recognizedFrames == null)
            {
                // Frames are requested by the foot's server-side firstFrame and nbFrames, not by
                // the client-side indexes.
                string resultString = Helpers.ApiHelper.GetFrameMeasurementStore(_measurementInfo.firstFrame, _measurementInfo.nbFrames);

                if (!string.IsNullOrWhiteSpace(resultString))
                {
                    Models.PressureMeasurementFramesWrapper result = Newtonsoft.Json.JsonConvert.DeserializeObject<Models.PressureMeasurementFramesWrapper>(resultString);

                    if (result != null && result.result != null && result.result.data != null)
                    {
                        _recognizedFrames = new Models.MultiResponse
                        {
                            framesInfo = new Models.PressureMeasurementFrames()
                        };

                        _recognizedFrames.framesInfo.frameHeight = result.result.frameHeight;
                        _recognizedFrames.framesInfo.frameWidth = result.result.frameWidth;
                        _recognizedFrames.framesInfo.nbFrames = result.result.nbFrames;
                        _recognizedFrames.framesInfo.nbFramesInMeasurement = result.result.nbFramesInMeasurement;
                        _recognizedFrames.framesInfo.startFrame = result.result.startFrame;

                        // Frame data arrives as base64; the decoded bytes hold consecutive frames
                        // of frameWidth × frameHeight floats each.
                        _recognizedFrames.ImageContent = Convert.FromBase64String(result.result.data);
                    }
                }

                if (_recognizedFrames != null)
                {
                    Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: GetFrameMeasurementStore: Image Content Length: {_recognizedFrames.ImageContent.Length}");
                    Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: GetFrameMeasurementStore: Json content: {Newtonsoft.Json.JsonConvert.SerializeObject(_recognizedFrames.framesInfo)}");
                }
            }

            // Valid indexes run from RSAClientFramesBufferFirstFrame, which the status call sets
            // to 0, up to but not including that value plus nbFrames; with nbFrames 60 that is 0
            // to 59.
            if (frameIndex >= _measurementInfo.RSAClientFramesBufferFirstFrame && frameIndex < (_measurementInfo.RSAClientFramesBufferFirstFrame + _measurementInfo.nbFrames) && _recognizedFrames != null)
            {
                // Bytes per frame: a 64 × 48 frame takes 64 × 48 × 4 = 12288 bytes.
                int unitarySize = _recognizedFrames.framesInfo.frameWidth * _recognizedFrames.framesInfo.frameHeight * sizeof(float);

                // The frame must lie wholly inside the downloaded bytes. frameIndex 2 needs 3 ×
                // 12288 = 36864 bytes and is read from byte offset 24576; a shorter download skips
                // it.
                if ((unitarySize * (frameIndex - _measurementInfo.RSAClientFramesBufferFirstFrame + 1)) <= _recognizedFrames.ImageContent.Length)
                {
                    float[] temp1 = new float[unitarySize / sizeof(float)];

                    Buffer.BlockCopy(_recognizedFrames.ImageContent, unitarySize * (frameIndex - _measurementInfo.RSAClientFramesBufferFirstFrame), temp1, 0, unitarySize);

                    float[] temp2 = Helpers.AlgorithmHelper.InterpolateRawData(_recognizedFrames.framesInfo.frameWidth, _recognizedFrames.framesInfo.frameHeight, temp1, _interP);

                    Buffer.BlockCopy(temp2, 0, pBuffer, 0, temp2.Length * sizeof(float));
                }
            }

            timestamp = 0;
            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: GetFrameMeasurementStore: End");
            return 0;
        }

        #endregion

        #region Export Calculations 

        /// <summary>
        /// Downloads the stored measurement, decodes its base64 data into _retrievedData and
        /// returns 0 in all cases; an empty response keeps the previous bytes. Call this before
        /// StoreSize and RetrieveFromStore. storeID is only logged.
        /// </summary>
        public static int StoreFromMeasurements(int storeID)
        {
            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: StoreFromMeasurements: Start: StoreID: {storeID}");

            string result = Helpers.ApiHelper.RetrieveFromStore();

            if (string.IsNullOrEmpty(result) == false)
            {
                Models.RetrievedData newResult = Newtonsoft.Json.JsonConvert.DeserializeObject<Models.RetrievedData>(result);

                // The decoded bytes are kept as they are and handed out unchanged by
                // RetrieveFromStore.
                _retrievedData = Convert.FromBase64String(newResult.result.data);
            }

            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: StoreFromMeasurements: End");
            return 0;
        }


        /// <summary>
        /// Gives the byte count the caller must allocate before calling RetrieveFromStore.
        /// </summary>
        public static int StoreSize(out int storeSize)
        {
            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: StoreSize: Start");

            storeSize = _retrievedData.Length;

            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: StoreSize: End: StoreSize: {storeSize}");
            return 0;
        }

        /// <summary>
        /// Copies all cached bytes, so pBuffer needs at least the size reported by StoreSize.
        /// </summary>
        public static int RetrieveFromStore(byte[] pBuffer)
        {
            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: RetrieveFromStore: Start");

            Buffer.BlockCopy(_retrievedData, 0, pBuffer, 0, _retrievedData.Length);

            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: RetrieveFromStore: End");
            return 0;
        }

        /// <summary>
        /// Uploads caller-supplied measurement bytes as base64 under the load name, deletes a
        /// previously loaded one first, and marks the session as loaded. Returns 0 and StoreID 0 in
        /// all cases; FootSize is only logged.
        /// </summary>
        public static int LoadIntoMeasurementStore(byte[] pBuffer, out int StoreID, int Protocol, int FootSize, int interp)
        {
            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: LoadIntoMeasurementStore: Start: Protocol: {Protocol}");

            // Protocol 2 is stored as static 0 with the 180-degree rotation flag set; other values
            // clear that flag. The correction happens before _protocol is set and before the
            // upload, so all later calls see 0.
            if (Protocol == 2)
            {
                Protocol = 0;
                Models.JalsaliaAppSettings.StaticScanRotate180Degrees = true;
                Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: LoadIntoMeasurementStore: Start: Corrected Protocol: {Protocol}");
            }
            else
            {
                Models.JalsaliaAppSettings.StaticScanRotate180Degrees = false;
            }

            ResetBuffers();

            _protocol = Protocol;
            _interP = interp;

            StoreID = 0;

            // The caller's bytes are uploaded as a base64 string with no other change.
            string base64PressureData = Convert.ToBase64String(pBuffer);

            Models.JalsaliaAppSettings.MeasurementName = "loadmeasurement";

            // DeleteMeasurementName is called only when an earlier load left IsMeasurementLoaded
            // set.
            if (Models.JalsaliaAppSettings.IsMeasurementLoaded)
            {
                Helpers.ApiHelper.DeleteMeasurementName();
            }

            Helpers.ApiHelper.LoadIntoMeasurementStore(Protocol, base64PressureData);

            // With this flag and the load name set, StatusMeasurementInStore in static mode
            // reports done at once without a server call.
            Models.JalsaliaAppSettings.IsMeasurementLoaded = true;

            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: LoadIntoMeasurementStore: End");
            return 0;
        }
        /// <summary>
        /// Reports 100 and returns 0 at once with no server query; results are fetched on demand by
        /// the Size methods.
        /// </summary>
        public static int GetCalculationsStatus(int StoreID, out float pStatus)
        {
            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: GetCalculationsStatus: Start: StoreID: {StoreID}");

            pStatus = 100;

            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: GetCalculationsStatus: End");
            return 0;
        }

        /// <summary>
        /// Fetches and caches the calculation chosen by _protocol and CalculationID, and returns
        /// its float count in pBufferSize. IDs missing from a protocol's switch, or a protocol
        /// other than 0 or 1, give size 0. This must run before GetCalculations for the same ID,
        /// because that call only copies the cache filled here.
        /// </summary>
        public static int GetCalculationsSize(int StoreID, int CalculationID, out int pBufferSize)
        {
            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: GetCalculationsSize: Start: StoreID: {StoreID}, CalculationID: {CalculationID}, Protocol: {_protocol}");

            pBufferSize = 0;

            if (_protocol == 0)
            {
                // Static mode: 0 is the mean pressure map, 1 the CoP path and 2 the load
                // distribution.
                switch (CalculationID)
                {
                    case 0:
                        {
                            pBufferSize = GetMeanPressureSize();
                            break;
                        }
                    case 1:
                        {
                            pBufferSize = GetCoPPathSize();
                            break;
                        }
                    case 2:
                        {
                            pBufferSize = GetLoadDistributionSize();
                            break;
                        }
                }
            }
            else if (_protocol == 1)
            {
                // Dynamic mode uses IDs 0, 1, 3, 4, 8 to 11 and 13 to 16, and 1 here is the
                // max-of-max map rather than the static CoP path. GetZonesInterpolatedSize (11)
                // reads the cache filled by GetFootLocationSize (0), so ID 0 should be sized
                // before ID 11.
                switch (CalculationID)
                {
                    case 0:
                        {
                            pBufferSize = GetFootLocationSize();
                            break;
                        }
                    case 1:
                        {
                            pBufferSize = GetMaxOfMaxSize();
                            break;
                        }
                    case 3:
                        {
                            pBufferSize = GetLeftOrRightFootSize();
                            break;
                        }
                    case 4:
                        {
                            pBufferSize = GetCoPSize();
                            break;
                        }
                    case 8:
                        {
                            pBufferSize = GetLocalPressureDataSize();
                            break;
                        }
                    case 9:
                        {
                            pBufferSize = GetTimingVariablesSize();
                            break;
                        }
                    case 10:
                        {
                            pBufferSize = GetRelativeImpulseSize();
                            break;
                        }
                    case 11:
                        {
                            pBufferSize = GetZonesInterpolatedSize();
                            break;
                        }
                    case 13:
                        {
                            pBufferSize = GetFrameRateSize();
                            break;
                        }
                    case 14:
                        {
                            pBufferSize = GetOldStyleLocalPressureDataSize();
                            break;
                        }
                    case 15:
                        {
                            pBufferSize = GetOldStyleRelativeImpulseSize();
                            break;
                        }
                    case 16:
                        {
                            pBufferSize = GetSerialNumberOfPlateSize();
                            break;
                        }
                }
            }

            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: GetCalculationsSize: End: Calculation Size: {pBufferSize}");
            return 0;
        }

        /// <summary>
        /// Copies the cached calculation into pBuffer, using the same ID mapping as
        /// GetCalculationsSize; unmapped IDs or protocols return -1. pBuffer's length sets how many
        /// floats are copied, so it should equal the size reported for that ID.
        /// </summary>
        public static int GetCalculations(int StoreID, int CalculationID, float[] pBuffer)
        {
            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: GetCalculations: Start: StoreID: {StoreID}, CalculationID: {CalculationID}, Protocol: {_protocol}");

            int nRet = -1;

            if (_protocol == 0)
            {
                switch (CalculationID)
                {
                    case 0:
                        {
                            nRet = GetMeanPressure(pBuffer);
                            break;
                        }
                    case 1:
                        {
                            nRet = GetCoPPath(pBuffer);
                            break;
                        }
                    case 2:
                        {
                            nRet = GetLoadDistribution(pBuffer);
                            break;
                        }
                }
            }
            else if (_protocol == 1)
            {
                switch (CalculationID)
                {
                    case 0:
                        {
                            nRet = GetFootLocation(pBuffer);
                            break;
                        }
                    case 1:
                        {
                            nRet = GetMaxOfMax(pBuffer);
                            break;
                        }
                    case 3:
                        {
                            nRet = GetLeftOrRightFoot(pBuffer);
                            break;
                        }
                    case 4:
                        {
                            nRet = GetCoP(pBuffer);
                            break;
                        }
                    case 8:
                        {
                            nRet = GetLocalPressureData(pBuffer);
                            break;
                        }
                    case 9:
                        {
                            nRet = GetTimingVariables(pBuffer);
                            break;
                        }
                    case 10:
                        {
                            nRet = GetRelativeImpulse(pBuffer);
                            break;
                        }
                    case 11:
                        {
                            nRet = GetZonesInterpolated(pBuffer);
                            break;
                        }
                    case 13:
                        {
                            nRet = GetFrameRate(pBuffer);
                            break;
                        }
                    case 14:
                        {
                            nRet = GetOldStyleLocalPressureData(pBuffer);
                            break;
                        }
                    case 15:
                        {
                            nRet = GetOldStyleRelativeImpulse(pBuffer);
                            break;
                        }
                    case 16:
                        {
                            nRet = GetSerialNumberOfPlate(pBuffer);
                            break;
                        }
                }
            }

            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: GetCalculations: End");
            return nRet;
        }

        /// <summary>
        /// Decodes the base64 map as 4-byte floats, interpolates it over width × height with
        /// _interP, and caches the result. Returns the float count, or 0 on an empty response,
        /// which keeps the earlier cache.
        /// </summary>
        public static int GetMeanPressureSize()
        {
            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: GetMeanPressureSize: Start");

            int nRet = 0;
            string result = Helpers.ApiHelper.GetMeanPressure();

            if (string.IsNullOrEmpty(result) == false)
            {
                Models.Calculations.RSMeanPressure new_result = Newtonsoft.Json.JsonConvert.DeserializeObject<Models.Calculations.RSMeanPressure>(result);
                byte[] temp = Convert.FromBase64String(new_result.result.data);
                // One float per 4 bytes: 12288 decoded bytes give 3072 floats for a 64 × 48 map.
                float[] temp2 = new float[temp.Length / 4];

                Buffer.BlockCopy(temp, 0, temp2, 0, temp.Length);

                _meanPressureData = Helpers.AlgorithmHelper.InterpolateRawData(new_result.result.width, new_result.result.height, temp2, _interP);

                nRet = _meanPressureData.Length;
            }

            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: GetMeanPressureSize: End");
            return nRet;
        }

        /// <summary>
        /// Copies pBuffer.Length floats, so pBuffer must not be longer than the cached map; pass
        /// the size from GetMeanPressureSize.
        /// </summary>
        public static int GetMeanPressure(float[] pBuffer)
        {
            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: GetMeanPressure: Start");

            Buffer.BlockCopy(_meanPressureData, 0, pBuffer, 0, pBuffer.Length * sizeof(float));

            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: GetMeanPressure: End");
            return 0;
        }

        /// <summary>
        /// Caches the CoP path as interleaved x, y pairs: three points become [x0, y0, x1, y1, x2,
        /// y2], size 6. A missing coordinate is stored as NaN, and an empty response returns 0.
        /// </summary>
        public static int GetCoPPathSize()
        {
            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: GetCoPPathSize: Start");

            int nRet = 0;
            string result = Helpers.ApiHelper.GetCoPPath();

            if (string.IsNullOrEmpty(result) == false)
            {
                Models.Calculations.RSCoPPath new_result = Newtonsoft.Json.JsonConvert.DeserializeObject<Models.Calculations.RSCoPPath>(result);
                nRet = (new_result.result.Count()) * 2;

                _coPPathData = new float[nRet];

                int i = 0;
                foreach (Models.Calculations.RSCoPPathResult item in new_result.result)
                {
                    if (item.pxInSensors != null)
                    {
                        _coPPathData[2 * i] = (float)item.pxInSensors;
                    }
                    else
                    {
                        _coPPathData[2 * i] = Single.NaN;
                    }

                    if (item.pyInSensors != null)
                    {
                        _coPPathData[2 * i + 1] = (float)item.pyInSensors;
                    }
                    else
                    {
                        _coPPathData[2 * i + 1] = Single.NaN;
                    }
                    i++;
                }
            }

            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: GetCoPPathSize: End");
            return nRet;
        }

        /// <summary>
        /// Copies pBuffer.Length floats from the interleaved path cache.
        /// </summary>
        public static int GetCoPPath(float[] pBuffer)
        {
            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: GetCoPPath: Start");

            Buffer.BlockCopy(_coPPathData, 0, pBuffer, 0, pBuffer.Length * sizeof(float));

            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: GetCoPPath: End");
            return 0;
        }

        /// <summary>
        /// Always returns 4 and always resets the cache to zeros, so an empty response yields four
        /// zeros rather than size 0. Values are q1 to q4 in order.
        /// </summary>
        public static int GetLoadDistributionSize()
        {
            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: GetLoadDistributionSize: Start");

            string result = Helpers.ApiHelper.GetLoadDistribution();
            int nRet = 4;

            _loadDistributionData = new float[4] { 0, 0, 0, 0 };

            if (string.IsNullOrEmpty(result) == false)
            {
                Models.Calculations.RSLoadDistribution new_result = Newtonsoft.Json.JsonConvert.DeserializeObject<Models.Calculations.RSLoadDistribution>(result);

                _loadDistributionData[0] = new_result.result.q1;
                _loadDistributionData[1] = new_result.result.q2;
                _loadDistributionData[2] = new_result.result.q3;
                _loadDistributionData[3] = new_result.result.q4;
            }

            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: GetLoadDistributionSize: End");
            return nRet;
        }

        public static int GetLoadDistribution(float[] pBuffer)
        {
            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: GetLoadDistribution: Start");

            Buffer.BlockCopy(_loadDistributionData, 0, pBuffer, 0, pBuffer.Length * sizeof(float));

            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: GetLoadDistribution: End");
            return 0;
        }

        /// <summary>
        /// Caches the foot's box as four floats in the order y, x, width, height, with y before x.
        /// An empty response returns 0 and leaves the cache as it was, and GetZonesInterpolatedSize
        /// reads this cache to pick its branch.
        /// </summary>
        public static int GetFootLocationSize()
        {
            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: GetFootLocationSize: Start");

            int nRet = 0;
            string result = Helpers.ApiHelper.GetFootPressureFrames();

            if (string.IsNullOrEmpty(result) == false)
            {
                Models.Calculations.RSFootPressureFrames new_result = Newtonsoft.Json.JsonConvert.DeserializeObject<Models.Calculations.RSFootPressureFrames>(result);

                nRet = 4;

                _footLocationData = new float[4];

                _footLocationData[0] = new_result.result.y;
                _footLocationData[1] = new_result.result.x;
                _footLocationData[2] = new_result.result.width;
                _footLocationData[3] = new_result.result.height;
            }

            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: GetFootLocationSize: End");
            return nRet;
        }

        /// <summary>
        /// A 4-float pBuffer matches the cache filled by GetFootLocationSize.
        /// </summary>
        public static int GetFootLocation(float[] pBuffer)
        {
            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: GetFootLocation: Start");

            Buffer.BlockCopy(_footLocationData, 0, pBuffer, 0, pBuffer.Length * sizeof(float));

            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: GetFootLocation: End");
            return 0;
        }

        /// <summary>
        /// Caches one float for the first recognized foot: 1 when its type is "left", and 0 for any
        /// other value. Returns 1, or 0 on an empty response.
        /// </summary>
        public static int GetLeftOrRightFootSize()
        {
            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: GetLeftOrRightFootSize: Start");

            int nRet = 0;
            string result = Helpers.ApiHelper.GetFootRecognized();

            if (string.IsNullOrEmpty(result) == false)
            {
                Models.Calculations.RSFeetRecognized new_result = Newtonsoft.Json.JsonConvert.DeserializeObject<Models.Calculations.RSFeetRecognized>(result);

                nRet = 1;

                _leftOrRightFootData = new float[1];

                if (new_result.feet[0].type == "left")
                {
                    _leftOrRightFootData[0] = 1;
                }
                else
                {
                    _leftOrRightFootData[0] = 0;
                }
            }

            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: GetLeftOrRightFootSize: End");
            return nRet;
        }

        public static int GetLeftOrRightFoot(float[] pBuffer)
        {
            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: GetLeftOrRightFoot: Start");

            Buffer.BlockCopy(_leftOrRightFootData, 0, pBuffer, 0, pBuffer.Length * sizeof(float));

            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: GetLeftOrRightFoot: End");
            return 0;
        }

        /// <summary>
        /// Same decoding as GetMeanPressureSize: base64 to 4-byte floats, interpolated with
        /// _interP, with the interpolated count as the size.
        /// </summary>
        public static int GetMaxOfMaxSize()
        {
            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: GetMaxOfMaxSize: Start: protocol: {_protocol}");

            int nRet = 0;
            string result = Helpers.ApiHelper.GetMaxOfMax();

            if (string.IsNullOrEmpty(result) == false)
            {
                Models.Calculations.RSMaxOfMax new_result = Newtonsoft.Json.JsonConvert.DeserializeObject<Models.Calculations.RSMaxOfMax>(result);
                byte[] temp = Convert.FromBase64String(new_result.result.data);
                float[] temp2 = new float[temp.Length / 4];

                Buffer.BlockCopy(temp, 0, temp2, 0, temp.Length);

                _maxOfMaxData = Helpers.AlgorithmHelper.InterpolateRawData(new_result.result.width, new_result.result.height, temp2, _interP);

                nRet = _maxOfMaxData.Length;
            }

            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: GetMaxOfMaxSize: End");
            return nRet;
        }

        public static int GetMaxOfMax(float[] pBuffer)
        {
            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: GetMaxOfMax: Start");

            Buffer.BlockCopy(_maxOfMaxData, 0, pBuffer, 0, pBuffer.Length * sizeof(float));

            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: GetMaxOfMax: End");
            return 0;
        }

        /// <summary>
        /// Sizes the CoP array from the foot window (2 × RSAClientFramesBufferTotalFrames), not
        /// from the server's point count. It fills the array with -1, then writes each point's x, y
        /// at pair index j + RSAClientFramesBufferFirstFrame. With 60 frames and first frame 0 the
        /// array holds 120 floats, and point 5 lands at 10 and 11; missing coordinates and unfilled
        /// slots stay -1.
        /// </summary>
        public static int GetCoPSize()
        {
            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: GetCoPSize: Start");

            int nRet = 0;
            string result = Helpers.ApiHelper.GetCoP();

            if (string.IsNullOrEmpty(result) == false)
            {
                Models.Calculations.RSCoP new_result = Newtonsoft.Json.JsonConvert.DeserializeObject<Models.Calculations.RSCoP>(result);

                nRet = _measurementInfo.RSAClientFramesBufferTotalFrames * 2;

                Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: GetCoPSize: CoP original size: {new_result.result.Count()}, corrected size: {nRet}");

                _coPData = new float[nRet];

                for (int i = 0; i < _coPData.Length; i++)
                {
                    _coPData[i] = -1;
                }

                int j = 0;
                foreach (var item in new_result.result)
                {
                    if (item.pxInSensors != null)
                    {
                        _coPData[(2 * (j + _measurementInfo.RSAClientFramesBufferFirstFrame))] = (float)item.pxInSensors;
                    }
                    else
                    {
                        _coPData[(2 * (j + _measurementInfo.RSAClientFramesBufferFirstFrame))] = -1;
                    }

                    if (item.pyInSensors != null)
                    {
                        _coPData[(2 * (j + _measurementInfo.RSAClientFramesBufferFirstFrame)) + 1] = (float)item.pyInSensors;
                    }
                    else
                    {
                        _coPData[(2 * (j + _measurementInfo.RSAClientFramesBufferFirstFrame)) + 1] = -1;
                    }

                    j++;
                }
            }

            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: GetCoPSize: End: Cop Size: {nRet/2}");
            return nRet;
        }

        public static int GetCoP(float[] pBuffer)
        {
            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: GetCoP: Start");

            // Copies pBuffer.Length floats, so pass the count returned by GetCoPSize.
            Buffer.BlockCopy(_coPData, 0, pBuffer, 0, pBuffer.Length * sizeof(float));

            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: GetCoP: End");
            return 0;
        }

        /// <summary>
        /// Lays out 10 zone series end to end, each block RSAClientFramesBufferTotalFrames floats
        /// long, with zone k starting at (k - 1) × TotalFrames + FirstFrame. With 60 frames and
        /// first frame 0, zone 3 starts at float 120 (byte offset 480) and the array holds 600
        /// floats. Slots that no zone fills stay 0.
        /// </summary>
        public static int GetLocalPressureDataSize()
        {
            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: GetLocalPressureDataSize: Start");

            int nRet = 0;
            string result = Helpers.ApiHelper.GetLocalPressureData();

            if (string.IsNullOrEmpty(result) == false)
            {
                Models.Calculations.RSLocalPressureData new_result = Newtonsoft.Json.JsonConvert.DeserializeObject<Models.Calculations.RSLocalPressureData>(result);

                nRet = _measurementInfo.RSAClientFramesBufferTotalFrames * 10;

                // The byte count for every zone copy comes from pressureZone1, so all ten zone
                // arrays are copied with that length.
                int temp = new_result.result.pressureZone1.Length * sizeof(float);

                Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: GetLocalPressureDataSize: Original Size: {new_result.result.pressureZone1.Length * 10}, corrected size: {nRet}");

                _localPressureData = new float[nRet];

                Buffer.BlockCopy(new_result.result.pressureZone1, 0, _localPressureData, _measurementInfo.RSAClientFramesBufferFirstFrame * sizeof(float), temp);
                Buffer.BlockCopy(new_result.result.pressureZone2, 0, _localPressureData, (_measurementInfo.RSAClientFramesBufferTotalFrames + _measurementInfo.RSAClientFramesBufferFirstFrame) * sizeof(float), temp);
                Buffer.BlockCopy(new_result.result.pressureZone3, 0, _localPressureData, ((_measurementInfo.RSAClientFramesBufferTotalFrames * 2) + _measurementInfo.RSAClientFramesBufferFirstFrame) * sizeof(float), temp);
                Buffer.BlockCopy(new_result.result.pressureZone4, 0, _localPressureData, ((_measurementInfo.RSAClientFramesBufferTotalFrames * 3) + _measurementInfo.RSAClientFramesBufferFirstFrame) * sizeof(float), temp);
                Buffer.BlockCopy(new_result.result.pressureZone5, 0, _localPressureData, ((_measurementInfo.RSAClientFramesBufferTotalFrames * 4) + _measurementInfo.RSAClientFramesBufferFirstFrame) * sizeof(float), temp);
                Buffer.BlockCopy(new_result.result.pressureZone6, 0, _localPressureData, ((_measurementInfo.RSAClientFramesBufferTotalFrames * 5) + _measurementInfo.RSAClientFramesBufferFirstFrame) * sizeof(float), temp);
                Buffer.BlockCopy(new_result.result.pressureZone7, 0, _localPressureData, ((_measurementInfo.RSAClientFramesBufferTotalFrames * 6) + _measurementInfo.RSAClientFramesBufferFirstFrame) * sizeof(float), temp);
                Buffer.BlockCopy(new_result.result.pressureZone8, 0, _localPressureData, ((_measurementInfo.RSAClientFramesBufferTotalFrames * 7) + _measurementInfo.RSAClientFramesBufferFirstFrame) * sizeof(float), temp);
                Buffer.BlockCopy(new_result.result.pressureZone9, 0, _localPressureData, ((_measurementInfo.RSAClientFramesBufferTotalFrames * 8) + _measurementInfo.RSAClientFramesBufferFirstFrame) * sizeof(float), temp);
                Buffer.BlockCopy(new_result.result.pressureZone10, 0, _localPressureData, ((_measurementInfo.RSAClientFramesBufferTotalFrames * 9) + _measurementInfo.RSAClientFramesBufferFirstFrame) * sizeof(float), temp);
            }

            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: GetLocalPressureDataSize: End");
            return nRet;
        }

        public static int GetLocalPressureData(float[] pBuffer)
        {
            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: GetLocalPressureData: Start");

            // Copies pBuffer.Length floats of the ten-zone layout, so pass the count returned by
            // GetLocalPressureDataSize.
            Buffer.BlockCopy(_localPressureData, 0, pBuffer, 0, pBuffer.Length * sizeof(float));

            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: GetLocalPressureData: End");
            return 0;
        }

        /// <summary>
        /// Needs both the per-zone timing and gait phase responses; if either is empty it returns 0
        /// and the cache stays as it was. Otherwise it caches 44 floats. For zone k, indexes 4(k -
        /// 1) to 4(k - 1) + 3 hold start, stop, frame count and peak frame, so zone 3's peak frame
        /// sits at 11. Indexes 40 to 43 hold the initial contact, midstance, foot flat and
        /// propulsion phases.
        /// </summary>
        public static int GetTimingVariablesSize()
        {
            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: GetTimingVariablesSize: Start");

            int nRet = 0;
            string result1 = Helpers.ApiHelper.GetTimingVariables();
            string result2 = Helpers.ApiHelper.GetGaitPhasesDuration();

            if ((string.IsNullOrEmpty(result1) == false) && (string.IsNullOrEmpty(result2) == false))
            {
                Models.Calculations.RSTimePerZone new_result1 = Newtonsoft.Json.JsonConvert.DeserializeObject<Models.Calculations.RSTimePerZone>(result1);
                Models.Calculations.RSGaitPhasesDuration new_result2 = Newtonsoft.Json.JsonConvert.DeserializeObject<Models.Calculations.RSGaitPhasesDuration>(result2);

                nRet = 44;

                _timingVariablesData = new float[nRet];

                _timingVariablesData[0] = new_result1.result.timingZone1.startFrame;
                _timingVariablesData[1] = new_result1.result.timingZone1.stopFrame;
                _timingVariablesData[2] = new_result1.result.timingZone1.nbFrames;
                _timingVariablesData[3] = new_result1.result.timingZone1.peakFrame;
                _timingVariablesData[4] = new_result1.result.timingZone2.startFrame;
                _timingVariablesData[5] = new_result1.result.timingZone2.stopFrame;
                _timingVariablesData[6] = new_result1.result.timingZone2.nbFrames;
                _timingVariablesData[7] = new_result1.result.timingZone2.peakFrame;
                _timingVariablesData[8] = new_result1.result.timingZone3.startFrame;
                _timingVariablesData[9] = new_result1.result.timingZone3.stopFrame;
                _timingVariablesData[10] = new_result1.result.timingZone3.nbFrames;
                _timingVariablesData[11] = new_result1.result.timingZone3.peakFrame;
                _timingVariablesData[12] = new_result1.result.timingZone4.startFrame;
                _timingVariablesData[13] = new_result1.result.timingZone4.stopFrame;
                _timingVariablesData[14] = new_result1.result.timingZone4.nbFrames;
                _timingVariablesData[15] = new_result1.result.timingZone4.peakFrame;
                _timingVariablesData[16] = new_result1.result.timingZone5.startFrame;
                _timingVariablesData[17] = new_result1.result.timingZone5.stopFrame;
                _timingVariablesData[18] = new_result1.result.timingZone5.nbFrames;
                _timingVariablesData[19] = new_result1.result.timingZone5.peakFrame;
                _timingVariablesData[20] = new_result1.result.timingZone6.startFrame;
                _timingVariablesData[21] = new_result1.result.timingZone6.stopFrame;
                _timingVariablesData[22] = new_result1.result.timingZone6.nbFrames;
                _timingVariablesData[23] = new_result1.result.timingZone6.peakFrame;
                _timingVariablesData[24] = new_result1.result.timingZone7.startFrame;
                _timingVariablesData[25] = new_result1.result.timingZone7.stopFrame;
                _timingVariablesData[26] = new_result1.result.timingZone7.nbFrames;
                _timingVariablesData[27] = new_result1.result.timingZone7.peakFrame;
                _timingVariablesData[28] = new_result1.result.timingZone8.startFrame;
                _timingVariablesData[29] = new_result1.result.timingZone8.stopFrame;
                _timingVariablesData[30] = new_result1.result.timingZone8.nbFrames;
                _timingVariablesData[31] = new_result1.result.timingZone8.peakFrame;
                _timingVariablesData[32] = new_result1.result.timingZone9.startFrame;
                _timingVariablesData[33] = new_result1.result.timingZone9.stopFrame;
                _timingVariablesData[34] = new_result1.result.timingZone9.nbFrames;
                _timingVariablesData[35] = new_result1.result.timingZone9.peakFrame;
                _timingVariablesData[36] = new_result1.result.timingZone10.startFrame;
                _timingVariablesData[37] = new_result1.result.timingZone10.stopFrame;
                _timingVariablesData[38] = new_result1.result.timingZone10.nbFrames;
                _timingVariablesData[39] = new_result1.result.timingZone10.peakFrame;
                _timingVariablesData[40] = new_result2.result.initialContactPhase;
                _timingVariablesData[41] = new_result2.result.midstancePhase;
                _timingVariablesData[42] = new_result2.result.footFlatPhase;
                _timingVariablesData[43] = new_result2.result.propulsionPhase;
            }

            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: GetTimingVariablesSize: End");
            return nRet;
        }

        public static int GetTimingVariables(float[] pBuffer)
        {
            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: GetTimingVariables: Start");

            Buffer.BlockCopy(_timingVariablesData, 0, pBuffer, 0, pBuffer.Length * sizeof(float));

            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: GetTimingVariables: End");
            return 0;
        }

        /// <summary>
        /// Caches ten floats, zone 1 at index 0 through zone 10 at index 9; returns 0 on an empty
        /// response.
        /// </summary>
        public static int GetRelativeImpulseSize()
        {
            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: GetRelativeImpulseSize: Start");

            int nRet = 0;
            string result = Helpers.ApiHelper.GetRelativeImpulse();

            if (string.IsNullOrEmpty(result) == false)
            {
                Models.Calculations.RSRelativeImpulse new_result = Newtonsoft.Json.JsonConvert.DeserializeObject<Models.Calculations.RSRelativeImpulse>(result);

                nRet = 10;

                _relativeImpulseData = new float[nRet];

                _relativeImpulseData[0] = new_result.result.relativeImpulseZone1;
                _relativeImpulseData[1] = new_result.result.relativeImpulseZone2;
                _relativeImpulseData[2] = new_result.result.relativeImpulseZone3;
                _relativeImpulseData[3] = new_result.result.relativeImpulseZone4;
                _relativeImpulseData[4] = new_result.result.relativeImpulseZone5;
                _relativeImpulseData[5] = new_result.result.relativeImpulseZone6;
                _relativeImpulseData[6] = new_result.result.relativeImpulseZone7;
                _relativeImpulseData[7] = new_result.result.relativeImpulseZone8;
                _relativeImpulseData[8] = new_result.result.relativeImpulseZone9;
                _relativeImpulseData[9] = new_result.result.relativeImpulseZone10;
            }

            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: GetRelativeImpulseSize: End");
            return nRet;
        }

        public static int GetRelativeImpulse(float[] pBuffer)
        {
            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: GetRelativeImpulse: Start");

            Buffer.BlockCopy(_relativeImpulseData, 0, pBuffer, 0, pBuffer.Length * sizeof(float));

            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: GetRelativeImpulse: End");
            return 0;
        }

        /// <summary>
        /// Builds the zone map from one byte per cell, adding one to each value and zeroing
        /// anything above 10. Byte 0 becomes 1, byte 9 becomes 10, and bytes 10 or higher become 0.
        /// Returns the map's float count.
        /// </summary>
        public static int GetZonesInterpolatedSize()
        {
            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: GetZonesInterpolatedSize: Start");

            int nRet = 0;
            string result = Helpers.ApiHelper.GetZones();

            if (string.IsNullOrEmpty(result) == false)
            {
                Models.Calculations.RSZones new_result = Newtonsoft.Json.JsonConvert.DeserializeObject<Models.Calculations.RSZones>(result);
                byte[] temp = Convert.FromBase64String(new_result.result.data);
                // One float per byte here, unlike the pressure maps, which use four bytes per
                // float.
                float[] tempFloat = new float[temp.Length];

                // Increment all values by one to be consistent with old values from RSClient (e.g. 1 to 10 instead of 0 to 10)

                for (int i = 0; i < temp.Length; i++)
                {
                    tempFloat[i] = temp[i] + 1;

                    if (tempFloat[i] > 10)
                    {
                        tempFloat[i] = 0; // Zero is not used by RSClient
                    }
                }

                // The branch depends only on whether GetFootLocationSize has filled
                // _footLocationData since the last ResetBuffers. If it has not, the raw width ×
                // height map is cached; if it has, InterpolateZones runs with _interP, which can
                // change the size.
                if (_footLocationData.Length == 0) // No interpolation is needed since footLocationData bounding box is (0,0,0,0)
                {
                    _zonesInterpolatedData = tempFloat;
                }
                else
                {
                    _zonesInterpolatedData = Helpers.AlgorithmHelper.InterpolateZones(new_result.result.width, new_result.result.height, tempFloat, _interP);
                }

                nRet = _zonesInterpolatedData.Length;
            }

            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: GetZonesInterpolatedSize: End");
            return nRet;
        }

        public static int GetZonesInterpolated(float[] pBuffer)
        {
            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: GetZonesInterpolated: Start");

            Buffer.BlockCopy(_zonesInterpolatedData, 0, pBuffer, 0, pBuffer.Length * sizeof(float));

            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: GetZonesInterpolated: End");
            return 0;
        }

        /// <summary>
        /// Caches the measurement's frame rate as one float, read from the same PressureMeasurement
        /// shape that status replies use; returns 0 on an empty response.
        /// </summary>
        public static int GetFrameRateSize()
        {
            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: GetFrameRateSize: Start");

            int nRet = 0;
            string result = Helpers.ApiHelper.GetFrameRate();

            if (string.IsNullOrEmpty(result) == false)
            {
                Models.PressureMeasurement new_result = Newtonsoft.Json.JsonConvert.DeserializeObject<Models.PressureMeasurement>(result);

                nRet = 1;

                _frameRateData = new float[nRet];

                _frameRateData[0] = new_result.frameRate;
            }

            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: GetFrameRateSize: End");
            return nRet;
        }

        public static int GetFrameRate(float[] pBuffer)
        {
            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: GetFrameRate: Start");

            Buffer.BlockCopy(_frameRateData, 0, pBuffer, 0, pBuffer.Length * sizeof(float));

            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: GetFrameRate: End");
            return 0;
        }

        /// <summary>
        /// Same ten-zone layout and offsets as GetLocalPressureDataSize, fed from the old-style
        /// endpoint.
        /// </summary>
        public static int GetOldStyleLocalPressureDataSize()
        {
            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: GetOldStyleLocalPressureDataSize: Start");

            int nRet = 0;
            string result = Helpers.ApiHelper.GetOldStyleLocalPressure();

            if (string.IsNullOrEmpty(result) == false)
            {
                Models.Calculations.RSLocalPressureData new_result = Newtonsoft.Json.JsonConvert.DeserializeObject<Models.Calculations.RSLocalPressureData>(result);

                nRet = _measurementInfo.RSAClientFramesBufferTotalFrames * 10;

                int temp = new_result.result.pressureZone1.Length * sizeof(float);

                _oldStyleLocalPressureData = new float[nRet];

                Buffer.BlockCopy(new_result.result.pressureZone1, 0, _oldStyleLocalPressureData, _measurementInfo.RSAClientFramesBufferFirstFrame * sizeof(float), temp);
                Buffer.BlockCopy(new_result.result.pressureZone2, 0, _oldStyleLocalPressureData, (_measurementInfo.RSAClientFramesBufferTotalFrames + _measurementInfo.RSAClientFramesBufferFirstFrame) * sizeof(float), temp);
                Buffer.BlockCopy(new_result.result.pressureZone3, 0, _oldStyleLocalPressureData, ((_measurementInfo.RSAClientFramesBufferTotalFrames * 2) + _measurementInfo.RSAClientFramesBufferFirstFrame) * sizeof(float), temp);
                Buffer.BlockCopy(new_result.result.pressureZone4, 0, _oldStyleLocalPressureData, ((_measurementInfo.RSAClientFramesBufferTotalFrames * 3) + _measurementInfo.RSAClientFramesBufferFirstFrame) * sizeof(float), temp);
                Buffer.BlockCopy(new_result.result.pressureZone5, 0, _oldStyleLocalPressureData, ((_measurementInfo.RSAClientFramesBufferTotalFrames * 4) + _measurementInfo.RSAClientFramesBufferFirstFrame) * sizeof(float), temp);
                Buffer.BlockCopy(new_result.result.pressureZone6, 0, _oldStyleLocalPressureData, ((_measurementInfo.RSAClientFramesBufferTotalFrames * 5) + _measurementInfo.RSAClientFramesBufferFirstFrame) * sizeof(float), temp);
                Buffer.BlockCopy(new_result.result.pressureZone7, 0, _oldStyleLocalPressureData, ((_measurementInfo.RSAClientFramesBufferTotalFrames * 6) + _measurementInfo.RSAClientFramesBufferFirstFrame) * sizeof(float), temp);
                Buffer.BlockCopy(new_result.result.pressureZone8, 0, _oldStyleLocalPressureData, ((_measurementInfo.RSAClientFramesBufferTotalFrames * 7) + _measurementInfo.RSAClientFramesBufferFirstFrame) * sizeof(float), temp);
                Buffer.BlockCopy(new_result.result.pressureZone9, 0, _oldStyleLocalPressureData, ((_measurementInfo.RSAClientFramesBufferTotalFrames * 8) + _measurementInfo.RSAClientFramesBufferFirstFrame) * sizeof(float), temp);
                Buffer.BlockCopy(new_result.result.pressureZone10, 0, _oldStyleLocalPressureData, ((_measurementInfo.RSAClientFramesBufferTotalFrames * 9) + _measurementInfo.RSAClientFramesBufferFirstFrame) * sizeof(float), temp);
            }

            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: GetOldStyleLocalPressureDataSize: End");
            return nRet;
        }

        public static int GetOldStyleLocalPressureData(float[] pBuffer)
        {
            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: GetOldStyleLocalPressureData: Start");

            Buffer.BlockCopy(_oldStyleLocalPressureData, 0, pBuffer, 0, pBuffer.Length * sizeof(float));

            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: GetOldStyleLocalPressureData: End");
            return 0;
        }

        /// <summary>
        /// Same ten-float zone layout as GetRelativeImpulseSize, fed from the old-style endpoint.
        /// </summary>
        public static int GetOldStyleRelativeImpulseSize()
        {
            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: GetOldStyleRelativeImpulseSize: Start");

            int nRet = 0;
            string result = Helpers.ApiHelper.GetOldStyleRelativeImpulse();

            if (string.IsNullOrEmpty(result) == false)
            {
                Models.Calculations.RSRelativeImpulse new_result = Newtonsoft.Json.JsonConvert.DeserializeObject<Models.Calculations.RSRelativeImpulse>(result);

                nRet = 10;

                _oldStyleRelativeImpulseData = new float[nRet];

                _oldStyleRelativeImpulseData[0] = new_result.result.relativeImpulseZone1;
                _oldStyleRelativeImpulseData[1] = new_result.result.relativeImpulseZone2;
                _oldStyleRelativeImpulseData[2] = new_result.result.relativeImpulseZone3;
                _oldStyleRelativeImpulseData[3] = new_result.result.relativeImpulseZone4;
                _oldStyleRelativeImpulseData[4] = new_result.result.relativeImpulseZone5;
                _oldStyleRelativeImpulseData[5] = new_result.result.relativeImpulseZone6;
                _oldStyleRelativeImpulseData[6] = new_result.result.relativeImpulseZone7;
                _oldStyleRelativeImpulseData[7] = new_result.result.relativeImpulseZone8;
                _oldStyleRelativeImpulseData[8] = new_result.result.relativeImpulseZone9;
                _oldStyleRelativeImpulseData[9] = new_result.result.relativeImpulseZone10;
            }

            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: GetOldStyleRelativeImpulseSize: End");
            return nRet;
        }

        public static int GetOldStyleRelativeImpulse(float[] pBuffer)
        {
            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: GetOldStyleRelativeImpulse: Start");

            Buffer.BlockCopy(_oldStyleRelativeImpulseData, 0, pBuffer, 0, pBuffer.Length * sizeof(float));

            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: GetOldStyleRelativeImpulse: End");
            return 0;
        }

        /// <summary>
        /// Caches one float holding the trailing digits of the plate serial, parsed as in
        /// DeviceInfo; an empty serial leaves it 0. Returns 1, or 0 on an empty response.
        /// </summary>
        public static int GetSerialNumberOfPlateSize()
        {
            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: GetSerialNumberOfPlateSize: Start");

            int nRet = 0;
            string result = Helpers.ApiHelper.GetSerialNumberOfPlate();

            if (string.IsNullOrEmpty(result) == false)
            {
                Models.PressureMeasurement new_result = Newtonsoft.Json.JsonConvert.DeserializeObject<Models.PressureMeasurement>(result);

                nRet = 1;

                _serialNumberOfPlateData = new float[nRet];

                if (string.IsNullOrEmpty(new_result.serial) == false)
                {
                    _serialNumberOfPlateData[0] = UInt32.Parse(System.Text.RegularExpressions.Regex.Match(new_result.serial, @"\d+$").Value);
                }
            }

            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: GetSerialNumberOfPlateSize: End");
            return nRet;
        }

        public static int GetSerialNumberOfPlate(float[] pBuffer)
        {
            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: GetSerialNumberOfPlate: Start");

            Buffer.BlockCopy(_serialNumberOfPlateData, 0, pBuffer, 0, pBuffer.Length * sizeof(float));

            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: GetSerialNumberOfPlate: End");
            return 0;
        }

        public static int SetThresholdCOPLine(float Threshold)
        {
            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: SetThresholdCOPLine: Start: Threshold: {Threshold}");
            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: SetThresholdCOPLine: End");
            return -1;
        }

        #endregion

        #region Not Used

        /// <summary>
        /// Deletes the current measurement name through the API and clears IsMeasurementStarted
        /// whether or not that succeeds. Returns 0 on success and -1 otherwise; StoreID is only
        /// logged.
        /// </summary>
        public static int DeleteFromStores(int StoreID)
        {
            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: DeleteFromStores: Start: StoreID: {StoreID}");

            int nRet = -1;

            if (Helpers.ApiHelper.DeleteMeasurementName())
            {
                nRet = 0;
            }

            Models.JalsaliaAppSettings.IsMeasurementStarted = false;

            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: DeleteFromStores: End");
            return nRet;
        }
        public static int Decrypt(byte[] dataIn, int lengthDataIn, out byte[] password, int lengthPassword, StringBuilder dataOut)
        {
            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: Decrypt: Start");

            password = new byte[0];

            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: Decrypt: End");
            return -1;
        } 

        public static int LatestStoreID(out int StoreID)
        {
            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: LatestStoreID: Start");

            StoreID = 0;

            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: LatestStoreID: End");
            return -1;
        }

        public static int AllPresentStoreIDs(int[] StoreIDs)
        {
            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: AllPresentStoreIDs: Start");

            StoreIDs = new int[0];

            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: AllPresentStoreIDs: End");
            return -1;
        }

        public static int AcquisitionInProgress()
        {
            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: AcquisitionInProgress: Start");

            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: AcquisitionInProgress: End");
            return -1;
        }

        public static int GetFrame(int frame, float[] pBuffer, int interpolate, out double timestamp)
        {
            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: GetFrame: Start");

            pBuffer = new float[0];
            timestamp = 0;

            Helpers.Utils.LogInfo($"RSAClient: RSAPlateHandler: GetFrame: End");
            return -1;
        }

        #endregion

        #region Utilities

        /// <summary>
        /// Every cache becomes an empty array rather than null, so a getter called with an empty
        /// buffer copies nothing and length checks such as the zone branch see 0. _recognizedFrames
        /// becomes null to force a new download, and _measurementInfo a fresh instance until the
        /// status call records a foot.
        /// </summary>
        private static void ResetBuffers()
        {
            _retrievedData = new byte[0];
            _meanPressureData = new float[0];
            _coPPathData = new float[0];
            _loadDistributionData = new float[0];
            _footLocationData = new float[0];
            _maxOfMaxData = new float[0];
            _leftOrRightFootData = new float[0];
            _coPData = new float[0];
            _localPressureData = new float[0];
            _timingVariablesData = new float[0];
            _relativeImpulseData = new float[0];
            _zonesInterpolatedData = new float[0];
            _frameRateData = new float[0];
            _oldStyleLocalPressureData = new float[0];
            _oldStyleRelativeImpulseData = new float[0];
            _serialNumberOfPlateData = new float[0];
            _recognizedFrames = null;
            _measurementInfo = new Models.Calculations.RSMeasurementInfo();
        }

        #endregion

    }
}

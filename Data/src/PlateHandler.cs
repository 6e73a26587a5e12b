/*
 * Routes every low-level plate call either to a remote agent client (RSAPlateHandler) or to a
 * native interop layer (PlateHandlerInterop), depending on AppSettings.RunWithAgent. Each of these
 * wrappers takes one shared lock. In agent mode, pointer arguments are bridged through locals or
 * managed arrays that are copied to or from the caller's memory. The higher-level helpers below
 * build on the wrappers. Init enumerates devices, Connect opens device 0 and reads its serial
 * number, and the preview methods poll the measurement status and, once it passes 4, pull the
 * computed results into a GaitScanData. Fetching each result takes two calls: one to learn its
 * size, one to fill a buffer of that size.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Data.Enum;
using Model;

using welvario.logger;
using System.Windows;
using OBDAVIO.RSAClient;

namespace Data
{
    /// <summary>
    /// Handlers plate in DLL interop
    /// </summary>
    public static class PlateHandler
    {
        /// <summary>
        /// Shared by every low-level wrapper, so only one call reaches the agent or the interop
        /// layer at a time. The higher-level helpers do not take it themselves, so a
        /// size-then-fetch pair or a frame loop can interleave with calls from other threads
        /// between steps.
        /// </summary>
        private static object _lockObject = new Object();

        private const int NUMBER_OF_SENSORS = 194;
        /// <summary>
        /// Passed as the interpolation argument by Preview, by the three-argument
        /// StartNewMeasurement helper and by SetBufferData when reading stored frames, so all of
        /// them use the same interpolation.
        /// </summary>
        private const int INTERPOLATION_FACTOR = 2;
        /// <summary>
        /// Set once in the static constructor and passed to the device by the parameterless
        /// Connect.
        /// </summary>
        private static readonly string xmlPath;
        /// <summary>
        /// Only the non-agent branch of Init uses this. Once true, later Init calls return the
        /// cached IsDeviceAppear without enumerating again.
        /// </summary>
        private static Boolean IsInitilized;
        /// <summary>
        /// Caches whether the first non-agent enumeration both succeeded and found at least one
        /// device.
        /// </summary>
        private static Boolean IsDeviceAppear;

        /// <summary>
        /// Every wrapper logs its own name through here, as does the static preview status message.
        /// Nothing is written unless AppSettings.LogRSAClientInfo is set.
        /// </summary>
        private static void LogInfoAsRequired(string message)
        {
            if (AppSettings.LogRSAClientInfo)
            {
                LoggerAsync.Current.LogInfo(message);
            }
        }

        /// <summary>
        /// Only the agent call also receives the log flag. The native call gets just the phrase.
        /// Both return the callee's int code unchanged.
        /// </summary>
        public static int Authenticate(string user_phrase)
        {
            lock (_lockObject)
            {
                LogInfoAsRequired("PlateHandler: Authenticate");

                if (AppSettings.RunWithAgent)
                {
                    return RSAPlateHandler.Authenticate(user_phrase, AppSettings.LogRSAClientInfo);
                }
                return PlateHandlerInterop.Authenticate(user_phrase);
            }
        }

        /// <summary>
        /// RetrieveDynamicParameters sets this to 1.0 before reading the stored frames and
        /// calculations.
        /// </summary>
        public static int SetThreshold(Single Threshold)
        {
            lock (_lockObject)
            {
                LogInfoAsRequired("PlateHandler: SetThreshold");

                if (AppSettings.RunWithAgent)
                {
                    return RSAPlateHandler.SetThreshold(Threshold);
                }
                return PlateHandlerInterop.SetThreshold(Threshold);
            }
        }

        /// <summary>
        /// Same routing as SetThreshold, for the separate CoP-line threshold.
        /// </summary>
        public static int SetThresholdCOPLine(Single Threshold)
        {
            lock (_lockObject)
            {
                LogInfoAsRequired("PlateHandler: SetThresholdCOPLine");

                if (AppSettings.RunWithAgent)
                {
                    return RSAPlateHandler.SetThresholdCOPLine(Threshold);
                }
                return PlateHandlerInterop.SetThresholdCOPLine(Threshold);
            }
        }

        /// <summary>
        /// In agent mode the store id comes back through a local and is then written to
        /// StoreID, so StoreID must point to writable memory in both modes.
        /// </summary>
        public static unsafe int StartNewMeasurement(int Protocol, int* StoreID, int FootSize, int interp)
        {
            lock (_lockObject)
            {
                LogInfoAsRequired("PlateHandler: StartNewMeasurement");

                if (AppSettings.RunWithAgent)
                {
                    int sId = 0;
                    // The agent call takes one extra trailing argument, 1, that the native call
                    // does not have.
                    int result = RSAPlateHandler.StartNewMeasurement(Protocol, out sId, FootSize, interp, 1);
                    *StoreID = sId;
                    return result;
                }
                return PlateHandlerInterop.StartNewMeasurement(Protocol, StoreID, FootSize, interp);
            }
        }

        /// <summary>
        /// Each of the three out-pointers must point to writable memory. In agent mode all three
        /// are written from locals after the call, whatever code the call returned.
        /// </summary>
        public static unsafe int StatusMeasurementInStore(int StoreID, int* MeasurementStatus, int* FrameCounter, int* ContactCounter)
        {
            lock (_lockObject)
            {
                LogInfoAsRequired("PlateHandler: StatusMeasurementInStore");

                if (AppSettings.RunWithAgent)
                {
                    int mStatus = 0;
                    int frameCount = 0;
                    int contactCount = 0;

                    int result = RSAPlateHandler.StatusMeasurementInStore(StoreID, out mStatus, out frameCount, out contactCount);

                    *MeasurementStatus = mStatus;
                    *FrameCounter = frameCount;
                    *ContactCounter = contactCount;
                    return result;
                }
                return PlateHandlerInterop.StatusMeasurementInStore(StoreID, MeasurementStatus, FrameCounter, ContactCounter);
            }
        }

        /// <summary>
        /// The progress value written to pStatus is what the polling overload below compares
        /// against 100.
        /// </summary>
        public static unsafe int GetCalculationsStatus(int StoreID, float* pStatus)
        {
            lock (_lockObject)
            {
                LogInfoAsRequired("PlateHandler: GetCalculationsStatus");

                if (AppSettings.RunWithAgent)
                {
                    Single stat = 0;
                    int result = RSAPlateHandler.GetCalculationsStatus(StoreID, out stat);
                    *pStatus = stat;
                    return result;
                }
                return PlateHandlerInterop.GetCalculationsStatus(StoreID, pStatus);
            }
        }

        /// <summary>
        /// In agent mode, bufferSize sizes the managed array, and the whole array is then copied
        /// into pBuffer. pBuffer must therefore hold at least bufferSize floats. The native branch
        /// does not receive bufferSize.
        /// </summary>
        public static unsafe int GetFrameMeasurementStore(int frame, int StoreID, float* pBuffer, int interp, double* timestamp, int bufferSize)
        {
            lock (_lockObject)
            {
                LogInfoAsRequired("PlateHandler: GetFrameMeasurementStore");

                // Overwritten by whichever branch runs, so the -1 is never returned as is.
                int result = -1;
                if (AppSettings.RunWithAgent)
                {
                    double ts = 0;
                    Single[] buf = new Single[bufferSize];
                    // The agent fills the managed buffer and the timestamp, and both are copied
                    // back to the caller's pointers below.
                    result = RSAPlateHandler.GetFrameMeasurementStore(frame, StoreID, buf, interp, out ts);
                    for (int i = 0; i < buf.Length; i++)
                    {
                        pBuffer[i] = buf[i];
                    }

                    *timestamp = ts;
                }
                else
                {
                    result = PlateHandlerInterop.GetFrameMeasurementStore(frame, StoreID, pBuffer, interp, timestamp);
                }

                return result;
            }
        }

        /// <summary>
        /// Callers read the size written here and then allocate exactly that many floats for
        /// GetCalculations.
        /// </summary>
        public static unsafe int GetCalculationsSize(int StoreID, int CalculationID, int* pBufferSize)
        {
            lock (_lockObject)
            {
                LogInfoAsRequired("PlateHandler: GetCalculationsSize");

                if (AppSettings.RunWithAgent)
                {
                    int bufferSize = 0;
                    int result = RSAPlateHandler.GetCalculationsSize(StoreID, CalculationID, out bufferSize);
                    *pBufferSize = bufferSize;
                    return result;
                }
                return PlateHandlerInterop.GetCalculationsSize(StoreID, CalculationID, pBufferSize);
            }
        }

        /// <summary>
        /// Same bridging as GetFrameMeasurementStore. In agent mode, bufferSize floats are copied
        /// into pBuffer, so it must be the size reported by GetCalculationsSize.
        /// </summary>
        public static unsafe int GetCalculations(int StoreID, int CalculationID, float* pBuffer, int bufferSize)
        {
            lock (_lockObject)
            {
                LogInfoAsRequired("PlateHandler: GetCalculations");

                if (AppSettings.RunWithAgent)
                {
                    Single[] buf = new Single[bufferSize];
                    int result = RSAPlateHandler.GetCalculations(StoreID, CalculationID, buf);
                    for (int i = 0; i < buf.Length; i++)
                    {
                        pBuffer[i] = buf[i];
                    }
                    return result;
                }

                return PlateHandlerInterop.GetCalculations(StoreID, CalculationID, pBuffer);
            }
        }

        /// <summary>
        /// Removes one store by id. CleanMemoryAt reduces the code to a bool.
        /// </summary>
        public static int DeleteFromStores(int StoreID)
        {
            lock (_lockObject)
            {
                LogInfoAsRequired("PlateHandler: DeleteFromStores");

                if (AppSettings.RunWithAgent)
                {
                    return RSAPlateHandler.DeleteFromStores(StoreID);
                }
                return PlateHandlerInterop.DeleteFromStores(StoreID);
            }
        }

        /// <summary>
        /// In agent mode, bufferSize bytes are copied into pBuffer after the call.
        /// RetrieveStoringData passes its array length here so the copy fits.
        /// </summary>
        public static unsafe int RetrieveFromStore(byte* pBuffer, int bufferSize)
        {
            lock (_lockObject)
            {
                LogInfoAsRequired("PlateHandler: RetrieveFromStore");

                if (AppSettings.RunWithAgent)
                {
                    byte[] buf = new byte[bufferSize];

                    int result = RSAPlateHandler.RetrieveFromStore(buf);
                    for (int i = 0; i < buf.Length; i++)
                    {
                        pBuffer[i] = buf[i];
                    }

                    return result;
                }
                return PlateHandlerInterop.RetrieveFromStore(pBuffer);
            }
        }

        /// <summary>
        /// The device count is written through the pointer, and the return code is passed back
        /// separately. Init reads both.
        /// </summary>
        public static unsafe int Enumerate(int* devices)
        {
            lock (_lockObject)
            {
                LogInfoAsRequired("PlateHandler: Enumerate");

                if (AppSettings.RunWithAgent)
                {
                    int devs = 0;
                    int result = RSAPlateHandler.Enumerate(out devs);
                    *devices = devs;
                    return result;
                }
                return PlateHandlerInterop.Enumerate(devices);
            }
        }

        /// <summary>
        /// In both modes the StringBuilder is passed straight to the callee, which fills the name.
        /// Only type and serial number go through locals in agent mode.
        /// </summary>
        public static unsafe int DeviceInfo(int index, uint* type, uint* serial_number, StringBuilder name)
        {
            lock (_lockObject)
            {
                LogInfoAsRequired("PlateHandler: DeviceInfo");

                if (AppSettings.RunWithAgent)
                {
                    uint t = 0;
                    uint sn = 0;
                    int result = RSAPlateHandler.DeviceInfo(index, out t, out sn, name);
                    *type = t;
                    *serial_number = sn;

                    return result;
                }
                return PlateHandlerInterop.DeviceInfo(index, type, serial_number, name);
            }
        }

        /// <summary>
        /// The index picks the device from the enumerated list. The parameterless Connect always
        /// uses 0.
        /// </summary>
        public static int Connect(int index, string xml_path)
        {
            lock (_lockObject)
            {
                LogInfoAsRequired("PlateHandler: Connect");

                if (AppSettings.RunWithAgent)
                {
                    return RSAPlateHandler.Connect(index, xml_path);
                }
                return PlateHandlerInterop.Connect(index, xml_path);
            }
        }

        /// <summary>
        /// The managed array is passed directly in both modes, so the callee writes the preview
        /// image straight into it and no copy step is needed.
        /// </summary>
        public static int Preview(float[] pBuffer, int interpolate)
        {
            lock (_lockObject)
            {
                LogInfoAsRequired("PlateHandler: Preview");

                if (AppSettings.RunWithAgent)
                {
                    return RSAPlateHandler.Preview(pBuffer, interpolate);
                }
                return PlateHandlerInterop.Preview(pBuffer, interpolate);
            }
        }

        /// <summary>
        /// Same as the two-argument overload, plus the rotation value. PreviewStaticDevice uses
        /// this overload.
        /// </summary>
        public static int Preview(float[] pBuffer, int interpolate, int rotate)
        {
            lock (_lockObject)
            {
                LogInfoAsRequired("PlateHandler: Preview");

                if (AppSettings.RunWithAgent)
                {
                    return RSAPlateHandler.Preview(pBuffer, interpolate, rotate);
                }
                return PlateHandlerInterop.Preview(pBuffer, interpolate, rotate);
            }
        }

        /// <summary>
        /// The preview helpers call this when Preview returns non-zero, and then clear
        /// AppSettings.IsConnected themselves.
        /// </summary>
        public static int Disconnect()
        {
            lock (_lockObject)
            {
                LogInfoAsRequired("PlateHandler: Disconnect");

                if (AppSettings.RunWithAgent)
                {
                    return RSAPlateHandler.Disconnect();
                }
                return PlateHandlerInterop.Disconnect();
            }
        }



        /// <summary>
        /// Load calls this when a load is refused with ACQUISITION_IN_PROGRESS, then tries the load
        /// again.
        /// </summary>
        public static int AbortMeasurement()
        {
            lock (_lockObject)
            {
                LogInfoAsRequired("PlateHandler: AbortMeasurement");

                if (AppSettings.RunWithAgent)
                {
                    return RSAPlateHandler.AbortMeasurement();
                }
                return PlateHandlerInterop.AbortMeasurement();
            }
        }

        /// <summary>
        /// In the native branch, the frame pointer and timestamp pointer go straight to the interop
        /// layer.
        /// </summary>
        public static unsafe int GetFrame(int frame, float* pBuffer, int interpolate, double* timestamp)
        {
            lock (_lockObject)
            {
                LogInfoAsRequired("PlateHandler: GetFrame");

                if (AppSettings.RunWithAgent)
                {
                    Single[] buf = new Single[0];
                    double ts = 0;
                    int result = RSAPlateHandler.GetFrame(frame, buf, interpolate, out ts);
                    for (int i = 0; i < buf.Length; i++)
                    {
                        pBuffer[i] = buf[i];
                    }
                    *timestamp = ts;
                    return result;
                }
                return PlateHandlerInterop.GetFrame(frame, pBuffer, interpolate, timestamp);
            }
        }

        /// <summary>
        /// GetStoreSize reads the size written here only when the call reports SUCCESS.
        /// </summary>
        public static unsafe int StoreSize(int* storeSize)
        {
            lock (_lockObject)
            {
                LogInfoAsRequired("PlateHandler: StoreSize");

                if (AppSettings.RunWithAgent)
                {
                    int ss = 0;
                    int result = RSAPlateHandler.StoreSize(out ss);
                    *storeSize = ss;
                    return result;
                }
                return PlateHandlerInterop.StoreSize(storeSize);
            }
        }

        /// <summary>
        /// Unlike the output wrappers, the agent branch copies in the other direction. bufferSize
        /// bytes are read from pBuffer into a managed array before the call. The new store id comes
        /// back through a local and is written to StoreID.
        /// </summary>
        public static unsafe int LoadIntoMeasurementStore(byte* pBuffer, int* StoreID, int Protocol, int FootSize, int interp, int bufferSize)
        {
            lock (_lockObject)
            {
                LogInfoAsRequired("PlateHandler: LoadIntoMeasurementStore");

                if (AppSettings.RunWithAgent)
                {
                    byte[] buf = new byte[bufferSize];
                    for (int i = 0; i < buf.Length; i++)
                    {
                        buf[i] = pBuffer[i];
                    }
                    int store = 0;
                    int result = RSAPlateHandler.LoadIntoMeasurementStore(buf, out store, Protocol, FootSize, interp);
                    *StoreID = store;

                    return result;
                }
                return PlateHandlerInterop.LoadIntoMeasurementStore(pBuffer, StoreID, Protocol, FootSize, interp);
            }
        }

        /// <summary>
        /// Passes the store id through and returns the callee's code unchanged.
        /// </summary>
        public static int StoreFromMeasurements(int StoreID)
        {
            lock (_lockObject)
            {
                LogInfoAsRequired("PlateHandler: StoreFromMeasurements");

                if (AppSettings.RunWithAgent)
                {
                    return RSAPlateHandler.StoreFromMeasurements(StoreID);
                }
                return PlateHandlerInterop.StoreFromMeasurements(StoreID);
            }
        }

        /// <summary>
        /// CleanMemory maps this code to true only on SUCCESS.
        /// </summary>
        public static int DeleteAllMeasurementsFromStores()
        {
            lock (_lockObject)
            {
                LogInfoAsRequired("PlateHandler: DeleteAllMeasurementsFromStores");

                if (AppSettings.RunWithAgent)
                {
                    return RSAPlateHandler.DeleteAllMeasurementsFromStores();
                }
                return PlateHandlerInterop.DeleteAllMeasurementsFromStores();
            }
        }

        /// <summary>
        /// The id is written to StoreID in agent mode whatever the result. GetLatestStoreId starts
        /// it at -1.
        /// </summary>
        public static unsafe int LatestStoreID(int* StoreID)
        {
            lock (_lockObject)
            {
                LogInfoAsRequired("PlateHandler: LatestStoreID");

                if (AppSettings.RunWithAgent)
                {
                    int ss = 0;
                    int result = RSAPlateHandler.LatestStoreID(out ss);
                    *StoreID = ss;
                    return result;
                }
                return PlateHandlerInterop.LatestStoreID(StoreID);
            }
        }

        /// <summary>
        /// In agent mode, bufferSize ints are copied into StoreIDs, so the caller's buffer must
        /// hold that many. GetAllPresentStoreIDs passes 16.
        /// </summary>
        public static unsafe int AllPresentStoreIDs(int* StoreIDs, int bufferSize)
        {
            lock (_lockObject)
            {
                LogInfoAsRequired("PlateHandler: AllPresentStoreIDs");

                if (AppSettings.RunWithAgent)
                {
                    int[] stores = new int[bufferSize];

                    var result = RSAPlateHandler.AllPresentStoreIDs(stores);
                    for (int i = 0; i < stores.Length; i++)
                    {
                        StoreIDs[i] = stores[i];
                    }
                    return result;
                }
                return PlateHandlerInterop.AllPresentStoreIDs(StoreIDs);
            }
        }

        /// <summary>
        /// The native branch passes both byte pointers and their lengths to the interop layer,
        /// which writes the text result into dataOut.
        /// </summary>
        public static unsafe int Decrypt(byte* dataIn, int lengthDataIn, byte* password, int lengthPassword, StringBuilder dataOut)
        {
            lock (_lockObject)
            {
                LogInfoAsRequired("PlateHandler: Decrypt");

                if (AppSettings.RunWithAgent)
                {
                    byte[] encryptedData = new byte[lengthDataIn];
                    byte[] pwd = new byte[lengthPassword];
                    return RSAPlateHandler.Decrypt(encryptedData, lengthDataIn, out pwd, lengthPassword, dataOut);
                }
                return PlateHandlerInterop.Decrypt(dataIn, lengthDataIn, password, lengthPassword, dataOut);
            }
        }

        /// <summary>
        /// IsConnected treats only the DEVICE_NOT_CONNECTED code from this call as a lost plate.
        /// </summary>
        public static int AcquisitionInProgress()
        {
            lock (_lockObject)
            {
                LogInfoAsRequired("PlateHandler: AcquisitionInProgress");

                if (AppSettings.RunWithAgent)
                {
                    return RSAPlateHandler.AcquisitionInProgress();
                }
                return PlateHandlerInterop.AcquisitionInProgress();
            }
        }
        #region API via plate handler dll

        #region Init, connect and recover data

        /// <summary>
        /// Runs once before first use. It resets both flags and builds the device XML path under
        /// the local application-data folder from TcsTemp plus device.xml.
        /// </summary>
        static PlateHandler()
        {
            IsInitilized = false;
            IsDeviceAppear = false;
            xmlPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), TCSAppBase.AppBaseSettings.TcsTemp + "\\device.xml");
        }


        /// <summary>
        /// Enumerate selected device
        /// </summary>
        /// <returns></returns>
        public static unsafe bool Init()
        {
            // In agent mode, every call enumerates again, ignores both the result and the count,
            // and returns true without touching the cached flags.
            if (AppSettings.RunWithAgent)
            {
                int devices;
                PlateHandler.Enumerate(&devices);
                return true;
            }

            // The first non-agent call decides for the whole process. If no device answers then,
            // false is cached and returned from then on, even if a plate appears later.
            if (!IsInitilized)
            {
                int devices;
                var result = PlateHandler.Enumerate(&devices);
                // Both conditions are needed. A successful call reporting 0 devices, or a failed
                // call, leaves the device marked absent.
                IsDeviceAppear = (devices != 0) && (result == 0);
                IsInitilized = true;
            }
            return IsDeviceAppear;
        }

        /// <summary>
        /// Connect with selected plate
        /// </summary>
        /// <returns></returns>
        public static unsafe bool Connect()
        {
            // Cleared first, so a failed connect or an exception leaves no serial number from an
            // earlier session.
            AppSettings.SerialNumber = string.Empty;
            uint type;
            uint sn;
            StringBuilder name = new StringBuilder(256);

            try
            {
                // Only a return code of 0 counts as connected. The device XML path built in the
                // static constructor is passed along.
                AppSettings.IsConnected = PlateHandler.Connect(0, xmlPath) == 0;
                if (AppSettings.IsConnected)
                {
                    PlateHandler.DeviceInfo(0, &type, &sn, name);
                    // The serial number is stored as invariant-culture text, and the frequency
                    // guess and later acquisition-type checks parse it back.
                    AppSettings.SerialNumber = sn.ToString(CultureInfo.InvariantCulture);

                    // A first guess at the frame rate, taken from the serial number: for example,
                    // 2500 gives 300 and 1500 gives 120. A serial above 32767 makes ToInt16 throw,
                    // and the catch below then reports the plate as not connected.
                    AppSettings.PlateFrequency = (Convert.ToInt16(AppSettings.SerialNumber) > 2000) ? 300 : 120;

                    // Init for playback
                    Globals.ConnectedPlatePaletteMode = PaletteMode.Modern;
                }
            }
            catch (Exception e)
            {
                // Any failure while connecting or reading device info is logged and leaves the
                // plate marked disconnected.
                LoggerAsync.Current?.LogError(e);
                AppSettings.IsConnected = false;
            }

            return AppSettings.IsConnected;
        }

        /// <summary>
        /// Get serial number of connected device
        /// </summary>
        /// <returns></returns>
        public static string GetSerialNumber()
        {
            // Returns an empty string while disconnected, even if a serial number is still stored.
            if (!AppSettings.IsConnected)
                return string.Empty;

            return AppSettings.SerialNumber;
        }

        /// <summary>
        /// Preview dynamic device
        /// </summary>
        /// <param name="objScanData"></param>
        /// <returns></returns>
        public static unsafe Boolean PreviewDynamicDevice(GaitScanData objScanData, Action dynamicCompleted = null)
        {
            // Reset on each call, so the flag is true only for the call that detected completion.
            objScanData.IsMeasurementCompleted = false;
            if (AppSettings.IsConnected)
            {
                //Preview
                try
                {
                    // In agent mode, each preview call first starts a new measurement with
                    // protocol 1 and foot size 24. The store id it returns is not kept.
                    if (AppSettings.RunWithAgent)
                    {
                        int startStatus = 0;
                        PlateHandler.StartNewMeasurement(1, 24, out startStatus);
                    }

                    // A failed preview disconnects the plate and clears the flag, but the method
                    // still goes on to the status check below.
                    if (PlateHandler.Preview(objScanData.MainBuffer, INTERPOLATION_FACTOR) != 0)
                    {
                        PlateHandler.Disconnect();
                        AppSettings.IsConnected = false;
                    }

                }
                catch (Exception e)
                {
                    LoggerAsync.Current?.LogError(e);
                    return false;
                }

                try
                {
                    int status;
                    int countframe;
                    int contactframe;
                    // Reads the status of the store already held in objScanData.StoreId, so that
                    // store must be set before previewing.
                    PlateHandler.StatusMeasurementInStore(objScanData.StoreId, &status, &contactframe, &countframe);
                    // A status of 5 or more is treated as finished. The scan data is then filled
                    // from the store, and the optional callback runs only after retrieval.
                    if (status > 4)
                    {
                        objScanData.IsMeasurementCompleted = true;
                        objScanData.NumberOfFrames = countframe;
                        PlateHandler.RetrieveDynamicParameters(objScanData);
                        dynamicCompleted?.Invoke();
                    }
                }
                catch (Exception e)
                {
                    LoggerAsync.Current?.LogError(e);
                    return false;
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// Retrieve dynamic parameters
        /// </summary>
        /// <param name="scanData"></param>
        public static void RetrieveDynamicParameters(GaitScanData scanData)
        {
            // The buffers are reset first. If calculations never finish, MaxBuffer and COPBuffer
            // stay empty for the maximum and CoP-point steps at the end.
            scanData.ZoneBuffer.Clear();
            scanData.COPBuffer = new List<float>();
            scanData.MaxBuffer = new List<float>();

            //Generate numerical data (parameters, pressure)
            if (PlateHandler.GetCalculationsStatus(scanData))
            {
                // This runs only after the polling overload of GetCalculationsStatus has seen
                // progress reach 100.
                PlateHandler.SetThreshold(1.0f);

                // Must come before the CoP and local-pressure steps, because it sets StartIndex
                // and EndIndex, which MakeUpCOP and GetLocalPressure take.
                PlateHandler.SetBufferData(scanData);

                List<float> pressureframes = PlateHandler.GetDynamicCalculations(scanData.StoreId, (int)DynamicCaculationType.FrameRate);
                // Returning here also skips the MaximumPressure and COPPoints assignments at the
                // end of the method.
                if (pressureframes.Count < 1)
                {
                    return;
                }

                // The first value of the FrameRate result is taken as the plate frequency. It
                // overrides the serial-number guess made in Connect.
                AppSettings.PlateFrequency = (int)pressureframes[0];

                // At 300, protocol 1 selects USB20NotConverted with the modern palette and
                // protocol 3 selects USB20Converted with the old palette. Any other protocol
                // leaves the acquisition type and palettes as they were.
                if (AppSettings.PlateFrequency == 300)
                {
                    switch (scanData.ProtocolId)
                    {
                        case 1:
                            scanData.currentAcquisitionType = AcquisitionType.USB20NotConverted;
                            scanData.PaletteMode = PaletteMode.Modern;
                            Globals.CurrentPaletteMode = PaletteMode.Modern;
                            break;
                        case 3:
                            scanData.currentAcquisitionType = AcquisitionType.USB20Converted;
                            scanData.PaletteMode = PaletteMode.Old;
                            Globals.CurrentPaletteMode = PaletteMode.Old;
                            break;
                    }
                }
                else if (AppSettings.PlateFrequency < 150)
                {
                    // Below 150, protocols 0 and 3 depend on the serial number: 400 gives
                    // USB11NotConverted, 600 gives USB11Converted, and an empty serial also gives
                    // NotConverted. Protocol 4 is always USB11Converted. Frequencies from 150 up
                    // to 299, or above 300, change neither branch.
                    scanData.PaletteMode = PaletteMode.Modern;
                    switch (scanData.ProtocolId)
                    {
                        case 0:
                        case 3:
                            scanData.currentAcquisitionType = (string.IsNullOrEmpty(AppSettings.SerialNumber) || Convert.ToInt32(AppSettings.SerialNumber) <= 512) ? AcquisitionType.USB11NotConverted : AcquisitionType.USB11Converted;
                            Globals.CurrentPaletteMode = PaletteMode.Modern;
                            break;
                        case 4:
                            scanData.currentAcquisitionType = AcquisitionType.USB11Converted;
                            Globals.CurrentPaletteMode = PaletteMode.Modern;
                            break;
                    }
                }

                // The first four FootLocation values are passed to each MapWithInterpolation call
                // in the order 1, 0, 2, 3, so FootLocation must hold at least four values.
                scanData.FootLocation = PlateHandler.GetDynamicCalculations(scanData.StoreId, (int)DynamicCaculationType.FootLocation);
                pressureframes = PlateHandler.GetDynamicCalculations(scanData.StoreId, (int)DynamicCaculationType.MaxOfMax);

                scanData.MaxBuffer = DataHandler.MapWithInterpolation(DynamicCaculationType.MaxOfMax, scanData.currentAcquisitionType, pressureframes,
                    (int)scanData.FootLocation[1], (int)scanData.FootLocation[0], (int)scanData.FootLocation[2], (int)scanData.FootLocation[3]);

                // The minimum and maximum of the mapped max-of-max image become the scan's
                // thresholds.
                scanData.MinThreshold = DataHandler.FindMinimum(scanData.MaxBuffer);
                scanData.MaxThreshold = DataHandler.FindMaximum(scanData.MaxBuffer);

                pressureframes = PlateHandler.GetDynamicCalculations(scanData.StoreId, (int)DynamicCaculationType.InterpolatedZone);
                List<float> midResult = DataHandler.MapWithInterpolation(DynamicCaculationType.InterpolatedZone, scanData.currentAcquisitionType, pressureframes,
                   (int)scanData.FootLocation[1], (int)scanData.FootLocation[0], (int)scanData.FootLocation[2], (int)scanData.FootLocation[3]);

                // Copies the first 37636 mapped zone values, the same count as each frame buffer
                // in SetBufferData, so midResult must hold at least that many.
                for (int i = 0; i < 37636; i++)
                {
                    scanData.ZoneBuffer.Add(midResult[i]);
                }

                List<float> tempCOPBuffer = PlateHandler.GetDynamicCalculations(scanData.StoreId, (int)DynamicCaculationType.CoP);

                // The raw CoP list is passed together with the StartIndex and EndIndex found by
                // SetBufferData.
                scanData.COPBuffer = DataHandler.MakeUpCOP(tempCOPBuffer, scanData.StartIndex, scanData.EndIndex);

                //Recover parameters
                pressureframes = PlateHandler.GetDynamicCalculations(scanData.StoreId, (int)DynamicCaculationType.LeftOrRight);
                // A value of 1 means left foot. Any other value is taken as right.
                scanData.currentLeftOrRight = ((int)pressureframes[0] == 1) ? LeftOrRight.Left : LeftOrRight.Right;

                scanData.PressureBuffer = PlateHandler.GetDynamicCalculations(scanData.StoreId, (int)DynamicCaculationType.LocalPressureData);
                // The local pressure count is divided by 3000 to give AcquisitionTime: for
                // example, 6000 values give 2.0.
                scanData.AcquisitionTime = scanData.PressureBuffer.Count / 3000.0f;
                // LocalPressure must be computed here, before PressureBuffer is overwritten with
                // the MELROREL pressure two lines below.
                scanData.LocalPressure = DataHandler.GetLocalPressure(scanData.PressureBuffer, scanData.StartIndex, scanData.EndIndex);

                // Timing and relative impulse are stored exactly as the store returns them, with
                // no mapping.
                scanData.TimingVars = PlateHandler.GetDynamicCalculations(scanData.StoreId, (int)DynamicCaculationType.TimingVariables);
                scanData.RelativeImpulse = PlateHandler.GetDynamicCalculations(scanData.StoreId, (int)DynamicCaculationType.RelativeImpulse);
                // Reuses PressureBuffer for the old-style data, so the value kept in
                // PressureBuffer afterwards is the old-style list.
                scanData.PressureBuffer = PlateHandler.GetDynamicCalculations(scanData.StoreId, (int)DynamicCaculationType.OldStyleLocalPressureData);
                scanData.MELRORELPressure = DataHandler.GetLocalPressure(scanData.PressureBuffer, scanData.StartIndex, scanData.EndIndex);

                // The old-style relative impulse is stored without mapping, like RelativeImpulse.
                scanData.RelativeMELRORELImpulse = PlateHandler.GetDynamicCalculations(scanData.StoreId, (int)DynamicCaculationType.OldStyleRelativeImpulse);

                //Recover serial number of plate
                List<float> tempSeiralNumber = GetDynamicCalculations(scanData.StoreId, (int)DynamicCaculationType.PlateSerialNumber);
                // An empty result leaves the plate serial number at 0.
                scanData.PlateSerialNumber = tempSeiralNumber.Count > 0 ? (int)tempSeiralNumber[0] : 0;

                // Clears the working lists. The results stored in scanData are separate lists and
                // are not affected.
                pressureframes.Clear();
                midResult.Clear();
            }

            // Runs whether or not calculations finished. With an empty MaxBuffer, the result is
            // whatever FindMaximum returns for an empty list.
            scanData.MaximumPressure = DataHandler.FindMaximum(scanData.MaxBuffer);

            // CoP points are rebuilt from whatever COPBuffer holds at this point, possibly the
            // empty list set at the top.
            scanData.COPPoints = scanData.GetDynamicCOPPoints(scanData.COPBuffer);
        }

        /// <summary>
        /// Preview static device
        /// </summary>
        /// <param name="scanData"></param>
        /// <param name="rotate"></param>
        /// <returns></returns>
        public static unsafe Boolean PreviewStaticDevice(GaitScanData objScanData, int rotate, Action staticCompleted = null)
        {
            // Unlike the dynamic preview, this method has no try/catch, does not reset
            // IsMeasurementCompleted, and does not start a measurement in agent mode.
            if (AppSettings.IsConnected)
            {
                // A failed preview disconnects the plate and clears the flag, yet the status check
                // below still runs and true is still returned.
                if (PlateHandler.Preview(objScanData.MainBuffer, INTERPOLATION_FACTOR, rotate) != 0)
                {
                    PlateHandler.Disconnect();
                    AppSettings.IsConnected = false;
                }

                int status;
                int countframe;
                int contactframe;
                PlateHandler.StatusMeasurementInStore(objScanData.StoreId, &status, &contactframe, &countframe);
                var msg = $"Static preview, status: {status}, nbFrame: {contactframe}, contactFrame: {countframe}";
                // The status line is logged only when LogRSAClientInfo is enabled.
                LogInfoAsRequired(msg);
                // Same completion rule as the dynamic preview: a status of 5 or more loads the
                // static results and then runs the optional callback.
                if (status > 4)
                {
                    objScanData.IsMeasurementCompleted = true;
                    objScanData.NumberOfFrames = countframe;
                    PlateHandler.RetrieveStaticParameters(objScanData);
                    staticCompleted?.Invoke();
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Retrieve static parameters of selected plate
        /// </summary>
        /// <param name="objScanData"></param>
        public static void RetrieveStaticParameters(GaitScanData objScanData)
        {
            // Reset first, so an unfinished calculation leaves empty lists for the maximum and
            // CoP-point steps below.
            objScanData.COPBuffer = new List<float>();
            objScanData.MaxBuffer = new List<float>();

            //Generate numerical data (parameters, pressure)
            if (PlateHandler.GetCalculationsStatus(objScanData))
            {
                // Static results are taken directly from the store as three lists, without reading
                // frames or mapping them as the dynamic path does.
                objScanData.MaxBuffer = PlateHandler.GetStaticCalculations(objScanData.StoreId, (int)StaticCaculationType.MeanPressure);
                objScanData.QuadrantsLoadDistribution = PlateHandler.GetStaticCalculations(objScanData.StoreId, (int)StaticCaculationType.QuadrantsLoad);
                objScanData.COPBuffer = PlateHandler.GetStaticCalculations(objScanData.StoreId, (int)StaticCaculationType.CoPPath);
            }

            // Runs even when the calculations did not finish, on whatever MaxBuffer holds.
            objScanData.MaximumPressure = DataHandler.FindMaximum(objScanData.MaxBuffer);
            objScanData.COPPoints = objScanData.GetStaticCOPPoints(objScanData.COPBuffer);
        }

        /// <summary>
        /// Set buffer data
        /// </summary>
        /// <param name="objScanData"></param>
        public static unsafe void SetBufferData(GaitScanData objScanData)
        {
            // Reads every stored frame up to NumberOfFrames into its own list. It then keeps only
            // the span between the indices returned by MakeupEarlyBuffers and MakeupLatelyBuffers,
            // and resets NumberOfFrames to the length of that span.
            GC.Collect();
            List<float>[] lisBuffer = new List<float>[objScanData.NumberOfFrames];
            for (int i = 0; i < objScanData.NumberOfFrames; i++)
            {
                float[] tempbuffer = new float[37636];
                double time = 0;
                // Pinning keeps the array from moving while the callee writes through the pointer.
                fixed (float* framePointer = tempbuffer)
                {
                    // The array length is passed as bufferSize, so in agent mode the managed copy
                    // is exactly 37636 floats and fits the pinned array.
                    PlateHandler.GetFrameMeasurementStore(i, objScanData.StoreId, framePointer, INTERPOLATION_FACTOR, &time, tempbuffer.Length);
                }

                lisBuffer[i] = new List<float>(tempbuffer);
            }

            objScanData.StartIndex = DataHandler.MakeupEarlyBuffers(lisBuffer);

            objScanData.EndIndex = DataHandler.MakeupLatelyBuffers(lisBuffer);
            // For example, 100 frames read with StartIndex 10 and EndIndex 89 leave NumberOfFrames
            // at 80.
            objScanData.NumberOfFrames = objScanData.EndIndex - objScanData.StartIndex + 1;

            objScanData.FramesBuffer = new List<float>[objScanData.NumberOfFrames];

            GC.Collect();

            for (int i = 0; i <= objScanData.EndIndex - objScanData.StartIndex; i++)
            {
                // Shifts by StartIndex, so FramesBuffer[0] is a copy of frame StartIndex and the
                // last entry is a copy of frame EndIndex.
                objScanData.FramesBuffer[i] = new List<float>(lisBuffer[i + objScanData.StartIndex]);
            }

            // The untrimmed frames are dropped before the final collection so that their memory
            // can be reclaimed.
            lisBuffer = null;
            GC.Collect();
        }

        /// <summary>
        /// Retrieve storing data
        /// </summary>
        /// <param name="length"></param>
        /// <param name="status"></param>
        /// <param name="data"></param>
        public static unsafe void RetrieveStoringData(int length, out int status, out byte[] data)
        {
            // Starts as FAIL, and the store call's code replaces it. The array has exactly length
            // bytes, and that length is also the bufferSize passed for the agent copy.
            status = (int)InteropReturnCode.FAIL;
            data = new byte[length];

            fixed (byte* dataPointer = data)
            {
                // The pinned array is both the native destination and, in agent mode, the target
                // of the byte copy.
                status = PlateHandler.RetrieveFromStore(dataPointer, data.Length);
            }
        }

        /// <summary>
        /// load data
        /// </summary>
        /// <param name="data"></param>
        /// <param name="size"></param>
        /// <param name="Protocol"></param>
        /// <param name="FootSize"></param>
        /// <param name="interp"></param>
        /// <returns></returns>
        public static unsafe int Load(byte[] data, int size, int Protocol, int FootSize, int interp)
        {
            // Stays -1 unless the load writes a store id, and -1 is also returned on any
            // non-success code.
            int storeId = -1;
            int status = (int)InteropReturnCode.FAIL;
            while (true)
            {
                status = (int)InteropReturnCode.FAIL;
                // The array is pinned again on each pass, and its full length is passed as
                // bufferSize.
                fixed (byte* dataPointer = data)
                {
                    status = PlateHandler.LoadIntoMeasurementStore(dataPointer, &storeId, Protocol, FootSize, interp, data.Length);
                }

                // When an acquisition is running, it is aborted and the load is tried again. Any
                // other code, success or failure, ends the loop.
                if (status == (int)InteropReturnCode.ACQUISITION_IN_PROGRESS)
                {
                    PlateHandler.AbortMeasurement();
                    continue;
                }

                break;
            }
            if (status != (int)InteropReturnCode.SUCCESS)
                return -1;

            return storeId;
        }

        /// <summary>
        /// Decrypt password with dll
        /// </summary>
        /// <param name="dataIn"></param>
        /// <param name="lengthDataIn"></param>
        /// <param name="password"></param>
        /// <param name="lengthPassword"></param>
        /// <param name="dataOut"></param>
        /// <returns></returns>
        public static unsafe int DecryptPassword(byte[] dataIn, int lengthDataIn, byte[] password, int lengthPassword, StringBuilder dataOut)
        {
            // Cleared first, so the decrypted text is not appended to earlier contents.
            dataOut.Clear();

            int result;
            fixed (byte* dataInPointer = dataIn)
            {
                fixed (byte* passwordPointer = password)
                {
                    // Both arrays stay pinned for the whole call, and the given lengths, not the
                    // array lengths, are passed on.
                    result = PlateHandler.Decrypt(dataInPointer, lengthDataIn, passwordPointer, lengthPassword, dataOut);
                }
            }
            return result;
        }

        /// <summary>
        /// Get size of measurement
        /// </summary>
        /// <returns></returns>
        public static unsafe int GetStoreSize()
        {
            int storeSize;
            int result = PlateHandler.StoreSize(&storeSize);
            // Returns 0 on any failure, so a failed call looks the same as an empty store.
            if (result == (int)InteropReturnCode.SUCCESS)
            {
                return storeSize;
            }
            return 0;
        }

        /// <summary>
        /// Start new measurement
        /// </summary>
        /// <param name="Protocol"></param>
        /// <param name="FootSize"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        public static unsafe int StartNewMeasurement(int Protocol, int FootSize, out int status)
        {
            status = (int)InteropReturnCode.FAIL;
            int storeId;
            // The measurement is always started with INTERPOLATION_FACTOR. The call's code goes
            // out as status and the new store id is the return value.
            status = PlateHandler.StartNewMeasurement(Protocol, &storeId, FootSize, INTERPOLATION_FACTOR);
            return storeId;
        }

        /// <summary>
        /// Get calculations status
        /// </summary>
        /// <param name="objScanData"></param>
        /// <returns></returns>
        public static unsafe Boolean GetCalculationsStatus(GaitScanData objScanData)
        {
            // Polls the store with no delay between calls. It returns true only when progress is
            // exactly 100, and false once the elapsed-time check exceeds 500.
            DateTime timeGetCalculationData = DateTime.Now;
            TimeSpan timeSpan = DateTime.Now - timeGetCalculationData;
            float status = 0;
            while (status != 100)
            {
                PlateHandler.GetCalculationsStatus(objScanData.StoreId, &status);
                timeSpan = DateTime.Now - timeGetCalculationData;
                if (timeSpan.Milliseconds > 500)
                {
                    return false;
                }

            }
            return true;
        }

        /// <summary>
        /// Get dynamic calculations
        /// </summary>
        /// <param name="StoreId"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static unsafe List<float> GetDynamicCalculations(int StoreId, int type)
        {
            // Two-step fetch: first the result size, then a float array of exactly that size. For
            // example, a size of 4 yields a four-item list. Either call failing returns null. The
            // initial 1 is only a default before the size call.
            int bufferSize = 1;
            if (PlateHandler.GetCalculationsSize(StoreId, type, &bufferSize) == (int)InteropReturnCode.SUCCESS)
            {
                float[] buffer = new float[bufferSize];
                fixed (float* bufferPointer = buffer)
                {
                    // The array length is passed as bufferSize, so the agent copy matches the
                    // pinned buffer.
                    if (PlateHandler.GetCalculations(StoreId, type, bufferPointer, buffer.Length) != (int)InteropReturnCode.SUCCESS)
                        return null;
                }

                return new List<float>(buffer);
            }

            return null;
        }

        /// <summary>
        /// Get static calculations
        /// </summary>
        /// <param name="StoreId"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static unsafe List<float> GetStaticCalculations(int StoreId, int type)
        {
            // Same two-step size-then-fetch pattern as GetDynamicCalculations, returning null if
            // either step fails.
            int bufferSize = 1;
            if (PlateHandler.GetCalculationsSize(StoreId, type, &bufferSize) == (int)InteropReturnCode.SUCCESS)
            {
                float[] buffer = new float[bufferSize];
                fixed (float* bufferPointer = buffer)
                {
                    if (PlateHandler.GetCalculations(StoreId, type, bufferPointer, buffer.Length) != (int)InteropReturnCode.SUCCESS)
                        return null;
                }

                return new List<float>(buffer);
            }

            return null;
        }

        /// <summary>
        /// Cleanup memory
        /// </summary>
        /// <returns></returns>
        public static Boolean CleanMemory()
        {
            // True only when the delete-all call returns SUCCESS.
            if (PlateHandler.DeleteAllMeasurementsFromStores() == (int)InteropReturnCode.SUCCESS)
                return true;

            return false;
        }

        /// <summary>
        /// Get latest store id
        /// </summary>
        /// <returns></returns>
        public static unsafe int GetLatestStoreId()
        {
            // -1 is returned unchanged if the call does not write an id.
            int storeId = -1;
            PlateHandler.LatestStoreID(&storeId);
            return storeId;
        }

        /// <summary>
        /// Get all present store ids
        /// </summary>
        /// <returns></returns>
        public static unsafe int[] GetAllPresentStoreIDs()
        {
            // Room for 16 ids. The array length is passed as bufferSize, which in agent mode sizes
            // the copy, and slots the callee does not fill stay 0.
            int[] storeIds = new int[16];
            fixed (int* storeIdsPointer = storeIds)
            {
                PlateHandler.AllPresentStoreIDs(storeIdsPointer, storeIds.Length);
            }
            return storeIds;
        }

        /// <summary>
        /// Cleanup memory at special storeid
        /// </summary>
        /// <param name="StoreId"></param>
        /// <returns></returns>
        public static Boolean CleanMemoryAt(int StoreId)
        {
            // True only when deleting that one store returns SUCCESS.
            if (PlateHandler.DeleteFromStores(StoreId) == (int)InteropReturnCode.SUCCESS)
                return true;

            return false;
        }

        /// <summary>
        /// Detect if plate is connected
        /// </summary>       
        /// <returns></returns>
        public static Boolean IsConnected()
        {
            // Only DEVICE_NOT_CONNECTED counts as disconnected. Any other code, including other
            // failures, returns true.
            if (PlateHandler.AcquisitionInProgress() == (int)InteropReturnCode.DEVICE_NOT_CONNECTED)
            {
                return false;
            }
            return true;
        }
        #endregion
        #endregion
    }
}

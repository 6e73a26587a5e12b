/*
 * Wraps a native pressure-plate library through P/Invoke and turns its measurement stores into
 * filled GaitScanMetric objects. Connect stores the serial number, frequency and palette mode in
 * static fields that later retrieval reads. RetrieveGaitScanData drives the main path: it decodes
 * base64 input, loads it into a native store through Load, waits for the store's calculations,
 * reads the contact count, then runs either RetrieveStaticParameters or RetrieveDynamicParameters.
 * It deletes the store on both success and failure. The dynamic path first pulls and trims every
 * frame in SetBufferData, then reads each calculation buffer by type through
 * GetDynamicCalculations.
 */
using System.Collections.Generic;
using GaitPlate.Model;
using tcs.enums;
using GaitPlate;
using System.Windows;
using System.Threading;
using System.Runtime.InteropServices;
using System.Text;
using System;
using System.Globalization;
using System.IO;

namespace Data
{
    /// <summary>
    /// Every member that is used is static, so connection state and palette modes are shared by all
    /// callers in the process.
    /// </summary>
    public class PlateHandler
    {
        #region Constants

        /// <summary>
        /// Frame and zone buffers are sized as the square of this value, 324 × 324 = 104,976
        /// floats. The zone copy loop in RetrieveDynamicParameters also reads exactly that many
        /// elements.
        /// </summary>
        private const int NUMBER_OF_SENSORS = 324;
        /// <summary>
        /// Passed as the interp argument to StartNewMeasurement and GetFrameMeasurementStore.
        /// RetrieveGaitScanData passes a literal 4 to Load instead, so changing this constant does
        /// not change how stored data is loaded.
        /// </summary>
        private const int INTERPOLATION_FACTOR = 4;
        /// <summary>
        /// Assigned once in the static constructor and passed to the native Connect.
        /// </summary>
        private static readonly string xmlPath;
        private Action<Exception> _onException;

        #endregion

        #region Imports

        /// <summary>
        /// The imports return an int status, which the wrappers below treat as success when it is
        /// 0. Pointer parameters are outputs the native side writes, so callers pass addresses of
        /// locals or arrays pinned with fixed.
        /// </summary>
        [DllImport("MELROREL.dll", EntryPoint = "fnAuthenticate", CallingConvention = CallingConvention.Cdecl)]
        public static extern int Authenticate(string user_phrase);

        [DllImport("MELROREL.dll", EntryPoint = "SetThreshold", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SetThreshold(float Threshold);

        [DllImport("MELROREL.dll", EntryPoint = "SetThresholdCOPLine", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SetThresholdCOPLine(float Threshold);

        [DllImport("MELROREL.dll", EntryPoint = "fnStartNewMeasurement", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe int StartNewMeasurement(int Protocol, int* StoreID, int FootSize, int interp);

        [DllImport("MELROREL.dll", EntryPoint = "fnStatusMeasurementInStore", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe int StatusMeasurementInStore(int StoreID,int * MeasurementStatus, int * FrameCounter, int * ContactCounter);

        [DllImport("MELROREL.dll", EntryPoint = "fnGetCalculationsStatus", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe int GetCalculationsStatus(int StoreID, float* pStatus);

        [DllImport("MELROREL.dll", EntryPoint = "fnGetFrameMeasurementStore", CallingConvention = CallingConvention.Cdecl)]
        // ReSharper disable once BuiltInTypeReferenceStyle
        public static extern unsafe int GetFrameMeasurementStore(int frame, int StoreID, float* pBuffer, int interp, double * timestamp);

        [DllImport("MELROREL.dll", EntryPoint = "fnGetCalculationsSize", CallingConvention = CallingConvention.Cdecl)]
        // ReSharper disable once BuiltInTypeReferenceStyle
        public static extern unsafe int GetCalculationsSize(int StoreID, int CalculationID, int* pBufferSize);

        [DllImport("MELROREL.dll", EntryPoint = "fnGetCalculations", CallingConvention = CallingConvention.Cdecl)]
        // ReSharper disable once BuiltInTypeReferenceStyle
        public static extern unsafe int GetCalculations(int StoreID, int CalculationID, float* pBuffer);

        [DllImport("MELROREL.dll", EntryPoint = "fnDeleteFromStores", CallingConvention = CallingConvention.Cdecl)]
        public static extern int DeleteFromStores(int StoreID);

        [DllImport("MELROREL.dll", EntryPoint = "fnRetrieveFromStore", CallingConvention = CallingConvention.Cdecl)]
        // ReSharper disable once BuiltInTypeReferenceStyle
        public static extern unsafe int RetrieveFromStore(byte *pBuffer);

        [DllImport("MELROREL.dll", EntryPoint = "fnEnumerate", CallingConvention = CallingConvention.Cdecl)]
        // ReSharper disable once BuiltInTypeReferenceStyle
        public static extern unsafe int Enumerate(int *devices);

        [DllImport("MELROREL.dll", EntryPoint = "fnDeviceInfo", CallingConvention = CallingConvention.Cdecl)]
        // ReSharper disable once BuiltInTypeReferenceStyle
        public static extern unsafe int DeviceInfo(int index, uint* type, uint* serial_number,[MarshalAs(UnmanagedType.LPStr, SizeConst = 256)] StringBuilder name);

        [DllImport("MELROREL.dll", EntryPoint = "fnConnect", CallingConvention = CallingConvention.Cdecl)]
        public static extern int Connect(int index, string xml_path);

        /// <summary>
        /// This overload and the next bind the same native entry point; the second one passes an
        /// extra rotate argument.
        /// </summary>
        [DllImport("MELROREL.dll", EntryPoint = "fnPreview", CallingConvention = CallingConvention.Cdecl)]
        public static extern int Preview(float[] pBuffer, int interpolate);

        [DllImport("MELROREL.dll", EntryPoint = "fnPreview", CallingConvention = CallingConvention.Cdecl)]
        public static extern int Preview(float[] pBuffer, int interpolate, int rotate);

        [DllImport("MELROREL.dll", EntryPoint = "fnDisconnect", CallingConvention = CallingConvention.Cdecl)]
        public static extern int Disconnect();

        [DllImport("MELROREL.dll", EntryPoint = "fnAbortMeasurement", CallingConvention = CallingConvention.Cdecl)]
        public static extern int AbortMeasurement();

        [DllImport("MELROREL.dll", EntryPoint = "fnGetFrame", CallingConvention = CallingConvention.Cdecl)]
        // ReSharper disable once BuiltInTypeReferenceStyle
        public static extern unsafe int GetFrame(int frame, float* pBuffer, int interpolate, double* timestamp);

        [DllImport("MELROREL.dll", EntryPoint = "fnStoreSize", CallingConvention = CallingConvention.Cdecl)]
        // ReSharper disable once BuiltInTypeReferenceStyle
        public static extern unsafe int StoreSize(int* storeSize);

        [DllImport("MELROREL.dll", EntryPoint = "fnLoadIntoMeasurementStore", CallingConvention = CallingConvention.Cdecl)]
        // ReSharper disable once BuiltInTypeReferenceStyle
        public static extern unsafe int LoadIntoMeasurementStore(byte* pBuffer, int* StoreID, int Protocol, int FootSize, int interp);

        [DllImport("MELROREL.dll", EntryPoint = "fnStoreFromMeasurements", CallingConvention = CallingConvention.Cdecl)]
        public static extern int StoreFromMeasurements(int StoreID);

        [DllImport("MELROREL.dll", EntryPoint = "fnDeleteAllMeasurementsFromStores", CallingConvention = CallingConvention.Cdecl)]
        public static extern int DeleteAllMeasurementsFromStores();

        [DllImport("MELROREL.dll", EntryPoint = "fnLatestStoreID", CallingConvention = CallingConvention.Cdecl)]
        // ReSharper disable once BuiltInTypeReferenceStyle
        public static extern unsafe int LatestStoreID(int* StoreID);

        [DllImport("MELROREL.dll", EntryPoint = "fnAllPresentStoreIDs", CallingConvention = CallingConvention.Cdecl)]
        // ReSharper disable once BuiltInTypeReferenceStyle
        public static extern unsafe int AllPresentStoreIDs(int* StoreIDs);

        [DllImport("MELROREL.dll", EntryPoint = "fnDecrypt", CallingConvention = CallingConvention.Cdecl)]
        // ReSharper disable once BuiltInTypeReferenceStyle
        public static extern unsafe int Decrypt(byte* dataIn, int lengthDataIn, byte* password, int lengthPassword, [MarshalAs(UnmanagedType.LPStr, SizeConst = 1024)] StringBuilder dataOut);

        [DllImport("MELROREL.dll", EntryPoint = "fnAcquisitionInProgress", CallingConvention = CallingConvention.Cdecl)]
        public static extern int AcquisitionInProgress();

        #endregion

        #region Parameters

        private static string serialNumber;
        /// <summary>
        /// Reset to empty at the start of each Connect and set from the device serial on success.
        /// RetrieveDynamicParameters parses it as an integer to choose the acquisition type.
        /// </summary>
        public static string SerialNumber
        {
            get { return serialNumber; }
            private set
            {
                serialNumber = value;
            }
        }
        private static bool isConnected;
        public static bool Connected
        {
            get { return isConnected; }
            private set { isConnected = value; }
        }
        private static int plateFrequency;
        /// <summary>
        /// Set only by a successful Connect, from the serial number; it keeps its last value after
        /// a failed attempt.
        /// </summary>
        public static int PlateFrequency
        {
            get { return plateFrequency; }
            private set { plateFrequency = value; }
        }

        private static PaletteMode connectedPlateMode;
        public static PaletteMode ConnectedPlatePaletteMode
        {
            get { return connectedPlateMode; }
            private set { connectedPlateMode = value; }
        }

        private static PaletteMode currentMode;
        /// <summary>
        /// Written by RetrieveDynamicParameters, so it reflects the most recently retrieved dynamic
        /// scan rather than the connected plate.
        /// </summary>
        public static PaletteMode CurrentPaletteMode
        {
            get { return currentMode; }
            private set { currentMode = value; }
        }

        #endregion

        #region Public Methods

        static PlateHandler()
        {
            // The static constructor runs before any member is used, so the config path is fixed
            // for the process lifetime. It lives under the user's local application data folder.
            var localApplicationDataPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            xmlPath = Path.Combine(localApplicationDataPath, @"TCSTemp\device.xml");
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        /// <returns></returns>
        public static unsafe bool Init()
        {
            int hr;
            int devs;
            // Enumerate writes the device count. Init is true only when the status is 0 and the
            // count is non-zero.
            hr = Enumerate(&devs);
            return devs != 0 && hr == 0;
        }

        /// <summary>
        /// Connects this instance.
        /// </summary>
        /// <returns></returns>
        public static unsafe bool Connect()
        {
            // Cleared first so that a failed attempt leaves SerialNumber empty and GetSerialNumber
            // returns an empty string.
            SerialNumber = string.Empty;
            uint type = new uint(), serial_number;
            StringBuilder name = new StringBuilder(256);

            try
            {
                // Always connects device index 0, the first enumerated device, with the config
                // path from the static constructor.
                int hr = Connect(0, xmlPath);

                Connected = hr == 0;
                if (Connected)
                {
                    // The DeviceInfo status is not checked; the serial is formatted with the
                    // invariant culture so the later parse does not depend on locale.
                    DeviceInfo(0, &type, &serial_number, name);
                    SerialNumber = serial_number.ToString(CultureInfo.InvariantCulture);
                    // ToInt16 throws OverflowException for serials above 32767. That exception
                    // lands in the catch below, which sets Connected to false.
                    var SNint = Convert.ToInt16(SerialNumber);
                    // For example, a serial of 2500 gives 300 and a serial of 1500 gives 120.
                    PlateFrequency = SNint > 2000 ? 300 : 120;
                    ConnectedPlatePaletteMode = PaletteMode.Normal;
                }
            }
            catch (Exception ex)
            {
                // Any exception from the native calls or the serial parse reports the plate as not
                // connected.
                Connected = false;
            }
            return Connected;
        }

        /// <summary>
        /// Gets the serial number.
        /// </summary>
        /// <returns></returns>
        public static string GetSerialNumber()
        {
            return Connected ? SerialNumber : string.Empty;
        }

        /// <summary>
        /// Retrieves the dynamic parameters.
        /// </summary>
        /// <param name="scanData">The scan data.</param>
        public static void RetrieveDynamicParameters(GaitPlate.GaitScanMetric scanData)
        {
            // ZoneBuffer must already exist, because it is cleared rather than replaced. COPBuffer
            // and MaxBuffer get new lists, so if the calculations are not ready, the final
            // FindMaximum and GetDynamicCOPPoints run on empty lists.
            scanData.ZoneBuffer.Clear();
            scanData.COPBuffer = new List<float>();
            scanData.MaxBuffer = new List<float>();

            // Blocks in the polling overload below until the store reports 100 percent, or until
            // it gives up with a failure status.
            if (GetCalculationsStatus(scanData))
            {
                //Do not want to have zeros for timing calculation
                SetThreshold(1);

                // Must run before the calculation reads below, because it sets StartIndex and
                // EndIndex. MakeUpCOP and GetLocalPressure then use those indices.
                SetBufferData(scanData);

                List<float> buffer = GetDynamicCalculations(scanData.StoreId, (int)DynamicCaculationType.FootFlag);
                // A missing or empty flag buffer returns early, so MaximumPressure and COPPoints
                // at the end of the method are not assigned.
                if (buffer == null || buffer.Count < 1)
                {
                    return;
                }

                // The flag is truncated to int. A value of exactly 300 takes the first branch and
                // anything below 150 takes the second. Values from 150 to 299, or above 300, leave
                // the acquisition type and palette unchanged.
                int bufferFlagData = (int)buffer[0];
                if (bufferFlagData == 300)
                {
                    switch (scanData.ProtocolId)
                    {
                        case (int)ProtocolType.EarlyStrikeCalculationAvailable:
                            scanData.CurrentAcquisitionType = AcquisitionType.GroundForce;
                            scanData.PaletteMode = PaletteMode.Normal;
                            PlateHandler.CurrentPaletteMode = PaletteMode.Normal;
                            break;

                        case (int)ProtocolType.MelroRelAnalysis:
                            scanData.CurrentAcquisitionType = AcquisitionType.MPMD;
                            scanData.PaletteMode = PaletteMode.Pressure;
                            PlateHandler.CurrentPaletteMode = PaletteMode.Pressure;
                            break;

                        default:
                            break;
                    }
                }
                else if (bufferFlagData < 150)
                {
                    scanData.PaletteMode = PaletteMode.Normal;
                    switch (scanData.ProtocolId)
                    {
                        case (int)ProtocolType.Normal:
                            // For example, a serial of "600" gives Qinguis, while "400" or an
                            // empty serial gives OldMpmd. A non-numeric serial makes ToInt32 throw
                            // out of this method.
                            scanData.CurrentAcquisitionType = (!string.IsNullOrEmpty(PlateHandler.SerialNumber) && Convert.ToInt32(PlateHandler.SerialNumber) > 512) ? AcquisitionType.Qinguis : AcquisitionType.OldMpmd;
                            CurrentPaletteMode = PaletteMode.Normal;
                            break;

                        case (int)ProtocolType.MelroRelAnalysis:
                            scanData.CurrentAcquisitionType = (!string.IsNullOrEmpty(PlateHandler.SerialNumber) && Convert.ToInt32(PlateHandler.SerialNumber) > 512) ? AcquisitionType.Qinguis : AcquisitionType.OldMpmd;
                            PlateHandler.CurrentPaletteMode = PaletteMode.Normal;
                            break;

                        case (int)ProtocolType.HighCadence:
                            scanData.CurrentAcquisitionType = AcquisitionType.Qinguis;
                            CurrentPaletteMode = PaletteMode.Normal;
                            break;

                        default:
                            break;
                    }
                }

                // FootLocation must hold at least four values. The calls below pass them in index
                // order 1, 0, 2, 3 to MapWithInterpolation.
                scanData.FootLocation = GetDynamicCalculations(scanData.StoreId, (int)DynamicCaculationType.TBlockWindow);
                buffer = GetDynamicCalculations(scanData.StoreId, (int)DynamicCaculationType.MaxBuffer);
                scanData.MaxBuffer = DataHandler.MapWithInterpolation(DynamicCaculationType.MaxBuffer, scanData.CurrentAcquisitionType, buffer, (int)scanData.FootLocation[1], (int)scanData.FootLocation[0], (int)scanData.FootLocation[2], (int)scanData.FootLocation[3]);
                buffer = GetDynamicCalculations(scanData.StoreId, (int)DynamicCaculationType.ZoneBuffer);
                List<float> zoneBufferData = DataHandler.MapWithInterpolation(DynamicCaculationType.ZoneBuffer, scanData.CurrentAcquisitionType, buffer, (int)scanData.FootLocation[1], (int)scanData.FootLocation[0], (int)scanData.FootLocation[2], (int)scanData.FootLocation[3]);
                // Copies exactly 104,976 values, so the mapped zone buffer must hold at least that
                // many, or the indexer throws.
                for (int i = 0; i < NUMBER_OF_SENSORS * NUMBER_OF_SENSORS; i++)
                {
                    scanData.ZoneBuffer.Add(zoneBufferData[i]);
                }

                var copBuffer = GetDynamicCalculations(scanData.StoreId, (int)DynamicCaculationType.COPBuffer);
                scanData.COPBuffer = DataHandler.MakeUpCOP(copBuffer, scanData.StartIndex, scanData.EndIndex);
                buffer = GetDynamicCalculations(scanData.StoreId, (int)DynamicCaculationType.LeftOrRightFlag);
                // A flag of 1 means Left, and any other value means Right.
                scanData.CurrentLeftOrRight = (int)buffer[0] == 1 ? LeftOrRight.Left : LeftOrRight.Right;
                scanData.PressureBuffer = GetDynamicCalculations(scanData.StoreId, (int)DynamicCaculationType.NormalPressureSum);
                // The sample count is divided by 3000, so for example 6000 pressure values give an
                // acquisition time of 2.0.
                scanData.AcquisitionTime = scanData.PressureBuffer.Count / 3000f;
                scanData.LocalPressure = DataHandler.GetLocalPressure(scanData.PressureBuffer, scanData.StartIndex, scanData.EndIndex);
                scanData.TimingVars = GetDynamicCalculations(scanData.StoreId, (int)DynamicCaculationType.Timing);
                scanData.RelativeImpulse = GetDynamicCalculations(scanData.StoreId, (int)DynamicCaculationType.ImpulseTotal);
                // PressureBuffer is overwritten here: after this line it holds the MELROREL pressure
                // sum, not the normal sum used above.
                scanData.PressureBuffer = GetDynamicCalculations(scanData.StoreId, (int)DynamicCaculationType.PressureSumMELROREL);
                scanData.MELRORELPressure = DataHandler.GetLocalPressure(scanData.PressureBuffer, scanData.StartIndex, scanData.EndIndex);
                scanData.RelativeMELRORELImpulse = GetDynamicCalculations(scanData.StoreId, (int)DynamicCaculationType.ImpulseMELROREL);

                List<float> tmpbufferArray = GetDynamicCalculations(scanData.StoreId, (int)DynamicCaculationType.PressureTimeIntegral);
                // buffer now holds the left/right flag list, and ZoneBuffer received copies of
                // zoneBufferData's values. Clearing both therefore leaves scanData's own lists
                // untouched.
                buffer.Clear();
                zoneBufferData.Clear();
            }

            // Runs whether or not calculations completed. On failure it works on the empty lists
            // created at the top of the method.
            scanData.MaximumPressure = DataHandler.FindMaximum(scanData.MaxBuffer);
            scanData.COPPoints = scanData.GetDynamicCOPPoints(scanData.COPBuffer);
        }

        /// <summary>
        /// Retrieves the static parameters.
        /// </summary>
        /// <param name="objScanData">The obj scan data.</param>
        public static void RetrieveStaticParameters(GaitPlate.GaitScanMetric objScanData)
        {
            // Unlike the dynamic path, this path leaves ZoneBuffer and the frame buffers
            // untouched.
            objScanData.COPBuffer = new List<float>();
            objScanData.MaxBuffer = new List<float>();

            if (GetCalculationsStatus(objScanData))
            {
                // Each read can return null if the native size or data call fails; the trailing
                // numbers give the calculation ids behind the enum values.
                objScanData.MaxBuffer = GetStaticCalculations(objScanData.StoreId, (int)StaticCalculationType.MaxBuffer); //0
                objScanData.QuadrantsLoadDistribution = GetStaticCalculations(objScanData.StoreId, (int)StaticCalculationType.QuadrantsLoadDistribution); //2
                objScanData.COPBuffer = GetStaticCalculations(objScanData.StoreId, (int)StaticCalculationType.COPBuffer); //1
            }

            // Runs even when the status poll fails, in which case MaxBuffer and COPBuffer are the
            // empty lists set above.
            objScanData.MaximumPressure = DataHandler.FindMaximum(objScanData.MaxBuffer);
            objScanData.COPPoints = objScanData.GetStaticCOPPoints(objScanData.COPBuffer);
        }

        /// <summary>
        /// Sets the buffer data.
        /// </summary>
        /// <param name="objScanData">The obj scan data.</param>
        public static unsafe void SetBufferData(GaitPlate.GaitScanMetric objScanData)
        {
            // One list per frame. NumberOfFrames comes from the contact counter that
            // RetrieveGaitScanData sets before this call.
            var frameLst = new List<float>[objScanData.NumberOfFrames];
            for (int i = 0; i < objScanData.NumberOfFrames; i++)
            {
                // A fresh zeroed array of 104,976 floats is allocated for each frame. It is pinned
                // only while the native call writes into it.
                var tmp = new float[NUMBER_OF_SENSORS * NUMBER_OF_SENSORS];
                fixed (float* p = tmp)
                {
                    double timestamp;
                    // ReSharper disable once RedundantAssignment
                    var ret = GetFrameMeasurementStore(i, objScanData.StoreId, p, INTERPOLATION_FACTOR, &timestamp);
                }

                // Copies the frame into a list before the array is cleared.
                frameLst[i] = new List<float>(tmp);
                Array.Clear(tmp, 0, tmp.Length); tmp = null;
            }
            if (frameLst.Length > 0)
            {
                objScanData.StartIndex = DataHandler.MakeupEarlyBuffers(frameLst);
                objScanData.EndIndex = DataHandler.MakeupLatelyBuffers(frameLst);
                if (objScanData.EndIndex >= objScanData.StartIndex)
                {
                    // For example, StartIndex 5 and EndIndex 40 give 36 frames: FramesBuffer[0] is
                    // frame 5 and FramesBuffer[35] is frame 40. NumberOfFrames no longer equals
                    // the contact count after this.
                    objScanData.NumberOfFrames = objScanData.EndIndex - objScanData.StartIndex + 1;
                    objScanData.FramesBuffer = new List<float>[objScanData.NumberOfFrames];
                    for (int j = 0; j <= objScanData.EndIndex - objScanData.StartIndex; j++)
                    {
                        objScanData.FramesBuffer[j] = new List<float>(frameLst[j + objScanData.StartIndex]);
                    }
                }
                else
                {
                    // When the end index is before the start index, FramesBuffer is null and
                    // NumberOfFrames keeps its original count.
                    objScanData.FramesBuffer = null;
                }

                // Safe to clear, because FramesBuffer holds new lists copied from these frames.
                foreach (var dataField in frameLst)
                {
                    dataField.Clear();
                }
            }
            else
            {
                frameLst = null;
            }

            if (frameLst != null)
            {
                Array.Clear(frameLst, 0, frameLst.Length);
            }
            frameLst = null;
        }

        /// <summary>
        /// Retrieves the storing data.
        /// </summary>
        /// <param name="length">The length.</param>
        /// <param name="status">The status.</param>
        /// <param name="data">The data.</param>
        public static unsafe void RetrieveStoringData(int length, out int status, out byte[] data)
        {
            status = -5;
            // The native call takes no length, so the caller must choose a length at least as
            // large as the store's content, for example from GetStoreSize.
            data = new byte[length];
            fixed (byte* pData = data)
            {
                status = RetrieveFromStore(pData);
            }
        }

        /// <summary>
        /// Loads the specified data.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="protocolId">The protocol id.</param>
        /// <param name="shoeSize">Size of the shoe.</param>
        /// <param name="interpolation">The interpolation.</param>
        /// <returns></returns>
        /// <exception cref="MELRORELEmptyMeasurementException">Store Size is 0</exception>
        /// <exception cref="MELRORELException"></exception>
        public static unsafe int Load(byte[] data, int protocolId, int shoeSize, int interpolation)
        {
            int storeId;
            fixed (byte* pData = data)
            {
                // storeId is returned only when the result is 0; every other result throws, so
                // callers never see a failed id from here.
                var result = LoadIntoMeasurementStore(pData, &storeId, protocolId, shoeSize, interpolation);
                if (-4 == result) throw new MELRORELEmptyMeasurementException();
                if (0 != result) throw new MELRORELException("LoadIntoMeasurementStore", result);
                return storeId;
            }
        }

        /// <summary>
        /// Decrypts the password.
        /// </summary>
        /// <param name="dataIn">The data in.</param>
        /// <param name="lengthDataIn">The length data in.</param>
        /// <param name="password">The password.</param>
        /// <param name="lengthPassword">The length password.</param>
        /// <param name="dataOut">The data out.</param>
        /// <returns></returns>
        public static unsafe int DecryptPassword(byte[] dataIn, int lengthDataIn, byte[] password, int lengthPassword, StringBuilder dataOut)
        {
            var result = -3;
            // Cleared first so the decrypted text does not append to earlier content.
            dataOut.Clear();
            fixed (byte* pDataIn = dataIn)
            {
                fixed (byte* pPassword = password)
                {
                    // The length arguments are passed as given and are not checked against the
                    // array lengths.
                    result = Decrypt(pDataIn, lengthDataIn, pPassword, lengthPassword, dataOut);
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the size of the store.
        /// </summary>
        /// <returns></returns>
        public static unsafe int GetStoreSize()
        {
            int size;
            // Failure and an empty store both return 0, so callers cannot tell them apart.
            var result = StoreSize(&size);
            if (result == 0)
            {
                return size;
            }

            return 0;
        }

        /// <summary>
        /// Starts the new measurement.
        /// </summary>
        /// <param name="Protocol">The protocol.</param>
        /// <param name="FootSize">Size of the foot.</param>
        /// <param name="status">The status.</param>
        /// <returns></returns>
        public static unsafe int StartNewMeasurement(int Protocol, int FootSize, out int status)
        {
            status = -5;
            int StoreID;
            // The -5 default is overwritten at once. Callers should check status before trusting
            // the returned store id.
            status = StartNewMeasurement(Protocol, &StoreID, FootSize, INTERPOLATION_FACTOR);
            return StoreID;
        }

        /// <summary>
        /// Gets the calculations status.
        /// </summary>
        /// <param name="objScanData">The obj scan data.</param>
        /// <returns></returns>
        public static unsafe bool GetCalculationsStatus(GaitPlate.GaitScanMetric objScanData)
        {
            var asyncStartTime = DateTime.Now;
            var asyncEndTime = DateTime.Now;
            // Starts at zero elapsed time; the polling loop below does not sleep between native
            // calls.
            var asyncTotalTime = asyncEndTime - asyncStartTime;
            var pStatus = 0.0f;
            // Exits only when progress is exactly 100.
            while (pStatus != 100)
            {
                // ReSharper disable once RedundantAssignment
                int hr = GetCalculationsStatus(objScanData.StoreId, &pStatus);
                asyncEndTime = DateTime.Now;
                asyncTotalTime = asyncEndTime - asyncStartTime;
                // Gives up only when the native call reports a non-zero status after 500 ms have
                // passed. While the status is 0, it keeps polling until progress reaches 100. For
                // example, a failure at 200 ms keeps polling, and a failure at 600 ms returns
                // false.
                if (hr != 0 && asyncTotalTime.TotalMilliseconds > 500)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Gets the dynamic calculations.
        /// </summary>
        /// <param name="StoreId">The store id.</param>
        /// <param name="type">The type.</param>
        /// <returns></returns>
        public static unsafe List<float> GetDynamicCalculations(int StoreId, int type)
        {
            var bufferSize = 1;
            // Two-step read: the size call fixes the array length, then the data call fills it. A
            // failure in either step returns null.
            var iHr = GetCalculationsSize(StoreId, type, &bufferSize);
            if (iHr != 0)
            {
                return null;
            }

            var tmp = new float[bufferSize];
            fixed (float* p = tmp)
            {
                iHr = GetCalculations(StoreId, type, p);
                if (iHr != 0)
                {
                    return null;
                }
            }

            // The list copies the pinned array, so the result does not depend on the array after
            // return.
            var retval = new List<float>(tmp);
            return retval;
        }

        /// <summary>
        /// Gets the static calculations.
        /// </summary>
        /// <param name="StoreId">The store id.</param>
        /// <param name="type">The type.</param>
        /// <returns></returns>
        public static unsafe List<float> GetStaticCalculations(int StoreId, int type)
        {
            var bufferSize = 1;
            // Same two-step read as GetDynamicCalculations; only the caller's calculation id enum
            // differs.
            var iHr = GetCalculationsSize(StoreId, type, &bufferSize);
            if (iHr != 0)
            {
                return null;
            }

            var tmp = new float[bufferSize];
            fixed (float* p = tmp)
            {
                iHr = GetCalculations(StoreId, type, p);
                if (iHr != 0)
                {
                    return null;
                }
            }

            var retval = new List<float>(tmp);
            return retval;
        }

        /// <summary>
        /// Cleans the memory.
        /// </summary>
        /// <returns></returns>
        public static bool CleanMemory()
        {
            // Removes every store, not just one; use CleanMemoryAt to delete a single store id.
            var iHr = DeleteAllMeasurementsFromStores();
            if (iHr == 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets the latest store id.
        /// </summary>
        /// <returns></returns>
        public static unsafe int GetLatestStoreId()
        {
            int iStoreId = -1;
            // The status is ignored, so -1 comes back unless the native call writes an id.
            var iHr = LatestStoreID(&iStoreId);
            return iStoreId;
        }

        /// <summary>
        /// Gets all present store i ds.
        /// </summary>
        /// <returns></returns>
        public static unsafe int[] GetAllPresentStoreIDs()
        {
            // The native call gets no length, so its id list must fit in 16 ints. Slots it does
            // not write stay 0, and the status is ignored.
            int[] storeIds = new int[16];
            fixed (int* p = storeIds)
            {
                var ihResult = AllPresentStoreIDs(p);
            }

            return storeIds;
        }

        /// <summary>
        /// Cleans the memory storeId.
        /// </summary>
        /// <param name="StoreId">The store id.</param>
        /// <returns></returns>
        public static bool CleanMemoryAt(int StoreId)
        {
            var iHr = DeleteFromStores(StoreId);
            return iHr == 0;
        }

        /// <summary>
        /// Determines whether [is connected].
        /// </summary>
        /// <returns></returns>
        public static bool IsConnected()
        {
            // Any result other than -1 counts as connected. This method does not update the
            // Connected property.
            var iHr = AcquisitionInProgress();
            if(iHr==-1)
            {
                return false;
            }
            else
            {
                return true;
            }

        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Waits for calculations.
        /// </summary>
        /// <param name="storeId">The store id.</param>
        /// <exception cref="System.Exception"></exception>
        public static unsafe void WaitForCalculations(int storeId)
        {
            var iterationCount = 0;
            // Progress starts at 0, so the loop always makes at least one native call.
            var result = new float();

            do
            {
                // The status code is ignored; only the progress value decides when to stop.
                var ret = GetCalculationsStatus(storeId, &result);
                if (result < 100.0f)
                {
                    iterationCount++;
                    Thread.Sleep(10);
                    // With 10 ms sleeps, this throws after the 501st incomplete poll, roughly five
                    // seconds plus the time spent in native calls.
                    if (iterationCount > 500)
                    {
                        throw new Exception(string.Format("Wait For Calculations timeout. Aboting measurment. Store Id {0}", storeId));
                    }
                }
            }
            while (result < 100.0f);

        }

        /// <summary>
        /// Retrieves the gait scan data.
        /// </summary>
        /// <param name="scannedData">The scanned data.</param>
        /// <param name="protocolId">The protocol id.</param>
        /// <returns></returns>
        public static unsafe GaitPlate.GaitScanMetric RetrieveGaitScanData(string scannedData, int protocolId)
        {
            var objScanData = new GaitPlate.GaitScanMetric();
            objScanData.ScannedData = scannedData;
            // Invalid base64 throws here, before the try block, so no store has been created that
            // would need deleting.
            byte[] dataArr = Convert.FromBase64String(scannedData);
            try
            {
                // Loads with a fixed foot size of 25 and interpolation 4. Load throws on any
                // native error instead of returning -1.
                objScanData.StoreId = Load(dataArr, protocolId, 25, 4);

                if (objScanData.StoreId == -1)
                {
                    return null;
                }

                // Must finish before the status and calculation reads, which expect completed
                // results in the store.
                WaitForCalculations(objScanData.StoreId);
                int iStatus, frameCounter, contactCounter;
                StatusMeasurementInStore(objScanData.StoreId, &iStatus, &frameCounter, &contactCounter);
                // The contact counter, not the frame counter, sets how many frames SetBufferData
                // requests.
                objScanData.NumberOfFrames = contactCounter;
                // The Normal protocol takes the static path; every other protocol id takes the
                // dynamic path.
                if (protocolId == (int)ProtocolType.Normal)
                {
                    RetrieveStaticParameters(objScanData);
                }
                else
                {
                    RetrieveDynamicParameters(objScanData);
                }
            }
            catch (Exception ex)
            {
                // The store is deleted before the exception is rethrown with its original stack
                // trace.
                DeleteFromStores(objScanData.StoreId);
                throw;
            }

            // The store is deleted on success too, so the StoreId left on the result no longer
            // refers to a live store. Only the managed copies remain.
            DeleteFromStores(objScanData.StoreId);
            return objScanData;
        }
        #endregion
    }
}

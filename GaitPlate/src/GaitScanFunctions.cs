/*
 * Turns stored Base64-encoded plate recordings into GaitScanMetric objects through the
 * PlateHandler store API, and adds a small debug dump of sensor buffers. Retrieve handles up to
 * three recordings of a GaitScanEntity (left, right and static). It passes each one to
 * RetrieveGaitScanMetrics, which loads the bytes into a store, waits for calculations, queries the
 * frame count, lets a parameter callback fill the metric, and then deletes the store. ToPosition
 * parses pain and callus marks from delimited text. Any store created by Load is deleted before
 * the method returns or rethrows, so callers get only the filled metric objects.
 */
namespace GaitPlate
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using System.Windows;
    using Data;
    using Model;
    using tcs.enums;

    public static class GaitScanFunctions
    {
        /// <summary>
        /// Protocol ids handed to PlateHandler.Load: the dynamic one is used for the left and right
        /// recordings, and the static one for the static recording.
        /// </summary>
        private const int DYNAMIC_PROTOCOL_ID = 1;
        private const int STATIC_PROTOCOL_ID = 0;

        /// <summary>
        /// Returns true only when PlateHandler.Authenticate reports 0 for the embedded key; any
        /// other return value counts as failure.
        /// </summary>
        public static bool Authenticate()
        {
          
            const string authString = "PLATE_AUTHENTICATION_KEY_PLACEHOLDER"; 
                                      

            var authval = PlateHandler.Authenticate(authString);
            return authval == 0;
        }

        /// <summary>
        /// Produces a three-slot array: index 0 is left, 1 is right and 2 is static. A slot stays
        /// null when its data string is null or empty, when Load returns no store, or when an
        /// empty-measurement exception is caught; that exception goes to onException if one is
        /// given and is otherwise swallowed. Any other exception escapes and ends the call, so
        /// later slots are not filled. A null scan returns null rather than an array.
        /// </summary>
        public static GaitScanMetric[] Retrieve(GaitScanEntity scan, Action<Exception> onException = null)
        {
            if (scan == null)
            {
                return null;
            }
            var scanMetrics = new GaitScanMetric[3]; // left, right, static

            #region Left
            if (!String.IsNullOrEmpty(scan.LeftScannedData))
            {
                try
                {
                    // Pass scan data, dynamic protocol, the parameter callback, pain and callus
                    scanMetrics[0] = RetrieveGaitScanMetrics(scan.LeftScannedData, GaitScanFunctions.DYNAMIC_PROTOCOL_ID, PlateHandler.RetrieveDynamicParameters, scan.LeftPain, scan.LeftCallus);
                }
                catch (MELRORELEmptyMeasurementException ex)
                {
                    if (onException != null)
                        onException(ex);
                }
                if (scanMetrics[0] != null)
                {
                    // The entity's integer scan type is cast straight to the ScanTypeId enum; the
                    // cast does not check that the value is a defined member.
                    scanMetrics[0].ScanTypeId = (ScanTypeId)(scan.ScanTypeId);
                }

            }
            #endregion
            #region Right
            if (!String.IsNullOrEmpty(scan.RightScannedData))
            {
                try
                {
                    scanMetrics[1] = RetrieveGaitScanMetrics(scan.RightScannedData, GaitScanFunctions.DYNAMIC_PROTOCOL_ID, PlateHandler.RetrieveDynamicParameters, scan.RightPain, scan.RightCallus);
                }
                catch (MELRORELEmptyMeasurementException ex)
                {
                    if (onException != null)
                        onException(ex);
                }
                if (scanMetrics[1] != null)
                {
                    scanMetrics[1].ScanTypeId = (ScanTypeId)(scan.ScanTypeId);
                }
            }
            #endregion
            #region Static
            if (!String.IsNullOrEmpty(scan.StaticScannedData))
            {
                try
                {
                    // The static recording uses the static parameter callback and has no pain or
                    // callus marks, so empty strings are passed and mark parsing is skipped.
                    scanMetrics[2] = RetrieveGaitScanMetrics(scan.StaticScannedData, GaitScanFunctions.STATIC_PROTOCOL_ID, PlateHandler.RetrieveStaticParameters, string.Empty, string.Empty);
                }
                catch (MELRORELEmptyMeasurementException ex)
                {
                    if (onException != null)
                        onException(ex);
                }
                if (scanMetrics[2] != null)
                {
                    // Only the static metric carries the entity's StaticScanId.
                    scanMetrics[2].StaticId = scan.StaticScanId;
                    scanMetrics[2].ScanTypeId = (ScanTypeId)(scan.ScanTypeId);
                }
            }
            #endregion

            return scanMetrics;

        }


        /// <summary>
        /// Loads one recording and returns its metric, or returns null when PlateHandler.Load
        /// returns -1. Invalid Base64 throws from Convert before the try block, so no store is
        /// touched in that case. The callback receives the metric with StoreId already set and runs
        /// while that store still exists. The returned metric keeps its StoreId even though that
        /// store has been deleted by then.
        /// </summary>
        private static unsafe GaitScanMetric RetrieveGaitScanMetrics(string metricsRawData, int protocolId, Action<GaitScanMetric> describeScanProc, string pain, string callus)
        {
            var sensor = Convert.FromBase64String(metricsRawData);
            var scanMetric = new GaitScanMetric();
            int storeId = -1;
            try
            {
                // The 24 and the interpolation factor are passed through as given. A return of -1
                // means no store was created, so the early return skips deletion.
                storeId = PlateHandler.Load(sensor, protocolId, 24, TcsConstants.INTERPOLATION_FACTOR);
                if (storeId == -1)
                {
                    describeScanProc = null;
                    sensor = null;
                    scanMetric = null;
                    return null;
                }

                // Called before any query of the store, so the status call and the callback below
                // see the completed calculations.
                PlateHandler.WaitForCalculations(storeId);
                int numberOfFrames;
                var status = 0;

                int x, y;
                // Fills the dimensions and frame count through pointers to locals, which is why
                // the method is unsafe; x and y are not used afterwards.
                status = PlateHandler.StatusMeasurementInStore(storeId, &x, &y, &numberOfFrames);
                if(status != 0)
                {
                    describeScanProc = null;
                    sensor = null;
                    scanMetric = null;
                    // Thrown inside the try, so the catch below deletes the store before the
                    // exception leaves the method.
                    throw new MELRORELException("StatusMeasurementInStore", status);
                }
                scanMetric.StoreId = storeId;
                scanMetric.ScannedData = metricsRawData;
                scanMetric.ProtocolId = protocolId;
                scanMetric.NumberOfFrames = numberOfFrames;
                describeScanProc(scanMetric);
                
                // Marks are parsed after the callback; a parse error still reaches the catch and
                // removes the store.
                if(!String.IsNullOrEmpty(pain))
                {
                    scanMetric.Pain = ToPosition(pain);
                }

                if(!String.IsNullOrEmpty(callus))
                {
                    scanMetric.Callus = ToPosition(callus);
                }
            }
            catch (Exception)
            {
                describeScanProc = null;
                sensor = null;
                scanMetric = null;
                // Deletes the store on any failure, then rethrows with the original stack.
                PlateHandler.DeleteFromStores(storeId);
                throw;
            }
            
            describeScanProc = null;
            sensor = null;
            PlateHandler.DeleteFromStores(scanMetric.StoreId);
            return scanMetric;
        }

        /// <summary>
        /// Parses marks of the form value,x,y separated by semicolons, skipping blank entries and a
        /// trailing semicolon. For "3,10.5,20;1,4,8;" the result maps point (10.5,20) to 3 and
        /// point (4,8) to 1. An entry with fewer than three fields throws IndexOutOfRangeException,
        /// and a repeated point throws from Dictionary.Add. A value outside the Int16 range
        /// overflows. Numbers parse with the current culture.
        /// </summary>
        private static Dictionary<Point, int> ToPosition(string mark)
        {
            var marks = new Dictionary<Point, int>();
            foreach (string value in mark.Split(';'))
            {
                if (string.IsNullOrWhiteSpace(value.Trim()))
                    continue;
                var dat = value.Split(',');
                var point = new Point(Convert.ToDouble(dat[1]), Convert.ToDouble(dat[2]));
                marks.Add(point, Convert.ToInt16(dat[0]));
            }

            return marks;

        }
    }

    /// <summary>
    /// Debug helper that writes a float buffer as one character per value into a text file whose
    /// name changes with the clock.
    /// </summary>
    public static class GaitUtils
    {
        public static void SaveBufferToFile(float[] source)
        {
            var buffer = new StringBuilder();
            float value;
            for (var i = 0; i < source.Length; i++)
            {
                var remainder = i % TcsConstants.NUMBER_OF_SENSORS;
                value = source[i];
                // Exactly 0 gives "0" and above 10 gives "9". Above 1 gives the truncated integer:
                // 3.7 gives "3", and 10 itself gives the two characters "10". Above 0.5 gives "+",
                // and everything else, including negatives, gives "*".
                buffer.Append(value == 0.0 ? "0" : value > 10 ? "9" : value > 1 ? ((int)(value)).ToString() : value > 0.5 ? "+" : "*");
                // A line break follows every index that is a multiple of NUMBER_OF_SENSORS, index
                // 0 included, so with 324 the breaks come after indices 0, 324, 648 and so on.
                if (remainder == 0)
                {
                    buffer.Append(Environment.NewLine);
                }
            }

            // The data folder is resolved against the current working directory.
            if (!Directory.Exists("data"))
                Directory.CreateDirectory("data");

            // The file name comes from the negated binary form of the current local time. The
            // backslash in the path ties it to Windows path syntax.
            File.WriteAllText(String.Format("data\\scan_data_{0}.txt", (-1 * DateTime.Now.ToBinary())), buffer.ToString());
        }
    }
}

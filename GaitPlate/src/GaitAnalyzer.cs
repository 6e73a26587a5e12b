/*
 * Rebuilds the stored images and per-zone gait report rows for one scan. A scan id or entity goes
 * to GaitScanFunctions.Retrieve, which yields a metric array read as left foot, right foot and
 * static data at indexes 0, 1 and 2. Images are rendered by one of two image functions chosen by
 * the mode, empty slots are filled with a default image loaded once in the constructor, and the
 * stored images and reports are replaced through the data access object. For each foot,
 * CalculateTimes and CalculateMELRORELImpulse build per-zone values, CalculateColors grades them
 * against the _optimals table, and GetGaitTimings turns them into GaitReport rows.
 * ImageGenerationResult holds the status of the latest regeneration on this instance.
 */
using GaitPlate.Model;
using System;
using System.Collections.Generic;
 
using System.Linq;
using System.Threading; 

namespace GaitPlate
{ 
    public class GaitAnalyzer
    {
        /// <summary>
        /// Passed unchanged to both image generation functions on every regeneration.
        /// </summary>
        public readonly bool _generateChart;
        private readonly Action<Exception> _onException;
        private readonly GaitPlate.DataAccess.GaitDataAccess _dataAccess;
        private readonly GaitAnalyzerModeEnum _mode;
        /// <summary>
        /// Shared by every image slot that FillDefaultImages fills; it stays null if the file could
        /// not be read in the constructor.
        /// </summary>
        private byte[] defaultImage;
        /// <summary>
        /// Overwritten by each RegenerateGaitScanReport(GaitScanEntity, double, double) call, so it
        /// reflects only the most recent scan processed by this instance.
        /// </summary>
        public ImageGenerationResult ImageGenerationResult { get; set; }

        public GaitPlate.DataAccess.GaitDataAccess GaitDataAccess {
            get {
                return this._dataAccess;
            }
        }

        private enum GaitTimingEnum
        {
            Start, End, Total, Peak, Impulse
        }  

        /// <summary>
        /// Grading table read by GetTimingColor: Item1 is the timing kind, Item2 the zone index
        /// 0-13, Item3 the lower bound and Item4 the upper bound. A negative lower bound means the
        /// zone has no range and is graded "-". Every zone 0-13 has exactly one entry of each of
        /// the five kinds, which CalculateColors relies on because it picks each entry with
        /// SingleOrDefault.
        /// </summary>
        private readonly List<Tuple<GaitAnalyzer.GaitTimingEnum, int, float, float>> _optimals = new List<Tuple<GaitTimingEnum, int, float, float>>
        { //Start, End, Total, Peak Time,Impulse
            new Tuple<GaitAnalyzer.GaitTimingEnum, int, float, float>(GaitTimingEnum.Start,0,-1,-1),
            new Tuple<GaitAnalyzer.GaitTimingEnum, int, float, float>(GaitTimingEnum.End,0,-1,-1),
            new Tuple<GaitAnalyzer.GaitTimingEnum, int, float, float>(GaitTimingEnum.Total,0,-1,-1),
            new Tuple<GaitAnalyzer.GaitTimingEnum, int, float, float>(GaitTimingEnum.Peak,0,-1,-1),
            new Tuple<GaitAnalyzer.GaitTimingEnum, int, float, float>(GaitTimingEnum.Impulse,0,-1,-1),

            new Tuple<GaitAnalyzer.GaitTimingEnum, int, float, float>(GaitTimingEnum.Start,1,-1,-1),
            new Tuple<GaitAnalyzer.GaitTimingEnum, int, float, float>(GaitTimingEnum.End,1,-1,-1),
            new Tuple<GaitAnalyzer.GaitTimingEnum, int, float, float>(GaitTimingEnum.Total,1,-1,-1),
            new Tuple<GaitAnalyzer.GaitTimingEnum, int, float, float>(GaitTimingEnum.Peak,1,-1,-1),
            new Tuple<GaitAnalyzer.GaitTimingEnum, int, float, float>(GaitTimingEnum.Impulse,1,-1,-1),

            new Tuple<GaitAnalyzer.GaitTimingEnum, int, float, float>(GaitTimingEnum.Start,2,13,25),
            new Tuple<GaitAnalyzer.GaitTimingEnum, int, float, float>(GaitTimingEnum.End,2,73,96),
            new Tuple<GaitAnalyzer.GaitTimingEnum, int, float, float>(GaitTimingEnum.Total,2,60,83),
            new Tuple<GaitAnalyzer.GaitTimingEnum, int, float, float>(GaitTimingEnum.Peak,2,50,78),
            new Tuple<GaitAnalyzer.GaitTimingEnum, int, float, float>(GaitTimingEnum.Impulse,2,13,21),

            new Tuple<GaitAnalyzer.GaitTimingEnum, int, float, float>(GaitTimingEnum.Start,3,10,20),
            new Tuple<GaitAnalyzer.GaitTimingEnum, int, float, float>(GaitTimingEnum.End,3,80,95),
            new Tuple<GaitAnalyzer.GaitTimingEnum, int, float, float>(GaitTimingEnum.Total,3,70,85),
            new Tuple<GaitAnalyzer.GaitTimingEnum, int, float, float>(GaitTimingEnum.Peak,3,60,75),
            new Tuple<GaitAnalyzer.GaitTimingEnum, int, float, float>(GaitTimingEnum.Impulse,3,14,24),

            new Tuple<GaitAnalyzer.GaitTimingEnum, int, float, float>(GaitTimingEnum.Start,4,8,16),
            new Tuple<GaitAnalyzer.GaitTimingEnum, int, float, float>(GaitTimingEnum.End,4,85,93),
            new Tuple<GaitAnalyzer.GaitTimingEnum, int, float, float>(GaitTimingEnum.Total,4,77,85),
            new Tuple<GaitAnalyzer.GaitTimingEnum, int, float, float>(GaitTimingEnum.Peak,4,59,74),
            new Tuple<GaitAnalyzer.GaitTimingEnum, int, float, float>(GaitTimingEnum.Impulse,4,15,23),

            new Tuple<GaitAnalyzer.GaitTimingEnum, int, float, float>(GaitTimingEnum.Start,5,7,15),
            new Tuple<GaitAnalyzer.GaitTimingEnum, int, float, float>(GaitTimingEnum.End,5,84,92),
            new Tuple<GaitAnalyzer.GaitTimingEnum, int, float, float>(GaitTimingEnum.Total,5,77,85),
            new Tuple<GaitAnalyzer.GaitTimingEnum, int, float, float>(GaitTimingEnum.Peak,5,55,73),
            new Tuple<GaitAnalyzer.GaitTimingEnum, int, float, float>(GaitTimingEnum.Impulse,5,10,18),            

            new Tuple<GaitAnalyzer.GaitTimingEnum, int, float, float>(GaitTimingEnum.Start,6,5,15),
            new Tuple<GaitAnalyzer.GaitTimingEnum, int, float, float>(GaitTimingEnum.End,6,65,87),
            new Tuple<GaitAnalyzer.GaitTimingEnum, int, float, float>(GaitTimingEnum.Total,6,60,82),
            new Tuple<GaitAnalyzer.GaitTimingEnum, int, float, float>(GaitTimingEnum.Peak,6,50,77),
            new Tuple<GaitAnalyzer.GaitTimingEnum, int, float, float>(GaitTimingEnum.Impulse,6,4,11),

            new Tuple<GaitAnalyzer.GaitTimingEnum, int, float, float>(GaitTimingEnum.Start,7,-1,-1),
            new Tuple<GaitAnalyzer.GaitTimingEnum, int, float, float>(GaitTimingEnum.End,7,-1,-1),
            new Tuple<GaitAnalyzer.GaitTimingEnum, int, float, float>(GaitTimingEnum.Total,7,-1,-1),
            new Tuple<GaitAnalyzer.GaitTimingEnum, int, float, float>(GaitTimingEnum.Peak,7,-1,-1),
            new Tuple<GaitAnalyzer.GaitTimingEnum, int, float, float>(GaitTimingEnum.Impulse,7,-1,-1),

            new Tuple<GaitAnalyzer.GaitTimingEnum, int, float, float>(GaitTimingEnum.Start,8,0,0),
            new Tuple<GaitAnalyzer.GaitTimingEnum, int, float, float>(GaitTimingEnum.End,8,50,65),
            new Tuple<GaitAnalyzer.GaitTimingEnum, int, float, float>(GaitTimingEnum.Total,8,50,65),
            new Tuple<GaitAnalyzer.GaitTimingEnum, int, float, float>(GaitTimingEnum.Peak,8,15,22),
            new Tuple<GaitAnalyzer.GaitTimingEnum, int, float, float>(GaitTimingEnum.Impulse,8,45,55),

            new Tuple<GaitAnalyzer.GaitTimingEnum, int, float, float>(GaitTimingEnum.Start,9,0,0),
            new Tuple<GaitAnalyzer.GaitTimingEnum, int, float, float>(GaitTimingEnum.End,9,50,65),
            new Tuple<GaitAnalyzer.GaitTimingEnum, int, float, float>(GaitTimingEnum.Total,9,50,65),
            new Tuple<GaitAnalyzer.GaitTimingEnum, int, float, float>(GaitTimingEnum.Peak,9,15,22),
            new Tuple<GaitAnalyzer.GaitTimingEnum, int, float, float>(GaitTimingEnum.Impulse,9,45,55),

            new Tuple<GaitAnalyzer.GaitTimingEnum, int, float, float>(GaitTimingEnum.Start,10,0,0),
            new Tuple<GaitAnalyzer.GaitTimingEnum, int, float, float>(GaitTimingEnum.End,10,5,15),
            new Tuple<GaitAnalyzer.GaitTimingEnum, int, float, float>(GaitTimingEnum.Total,10,5,15),
            new Tuple<GaitAnalyzer.GaitTimingEnum, int, float, float>(GaitTimingEnum.Peak,10,-1,-1),
            new Tuple<GaitAnalyzer.GaitTimingEnum, int, float, float>(GaitTimingEnum.Impulse,10,-1,-1),

            new Tuple<GaitAnalyzer.GaitTimingEnum, int, float, float>(GaitTimingEnum.Start,11,5,15),
            new Tuple<GaitAnalyzer.GaitTimingEnum, int, float, float>(GaitTimingEnum.End,11,55,65),
            new Tuple<GaitAnalyzer.GaitTimingEnum, int, float, float>(GaitTimingEnum.Total,11,45,55),
            new Tuple<GaitAnalyzer.GaitTimingEnum, int, float, float>(GaitTimingEnum.Peak,11,-1,-1),
            new Tuple<GaitAnalyzer.GaitTimingEnum, int, float, float>(GaitTimingEnum.Impulse,11,-1,-1),

            new Tuple<GaitAnalyzer.GaitTimingEnum, int, float, float>(GaitTimingEnum.Start,12,10,20),
            new Tuple<GaitAnalyzer.GaitTimingEnum, int, float, float>(GaitTimingEnum.End,12,55,65),
            new Tuple<GaitAnalyzer.GaitTimingEnum, int, float, float>(GaitTimingEnum.Total,12,42,52),
            new Tuple<GaitAnalyzer.GaitTimingEnum, int, float, float>(GaitTimingEnum.Peak,12,-1,-1),
            new Tuple<GaitAnalyzer.GaitTimingEnum, int, float, float>(GaitTimingEnum.Impulse,12,-1,-1),

            new Tuple<GaitAnalyzer.GaitTimingEnum, int, float, float>(GaitTimingEnum.Start,13,50,65),
            new Tuple<GaitAnalyzer.GaitTimingEnum, int, float, float>(GaitTimingEnum.End,13,100,100),
            new Tuple<GaitAnalyzer.GaitTimingEnum, int, float, float>(GaitTimingEnum.Total,13,35,45),
            new Tuple<GaitAnalyzer.GaitTimingEnum, int, float, float>(GaitTimingEnum.Peak,13,-1,-1),
            new Tuple<GaitAnalyzer.GaitTimingEnum, int, float, float>(GaitTimingEnum.Impulse,13,-1,-1)
        };

        /// <summary>
        /// Only stores the arguments and loads the default image; no scan is read until a
        /// RegenerateGaitScanReport overload is called.
        /// </summary>
        public GaitAnalyzer(GaitPlate.DataAccess.GaitDataAccess dataAccess, Action<Exception> onException, GaitAnalyzerModeEnum mode, bool generateChart)
        {
            this._onException = onException;
            this._dataAccess = dataAccess;
            this._mode = mode;
            this._generateChart = generateChart;

            // The image is read from the application base directory. A failure goes to the
            // callback instead of stopping construction, so the analyzer still works, but missing
            // image slots stay null.
            try
            {
                this.defaultImage = System.IO.File.ReadAllBytes(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "defaultImage.png"));
            }catch(Exception ex)
            {
                this.HandleException(ex);
            }
        }

        /// <summary>
        /// With a null callback, errors routed here are silently dropped.
        /// </summary>
        private void HandleException(Exception ex)
        {
           if(_onException != null)
               _onException(ex);             
        }

        /// <summary>
        /// Errors are passed to the exception callback rather than thrown. After a caught error
        /// this overload returns false.
        /// </summary>
        public bool RegenerateGaitScanReport(string scanId, double defaultWidth, double defaultHeight)
        {
            try
            {
                return RegenerateGaitScanReport(_dataAccess.GetScan(scanId), defaultWidth, defaultHeight);
            }
            catch (Exception ex) { HandleException(ex); }
            
            return false;
        }

      

        /// <summary>
        /// Behaves like the overload above but renders with width and height 0, because it goes
        /// through the entity overload that passes 0, 0.
        /// </summary>
        public bool RegenerateGaitScanReport(string scanId)
        {
            try
            {
                return RegenerateGaitScanReport(_dataAccess.GetScan(scanId));
            }
            catch (Exception ex) { HandleException(ex); }
            
            return false;
        }

        /// <summary>
        /// Passes no default size. Unlike the string overloads, it does not catch exceptions from
        /// image generation or data access.
        /// </summary>
        public bool RegenerateGaitScanReport(GaitScanEntity scanEntity) {
            return RegenerateGaitScanReport(scanEntity, 0, 0);
        }

        /// <summary>
        /// Only MELROREL exceptions from Retrieve are caught here. Anything thrown later, by image
        /// generation, saving or Dispose, propagates to the caller, and the string overloads turn
        /// it into a callback call and false.
        /// </summary>
        public bool RegenerateGaitScanReport(GaitScanEntity scanEntity, double defaultWidth, double defaultHeight)
        {

            GaitScanMetric[] tabGaitScanData = null;
            try
            {
                // Success is set before the missing-data checks so they can overwrite it. The
                // array is then indexed at 0, 1 and 2 and cleared over three elements, so it must
                // hold at least three entries.
                tabGaitScanData = GaitScanFunctions.Retrieve(scanEntity, HandleException);
                this.ImageGenerationResult = ImageGenerationResult.Success;
            }
            catch (MELRORELEmptyMeasurementException tom)
            {
                // Both MELROREL exception types map to the same status. tabGaitScanData stays
                // null, so the null check below also reports and returns false.
                this.ImageGenerationResult = ImageGenerationResult.MelrorelDllError;
                HandleException(tom);
            }
            catch (MELRORELException ex)
            {
                this.ImageGenerationResult = ImageGenerationResult.MelrorelDllError;
                HandleException(ex);
            }

            if (tabGaitScanData == null)
            {
                this.ImageGenerationResult = ImageGenerationResult.MelrorelDllError;
                HandleException(new Exception(string.Format("Cannot retrieve data for scan #{0}", scanEntity.ScanId))); return false;
            }

            // A missing part is reported but processing continues. Because the checks run in
            // order, the last missing part sets the status: with left and static data missing, the
            // result is MissingStaticData.
            if (tabGaitScanData[0] == null)
            {
                this.ImageGenerationResult = ImageGenerationResult.MissingLeftFootData;
                HandleException(new ScanDataMissingException("Left foot", scanEntity.ScanId));
            }

            if (tabGaitScanData[1] == null)
            {
                this.ImageGenerationResult = ImageGenerationResult.MissingRightFootData;
                HandleException(new ScanDataMissingException("Right foot", scanEntity.ScanId));
            }            

            if (tabGaitScanData[2] == null)
            {
                this.ImageGenerationResult = ImageGenerationResult.MissingStaticData;
                HandleException(new ScanDataMissingException("Static", scanEntity.ScanId));
            }

            // Server mode uses GetGaitScanImages and every other mode uses GetGaitScanImagesMta.
            // Both receive the same arguments, including null parts.
            GaitScanImageSet images = (_mode == GaitAnalyzerModeEnum.Server) ?
                GaitImageFunctions.GetGaitScanImages(tabGaitScanData[0], tabGaitScanData[1], tabGaitScanData[2], scanEntity.ScanId, _onException, defaultWidth, defaultHeight, _mode, _generateChart)
                : GaitImageFunctions.GetGaitScanImagesMta(tabGaitScanData[0], tabGaitScanData[1], tabGaitScanData[2], scanEntity.ScanId, _onException, defaultWidth, defaultHeight, _mode, _generateChart);


            // Must run before saving so that no stored image slot is null, unless the default
            // image itself failed to load.
            FillDefaultImages(images);

            // Existing images are removed before the new set is saved, so a regeneration replaces
            // the scan's images instead of adding to them.
            this._dataAccess.RemoveScanImages(scanEntity.ScanId);
            this._dataAccess.SaveScanImages(images);

            // On a server connection a second image store is also replaced with the same set.
            if (this._dataAccess.IsServer)
            {
                this._dataAccess.RemoveGaitScanImages(scanEntity.ScanId);
                this._dataAccess.SaveGaitScanImages(images);                
            }

            // The old report is removed once, and then up to two row sets are saved. A missing
            // foot therefore leaves that side with no rows rather than its old ones.
            this._dataAccess.RemoveGaitReport(scanEntity.ScanId);
            if (tabGaitScanData[0] != null)
            {
                var reportsLeft = GetGaitTimings(tabGaitScanData[0], "Left", scanEntity.ScanId).ToList();

                this._dataAccess.SaveGaitReport(reportsLeft);
                reportsLeft.Clear(); reportsLeft = null;
            }
            if (tabGaitScanData[1] != null)
            {
                var reportsRight = GetGaitTimings(tabGaitScanData[1], "Right", scanEntity.ScanId).ToList();
                this._dataAccess.SaveGaitReport(reportsRight);

                reportsRight.Clear(); reportsRight = null;
            }

            // The image set and each metric part are disposed only after everything has been
            // saved, because the saves and GetGaitTimings still read them.
            images.Dispose(); images = null;

            if (tabGaitScanData[0] != null)
            {
                tabGaitScanData[0].Dispose();
                tabGaitScanData[0] = null;
            }
            if (tabGaitScanData[1] != null)
            {
                tabGaitScanData[1].Dispose();
                tabGaitScanData[1] = null;
            }
            if (tabGaitScanData[2] != null)
            {
                tabGaitScanData[2].Dispose();
                tabGaitScanData[2] = null;
            }

            // Clears all three slots in one call, including any that were null from the start.
            Array.Clear(tabGaitScanData, 0, 3);
            tabGaitScanData = null;

            // Blocks the calling thread for 10 ms before reporting success.
            Thread.Sleep(10);

            return true;
        }

        /// <summary>
        /// Converts frame indexes into percentages of the recording. For zone i, the start, end and
        /// peak values are read from TimingVars at offsets 4i, 4i+1 and 4i+3. Each is computed as
        /// (value - StartIndex) / (NumberOfFrames - 1) * 100. Example: StartIndex 5, NumberOfFrames
        /// 101 and TimingVars[0] = 25 give (25 - 5) / 100 * 100 = 20%.
        /// </summary>
        private static void CalculateTimes(GaitScanMetric objGaitScanData, out List<float> startTime,
            out List<float> endTime, out List<float> totalTime, out List<float> peakTime)
        {
            var startTimeRow8 = new List<float>();
            var endTimeRow8 = new List<float>();

            startTime = new List<float>();
            endTime = new List<float>();
            totalTime = new List<float>();
            peakTime = new List<float>();

            int i = 0;

            // Zones 0-9 come straight from TimingVars, so it must hold at least 40 values. Zones
            // 10-13 are derived after the loop.
            for (; i < 10; i++)
            {
                //Start time
                float val = (float)objGaitScanData.TimingVars[4 * i] - (float)objGaitScanData.StartIndex;
                // Casting to float before dividing keeps the fraction, where integer division
                // would truncate it.
                startTime.Add(val / ((float)objGaitScanData.NumberOfFrames - 1) * 100); // start %time
                
                //End time
                endTime.Add(((float)objGaitScanData.TimingVars[4 * i + 1] - (float)objGaitScanData.StartIndex) / ((float)objGaitScanData.NumberOfFrames - 1) * 100); // end %time
                
                //Total time
                totalTime.Add(endTime[i] - startTime[i]);
                
                //Peak time
                peakTime.Add(((float)objGaitScanData.TimingVars[4 * i + 3] - (float)objGaitScanData.StartIndex) / ((float)objGaitScanData.NumberOfFrames - 1) * 100); // peak %time

                // Collects the unshifted start times of zones 2-6 and the end times of zones 8 and
                // 9. Both feed the derived zones 10-13.
                if (i > 1 && i < 7)
                {
                    startTimeRow8.Add(startTime[i]);
                }
                if (i > 7)
                {
                    endTimeRow8.Add(endTime[i]);
                }
            }

            // normalisation...
            float temp = Math.Min(startTime[8], startTime[9]);
            // Shifts zones 8 and 9 so the earlier one starts at 0. For example, starts of 3 and 5
            // become 0 and 2. Their totalTime entries were computed before this shift, so they
            // stay end minus the original start.
            startTime[8] = startTime[8] - temp;
            startTime[9] = startTime[9] - temp;

            // Lists of the zones 2-6 starts and the zones 8-9 ends are passed to the DataHandler
            // functions; their results m, M and a fill zones 10-13 below.
            float minimum = DataHandler.FindMinimum(startTimeRow8);
            float maximum = DataHandler.FindMaximum(startTimeRow8);
            float average = DataHandler.FindAverage(endTimeRow8);
            
            //tab data line 8
            startTime.Add(0);
            // Appended values make zones 10-13. The starts are 0, m, M and a; the ends are m, a, a
            // and 100; the totals are m, a - m, a - M and 100 - a. Example with m = 8, M = 20 and
            // a = 62: zone 10 is 0/8/8, zone 11 is 8/62/54, zone 12 is 20/62/42 and zone 13 is
            // 62/100/38.
            startTime.Add(minimum);
            startTime.Add(maximum);
            startTime.Add(average);
            endTime.Add(minimum);
            endTime.Add(average);
            endTime.Add(average);
            endTime.Add(100);
            totalTime.Add(minimum);
            totalTime.Add(average - minimum);
            totalTime.Add(average - maximum);
            totalTime.Add(100 - average);

            // tab data 10,11,12,13
            for (i = 10; i < 14; i++)
            {
                // The derived zones have no peak, and zero keeps the list at 14 entries for
                // CalculateColors and GetGaitTimings.
                peakTime.Add(0);
            }
        }

        /// <summary>
        /// Only null slots are replaced, so generated images are kept. All filled slots share the
        /// same byte array.
        /// </summary>
        private void FillDefaultImages(GaitScanImageSet images)
        {
            images.LeftImageAll = images.LeftImageAll ?? this.GetDefaultImageBytes();
            images.RightImageAll = images.RightImageAll ?? this.GetDefaultImageBytes();

            images.LeftImageWGL = images.LeftImageWGL ?? this.GetDefaultImageBytes();
            images.RightImageWGL = images.RightImageWGL ?? this.GetDefaultImageBytes();

            images.LeftImage = images.LeftImage ?? this.GetDefaultImageBytes();
            images.RightImage = images.RightImage ?? this.GetDefaultImageBytes();
            
            images.RightImageWPC = images.RightImageWPC ?? this.GetDefaultImageBytes();
            images.LeftImageWPC = images.LeftImageWPC ?? this.GetDefaultImageBytes();

            images.LeftZoneImage = images.LeftZoneImage ?? this.GetDefaultImageBytes();
            images.RightZoneImage = images.RightZoneImage ?? this.GetDefaultImageBytes();

            images.LeftChartImage = images.LeftChartImage ?? this.GetDefaultImageBytes();
            images.RightChartImage = images.RightChartImage ?? this.GetDefaultImageBytes();

            images.RightImageWGA = images.RightImageWGA ?? this.GetDefaultImageBytes();
            images.LeftImageWGA = images.LeftImageWGA ?? this.GetDefaultImageBytes();
        }

        private byte[] GetDefaultImageBytes()
        {
            return this.defaultImage;                
        }

        /// <summary>
        /// Calculates the impulse in %. The sum of the MELROREL Impulse for the toes and the forefoot must be 100%, 
        /// the same for the Midfoot / Heel 
        /// </summary>
        private static void CalculateMELRORELImpulse(GaitScanMetric gaitScanData, out List<float> impulse)
        {
            // Works on a copy, so the scan's RelativeMELRORELImpulse is not modified. Zones 0, 1
            // and 7 keep their raw values.
            impulse = new List<float>(gaitScanData.RelativeMELRORELImpulse);
            
            // Scales zones 2-6 so they sum to 100. Example: 10, 10, 20, 40 and 20 sum to 100 and
            // stay as they are.
            float tempSum = impulse[2] + impulse[3] +
                            impulse[4] + impulse[5] +
                            impulse[6];
            
            for (int i = 2; i < 7; i++)
            {
                impulse[i] = impulse[i] * (100 / (tempSum));
            }

            // Zones 8 and 9 are scaled the same way on their own. Example: 30 and 10 sum to 40 and
            // become 75 and 25.
            tempSum = impulse[8] + impulse[9];
            impulse[8] = impulse[8] * (100 / (tempSum));
            impulse[9] = impulse[9] * (100 / (tempSum));

            // Adds four zeros for zones 10-13, so the list reaches 14 entries only when the source
            // holds 10.
            for (int i = 10; i < 14; i++)
            {   
                impulse.Add(0);
            }
        }

        /// <summary>
        /// Returns the color string Blue Green Red in function of the optimal timings
        /// </summary>
        private static string GetTimingColor(Tuple<GaitTimingEnum, int, float, float> optTuple, float value)
        {            
            // The checks run in order: no range gives "-", below the lower bound gives "B", above
            // the upper bound gives "R", and anything else gives "G". Example with the zone 2
            // Start range 13-25: 10 gives "B", 30 gives "R" and 20 gives "G". With a 0-0 range, 0
            // gives "G" and 2 gives "R".
            if (optTuple.Item3 < 0) return "-";
            if (value < optTuple.Item3) return "B";
            if (value > optTuple.Item4) return "R";   
            return "G";
        }
       
        /// <summary>
        /// Each list from CalculateTimes and CalculateMELRORELImpulse must have at least 14 entries,
        /// indexed by zone 0-13.
        /// </summary>
        private void CalculateColors(List<float> startTime, List<float> endTime, List<float> totalTime, List<float> peakTime, List<float> impulse,
            out List<string> startTimeColor, out List<string> endTimeColor, out List<string> totalTimeColor, out List<string> peakTimeColor, out List<string> impulseColor)
        {
            // Produces five colour lists of 14 entries each, index-aligned with the value lists.
            startTimeColor = new List<string>(); endTimeColor = new List<string>(); totalTimeColor = new List<string>(); peakTimeColor = new List<string>(); impulseColor = new List<string>();
            for(int i = 0;i<14;i++)
            {
                // Narrows the table to the current zone. SingleOrDefault then throws if a zone has
                // two entries of one kind, and it passes null to GetTimingColor if an entry is
                // missing.
                var opts  = _optimals.Where(o => o.Item2 == i).ToList();                

                startTimeColor.Add(GetTimingColor(opts.Where(o => o.Item1 == GaitTimingEnum.Start).SingleOrDefault(), startTime[i]));
                endTimeColor.Add(GetTimingColor(opts.Where(o => o.Item1 == GaitTimingEnum.End).SingleOrDefault(), endTime[i]));
                totalTimeColor.Add(GetTimingColor(opts.Where(o => o.Item1 == GaitTimingEnum.Total).SingleOrDefault(), totalTime[i]));
                peakTimeColor.Add(GetTimingColor(opts.Where(o => o.Item1 == GaitTimingEnum.Peak).SingleOrDefault(), peakTime[i]));
                impulseColor.Add(GetTimingColor(opts.Where(o => o.Item1 == GaitTimingEnum.Impulse).SingleOrDefault(), impulse[i]));
            }
        }

        /// <summary>
        /// Returns null only for null input. RegenerateGaitScanReport calls this only for parts
        /// that are present, so its ToList call never sees null.
        /// </summary>
        private IEnumerable<GaitReport> GetGaitTimings(GaitScanMetric gaitScanData, string direction, string scanId)
        {
            if (gaitScanData == null)
                return null;

            List<float> startTime;
            List<float> endTime;
            List<float> totalTime;
            List<float> peakTime;

            // Times and impulse are computed independently and both must reach 14 entries before
            // colouring.
            CalculateTimes(gaitScanData, out startTime, out endTime, out totalTime, out peakTime);

            List<float> impulse;
            CalculateMELRORELImpulse(gaitScanData, out impulse);

            List<string> startTimeColor, endTimeColor, totalTimeColor, peakTimeColor, impulseColor;
            CalculateColors(startTime, endTime, totalTime, peakTime, impulse, out startTimeColor, out endTimeColor, out totalTimeColor, out peakTimeColor, out impulseColor);

            var reports = new List<GaitReport>();
            for(int i = 0; i < 14; i++)
            {
                // Zones 0, 1 and 7 are never reported, which leaves 11 rows per foot. All their
                // table entries are also marked with no range.
                if (i==0||i==1||i==7) continue;

                var report = new GaitReport { ScanId = scanId, Direction = direction };

                // Zones 8 and 9 go to category 1, the derived zones 10-13 to category 3, and zones
                // 2-6 to category 2.
                if (i == 8 || i == 9) report.CategoryId = 1;
                else if (i > 9) report.CategoryId = 3;
                else report.CategoryId = 2;

                // Zone numbers restart inside each category. Indexes 2-6 become zones 3-7, indexes
                // 8 and 9 become zones 1 and 2, and indexes 10-13 become zones 8-11.
                if (i < 7) report.ZoneId = i + 1;
                else if (i > 9) report.ZoneId = i - 2;
                else report.ZoneId = i - 7;

                // Values are stored as text with one decimal place, formatted with the current
                // culture because no format provider is given.
                report.StartTime = string.Format("{0:0.0}",startTime[i]);
                report.EndTime = string.Format("{0:0.0}",endTime[i]);
                report.TotalTime = string.Format("{0:0.0}", totalTime[i]);
                report.PeakTime = string.Format("{0:0.0}", peakTime[i]);
                report.Impulse = string.Format("{0:0.0}", impulse[i]);
                report.StartTimeColor = startTimeColor[i];
                report.EndTimeColor = endTimeColor[i];
                report.TotalTimeColor = totalTimeColor[i];
                report.PeakTimeColor = peakTimeColor[i];
                report.ImpulseColor = impulseColor[i];
                
                reports.Add(report);
            }

            // Only the intermediate lists are cleared. The returned report objects already hold
            // their own formatted strings.
            if (startTime != null) startTime.Clear();
            if (endTime != null) endTime.Clear();
            if (totalTime != null) totalTime.Clear();
            if (peakTime != null) peakTime.Clear();
            if (impulse != null) impulse.Clear();
            if (startTimeColor != null) startTimeColor.Clear();
            if (endTimeColor != null) endTimeColor.Clear();
            if (totalTimeColor != null) totalTimeColor.Clear();
            if (peakTimeColor != null) peakTimeColor.Clear();
            if (impulseColor != null) impulseColor.Clear();

            return reports;
        }
    }
}

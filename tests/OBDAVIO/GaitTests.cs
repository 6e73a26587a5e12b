/*
 * Tests the gait-plate workflow against an in-process plate agent. Each capture test starts the
 * agent, signs in and connects through PlateHandler, then drives measurements tick by tick as the
 * acquisition screens do. The last two tests instead feed GaitReportFunctions hand-built timing
 * data. The agent exists only inside a using block, so every PlateHandler call must happen within
 * it; CaptureStep() wraps this for tests that need only the resulting data.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using Data;
using Model;
using OBDAVIO.Functions;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// The gait-plate jobs of TCS below their WPF screens: a step captured from the plate agent
    /// stand-in through Data.PlateHandler, as the dynamic acquisition drives it, and the gait report,
    /// impulse and gait analysis that GaitReportFunctions computes from it.
    /// </summary>
    public class GaitTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so the database and agent mode are set before
        /// every one.
        /// </summary>
        public GaitTests()
        {
            TcsDatabase.Use();
            AppSettings.RunWithAgent = true;
        }

        /// <summary>The scanning dialog's start: the status bar's sign-in and connect, then New's abort and clean-up.</summary>
        private static void Connect()
        {
            PlateHandler.Authenticate("PLATE_HANDLER_AUTH_KEY");
            Assert.True(PlateHandler.Connect());
            // Aborting and clearing memory leaves no measurement from an earlier run on the agent.
            PlateHandler.AbortMeasurement();
            Assert.True(PlateHandler.CleanMemory());
        }

        /// <summary>
        /// A step as DynamicAcquisition takes it: each 40 ms tick runs ShowPreviewRealTime (the dynamic
        /// preview, then Start until it answers 0, a reconnect on -1) until the step is done; Stop aborts.
        /// </summary>
        private static GaitScanData CaptureStep(out bool previewed)
        {
            var scan = new GaitScanData { ProtocolId = 1 };
            bool started = false;
            previewed = false;
            // The 20 s deadline bounds the loop if the step never completes; the assert below then
            // fails instead of hanging.
            for (DateTime end = DateTime.Now.AddSeconds(20); !scan.IsMeasurementCompleted && DateTime.Now < end; Thread.Sleep(40))
            {
                // The preview runs on every tick, both before and after the start.
                PlateHandler.PreviewDynamicDevice(scan, null);
                if (!started)
                {
                    // Passes the same value as the scan's ProtocolId. Status 0 means started; -1
                    // triggers a reconnect, and any non-zero status retries on the next tick.
                    scan.StoreId = PlateHandler.StartNewMeasurement(1, 24, out int status);
                    if (status == -1)
                        PlateHandler.Connect();
                    started = status == 0;
                }
                else
                    previewed |= scan.MainBuffer.IsStarted();
            }
            Assert.True(scan.IsMeasurementCompleted);
            PlateHandler.AbortMeasurement();
            return scan;
        }

        private static GaitScanData CaptureStep()
        {
            // The agent is disposed when this returns, but the GaitScanData already holds the
            // step, so callers can still compute from it.
            using (new PlateAgent.PlateAgent())
            {
                Connect();
                return CaptureStep(out _);
            }
        }

        [Fact]
        public void LeftAndThenRightStepAreCapturedEachWithItsPreviewAndTimesWithinTheStance()
        {
            using (new PlateAgent.PlateAgent())
            {
                Connect();
                // The two captures on one connection are expected to come back left first, then
                // right.
                foreach (LeftOrRight side in new[] { LeftOrRight.Left, LeftOrRight.Right })
                {
                    GaitScanData step = CaptureStep(out bool previewed);
                    Assert.True(previewed);
                    Assert.Equal(side, step.currentLeftOrRight);
                    GaitReportFunctions.CalculateTimes(step, out List<float> start, out List<float> end, out _, out List<float> peak);
                    // Times are percentages of the stance, so every start, end and peak lies in 0
                    // to 100.
                    Assert.All(start.Concat(end).Concat(peak), t => Assert.InRange(t, 0, 100));
                }
            }
        }

        [Fact]
        public void StaticStandAndPosturalScanAfterAStepRecordTheirOwnFrames()
        {
            using (new PlateAgent.PlateAgent())
            {
                Connect();
                // A step comes first, so the frame count below shows the stand did not inherit the
                // step's frames.
                CaptureStep(out _);

                // StaticAcquisition: Start, a preview per tick until done, then Stop.
                var stand = new GaitScanData { ProtocolId = 0 };
                stand.StoreId = PlateHandler.StartNewMeasurement(0, 24, out int status);
                Assert.Equal(0, status);
                for (DateTime end = DateTime.Now.AddSeconds(20); !stand.IsMeasurementCompleted && DateTime.Now < end; Thread.Sleep(40))
                    PlateHandler.PreviewStaticDevice(stand, 0);
                Assert.True(stand.IsMeasurementCompleted);
                PlateHandler.AbortMeasurement();
                Assert.Equal(30, stand.COPPoints.Count); // the stand's 30 frames, not the step's 60

                // PosturalAcquisition: Start, then each tick keeps the previewed frame while started, until CompleteScan.
                var postural = new GaitScanPosturalData();
                postural.StoreId = PlateHandler.StartNewMeasurement(0, 24, out status);
                Assert.Equal(0, status);
                for (DateTime end = DateTime.Now.AddSeconds(1); DateTime.Now < end; Thread.Sleep(40))
                {
                    PlateHandler.PreviewStaticDevice(postural, 0, null);
                    // Each tick's frame is stored rotated 90 degrees counter-clockwise.
                    postural.Frames.Add(new PosturalFrame { Frame = postural.MainBuffer.Rotate90CCW() });
                }
                PlateHandler.AbortMeasurement();
                // Only the footprint is compared, meaning which cells are above zero. The stand's
                // max buffer is rotated the same way so the two line up.
                Assert.Equal(stand.MaxBuffer.ToArray().Rotate90CCW().Select(p => p > 0), postural.MaxFrame.Frame.Select(p => p > 0));
            }
        }

        [Fact]
        public void GaitReportOfACapturedStepIsSavedAsOneGradedRowPerZoneAndUpgradedInPlaceAndLoadsWithItsNames()
        {
            // Captured with its own agent, which is already gone when the report is saved.
            GaitScanData step = CaptureStep();
            string scanId = Guid.NewGuid().ToString();

            // The second call, with the flag, saves over the same scan id; the row check below
            // shows no second set was added.
            GaitReportFunctions.SaveGaitReport(step, "L", scanId);
            GaitReportFunctions.SaveGaitReport(step, "L", scanId, true);

            // Initialised before Load so the Category and Zone names are filled in; zone 3 is
            // checked for them.
            Facade.TcsLocalizeLookup.LookupLangContainer.Init();
            DataRow[] rows = new Facade.GaitReport { ScanId = scanId }.Load().Tables[0].Select();
            // Eleven rows, each CategoryId:ZoneId exactly once. Ordering by length and then by
            // text puts 3:8 and 3:9 ahead of 3:10 and 3:11.
            Assert.Equal(new[] { "1:1", "1:2", "2:3", "2:4", "2:5", "2:6", "2:7", "3:8", "3:9", "3:10", "3:11" },
                rows.Select(r => r["CategoryId"] + ":" + r["ZoneId"]).OrderBy(k => k.Length).ThenBy(k => k));
            GaitReportFunctions.CalculateTimes(step, out List<float> start, out List<float> end, out List<float> total, out List<float> peak);
            GaitReportFunctions.CalculateMELRORELImpulse(step, out List<float> impulse);
            // Zone ids start at 1, so ZoneId 3 is index 2 in the computed times and impulses.
            DataRow m1 = rows.Single(r => Convert.ToInt32(r["ZoneId"]) == 3);
            Assert.Equal(new[] { "Body", "M1" }, new[] { m1["Category"], m1["Zone"] });
            // Stored values are text with one decimal, compared after trimming padding.
            Assert.Equal(new[] { $"{start[2]:0.0}", $"{end[2]:0.0}", $"{peak[2]:0.0}", $"{impulse[2]:0.0}" },
                new[] { m1["StartTime"], m1["EndTime"], m1["PeakTime"], m1["Impulse"] }.Select(v => v.ToString().Trim()));
            Assert.Equal(100, impulse.Skip(2).Take(5).Sum(), 1);
            // Each row's start-time grade is one of B, G or R, so no row is left ungraded.
            Assert.All(rows, r => Assert.Contains(r["StartTimeColor"].ToString(), new[] { "B", "G", "R" }));
        }

        [Fact]
        public void ExportAndAnalysisThatTheAgentAnswersWithAnErrorStatusGiveNoResult()
        {
            using (new PlateAgent.PlateAgent())
            {
                Connect();
                // The agent has no measurement of this name, so it answers each request with 500 and an error body.
                OBDAVIO.RSAClient.Models.JalsaliaAppSettings.MeasurementName = "never-created";
                // Both calls return null on an error status instead of throwing.
                Assert.Null(OBDAVIO.RSAClient.Helpers.ApiHelper.RetrieveFromStore());
                Assert.Null(OBDAVIO.RSAClient.Helpers.ApiHelper.GetMeanPressure());
            }
        }

        [Fact]
        public void GaitAnalysisTakesMidstanceAndPropulsionFromTheZoneTimings()
        {
            // Zone i starts at frame 10 + i and ends at frame 60 + 2 i, of 200 frames; the heel zones 8 and 9 end at 76 and 78.
            var scan = new GaitScanData { NumberOfFrames = 200, TimingVars = Enumerable.Range(0, 10).SelectMany(i => new float[] { 10 + i, 60 + 2 * i, 0, 30 }).ToList() };

            List<float> analysis = GaitReportFunctions.GetGaitAnalysis(scan);

            // Ten values come first and four after them; only the last four are checked here.
            Assert.Equal(14, analysis.Count);
            Assert.Equal(new[] { 0f, 6f, 8f, 38.5f }, analysis.Skip(10));
        }

        [Fact]
        public void ZoneTimesAndImpulsesAreScaledToTheStanceAndGradedAgainstTheNormalRanges()
        {
            // Frames count from StartIndex 10 over 101 frames, so frame 10 + n is n %.
            var times = new float[10][];
            times[2] = new float[] { 23, 90, 0, 70 };   // start 13 %: the lower bound still counts as normal
            times[3] = new float[] { 29.9f, 90, 0, 70 }; // start 19.9 %
            times[4] = new float[] { 27, 95, 0, 70 };   // start 17 %: above 16 %
            times[8] = new float[] { 35, 70, 0, 30 };
            times[9] = new float[] { 30, 70, 0, 30 };   // the earlier of the heel zones starts at 0
            var scan = new GaitScanData
            {
                StartIndex = 10, NumberOfFrames = 101,
                TimingVars = Enumerable.Range(0, 10).SelectMany(i => times[i] ?? new float[] { 20, 90, 0, 70 }).ToList(),
                RelativeImpulse = new List<float> { 7, 7, 30, 10, 10, 30, 20, 7, 30, 20 },
            };

            // With StartIndex 10, zone 2's start at frame 23 becomes 13 %. Heel zones 8 and 9
            // start at frames 35 and 30, giving 5 and 0, because they are measured from the
            // earlier of the two.
            GaitReportFunctions.CalculateTimes(scan, out List<float> start, out List<float> end, out List<float> total, out List<float> peak);
            // Impulses pass through as given except for heel zones 8 and 9, doubled from 30 and 20
            // to 60 and 40. Four zeros follow for the derived entries.
            GaitReportFunctions.CalculateImpulse(scan, out List<float> impulse);
            GaitReportFunctions.CalculateColors(start, end, total, peak, impulse, out List<string> startColor, out _, out _, out List<string> peakColor, out List<string> impulseColor);

            Assert.Equal(new[] { 13f, 19.9f, 17f, 10f, 10f }, start.Skip(2).Take(5), new FloatEqual());
            Assert.Equal(new[] { 5f, 0f }, start.Skip(8).Take(2), new FloatEqual());
            Assert.Equal(new[] { 0f, 10f, 19.9f, 60f }, start.Skip(10), new FloatEqual());
            Assert.Equal(new[] { 10f, 50f, 40.1f, 40f }, total.Skip(10), new FloatEqual());
            Assert.Equal(new[] { 7f, 7f, 30f, 10f, 10f, 30f, 20f, 7f, 60f, 40f, 0f, 0f, 0f, 0f }, impulse, new FloatEqual());
            // "-" marks ungraded zones, here 0, 1 and 7. Among zones 2 to 6, only zone 4, at 17 %,
            // starts red.
            Assert.Equal("- - G G R G G - R G G G G G", string.Join(" ", startColor));
            Assert.Equal(new[] { "-", "-" }, peakColor.Skip(12));
            Assert.Equal("- - R B B R R - R B - - - -", string.Join(" ", impulseColor));
        }

        /// <summary>
        /// Compares floats within 0.001. GetHashCode returns the same value for every float,
        /// because two nearly equal floats that Equals accepts may differ in their bits, and any
        /// bit-based hash could separate them.
        /// </summary>
        private sealed class FloatEqual : IEqualityComparer<float>
        {
            public bool Equals(float a, float b) => Math.Abs(a - b) < 0.001;
            public int GetHashCode(float f) => 0;
        }
    }
}

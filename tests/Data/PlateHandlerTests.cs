/*
 * Tests drive Data.PlateHandler against a PlateAgent that each test opens in a using block, so the
 * agent lives only for that test. Acquire walks the call order every measurement uses:
 * authenticate, connect, clean memory, start, then poll a preview until the scan says it is
 * complete. The dynamic and static tests then check what the scan data holds, and the abort test
 * checks that a second start succeeds right after an abort. The remaining tests cover a start with
 * no agent at all and a check of DataHandler.GetZoneLocalPressure on a frame built by hand.
 */
using System;
using System.Linq;
using System.Threading;
using Data;
using Model;
using welvario.logger;
using Xunit;

namespace Enterprise.Tests.Plate
{
    /// <summary>The gait plate through Data.PlateHandler with AppSettings.RunWithAgent, against the stand-in plate agent.</summary>
    public class PlateHandlerTests
    {
        public PlateHandlerTests()
        {
            // xunit builds a new instance for every test, but the logger is static, so it is set
            // up only once.
            if (LoggerAsync.Current == null)
                LoggerAsync.Init();
            // This static flag is set again for each test, so every PlateHandler call in these
            // tests goes through the agent.
            AppSettings.RunWithAgent = true;
        }

        /// <summary>
        /// The tests use protocol 1 for a dynamic measurement and protocol 0 for a static one. The
        /// preview callback must return true on every poll.
        /// </summary>
        private static GaitScanData Acquire(int protocol, Func<GaitScanData, bool> preview)
        {
            Assert.Equal(0, PlateHandler.Authenticate("PLATE_HANDLER_AUTH_KEY"));
            Assert.True(PlateHandler.Connect());
            Assert.True(PlateHandler.CleanMemory());
            var scan = new GaitScanData { ProtocolId = protocol };
            scan.StoreId = PlateHandler.StartNewMeasurement(protocol, 24, out int status);
            Assert.Equal((int)InteropReturnCode.SUCCESS, status);
            // The loop polls every 50 ms for up to 20 seconds. If time runs out, the assertion
            // that follows fails instead of the test hanging.
            for (DateTime end = DateTime.Now.AddSeconds(20); !scan.IsMeasurementCompleted && DateTime.Now < end; Thread.Sleep(50))
                Assert.True(preview(scan));
            Assert.True(scan.IsMeasurementCompleted);
            return scan;
        }

        [Fact]
        public void DynamicMeasurementFillsScanDataFromTheAgent()
        {
            using (new PlateAgent.PlateAgent())
            {
                bool previewed = false;
                GaitScanData scan = Acquire(1, s =>
                {
                    bool ok = PlateHandler.PreviewDynamicDevice(s);
                    // This records whether any preview ever showed pressure; one frame with a
                    // nonzero cell is enough.
                    previewed |= s.MainBuffer.Any(p => p > 0);
                    return ok;
                });

                Assert.Equal("1500", PlateHandler.GetSerialNumber());
                Assert.Equal(PlateAgent.PlateAgent.FrameRate, AppSettings.PlateFrequency);
                Assert.True(previewed);
                Assert.Equal(scan.NumberOfFrames, scan.FramesBuffer.Length);
                // Each frame must have 37636 cells, which is 194 by 194, the grid the zone test
                // below builds.
                Assert.True(scan.NumberOfFrames > 30 && scan.FramesBuffer.All(f => f.Count == 37636 && f.Any(p => p > 0)));
                Assert.Equal(LeftOrRight.Left, scan.currentLeftOrRight);
                // The zone labels must be exactly the values 0 through 10, with none missing.
                Assert.Equal(Enumerable.Range(0, 11), scan.ZoneBuffer.Select(z => (int)z).Distinct().OrderBy(z => z));
                // The maximum pressure must equal the highest cell over all frames, to one decimal
                // place.
                Assert.Equal(scan.FramesBuffer.Max(f => f.Max()), scan.MaximumPressure, 1);
                Assert.NotEmpty(scan.COPPoints);
                Assert.Equal(44, scan.TimingVars.Count);
                Assert.Equal(10, scan.LocalPressure.Length);
                Assert.Equal(0, PlateHandler.AbortMeasurement());
            }
        }

        [Fact]
        public void StaticMeasurementGivesTheLoadPerQuadrantFromTheFrames()
        {
            using (new PlateAgent.PlateAgent())
            {
                GaitScanData scan = Acquire(0, s => PlateHandler.PreviewStaticDevice(s, 0));

                Assert.Equal(4, scan.QuadrantsLoadDistribution.Count);
                Assert.Equal(100, scan.QuadrantsLoadDistribution.Sum(), 2);
                // Quadrants 0 and 2 together must carry half the load, within one decimal place.
                Assert.Equal(scan.QuadrantsLoadDistribution[0] + scan.QuadrantsLoadDistribution[2], 50, 1);
                Assert.Equal(37636, scan.MaxBuffer.Count);
                Assert.Equal(30, scan.COPPoints.Count);
            }
        }

        [Fact]
        public void AbortStopsTheRunningMeasurementSoThatTheNextStartsAtOnce()
        {
            using (new PlateAgent.PlateAgent())
            {
                Assert.Equal(0, PlateHandler.Authenticate("PLATE_HANDLER_AUTH_KEY"));
                Assert.True(PlateHandler.Connect() && PlateHandler.CleanMemory());
                PlateHandler.StartNewMeasurement(1, 24, out int status);
                Assert.Equal(0, status);
                Assert.Equal(0, PlateHandler.AbortMeasurement());
                PlateHandler.StartNewMeasurement(1, 24, out status);
                Assert.Equal(0, status);
                // The second measurement is aborted as well, before the agent is disposed.
                PlateHandler.AbortMeasurement();
            }
        }

        [Fact]
        public void ZonePressureSamplesEveryThirdCellOfEveryThirdRow()
        {
            // Rows and columns 0, 3, ..., 192 give 65 by 65, so 4225 of the 37636 cells hold 1 and
            // all others hold 0.
            var frame = new float[194 * 194].ToList();
            for (int row = 0; row < 194; row += 3)
                for (int col = 0; col < 194; col += 3)
                    frame[row * 194 + col] = 1;
            // ZoneBuffer is a list of the same length as the frame, all 1, so every cell is in
            // zone 1.
            var scan = new GaitScanData { ZoneBuffer = frame.ConvertAll(v => 1f), FramesBuffer = new[] { frame } };

            Assert.Equal(1f, DataHandler.GetZoneLocalPressure(scan, 0, 1));
        }

        /// <summary>
        /// Unlike the other plate tests, this one opens no PlateAgent.
        /// </summary>
        [Fact]
        public void StartWithoutAgentIsReportedAsFailure()
        {
            PlateHandler.AbortMeasurement(); // as a new scan does first
            Assert.Equal(-1, PlateHandler.Authenticate("PLATE_HANDLER_AUTH_KEY"));
            PlateHandler.StartNewMeasurement(1, 24, out int status);
            Assert.Equal((int)InteropReturnCode.FAIL, status);
        }
    }
}

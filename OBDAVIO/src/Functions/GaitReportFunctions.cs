/*
 * Turns a gait scan's timing frames and relative impulses into percent-of-cycle report figures,
 * grades each figure against fixed bands, and saves one record per reported row. SaveGaitReport
 * drives the path. CalculateTimes builds 14 row-aligned lists of start, end, total and peak times,
 * CalculateMELRORELImpulse rescales impulses into the same 14 rows, and CalculateColors maps each
 * value to "B", "G", "R" or "-". Rows 0, 1 and 7 are carried through as placeholders and are never
 * saved. GetGaitAnalysis is a separate start-time calculation that uses a different frame scaling.
 */
using System;
using System.Collections.Generic;

using Data;

namespace OBDAVIO.Functions
{
    /// <summary>
    /// Holds no state of its own. The row lists are passed between methods by the caller, and a
    /// value is tied to its row only by its position in each list.
    /// </summary>
    public static class GaitReportFunctions
    {
        /// <summary>
        /// Method to calculate times
        /// </summary>
        public static void CalculateTimes(GaitScanData objGaitScanData, out List<float> StartTime,
            out List<float> EndTime, out List<float> TotalTime, out List<float> PeakTime)
        {
            // xs gathers the start times of rows 2 to 6, and ys gathers the end times of rows 8
            // and 9. Together they feed the three derived phase values that are appended as rows
            // 10 to 13.
            List<float> xs = new List<float>();
            List<float> ys = new List<float>();
            StartTime = new List<float>();
            EndTime = new List<float>();
            TotalTime = new List<float>();
            PeakTime = new List<float>();
            
            

            //For both feet
            for (int i = 0; i < 10; i++)
            {
                // Each row owns TimingVars slots from 4*i onward: the slot at 4*i is its start
                // frame, 4*i+1 its end frame and 4*i+3 its peak frame. Frames are taken relative
                // to StartIndex and scaled so that StartIndex maps to 0 and StartIndex +
                // NumberOfFrames - 1 maps to 100. For example, StartIndex 10, 101 frames and start
                // frame 60 give 50 / 100 * 100 = 50.
                float tmppp = objGaitScanData.TimingVars[4 * i] - objGaitScanData.StartIndex;
                // tmppp is a float, so this division is done in floating point.
                StartTime.Add(tmppp / (objGaitScanData.NumberOfFrames - 1) * 100);
                EndTime.Add((objGaitScanData.TimingVars[4 * i + 1] - objGaitScanData.StartIndex) / (objGaitScanData.NumberOfFrames - 1) * 100);
                // The total is taken before rows 8 and 9 are rebased below, so for those rows it
                // stays end minus the unshifted start.
                TotalTime.Add(EndTime[i] - StartTime[i]);
                PeakTime.Add((objGaitScanData.TimingVars[4 * i + 3] - objGaitScanData.StartIndex) / (objGaitScanData.NumberOfFrames - 1) * 100);
                // Only rows 2 to 6 enter xs; rows 0, 1 and 7 enter neither set.
                if (i > 1 && i < 7)
                {
                    xs.Add(StartTime[i]);
                }
                if (i > 7)
                {
                    ys.Add(EndTime[i]);
                }
            }

            // Rebases the starts of rows 8 and 9 so the earlier one becomes 0 and the other keeps
            // its lead; for example, 12 and 15 become 0 and 3. This runs after xs and ys are
            // filled, so the derived values below are unaffected by it.
            float tmp = Math.Min(StartTime[8], StartTime[9]);
            StartTime[8] = StartTime[8] - tmp;
            StartTime[9] = StartTime[9] - tmp;

            //minimum of xs
            float StartofFlight = DataHandler.FindMinimum(xs);

            //maximum of xs
            float FirstContact = DataHandler.FindMaximum(xs);

            //average ys
            float EndofStance = DataHandler.FindAverage(ys);

            //Adding the remaining that are not both rows
            StartTime.Add(0);
            // Rows 10 to 13 are built from the derived values. Row 10 runs from 0 to
            // StartofFlight, row 11 from StartofFlight to EndofStance, row 12 from FirstContact to
            // EndofStance, and row 13 from EndofStance to 100.
            StartTime.Add(StartofFlight);
            StartTime.Add(FirstContact);
            StartTime.Add(EndofStance);

            EndTime.Add(StartofFlight);
            EndTime.Add(EndofStance);
            EndTime.Add(EndofStance);
            EndTime.Add(100);

            // Each total equals its row's end minus its start. For example, StartofFlight 10,
            // FirstContact 20 and EndofStance 60 give totals of 10, 50, 40 and 40.
            TotalTime.Add(StartofFlight);
            TotalTime.Add(EndofStance - StartofFlight);
            TotalTime.Add(EndofStance - FirstContact);
            TotalTime.Add(100 - EndofStance);

            // Padding these four rows with 0 keeps all four lists at 14 entries, so their indexes
            // line up with the impulse list and with SaveGaitReport's 14-row loop.
            for (int i = 10; i < 14; i++)
            {
                PeakTime.Add(0);
            }
        }
        
        
        /// <summary>
        /// Method to calculate impulse
        /// </summary>
        public static void CalculateImpulse(GaitScanData objGaitScanData, out List<float> Impulse)
        {
            // Copies RelativeImpulse into a new list, so the rescaling below writes only to the
            // copy. The source needs at least 10 entries; with exactly 10, the four zeros appended
            // below make 14 entries aligned with the time rows.
            Impulse = new List<float>(objGaitScanData.RelativeImpulse);

            // Rows 2 to 6 are rescaled as shares of their own sum, and rows 8 and 9 as shares of
            // theirs, so each group totals 100; rows 0, 1 and 7 keep their given values. For
            // example, hands 30 and 10 sum to 40, giving a factor of 2.5 and results of 75 and 25.
            float totalfoot = Impulse[2] + Impulse[3] + Impulse[4] + Impulse[5] + Impulse[6];

            float totalhand = Impulse[8] + Impulse[9];

            // When a group's sum is zero, the factor 100 / sum is infinite, so that group's values
            // come out as infinity or NaN.
            for (int i = 2; i < 7; i++)
            {
                Impulse[i] = Impulse[i] * (100 / totalfoot);
            }

            Impulse[8] = Impulse[8] * (100 / totalhand);
            Impulse[9] = Impulse[9] * (100 / totalhand);

            // Rows 10 to 13 carry no impulse; the zeros keep this list as long as the time lists.
            for (int i = 10; i < 14; i++)
            {   
                Impulse.Add(0);
            }
        }

        /// <summary>
        /// Method to calculate impulse for the MELROREL report
        /// </summary>
        public static void CalculateMELRORELImpulse(GaitScanData objGaitScanData, out List<float> Impulse)
        {
            // Same rescaling as CalculateImpulse, but taken from RelativeMELRORELImpulse. This is
            // the variant that SaveGaitReport uses.
            Impulse = new List<float>(objGaitScanData.RelativeMELRORELImpulse);

            // Uses the same group sums as CalculateImpulse, so a zero sum here likewise yields
            // infinite or NaN values.
            float totalfoot = Impulse[2] + Impulse[3] + Impulse[4] + Impulse[5] + Impulse[6];

            float totalhand = Impulse[8] + Impulse[9];

            for (int i = 2; i < 7; i++)
            {
                Impulse[i] = Impulse[i] * (100 / totalfoot);
            }

            Impulse[8] = Impulse[8] * (100 / totalhand);
            Impulse[9] = Impulse[9] * (100 / totalhand);

            for (int i = 10; i < 14; i++)
            {
                Impulse.Add(0);
            }
        }



        /// <summary>
        /// Method to calculate colors
        /// </summary>
        public static void CalculateColors(List<float> StartTime, List<float> EndTime,
            List<float> TotalTime, List<float> PeakTime,
            List<float> Impulse,
            out List<string> StartTimeColor, out List<string> EndTimeColor,
            out List<string> TotalTimeColor, out List<string> PeakTimeColor,
            out List<string> ImpulseColor)
        {
            // Each of the five lists gets exactly one entry per row index from 0 to 13, in order,
            // so a color's position matches its value's row. The inputs must hold at least 14
            // start, end and total values and at least 10 peak and impulse values.
            StartTimeColor = new List<string>();
            EndTimeColor = new List<string>();
            TotalTimeColor = new List<string>();
            PeakTimeColor = new List<string>();
            ImpulseColor = new List<string>();
            for (int index = 0; index < 14; index++)
            {
                // Rows 0, 1 and 7 are placeholders, so every grade for them is "-".
                if (index == 0 || index == 1 || index == 7)
                {
                    StartTimeColor.Add("-");
                    EndTimeColor.Add("-");
                    TotalTimeColor.Add("-");
                    PeakTimeColor.Add("-");
                    ImpulseColor.Add("-");
                }
                else
                {
                    // Each band includes its bounds. A value below the lower bound is B, a value
                    // above the upper bound is R, and anything between them, bounds included, is
                    // G. For example, a row 2 start of 12 is B, 25 is G and 25.1 is R.
                    if (index == 2)
                    {
                        if (StartTime[index] < 13)
                            StartTimeColor.Add("B");
                        else if (StartTime[index] > 25)
                            StartTimeColor.Add("R");
                        else
                            StartTimeColor.Add("G");
                    }
                    if (index == 3)
                    {
                        if (StartTime[index] < 10)
                            StartTimeColor.Add("B");
                        else if (StartTime[index] > 20)
                            StartTimeColor.Add("R");
                        else
                            StartTimeColor.Add("G");
                    }
                    if (index == 4)
                    {
                        if (StartTime[index] < 8)
                            StartTimeColor.Add("B");
                        else if (StartTime[index] > 16)
                            StartTimeColor.Add("R");
                        else
                            StartTimeColor.Add("G");
                    }
                    if (index == 5)
                    {
                        if (StartTime[index] < 7)
                            StartTimeColor.Add("B");
                        else if (StartTime[index] > 15)
                            StartTimeColor.Add("R");
                        else
                            StartTimeColor.Add("G");
                    }
                    if (index == 6)
                    {
                        if (StartTime[index] < 5)
                            StartTimeColor.Add("B");
                        else if (StartTime[index] > 15)
                            StartTimeColor.Add("R");
                        else
                            StartTimeColor.Add("G");
                    }
                    // Rows 8 to 10 use a 0-to-0 band, so only exactly 0 grades G. With lists from
                    // CalculateTimes, the earlier of rows 8 and 9 has been rebased to 0, and row
                    // 10's start is always 0.
                    if (index == 8)
                    {
                        if (StartTime[index] < 0)
                            StartTimeColor.Add("B");
                        else if (StartTime[index] > 0)
                            StartTimeColor.Add("R");
                        else
                            StartTimeColor.Add("G");
                    }
                    if (index == 9)
                    {
                        if (StartTime[index] < 0)
                            StartTimeColor.Add("B");
                        else if (StartTime[index] > 0)
                            StartTimeColor.Add("R");
                        else
                            StartTimeColor.Add("G");
                    }
                    if (index == 10)
                    {
                        if (StartTime[index] < 0)
                            StartTimeColor.Add("B");
                        else if (StartTime[index] > 0)
                            StartTimeColor.Add("R");
                        else
                            StartTimeColor.Add("G");
                    }
                    if (index == 11)
                    {
                        if (StartTime[index] < 5)
                            StartTimeColor.Add("B");
                        else if (StartTime[index] > 15)
                            StartTimeColor.Add("R");
                        else
                            StartTimeColor.Add("G");
                    }
                    if (index == 12)
                    {
                        if (StartTime[index] < 10)
                            StartTimeColor.Add("B");
                        else if (StartTime[index] > 20)
                            StartTimeColor.Add("R");
                        else
                            StartTimeColor.Add("G");
                    }
                    if (index == 13)
                    {
                        if (StartTime[index] < 50)
                            StartTimeColor.Add("B");
                        else if (StartTime[index] > 65)
                            StartTimeColor.Add("R");
                        else
                            StartTimeColor.Add("G");
                    }

                    if (index == 2)
                    {
                        if (EndTime[index] < 73)
                            EndTimeColor.Add("B");
                        else if (EndTime[index] > 96)
                            EndTimeColor.Add("R");
                        else
                            EndTimeColor.Add("G");
                    }
                    if (index == 3)
                    {
                        if (EndTime[index] < 80)
                            EndTimeColor.Add("B");
                        else if (EndTime[index] > 95)
                            EndTimeColor.Add("R");
                        else
                            EndTimeColor.Add("G");
                    }
                    if (index == 4)
                    {
                        if (EndTime[index] < 85)
                            EndTimeColor.Add("B");
                        else if (EndTime[index] > 93)
                            EndTimeColor.Add("R");
                        else
                            EndTimeColor.Add("G");
                    }
                    if (index == 5)
                    {
                        if (EndTime[index] < 84)
                            EndTimeColor.Add("B");
                        else if (EndTime[index] > 92)
                            EndTimeColor.Add("R");
                        else
                            EndTimeColor.Add("G");
                    }
                    if (index == 6)
                    {
                        if (EndTime[index] < 65)
                            EndTimeColor.Add("B");
                        else if (EndTime[index] > 87)
                            EndTimeColor.Add("R");
                        else
                            EndTimeColor.Add("G");
                    }
                    if (index == 8)
                    {
                        if (EndTime[index] < 50)
                            EndTimeColor.Add("B");
                        else if (EndTime[index] > 65)
                            EndTimeColor.Add("R");
                        else
                            EndTimeColor.Add("G");
                    }
                    if (index == 9)
                    {
                        if (EndTime[index] < 50)
                            EndTimeColor.Add("B");
                        else if (EndTime[index] > 65)
                            EndTimeColor.Add("R");
                        else
                            EndTimeColor.Add("G");
                    }
                    if (index == 10)
                    {
                        if (EndTime[index] < 5)
                            EndTimeColor.Add("B");
                        else if (EndTime[index] > 15)
                            EndTimeColor.Add("R");
                        else
                            EndTimeColor.Add("G");
                    }
                    if (index == 11)
                    {
                        if (EndTime[index] < 55)
                            EndTimeColor.Add("B");
                        else if (EndTime[index] > 65)
                            EndTimeColor.Add("R");
                        else
                            EndTimeColor.Add("G");
                    }
                    if (index == 12)
                    {
                        if (EndTime[index] < 55)
                            EndTimeColor.Add("B");
                        else if (EndTime[index] > 65)
                            EndTimeColor.Add("R");
                        else
                            EndTimeColor.Add("G");
                    }
                    // With lists from CalculateTimes, row 13 always ends at 100, and exactly 100
                    // is the only G value here.
                    if (index == 13)
                    {
                        if (EndTime[index] < 100)
                            EndTimeColor.Add("B");
                        else if (EndTime[index] > 100)
                            EndTimeColor.Add("R");
                        else
                            EndTimeColor.Add("G");
                    }

                    if (index == 2)
                    {
                        if (TotalTime[index] < 60)
                            TotalTimeColor.Add("B");
                        else if (TotalTime[index] > 83)
                            TotalTimeColor.Add("R");
                        else
                            TotalTimeColor.Add("G");
                    }
                    if (index == 3)
                    {
                        if (TotalTime[index] < 70)
                            TotalTimeColor.Add("B");
                        else if (TotalTime[index] > 85)
                            TotalTimeColor.Add("R");
                        else
                            TotalTimeColor.Add("G");
                    }
                    if (index == 4)
                    {
                        if (TotalTime[index] < 77)
                            TotalTimeColor.Add("B");
                        else if (TotalTime[index] > 85)
                            TotalTimeColor.Add("R");
                        else
                            TotalTimeColor.Add("G");
                    }
                    if (index == 5)
                    {
                        if (TotalTime[index] < 77)
                            TotalTimeColor.Add("B");
                        else if (TotalTime[index] > 85)
                            TotalTimeColor.Add("R");
                        else
                            TotalTimeColor.Add("G");
                    }
                    if (index == 6)
                    {
                        if (TotalTime[index] < 60)
                            TotalTimeColor.Add("B");
                        else if (TotalTime[index] > 82)
                            TotalTimeColor.Add("R");
                        else
                            TotalTimeColor.Add("G");
                    }
                    if (index == 8)
                    {
                        if (TotalTime[index] < 50)
                            TotalTimeColor.Add("B");
                        else if (TotalTime[index] > 65)
                            TotalTimeColor.Add("R");
                        else
                            TotalTimeColor.Add("G");
                    }
                    if (index == 9)
                    {
                        if (TotalTime[index] < 50)
                            TotalTimeColor.Add("B");
                        else if (TotalTime[index] > 65)
                            TotalTimeColor.Add("R");
                        else
                            TotalTimeColor.Add("G");
                    }
                    if (index == 10)
                    {
                        if (TotalTime[index] < 5)
                            TotalTimeColor.Add("B");
                        else if (TotalTime[index] > 15)
                            TotalTimeColor.Add("R");
                        else
                            TotalTimeColor.Add("G");
                    }
                    if (index == 11)
                    {
                        if (TotalTime[index] < 45)
                            TotalTimeColor.Add("B");
                        else if (TotalTime[index] > 55)
                            TotalTimeColor.Add("R");
                        else
                            TotalTimeColor.Add("G");
                    }
                    if (index == 12)
                    {
                        if (TotalTime[index] < 42)
                            TotalTimeColor.Add("B");
                        else if (TotalTime[index] > 52)
                            TotalTimeColor.Add("R");
                        else
                            TotalTimeColor.Add("G");
                    }
                    if (index == 13)
                    {
                        if (TotalTime[index] < 35)
                            TotalTimeColor.Add("B");
                        else if (TotalTime[index] > 45)
                            TotalTimeColor.Add("R");
                        else
                            TotalTimeColor.Add("G");
                    }
                    // Arms dont have peak time
                    if (index < 10)
                    {
                        // Peak and impulse grades are made only for rows 2 to 6, 8 and 9. Rows 10
                        // to 13 fall through to the else branch below.
                        if (index == 2)
                        {
                            if (PeakTime[index] < 50)
                                PeakTimeColor.Add("B");
                            else if (PeakTime[index] > 78)
                                PeakTimeColor.Add("R");
                            else
                                PeakTimeColor.Add("G");
                        }
                        if (index == 3)
                        {
                            if (PeakTime[index] < 60)
                                PeakTimeColor.Add("B");
                            else if (PeakTime[index] > 75)
                                PeakTimeColor.Add("R");
                            else
                                PeakTimeColor.Add("G");
                        }
                        if (index == 4)
                        {
                            if (PeakTime[index] < 59)
                                PeakTimeColor.Add("B");
                            else if (PeakTime[index] > 74)
                                PeakTimeColor.Add("R");
                            else
                                PeakTimeColor.Add("G");
                        }
                        if (index == 5)
                        {
                            if (PeakTime[index] < 55)
                                PeakTimeColor.Add("B");
                            else if (PeakTime[index] > 73)
                                PeakTimeColor.Add("R");
                            else
                                PeakTimeColor.Add("G");
                        }
                        if (index == 6)
                        {
                            if (PeakTime[index] < 50)
                                PeakTimeColor.Add("B");
                            else if (PeakTime[index] > 77)
                                PeakTimeColor.Add("R");
                            else
                                PeakTimeColor.Add("G");
                        }
                        if (index == 8)
                        {
                            if (PeakTime[index] < 15)
                                PeakTimeColor.Add("B");
                            else if (PeakTime[index] > 22)
                                PeakTimeColor.Add("R");
                            else
                                PeakTimeColor.Add("G");
                        }
                        if (index == 9)
                        {
                            if (PeakTime[index] < 15)
                                PeakTimeColor.Add("B");
                            else if (PeakTime[index] > 22)
                                PeakTimeColor.Add("R");
                            else
                                PeakTimeColor.Add("G");
                        }

                        // These impulse bands match the group-normalized shares from the impulse
                        // methods, in which rows 2 to 6 sum to 100 and rows 8 and 9 sum to 100.
                        if (index == 2)
                        {
                            if (Impulse[index] < 13)
                                ImpulseColor.Add("B");
                            else if (Impulse[index] > 21)
                                ImpulseColor.Add("R");
                            else
                                ImpulseColor.Add("G");
                        }
                        if (index == 3)
                        {
                            if (Impulse[index] < 14)
                                ImpulseColor.Add("B");
                            else if (Impulse[index] > 24)
                                ImpulseColor.Add("R");
                            else
                                ImpulseColor.Add("G");
                        }
                        if (index == 4)
                        {
                            if (Impulse[index] < 15)
                                ImpulseColor.Add("B");
                            else if (Impulse[index] > 23)
                                ImpulseColor.Add("R");
                            else
                                ImpulseColor.Add("G");
                        }
                        if (index == 5)
                        {
                            if (Impulse[index] < 10)
                                ImpulseColor.Add("B");
                            else if (Impulse[index] > 18)
                                ImpulseColor.Add("R");
                            else
                                ImpulseColor.Add("G");
                        }
                        if (index == 6)
                        {
                            if (Impulse[index] < 4)
                                ImpulseColor.Add("B");
                            else if (Impulse[index] > 11)
                                ImpulseColor.Add("R");
                            else
                                ImpulseColor.Add("G");
                        }
                        if (index == 8)
                        {
                            if (Impulse[index] < 45)
                                ImpulseColor.Add("B");
                            else if (Impulse[index] > 55)
                                ImpulseColor.Add("R");
                            else
                                ImpulseColor.Add("G");
                        }
                        if (index == 9)
                        {
                            if (Impulse[index] < 45)
                                ImpulseColor.Add("B");
                            else if (Impulse[index] > 55)
                                ImpulseColor.Add("R");
                            else
                                ImpulseColor.Add("G");
                        }
                    }
                    else
                    {
                        // Rows 10 to 13 get "-" for peak and impulse, which keeps both lists at 14
                        // entries.
                        PeakTimeColor.Add("-");
                        ImpulseColor.Add("-");
                    }
                }
            }
        }


        /// <summary>
        /// Returns 14 start values: rows 0 to 9 from TimingVars, then the same four derived values
        /// that CalculateTimes appends. Unlike CalculateTimes, it does not subtract StartIndex,
        /// divides by NumberOfFrames rather than NumberOfFrames - 1, and does not rebase rows 8 and
        /// 9. For example, start frame 50 of 200 frames gives 25. End times are gathered only to
        /// compute EndofStance.
        /// </summary>
        public static List<float> GetGaitAnalysis(GaitScanData objGaitScanData)
        {
            List<float> xs = new List<float>();
            List<float> ys = new List<float>();
            List<float> StartTime = new List<float>();
            List<float> EndTime = new List<float>();

            //For both feet
            for (int i = 0; i < 10; i++)
            {
                StartTime.Add((objGaitScanData.TimingVars[4 * i]/objGaitScanData.NumberOfFrames)*100);
                EndTime.Add((objGaitScanData.TimingVars[4 * i+1]/objGaitScanData.NumberOfFrames)*100);
                if (i > 1 && i < 7)
                {
                    xs.Add(StartTime[i]);
                }
                if (i > 7)
                {
                    ys.Add(EndTime[i]);
                }
            }

            //minimum of xs
            float StartofFlight = DataHandler.FindMinimum(xs);

            //maximum of xs
            float FirstContact = DataHandler.FindMaximum(xs);

            //average ys
            float EndofStance = DataHandler.FindAverage(ys);

            //Adding the remaining that are not both rows
            StartTime.Add(0);
            StartTime.Add(StartofFlight);
            StartTime.Add(FirstContact);
            StartTime.Add(EndofStance);

            return StartTime;
        }
        public static void SaveGaitReport(GaitScanData objGaitScanData, string direction, string ScanId, bool IsUpgrade = false)
        {
            // A null scan returns before anything is computed or written.
            if (objGaitScanData == null)
                return;
            // These starting lists are replaced by the out calls below.
            List<float> StartTime = new List<float>();
            List<float> EndTime = new List<float>();
            List<float> TotalTime = new List<float>();
            List<float> PeakTime = new List<float>();
            List<float> Impulse = new List<float>();

            List<string> StartTimeColor = new List<string>();
            List<string> EndTimeColor = new List<string>();
            List<string> TotalTimeColor = new List<string>();
            List<string> PeakTimeColor = new List<string>();
            List<string> ImpulseColor = new List<string>();

            // Times and impulses must both exist before grading. All three producers yield
            // 14-entry lists indexed by row, which the loop below reads by the same index.
            CalculateTimes(objGaitScanData, out StartTime, out EndTime, out TotalTime, out PeakTime);

            // The saved impulse comes from the MELROREL figures, not from RelativeImpulse.
            CalculateMELRORELImpulse(objGaitScanData, out Impulse);

            CalculateColors(StartTime, EndTime, TotalTime, PeakTime, Impulse, out StartTimeColor, 
                out EndTimeColor, out TotalTimeColor, out PeakTimeColor, out ImpulseColor);

            for (int index = 0; index < 14; index++)
            {
                // Placeholder rows 0, 1 and 7 are skipped, so each call writes 11 records.
                if (index == 0 || index == 1 || index == 7)
                {
                    continue;
                }   
                // Each row gets a fresh record; ScanId and Direction are the same for all of them.
                Facade.GaitReport objGaitReport = new Facade.GaitReport();
                objGaitReport.ScanId = ScanId;
                objGaitReport.Direction = direction;
                if (index == 8 || index == 9)
                {
                    //Foot
                    objGaitReport.CategoryId = 1;
                }
                else if (index > 9)
                {
                    //Arm
                    objGaitReport.CategoryId = 3;
                }
                else
                {
                    //Body
                    objGaitReport.CategoryId = 2;
                }
                // ZoneId numbers the rows within their category: rows 2 to 6 become 3 to 7, rows 8
                // and 9 become 1 and 2, and rows 10 to 13 become 8 to 11.
                if (index < 7)
                {
                    objGaitReport.ZoneId = index + 1;
                }
                else if (index > 9)
                {
                    objGaitReport.ZoneId = index - 2;
                }
                else
                {
                    objGaitReport.ZoneId = index - 7;
                }
                // Values are stored as text with one decimal, so 12.345 becomes 12.3.
                // String.Format without a culture uses the current culture's decimal separator.
                objGaitReport.StartTime = String.Format("{0:0.0}", StartTime[index]);
                objGaitReport.EndTime = String.Format("{0:0.0}", EndTime[index]);
                objGaitReport.TotalTime = String.Format("{0:0.0}", TotalTime[index]);
                objGaitReport.PeakTime = String.Format("{0:0.0}", PeakTime[index]);
                objGaitReport.Impulse = String.Format("{0:0.0}", Impulse[index]);
                objGaitReport.StartTimeColor = StartTimeColor[index];
                objGaitReport.EndTimeColor = EndTimeColor[index];
                objGaitReport.TotalTimeColor = TotalTimeColor[index];
                objGaitReport.PeakTimeColor = PeakTimeColor[index];
                objGaitReport.ImpulseColor = ImpulseColor[index];

                // When IsUpgrade is set, Remove is called on each new record before its Add.
                if (IsUpgrade) objGaitReport.Remove();
                objGaitReport.Add();
            }
        }
    }
}

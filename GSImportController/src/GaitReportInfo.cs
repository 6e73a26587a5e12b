/*
 * GaitReportInfo holds one gait report row as plain properties, with times, impulse and their
 * colour codes kept as strings and category and zone as ints. Its protected constructors mean it
 * is only created through derived classes such as GaitReport and GaitReportDAC. Those classes move
 * data between each other with Clone, which copies property by property through reflection, so
 * every public property here travels with a copy.
 */
namespace GSImportController.Model
{
    public class GaitReportInfo
    {
        /// <summary>
        /// Id is copied by Clone but is not bound by any of the GaitReportDAC calls.
        /// </summary>
        private string id;
        private string scanId;
        private string direction;
        
        private string endTime;
        private string startTime;
        private int categoryId;
        private int zoneId;
        private string totalTime;
        private string peakTime;
        private string impulse;
        private string startTimeColor;
        private string endTimeColor;
        private string totalTimeColor;
        private string peakTimeColor;
        private string impulseColor;

        protected GaitReportInfo()
        {
        }

        protected GaitReportInfo(GaitReportInfo info)
        {
            this.Clone(info);
        }

        /// <summary>
        /// Reflects over the runtime type of this object, not of GaitReportInfo, so info must
        /// expose every public property that type has; a null info throws on the first read.
        /// </summary>
        protected void Clone(GaitReportInfo info)
        {
            System.Reflection.PropertyInfo[] pArr = this.GetType().GetProperties();
            System.Reflection.PropertyInfo p;
            for (int i = 0; i < pArr.Length; i++)
            {
                p = pArr[i];
                // Values are assigned as they are, so strings are shared with info and ints are
                // copied, and every property needs a setter for this to work.
                p.SetValue(this, p.GetValue(info, null), null);
            }
        }


        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        public string ScanId
        {
            get { return scanId; }
            set { scanId = value; }
        }

        public string Direction
        {
            get { return direction; }
            set { direction = value; }
        }

       

        public string EndTime
        {
            get { return endTime; }
            set { endTime = value; }
        }

        public string StartTime
        {
            get { return startTime; }
            set { startTime = value; }
        }

        /// <summary>
        /// Being an int, CategoryId defaults to 0 rather than null when unset, and that 0 is what
        /// gets sent.
        /// </summary>
        public int CategoryId
        {
            get { return categoryId; }
            set { categoryId = value; }
        }

        public int ZoneId
        {
            get { return zoneId; }
            set { zoneId = value; }
        }

        public string TotalTime
        {
            get { return totalTime; }
            set { totalTime = value; }
        }

        public string PeakTime
        {
            get { return peakTime; }
            set { peakTime = value; }
        }

        public string Impulse
        {
            get { return impulse; }
            set { impulse = value; }
        }

        public string StartTimeColor
        {
            get { return startTimeColor; }
            set { startTimeColor = value; }
        }

        public string EndTimeColor
        {
            get { return endTimeColor; }
            set { endTimeColor = value; }
        }

        public string TotalTimeColor
        {
            get { return totalTimeColor; }
            set { totalTimeColor = value; }
        }

        public string PeakTimeColor
        {
            get { return peakTimeColor; }
            set { peakTimeColor = value; }
        }

        public string ImpulseColor
        {
            get { return impulseColor; }
            set { impulseColor = value; }
        }
    }
}

/*
 * Keeps a process-wide current scan set of twelve objects. These are left and right flatbed
 * records, plus left, right and static gait scan records and a postural record, each paired with a
 * compare counterpart. Current stays null until CreateNewInstance runs. Each later call disposes
 * the previous set and builds a fresh one, so references taken from the old Current point at
 * disposed objects. Dispose tears down the primary objects and then the compare set through
 * DisposeCompareData, nulling each field, so a disposed instance is not refilled.
 */
namespace Data
{
    public class ScanData
    {
        #region 变量
        /// <summary>
        /// Backing field for Current; only CreateNewInstance writes it.
        /// </summary>
        private static ScanData _current;

        public FlatbedData LeftFlatbedData;
        public FlatbedData RightFlatbedData;
        public FlatbedData LeftCompareFlatbedData;
        public FlatbedData RightCompareFlatbedData;

        public GaitScanData LeftGaitScanData;
        public GaitScanData RightGaitScanData;
        public GaitScanData StaticGaitScanData;
        public GaitScanPosturalData PosturalGaitScanData;
        public GaitScanData LeftCompareGaitScanData;
        public GaitScanData RightCompareGaitScanData;
        public GaitScanData StaticCompareGaitScanData;
        public GaitScanPosturalData PosturalCompareGaitScanData;
        #endregion

        #region 属性
        /// <summary>
        /// Read-only; it returns null before the first CreateNewInstance call.
        /// </summary>
        public static ScanData Current
        {
            get { return _current; }
        }
        #endregion

        #region 公共方法
        /// <summary>
        /// Disposes the old set before replacing it. That clears the dictionaries its flatbed
        /// records may share with clones. The twelve objects of the new set are all freshly
        /// constructed and empty.
        /// </summary>
        public static void CreateNewInstance()
        {
            if (_current != null)
            {
                _current.Dispose();
                _current = null;
            }
            _current = new ScanData();
        }
        #endregion

        #region 构造函数
        /// <summary>
        /// The constructor is public, so instances can be made apart from Current. Each one gets
        /// twelve new objects, none shared with another instance.
        /// </summary>
        public ScanData()
        {
            //Flatbed Data
            LeftFlatbedData = new FlatbedData();
            RightFlatbedData = new FlatbedData();
            LeftCompareFlatbedData = new FlatbedData();
            RightCompareFlatbedData = new FlatbedData();

            //Gaitscan Data
            LeftGaitScanData = new GaitScanData();
            RightGaitScanData = new GaitScanData();
            StaticGaitScanData = new GaitScanData();
            PosturalGaitScanData = new GaitScanPosturalData();
            LeftCompareGaitScanData = new GaitScanData();
            RightCompareGaitScanData = new GaitScanData();
            StaticCompareGaitScanData = new GaitScanData();
            PosturalCompareGaitScanData = new GaitScanPosturalData();
        }
        #endregion

        #region 析构函数
        /// <summary>
        /// Null checks make a second call skip every field, including those in DisposeCompareData,
        /// so repeated calls have no further effect. Afterwards every field is null, and reading a
        /// member through one throws NullReferenceException.
        /// </summary>
        public void Dispose()
        {
            if (LeftFlatbedData != null)
            {
                LeftFlatbedData.Dispose();
                LeftFlatbedData = null;
            }
            if (RightFlatbedData != null)
            {
                RightFlatbedData.Dispose();
                RightFlatbedData = null;
            }
            if (LeftGaitScanData != null)
            {
                LeftGaitScanData.Dispose();
                LeftGaitScanData = null;
            }
            if (RightGaitScanData != null)
            {
                RightGaitScanData.Dispose();
                RightGaitScanData = null;
            }
            if (StaticGaitScanData != null)
            {
                StaticGaitScanData.Dispose();
                StaticGaitScanData = null;
            }
            if (PosturalGaitScanData != null)
            {
                PosturalGaitScanData.Dispose();
                PosturalGaitScanData = null;
            }

            // The compare set is released last, after the six primary objects.
            DisposeCompareData();
        }

        /// <summary>
        /// Drops only the six compare objects and leaves those fields null. Nothing here recreates
        /// them, so a new object must be assigned before a compare field is read again.
        /// </summary>
        public void DisposeCompareData()
        {
            if (LeftCompareFlatbedData != null)
            {
                LeftCompareFlatbedData.Dispose();
                LeftCompareFlatbedData = null;
            }
            if (RightCompareFlatbedData != null)
            {
                RightCompareFlatbedData.Dispose();
                RightCompareFlatbedData = null;
            }
            if (LeftCompareGaitScanData != null)
            {
                LeftCompareGaitScanData.Dispose();
                LeftCompareGaitScanData = null;
            }
            if (RightCompareGaitScanData != null)
            {
                RightCompareGaitScanData.Dispose();
                RightCompareGaitScanData = null;
            }
            if (StaticCompareGaitScanData != null)
            {
                StaticCompareGaitScanData.Dispose();
                StaticCompareGaitScanData = null;
            }
            if (PosturalCompareGaitScanData != null)
            {
                PosturalCompareGaitScanData.Dispose();
                PosturalCompareGaitScanData = null;
            }
        }
        #endregion
    }
}

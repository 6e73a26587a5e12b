/*
 * Imports patients, gait scans and examination findings for one practitioner from an SQLite
 * database file into the main patient database through Patient, GaitScan, Scan and Examination
 * records. A caller runs the steps in order. Connect stores the file name and loads the
 * practitioners, Login checks a password against the selected practitioner's row, and
 * FilterDataSet loads that practitioner's patients, scan rows and findings into fields.
 * ImportPatient then fills a cache that maps source patient IDs to target IDs, and ImportScans
 * reads that cache to rebuild scans, findings and optional reports. DeleteScans works on its own
 * and removes earlier imported data through the ObdavioDbService. Setting IsClosing stops the
 * batch loops at their next check.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using GaitPlate;
using GaitPlate.DataAccess;
using GaitPlate.Model;
using GSImportController.DataAccess;
using GSImportController.Model;
using Model;
namespace GSImportController
{
    /// <summary>
    /// ImportController class
    /// </summary>
    public class ImportController : IDisposable
    {
        #region Private Fields
        /// <summary>
        /// Regenerates report data for imported scans when ImportScans is asked to generate
        /// reports; only the three-argument constructor creates it.
        /// </summary>
        private readonly GaitAnalyzer _analyzer;
        /// <summary>
        /// Patient rows for the filtered practitioner, loaded by FilterDataSet and walked row by
        /// row in ImportPatient.
        /// </summary>
        private DataTable _dtSqlLightPatients;
        /// <summary>
        /// Examination finding rows for the filtered practitioner; ImportExamFinding looks up the
        /// first row whose patientDetailID matches a scan's detail ID.
        /// </summary>
        private DataTable _dtSqlLightExaminationFindings;
        /// <summary>
        /// Maps a source patient ID to the detail IDs parsed from a comma-separated list, for
        /// example key 7 with "12,15" becomes ["12","15"]; each detail ID groups the scans of one
        /// visit.
        /// </summary>
        private Dictionary<int, string[]> _patientScans;
        /// <summary>
        /// Every source scan row for the practitioner, parsed once in FilterDataSet and then
        /// filtered by patient in ImportPatient and by detail ID in ImportScans.
        /// </summary>
        private List<GsScan> _sourceScanList;

        /// <summary>
        /// _isClosing to force break batch processes
        /// </summary>
        public bool IsClosing;

        /// <summary>
        /// Path of the SQLite file, set only when Connect finds the file; FilterDataSet opens it
        /// again on each call.
        /// </summary>
        private string _dbFileName;
        /// <summary>
        /// Practitioner rows loaded by Connect; Login indexes into them by the list position the
        /// user selected.
        /// </summary>
        private DataTable _usersSource;
        /// <summary>
        /// Target doctor ID given to every new patient and gait scan; it stays null when the
        /// one-argument constructor is used.
        /// </summary>
        private readonly string _ownerUserId;
        /// <summary>
        /// Callback for progress and summary messages, called through OnStatusUpdate, which skips
        /// it when it is null.
        /// </summary>
        private readonly Action<string> _onStatusUpdate;
        /// <summary>
        /// Callback for log messages, called through the OnLog overloads; only the three-argument
        /// constructor sets it.
        /// </summary>
        private readonly Action<string> _onEventUpdate;
        /// <summary>
        /// Target database service used to find and delete earlier imported scans and patients.
        /// </summary>
        private readonly ObdavioDbService _tcsDbService;
        /// <summary>
        /// Source patient ID to target IDs, names and detail IDs for each patient handled by the
        /// last ImportPatient run, whether newly added or already present.
        /// </summary>
        private readonly Dictionary<int, ImportedPatient> _importedPatientCache;
        #endregion

        #region Properties
        /// <summary>
        /// DbFileName property 
        /// </summary>
        public string DbFileName
        {
            get
            {
                return _dbFileName;
            }
        }

        /// <summary>
        /// UsersSource property
        /// </summary>
        public DataTable UsersSource
        {
            get
            {
                return _usersSource;
            }
        }
        #endregion

        #region Nested type: ImportedPatient

        /// <summary>
        /// Links one source patient to the target patient it became or matched, so ImportScans can
        /// attach scans to the right target patient ID.
        /// </summary>
        internal class ImportedPatient
        {
            #region Properties

            public string FirstName { get; set; }

            public string LastName { get; set; }

            public int GsPatientId { get; set; }

            public string TcsPatientId { get; set; }

            public string TcsDoctorId { get; set; }

            /// <summary>
            /// Stays null when the source patient has no entry in the detail-ID map; ImportScans
            /// skips such patients.
            /// </summary>
            public string[] DetailIds { get; set; }

            #endregion
        }

        #endregion

        #region Nested type: ShoeSizeConvertion

        /// <summary>
        /// Row of the shoe size conversion table; ImportPatient matches a source shoe size against
        /// Value and then uses Size and Gender to find the target shoe size.
        /// </summary>
        internal class ShoeSizeConvertion
        {
            #region Properties

            public int Id { get; set; }

            public string Gender { get; set; }

            public float Size { get; set; }

            public int Value { get; set; }

            /// <summary>
            /// Null Gender becomes an empty string, and a null Size or Value becomes -1, so a null
            /// row never matches a real size; a null Id throws from Convert.ToInt32.
            /// </summary>
            public static ShoeSizeConvertion FromDbRow(DataRow row)
            {
                return new ShoeSizeConvertion
                {
                    Id = Convert.ToInt32(row["Id"]),
                    Gender = row["Gender"] == DBNull.Value ? string.Empty : row["Gender"].ToString(),
                    Size =
                        row["Size"] == DBNull.Value
                            ? -1.0f
                            : (float)Convert.ToDouble(
                                row["Size"]),
                    Value = row["Value"] == DBNull.Value ? -1 : Convert.ToInt32(row["Value"])
                };
            }

            #endregion
        }

        #endregion

        #region Nested type: ShoeSize

        /// <summary>
        /// Row of the target shoe size table; its Id is what ends up in Patient.ShoeSizeId.
        /// </summary>
        internal class ShoeSize
        {
            #region Properties

            public int Id { get; set; }

            public string Gender { get; set; }

            public float USSize { get; set; }

            /// <summary>
            /// Reads the USSizes column into USSize; null becomes -1 and Gender falls back to an
            /// empty string, so Equals comparisons never meet a null.
            /// </summary>
            public static ShoeSize FromDbRow(DataRow row)
            {
                return new ShoeSize
                {
                    Id = Convert.ToInt32(row["Id"]),
                    Gender = row["Gender"] == DBNull.Value ? string.Empty : row["Gender"].ToString(),
                    USSize =
                        row["USSizes"] == DBNull.Value
                            ? -1.0f
                            : (float)Convert.ToDouble(
                                row["USSizes"])
                };
            }

            #endregion
        }

        #endregion

        #region Nested type: GsScan

        /// <summary>
        /// One source scan row: a single left, right or static recording plus the patient and visit
        /// it belongs to.
        /// </summary>
        internal class GsScan
        {
            #region Properties

            public int DataId { get; set; }

            public int PatientId { get; set; }

            public int PatientDetailId { get; set; }

            /// <summary>
            /// Read from the SideId column; ImportScans treats 1 as left, 2 as right and 3 as
            /// static and ignores any other value.
            /// </summary>
            public int Direction { get; set; }

            public int ProtocolId { get; set; }

            public DateTime CreateDate { get; set; }

            public byte[] Data { get; set; }

            #endregion

            #region Private Methods

            /// <summary>
            /// Converts a stored count of seconds counted from 1904-01-01, minus utcOffset seconds,
            /// into a DateTime. With utcOffset 18000 (5 hours), a stored 18000 gives 1904-01-01
            /// 00:00. A null or DBNull field returns defaultResult.
            /// </summary>
            private static DateTime GetDateFromDb(DataRow row, string fieldName, DateTime defaultResult,
                                                  int utcOffset = 0)
            {
                if (row[fieldName] != null && row[fieldName] != DBNull.Value)
                {
                    // The value is treated as seconds because it goes to AddSeconds below;
                    // subtracting utcOffset shifts the result back by that many seconds.
                    long daysFrom = Convert.ToInt64(row[fieldName]) - utcOffset;
                    var epochStart = new DateTime(1904, 1, 1);
                    return epochStart.AddSeconds(daysFrom);
                }
                return defaultResult;
            }

            #endregion

            #region Public Methods

            /// <summary>
            /// Parses each ID column by going through ToString first, so a null or non-numeric
            /// value throws and stops the whole FilterDataSet query. The data column must hold a
            /// byte array or the cast throws.
            /// </summary>
            public static GsScan FromDataRow(DataRow sourceRow)
            {
                var gsScan = new GsScan
                {
                    DataId = Convert.ToInt32(sourceRow["DataId"].ToString()),
                    PatientId = Convert.ToInt32(sourceRow["PatientId"].ToString()),
                    PatientDetailId = Convert.ToInt32(sourceRow["PatientDetailId"].ToString()),
                    Direction = Convert.ToInt32(sourceRow["SideId"].ToString()),
                    ProtocolId = Convert.ToInt32(sourceRow["typeid"].ToString()),
                    CreateDate = GetDateFromDb(sourceRow, "date", DateTime.MinValue, 5*60*60),
                    Data = (byte[])sourceRow["data"]
                };
                // Static recordings (direction 3) always get protocol 0, whatever the source
                // typeid says.
                if (gsScan.Direction == 3)
                {
                    gsScan.ProtocolId = 0;
                }
                return gsScan;
            }

            #endregion
        }

        #endregion

        #region Constructors

        /// <summary>
        /// ImportController constructor
        /// </summary>
        /// <param name="onStatusUpdate">onStatusUpdate method</param>
        public ImportController(Action<string> onStatusUpdate)
        {
            // Sets only the status callback and the database service. The analyzer, log callback,
            // owner ID and patient cache stay null, so this instance suits Connect, Login and
            // FilterDataSet, but ImportPatient needs the cache from the other constructor.
            _onStatusUpdate = onStatusUpdate;
            _tcsDbService = new ObdavioDbService();
        }

        /// <summary>
        /// ImportController constructor
        /// </summary>
        /// <param name="onStatusUpdate">onStatusUpdate method</param>
        /// <param name="onEventUpdate">onEventUpdate method</param>
        /// <param name="ownerUserId"></param>
        public ImportController(Action<string> onStatusUpdate, Action<string> onEventUpdate, string ownerUserId)
        {
            // Full constructor for imports: creates the patient cache and a GaitAnalyzer in
            // ImportOldGs mode whose log output goes to OnLog, then authenticates the plate
            // handler that Login later uses to decrypt passwords.
            _onStatusUpdate = onStatusUpdate;
            _onEventUpdate = onEventUpdate;
            _ownerUserId = ownerUserId;
            _importedPatientCache = new Dictionary<int, ImportedPatient>();
            // The analyzer gets its own data access on the configured connection string and
            // reports through OnLog, so its messages reach the event callback.
            _analyzer = new GaitAnalyzer(new GaitDataAccess(HelperDAC.GetConnectionString(), false), OnLog,
                                         GaitAnalyzerModeEnum.ImportOldGs, true);
            _tcsDbService = new ObdavioDbService();
            // Must run before Login, because DecryptPassword belongs to the same handler.
            Data.PlateHandler.Authenticate(
                "YOUR_PLATE_HANDLER_AUTH_KEY");
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Connect method
        /// </summary>
        /// <param name="fileName">database file name</param>
        /// <returns>bool value indicated the connection state</returns>
        public bool Connect(string fileName)
        {
            // Returns false without changing any state when the file does not exist, so an earlier
            // connection stays in place.
            if (File.Exists(fileName))
            {
                _dbFileName = fileName;
                var dac = new SqLiteDAC(_dbFileName);
                // Loads the practitioner list first so the caller can bind it before calling
                // Login.
                _usersSource = dac.SelectPractitioners();
                OnStatusUpdate(string.Format("File {0} is selected", _dbFileName));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Login method
        /// </summary>
        /// <param name="password">User password</param>
        /// <param name="selectedUserIndex">User selected index</param>
        /// <returns>User Id value</returns>
        public int Login(string password, int selectedUserIndex)
        {
            // selectedUserIndex is a row position in UsersSource, so Connect must have succeeded
            // and an index outside the rows throws.
            DataRow practitioner = UsersSource.Rows[selectedUserIndex];
            var encrypted_result = (byte[])practitioner["Password"];
            // The password is converted to ASCII, so each non-ASCII character becomes a single '?'
            // byte and the byte count always equals password.Length.
            var bytePassword = new byte[password.Length];
            Encoding.ASCII.GetBytes(password.ToCharArray(), 0, password.Length, bytePassword, 0);
            var str = new StringBuilder();
            // DecryptPassword takes the stored encrypted bytes and the typed password bytes with
            // their lengths; this method only uses its return code, not the text written into str.
            int res = Data.PlateHandler.DecryptPassword(encrypted_result,
                                                    encrypted_result.Length, bytePassword, password.Length,
                                                    str);
            // Return code 0 means the password matched, and the practitioner ID is returned; any
            // other code gives -1.
            return res == 0
                        ? Convert.ToInt32(practitioner["PractitionerID"])
                        : -1;
        }

        /// <summary>
        /// FilterDataSet method
        /// </summary>
        /// <param name="practitionerId">Practitioner Id</param>
        public void FilterDataSet(int practitionerId)
        {
            // Needs Connect to have set the file name, and replaces all loaded data, so calling it
            // again for another practitioner discards the previous set.
            var dac = new SqLiteDAC(_dbFileName);
            _dtSqlLightPatients = dac.SelectPatients(practitionerId);
            // Column 0 is the patient ID and column 1 a comma-separated detail ID list; a repeated
            // patient ID makes ToDictionary throw.
            _patientScans = dac.SelectPatientDetailIds(practitionerId)
                .Rows
                .Cast<DataRow>()
                .Select(r => new { key = Convert.ToInt32(r[0]), value = r[1].ToString().Split(',') })
                .ToDictionary(r => r.key, r => r.value);
            // Scans are parsed eagerly, so one malformed row throws here before any status is
            // reported.
            _sourceScanList = dac.ScansByPractitioner(practitionerId)
                .Rows
                .Cast<DataRow>()
                .Select(GsScan.FromDataRow)
                .ToList();
            // Loaded now so that ImportExamFinding can work from memory while ImportScans runs.
            _dtSqlLightExaminationFindings = dac.SelectMeasurments(practitionerId);
            OnStatusUpdate(string.Format("{0} patient(s) found", _dtSqlLightPatients.Rows.Count));
            OnStatusUpdate(string.Format("{0} scan(s) found", _sourceScanList.Count));
            OnStatusUpdate(string.Format("{0} examination finding(s) found", _dtSqlLightExaminationFindings.Rows.Count));
        }

        /// <summary>
        /// ImportPatient method
        /// </summary>
        /// <param name="onProgress">Report progress method</param>
        public void ImportPatient(Action<int, int> onProgress)
        {
            // A cancelled run returns at once, before it clears the cache, so the cache from the
            // previous run stays in place.
            if (IsClosing)
            {
                return;
            }
            int count = 0, countExist = 0, countException = 0, i = 0;
            // Counts every source row, including skipped ones, so the progress total can exceed
            // the number of progress calls.
            int numOfPatients = _dtSqlLightPatients.Rows.Count;

            // Lookup tables for provinces and shoe sizes are read once per run rather than once
            // per patient.
            DataTable dtState = HelperDAC.GetTable("spStateCountrySelectAll");

            // Conversion rows map a source shoe size number (Value) to a size and gender.
            List<ShoeSizeConvertion> lstShoeSizeConv =
                 HelperDAC.GetTable("spShoeSizeConversionSelectAll")
                .Rows
                .Cast<DataRow>()
                .Select(ShoeSizeConvertion.FromDbRow)
                .ToList();

            // Target shoe sizes; the Id of the row whose US size and gender match the conversion
            // is stored on the patient.
            List<ShoeSize> lstShoeSizes =
                 HelperDAC.GetTable("spShoeSizeSelectAll")
                .Rows
                .Cast<DataRow>()
                .Select(ShoeSize.FromDbRow)
                .ToList();

            Patient patient;

            // The cache is rebuilt for each run, so ImportScans only handles patients seen in the
            // latest ImportPatient call.
            _importedPatientCache.Clear();
            OnStatusUpdate("*** Import Patients Start. ***");

            foreach (DataRow dr in _dtSqlLightPatients.Rows)
            {
                try
                {
                    // Cancelling inside the loop also returns before the summary messages, so the
                    // caller gets no totals for a partial run.
                    if (IsClosing)
                    {
                        return;
                    }

                    i++;
                    // New patients belong to the owner passed to the constructor, not to the
                    // source practitioner.
                    patient = new Patient { DoctorId = _ownerUserId };
                    patient.FirstName = dr["FirstName"].ToString().Trim();
                    patient.LastName = dr["LastName"].ToString().Trim();

                    // Rows without a first or last name are skipped silently: not counted, no
                    // progress callback, and they get no cache entry, so their scans are never
                    // imported.
                    if (patient.FirstName == string.Empty || patient.LastName == string.Empty)
                    {
                        continue;
                    }

                    // Birth dates use the 5-hour offset; a missing date becomes today, and that
                    // date then takes part in the duplicate search below.
                    patient.DOB = GetDateFromDb(dr, "Dateofbirth", DateTime.Today, 5*60*60);

                    string existPatientId;
                    string existDoctorId;
                    // Looks for a target patient with matching name fragments and birth date;
                    // empty strings come back when none exists.
                    FindPatientParameters(patient.FirstName, patient.LastName, patient.DOB, out existPatientId,
                                          out existDoctorId);

                    // An existing patient is not updated, but it is still cached with its own
                    // doctor ID, so its scans are imported again onto that patient.
                    if (existPatientId != string.Empty)
                    {
                        UpdateImportedPatientsCache(dr["PatientID"].ToString(), existPatientId, existDoctorId,
                                                    patient.FirstName, patient.LastName);
                        if (onProgress != null)
                        {
                            onProgress(numOfPatients, i);
                        }
                        countExist++;
                        continue;
                    }

                    // Title codes 0 to 4 map to salutations; any other code leaves the salutation
                    // unset.
                    if (dr["Title"] != null && dr["Title"] != DBNull.Value)
                    {
                        switch (Convert.ToInt16(dr["Title"]))
                        {
                            case 0:
                                patient.Salutation = "";
                                break;
                            case 1:
                                patient.Salutation = "Dr.";
                                break;
                            case 2:
                                patient.Salutation = "Mr.";
                                break;
                            case 3:
                                patient.Salutation = "Ms.";
                                break;
                            case 4:
                                patient.Salutation = "Mrs.";
                                break;
                        }
                    }

                    // Sex code 2 means female and every other non-null code means male; a null Sex
                    // leaves Gender unset.
                    if (dr["Sex"] != null && dr["Sex"] != DBNull.Value)
                    {
                        switch (Convert.ToInt16(dr["Sex"]))
                        {
                            case 2:
                                patient.Gender = "F";
                                break;
                            default:
                                patient.Gender = "M";
                                break;
                        }
                    }
                    if (dr["Weight"] != null && dr["Weight"] != DBNull.Value)
                        patient.Weight = Convert.ToSingle(dr["Weight"]);

                    // A DBNull value also reaches GetDateFromDb, which returns today. No UTC
                    // offset is applied here, unlike the birth date.
                    if (dr["Dateentered"] != null)
                    {
                        patient.CreatedDate = GetDateFromDb(dr, "Dateentered", DateTime.Today);
                    }

                    patient.Line1 = dr["Address1"].ToString();
                    patient.Line2 = dr["Address2"].ToString();
                    patient.City = dr["City"].ToString();
                    patient.Email = dr["Email"].ToString();
                    patient.Phone = dr["Phone"].ToString();
                    patient.PostalCode = dr["PostalCode"].ToString();
                    patient.Line3 = "";
                    patient.Cell = "";
                    patient.Fax = "";
                    patient.Occupation = "";
                    patient.Note = "";

                    // The province ID is looked up in the state and country table; when no row
                    // matches, both StateOrProvince and Country stay unset.
                    if (dr["ProvinceID"] != null && dr["ProvinceID"] != DBNull.Value)
                    {
                        var provinceId = Convert.ToInt16(dr["ProvinceID"]);
                        DataRow stateCountryRow =
                            dtState.Rows.Cast<DataRow>().FirstOrDefault(row => Convert.ToInt16(row["ID"]) == provinceId);
                        if (stateCountryRow != null)
                        {
                            patient.StateOrProvince = stateCountryRow["State"].ToString();
                            // Only Canada and USA are recognized, with USA stored as "UNITED
                            // STATES"; any other country becomes an empty string.
                            switch (stateCountryRow["Country"].ToString().Trim().ToUpper())
                            {
                                case "CANADA":
                                    patient.Country = "CANADA";
                                    break;
                                case "USA":
                                    patient.Country = "UNITED STATES";
                                    break;
                                default:
                                    patient.Country = "";
                                    break;
                            }
                        }
                    }

                    // The last scanned date is the latest CreateDate among this patient's scans;
                    // with no scans it stays unset.
                    List<GsScan> gsScans = _sourceScanList.Where(s => s.PatientId == Convert.ToInt32(dr["PatientID"])).ToList();
                    if (gsScans.Count > 0)
                    {
                        // Sorting ascending and taking the last element gives the most recent scan
                        // date.
                        patient.LastScannedDate = gsScans.OrderBy(s => s.CreateDate).Last().CreateDate;
                    }

                    // The shoe size goes through two tables: the source number is matched to a
                    // conversion Value, then to a target size with the same US size and gender
                    // (ignoring case). The first match at each step wins, and a miss at either
                    // step leaves ShoeSizeId unset.
                    if (dr["Shoesize"] != null && dr["Shoesize"] != DBNull.Value)
                    {
                        int shoeSize = Convert.ToInt32(dr["Shoesize"]);
                        ShoeSizeConvertion shoeSizeConv = lstShoeSizeConv.FirstOrDefault(s => s.Value == shoeSize);
                        if (shoeSizeConv != null)
                        {
                            // Float Equals needs an exact match, so the conversion Size must equal
                            // a stored USSize exactly.
                            ShoeSize shoeSizeTemp = lstShoeSizes.FirstOrDefault(s => s.USSize.Equals(shoeSizeConv.Size) && s.Gender.Equals(shoeSizeConv.Gender, StringComparison.InvariantCultureIgnoreCase));
                            if (shoeSizeTemp != null)
                            {
                                patient.ShoeSizeId = shoeSizeTemp.Id;
                            }
                        }
                    }

                    // Add returns the new patient ID, or an empty string when nothing was
                    // inserted.
                    string tcsPatientId = patient.Add();
                    patient.PatientId = tcsPatientId;
                    // Runs even when Add returned an empty ID, because it sits before the
                    // emptiness check.
                    patient.ModifyLastScannedDate();
                    // Only patients that were really inserted are cached and counted, so a failed
                    // insert also gets no scans.
                    if (tcsPatientId != "")
                    {
                        UpdateImportedPatientsCache(dr["PatientID"].ToString(), tcsPatientId, patient.DoctorId,
                                                    patient.FirstName, patient.LastName);
                        count++;
                    }

                    if (onProgress != null)
                    {
                        onProgress(numOfPatients, i);
                    }
                }
                catch (Exception ex)
                {
                    // Any exception only fails this row; the loop goes on with the next patient,
                    // and the failure count is reported at the end.
                    countException++;
                    OnStatusUpdate(string.Format("Importing patient error: {0}", ex.Message));
                    OnLog("Failed", ex);
                }
            }
            // Each summary line is sent only when its count is non-zero, with the closing marker
            // always last.
            if (count > 0)
            {
                OnStatusUpdate(string.Format("{0} patient(s) imported successfully", count));
            }
            if (countException > 0)
            {
                OnStatusUpdate(string.Format("{0} patient(s) failed", countException));
            }
            if (countExist > 0)
            {
                OnStatusUpdate(string.Format("{0} patient(s) already exist(s)", countExist));
            }
            OnStatusUpdate("*** Import Patients Done. ***");
        }

        public void DeleteScans()
        {
            // Phase one: for each patient ID returned with the flag true, deletes its imported
            // scans and then the patient itself.
            List<Guid> patientIdList = _tcsDbService.GetPatientIdsFromOldGS(true);

            int patientIdListCount = patientIdList.Count;
            // Parallelism is 20 tasks per processor beyond the first, e.g. 4 processors give 60; a
            // single processor gives 0, which Math.Max raises to 1.
            var parallelOptions = new ParallelOptions { MaxDegreeOfParallelism = Math.Max(1, (Environment.ProcessorCount - 1) * 20) };
            int current = 0;
            // The current counter only numbers the status messages for the user.
            Parallel.ForEach(patientIdList, parallelOptions, patientId =>
            {
                current++;
                OnStatusUpdate(string.Format("{0}/{1} Delete scans and patient for patient {2}", current, patientIdListCount, patientId));
                _tcsDbService.DeletePatientImportedScans(patientId);
                _tcsDbService.DeletePatients(patientId);
            });
            OnStatusUpdate("Deleted scans and patient done.");

            current = 0;
            // Phase two: patient IDs returned with the flag false lose their imported scans, but
            // the patient records stay.
            patientIdList = _tcsDbService.GetPatientIdsFromOldGS(false);
            patientIdListCount = patientIdList.Count;
            Parallel.ForEach(patientIdList, parallelOptions, patientId =>
            {
                current++;
                OnStatusUpdate(string.Format("{0}/{1} Delete scans for patient {2}", current, patientIdListCount, patientId));
                _tcsDbService.DeletePatientImportedScans(patientId);
            });
            OnStatusUpdate("Deleted scans done.");

            current = 0;
            // Phase three: patients that have no scans are deleted, including any left without
            // scans by phase two.
            patientIdList = _tcsDbService.GetPatientIdsFromOldGSWithoutScans();
            patientIdListCount = patientIdList.Count;
            Parallel.ForEach(patientIdList, parallelOptions, patientId =>
            {
                current++;
                OnStatusUpdate(string.Format("{0}/{1} Delete patient {2}", current, patientIdListCount, patientId));
                _tcsDbService.DeletePatients(patientId);
            });
            OnStatusUpdate("Deleted patient done.");
        }

        /// <summary>
        /// ImportScans method
        /// </summary>
        public void ImportScans(Action<int, int> onScanProgress, Action<int, int> onExamFindingProgress, bool generateReport)
        {
            // Needs FilterDataSet for the source data and ImportPatient for the cache; patients
            // outside the cache are never touched.
            if (IsClosing)
            {
                return;
            }

            int countFailScan = 0, numOfScanReportFail = 0, countScan = 0, countExamFinding = 0, countFailExamFinding = 0;
            // The totals are the sizes of the whole source lists, so progress may not reach them
            // when some patients were skipped.
            int numOfScan = _sourceScanList.Count, numOfExamFinding = _dtSqlLightExaminationFindings.Rows.Count;

            // The cleanup pass allows 8 tasks per processor beyond the first, e.g. 4 processors
            // give 24, with at least 1.
            var parallelOptions = new ParallelOptions { MaxDegreeOfParallelism = Math.Max(1, (Environment.ProcessorCount - 1) * 8) };
            // First Check wheter exists imported scans in the current Patient for remove them
            Parallel.ForEach(_importedPatientCache.Keys, parallelOptions, patientId =>
            {
                if (IsClosing)
                {
                    return;
                }
                // Earlier imported scans are deleted first so that running the import again does
                // not duplicate scans. Any error, including a target ID that is not a GUID, is
                // ignored for that patient.
                ImportedPatient importedPatient = _importedPatientCache[patientId];
                try
                {
                    _tcsDbService.DeletePatientImportedScans(new Guid(importedPatient.TcsPatientId));
                }
                catch (Exception)
                {
                }
            });

            // end removing imported scans

            foreach (int sourcePatientId in _importedPatientCache.Keys)
            {
                // Cancelling here skips the summary messages, like the other early returns.
                if (IsClosing)
                {
                    return;
                }
                ImportedPatient patientData = _importedPatientCache[sourcePatientId];

                // Patients without detail IDs have no visits to import.
                if (patientData.DetailIds == null || patientData.DetailIds.Length == 0)
                {
                    continue;
                }

                foreach (string detailId in patientData.DetailIds)
                {
                    try
                    {
                        // Get All scans for the patient on the correct date
                        List<GsScan> scanList =
                            _sourceScanList.Where(s => s.PatientDetailId == Convert.ToInt32(detailId)).ToList();

                        // Each detail ID becomes one gait scan built from all its source rows. If
                        // no source row has this detail ID, scanList[0] throws and the outer catch
                        // reports it.
                        var gaitScan = new GaitScan
                        {
                            DoctorId = _ownerUserId,
                            PatientId = patientData.TcsPatientId,
                            CreatedDate = scanList[0].CreateDate,
                            IsReportUpgraded = false
                        };

                        // Only directions 1 to 3 fill the scan, and each matching row raises
                        // countScan, so a visit with left, right and static rows adds 3. When a
                        // side repeats, the later row wins, and CreatedDate ends as the date of
                        // the last row used.
                        foreach (GsScan data in scanList.Where(data => data.Direction < 4 && data.Direction > 0))
                        {
                            switch (data.Direction)
                            {
                                case 1:
                                    gaitScan.LeftScannedData = Convert.ToBase64String(data.Data);
                                    gaitScan.LeftProtocolId = data.ProtocolId;
                                    gaitScan.CreatedDate = data.CreateDate;
                                    break;
                                case 2:
                                    gaitScan.RightScannedData = Convert.ToBase64String(data.Data);
                                    gaitScan.RightProtocolId = data.ProtocolId;
                                    gaitScan.CreatedDate = data.CreateDate;
                                    break;
                                case 3:
                                    gaitScan.StaticScannedData = Convert.ToBase64String(data.Data);
                                    gaitScan.StaticProtocolId = data.ProtocolId;
                                    gaitScan.CreatedDate = data.CreateDate;
                                    break;
                            }
                            countScan++;
                            if (onScanProgress != null)
                            {
                                onScanProgress(numOfScan, countScan);
                            }
                        }

                        // Left and right details are saved only when both sides exist. A plate
                        // frequency below 300 uses 4, otherwise 3, and static details use 0.
                        if (!string.IsNullOrEmpty(gaitScan.LeftScannedData) && !string.IsNullOrEmpty(gaitScan.RightScannedData))
                        {
                            gaitScan.Left = GaitScan.SaveDetails(gaitScan.LeftScannedData, "Left",
                                                                     AppSettings.PlateFrequency < 300 ? 4 : 3, gaitScan.CreatedDate);
                            gaitScan.Right = GaitScan.SaveDetails(gaitScan.RightScannedData, "Right",
                                                                      AppSettings.PlateFrequency < 300 ? 4 : 3, gaitScan.CreatedDate);
                        }
                        if (!string.IsNullOrEmpty(gaitScan.StaticScannedData))
                        {
                            gaitScan.Static = GaitScan.SaveDetails(gaitScan.StaticScannedData, "Static", 0,
                                                                       gaitScan.CreatedDate);
                        }

                        // An empty scan ID means the insert failed; the visit is counted as failed
                        // and its scan, findings and report are skipped.
                        gaitScan.ScanId = gaitScan.Add();
                        if (string.IsNullOrEmpty(gaitScan.ScanId))
                        {
                            countFailScan++;
                            continue;
                        }

                        // A general Scan record of type 1 links the new gait scan ID to the same
                        // doctor, patient and date.
                        var scan = new Scan
                        {
                            TypeId = 1,
                            ScanId = gaitScan.ScanId,
                            DoctorId = gaitScan.DoctorId,
                            PatientId = gaitScan.PatientId,
                            CreatedOn = gaitScan.CreatedDate
                        };
                        scan.Add();

                        try
                        {
                            // The findings are matched by detail ID. DataNotFound is counted
                            // nowhere, Error counts as a failure, and an exception is only logged,
                            // so it counts neither way.
                            switch (ImportExamFinding(int.Parse(detailId), scan.ScanId))
                            {
                                case ImportResult.Error:
                                    countFailExamFinding++;
                                    break;
                                case ImportResult.Succeded:
                                    countExamFinding++;
                                    if (onExamFindingProgress != null)
                                    {
                                        onExamFindingProgress(numOfExamFinding, countExamFinding);
                                    }
                                    break;
                            }
                        }
                        catch (Exception ex)
                        {
                            OnLog(string.Format("Error importing exam finding: {0}", ex.Message));
                        }

                        // Report generation is optional; a false result and a thrown exception
                        // both count as a report failure, but only the exception is logged, with
                        // patient name and scan date.
                        if (generateReport)
                        {
                            try
                            {
                                if (!GenerateReportData(gaitScan))
                                {
                                    numOfScanReportFail++;
                                }
                            }
                            catch (Exception ex)
                            {
                                numOfScanReportFail++;
                                var message = String.Format("{0}. {1} {2} [{3}]: {4}", numOfScanReportFail, patientData.LastName,
                                    patientData.FirstName, gaitScan.CreatedDate, ex.Message);
                                OnLog(message);
                            }

                        }
                    }
                    catch (Exception ex)
                    {
                        OnStatusUpdate(string.Format("Error importing scans: {0}", ex.Message));
                    }
                }
            }
            #region Notify Messages

            // Reports the number of direction rows processed rather than the number of gait scans
            // saved.
            OnStatusUpdate(string.Format("{0} scan(s) imported successfully", countScan));
            if (countFailScan > 0)
            {
                OnStatusUpdate(string.Format("{0} scan(s) failed", countFailScan));
            }
            if (numOfScanReportFail > 0)
            {
                OnStatusUpdate(string.Format("{0} scan report generation failed", numOfScanReportFail));
            }
            OnStatusUpdate(string.Format("{0} examination finding(s) imported successfully", countExamFinding));
            if (countFailExamFinding > 0)
            {
                OnStatusUpdate(string.Format("{0} examination finding(s) failed", countFailExamFinding));
            }

            #endregion
        }


        /// <summary>
        /// Copies the saved scan's IDs, protocols, raw data and callus and pain values into a
        /// GaitScanEntity with scan type 1, and lets the analyzer regenerate the report from it.
        /// Returns the analyzer's completion flag and disposes the entity in every case where no
        /// exception is thrown.
        /// </summary>
        private bool GenerateReportData(GaitScan gaitScan)
        {
            // Generating reports and extractint values.
            var scanEntity = new GaitScanEntity
                                    {
                                        ScanId = gaitScan.ScanId,
                                        LeftProtocolId = gaitScan.LeftProtocolId,
                                        LeftScannedData = gaitScan.LeftScannedData,
                                        LeftCallus = gaitScan.LeftCallus,
                                        LeftPain = gaitScan.LeftPain,
                                        RightProtocolId = gaitScan.RightProtocolId,
                                        RightScannedData = gaitScan.RightScannedData,
                                        RightCallus = gaitScan.RightCallus,
                                        RightPain = gaitScan.RightPain,
                                        StaticProtocolId = gaitScan.StaticProtocolId,
                                        StaticScannedData = gaitScan.StaticScannedData,
                                        ScanTypeId = 1
                                    };

            // The two numeric arguments are passed as given for every scan; an exception thrown
            // here skips the Dispose below.
            bool isComplete = _analyzer.RegenerateGaitScanReport(scanEntity, 300.0, 450.0);

            // clear scanEntity
            scanEntity.Dispose();
            scanEntity = null;
            // end clear

            return isComplete;
        }




        /// <summary>
        /// Result of ImportExamFinding; ImportScans counts Succeded and Error, while DataNotFound
        /// and Undefined count nowhere.
        /// </summary>
        internal enum ImportResult
        {
            Undefined = 0,
            DataNotFound = 1,
            Succeded = 2,
            Error = 3
        }

        /// <summary>
        /// ImportExamFinding method
        /// </summary>
        /// <param name="patientDetailId">patientDetailID</param>
        /// <param name="scanId"></param>
        /// <returns>value to indicate whether the examination finding was imported successfully</returns>
        private ImportResult ImportExamFinding(int patientDetailId, string scanId)
        {
            // Select Examination findings table.
            DataRow filteredRow =
                _dtSqlLightExaminationFindings.Rows.Cast<DataRow>().FirstOrDefault(
                    r => Convert.ToInt32(r["patientDetailID"]) == patientDetailId);
            // Visits with no findings row are not an error; they simply get no examination.
            if (filteredRow == null)
            {
                return ImportResult.DataNotFound;
            }

            // Two side records hold the per-foot findings, and the main record links them to the
            // scan together with the note and chief complaint.
            var examLeft = new Examination();
            var examRight = new Examination();
            var exam = new Examination();

            #region Gait, Supination, Pronation, Forefoot Valgus, Forefoot Varus & Ankle Dorsi Flexion

            #region Left
            // Each text field is lowercased and trimmed before matching, so "Toe Out " gives 3;
            // unrecognized or empty text leaves that ID at the Examination default.
            switch (filteredRow["GaitLeft"].ToString().ToLower().Trim())
            {
                case "toe out":
                    examLeft.GaitId = 3;
                    break;
                case "straight":
                    examLeft.GaitId = 2;
                    break;
                case "toe in":
                    examLeft.GaitId = 1;
                    break;
            }

            // Severity words map in order, with mild 1, moderate 2 and severe 3; pronation and
            // forefoot varus and valgus use the same scale.
            switch (filteredRow["SupinationLeft"].ToString().ToLower().Trim())
            {
                case "mild":
                    examLeft.SupinationId = 1;
                    break;
                case "moderate":
                    examLeft.SupinationId = 2;
                    break;
                case "severe":
                    examLeft.SupinationId = 3;
                    break;
            }

            switch (filteredRow["PronationLeft"].ToString().ToLower().Trim())
            {
                case "mild":
                    examLeft.PronationId = 1;
                    break;
                case "moderate":
                    examLeft.PronationId = 2;
                    break;
                case "severe":
                    examLeft.PronationId = 3;
                    break;
            }

            switch (filteredRow["ForeFootVarusLeft"].ToString().ToLower().Trim())
            {
                case "mild":
                    examLeft.ForeFootVarusId = 1;
                    break;
                case "moderate":
                    examLeft.ForeFootVarusId = 2;
                    break;
                case "severe":
                    examLeft.ForeFootVarusId = 3;
                    break;
            }

            switch (filteredRow["ForeFootValgusLeft"].ToString().ToLower().Trim())
            {
                case "mild":
                    examLeft.ForeFootValgusId = 1;
                    break;
                case "moderate":
                    examLeft.ForeFootValgusId = 2;
                    break;
                case "severe":
                    examLeft.ForeFootValgusId = 3;
                    break;
            }

            // Ankle dorsiflexion has only two levels, adequate 1 and limited 2.
            switch (filteredRow["AnkleDorsiFlexionLeft"].ToString().ToLower().Trim())
            {
                case "adequate":
                    examLeft.AnkleId = 1;
                    break;
                case "limited":
                    examLeft.AnkleId = 2;
                    break;
            }

            // Motion level is normal 1, restricted 2 and hyper-mobile 3, where the hyphen must
            // match exactly.
            switch (filteredRow["GeneralFootMotionLevelLeft"].ToString().ToLower().Trim())
            {
                case "normal":
                    examLeft.GeneralFootMotionId = 1;
                    break;
                case "restricted":
                    examLeft.GeneralFootMotionId = 2;
                    break;
                case "hyper-mobile":
                    examLeft.GeneralFootMotionId = 3;
                    break;
            }

            switch (filteredRow["ArchHeightWBLeft"].ToString().ToLower().Trim())
            {
                case "high":
                    examLeft.ArchHeightWBId = 1;
                    break;
                case "medium":
                    examLeft.ArchHeightWBId = 2;
                    break;
                case "low":
                    examLeft.ArchHeightWBId = 3;
                    break;
            }

            switch (filteredRow["ArchHeightNWBLeft"].ToString().ToLower().Trim())
            {
                case "high":
                    examLeft.ArchHeightNWBId = 1;
                    break;
                case "medium":
                    examLeft.ArchHeightNWBId = 2;
                    break;
                case "low":
                    examLeft.ArchHeightNWBId = 3;
                    break;
            }

            #endregion

            #region Right

            switch (filteredRow["GaitRight"].ToString().ToLower().Trim())
            {
                case "toe out":
                    examRight.GaitId = 3;
                    break;
                case "straight":
                    examRight.GaitId = 2;
                    break;
                case "toe in":
                    examRight.GaitId = 1;
                    break;
            }

            switch (filteredRow["SupinationRight"].ToString().ToLower().Trim())
            {
                case "mild":
                    examRight.SupinationId = 1;
                    break;
                case "moderate":
                    examRight.SupinationId = 2;
                    break;
                case "severe":
                    examRight.SupinationId = 3;
                    break;
            }

            switch (filteredRow["PronationRight"].ToString().ToLower().Trim())
            {
                case "mild":
                    examRight.PronationId = 1;
                    break;
                case "moderate":
                    examRight.PronationId = 2;
                    break;
                case "severe":
                    examRight.PronationId = 3;
                    break;
            }

            switch (filteredRow["ForeFootVarusRight"].ToString().ToLower().Trim())
            {
                case "mild":
                    examRight.ForeFootVarusId = 1;
                    break;
                case "moderate":
                    examRight.ForeFootVarusId = 2;
                    break;
                case "severe":
                    examRight.ForeFootVarusId = 3;
                    break;
            }

            switch (filteredRow["ForeFootValgusRight"].ToString().ToLower().Trim())
            {
                case "mild":
                    examRight.ForeFootValgusId = 1;
                    break;
                case "moderate":
                    examRight.ForeFootValgusId = 2;
                    break;
                case "severe":
                    examRight.ForeFootValgusId = 3;
                    break;
            }

            switch (filteredRow["AnkleDorsiFlexionRight"].ToString().ToLower().Trim())
            {
                case "adequate":
                    examRight.AnkleId = 1;
                    break;
                case "limited":
                    examRight.AnkleId = 2;
                    break;
            }

            switch (filteredRow["GeneralFootMotionLevelRight"].ToString().ToLower().Trim())
            {
                case "normal":
                    examRight.GeneralFootMotionId = 1;
                    break;
                case "restricted":
                    examRight.GeneralFootMotionId = 2;
                    break;
                case "hyper-mobile":
                    examRight.GeneralFootMotionId = 3;
                    break;
            }

            switch (filteredRow["ArchHeightWBRight"].ToString().ToLower().Trim())
            {
                case "high":
                    examRight.ArchHeightWBId = 1;
                    break;
                case "medium":
                    examRight.ArchHeightWBId = 2;
                    break;
                case "low":
                    examRight.ArchHeightWBId = 3;
                    break;
            }

            switch (filteredRow["ArchHeightNWBRight"].ToString().ToLower().Trim())
            {
                case "high":
                    examRight.ArchHeightNWBId = 1;
                    break;
                case "medium":
                    examRight.ArchHeightNWBId = 2;
                    break;
                case "low":
                    examRight.ArchHeightNWBId = 3;
                    break;
            }

            #endregion

            #endregion

            #region Notes

            // The side records are saved first because their returned IDs become LeftId and
            // RightId of the main examination.
            exam.ScanId = scanId;
            exam.LeftId = examLeft.AddDetail();
            exam.RightId = examRight.AddDetail();
            exam.Note = filteredRow["Notes"].ToString();
            // The source complaint code is translated through mappingChiefComplaint, e.g. 25
            // becomes 1. A code outside the table or a null value throws, after both side records
            // have already been saved.
            exam.ChiefComplaintId = mappingChiefComplaint[Convert.ToInt32(filteredRow["ChiefComplaint"])];

            #endregion

            // Only the main record's Add result decides success; the side inserts are not checked.
            return exam.Add() ? ImportResult.Succeded : ImportResult.Error;
        }

        /// <summary>
        /// Source chief complaint code to target chief complaint ID. 0 maps to itself, and the
        /// other 25 source codes 1 to 25 each map to a different target ID from 1 to 25.
        /// </summary>
        private Dictionary<int, int> mappingChiefComplaint = new Dictionary<int, int>
                                                                 {
                                                                     {0,0},
                                                                     {25, 1},
                                                                     {16, 2},
                                                                     {6, 3},
                                                                     {15, 4},
                                                                     {14, 5},
                                                                     {19, 6},
                                                                     {8, 7},
                                                                     {18, 8},
                                                                     {17, 9},
                                                                     {2, 10},
                                                                     {21, 11},
                                                                     {11, 12},
                                                                     {20, 13},
                                                                     {13, 14},
                                                                     {4, 15},
                                                                     {3, 16},
                                                                     {5, 17},
                                                                     {22, 18},
                                                                     {10, 19},
                                                                     {9, 20},
                                                                     {7, 21},
                                                                     {24, 22},
                                                                     {23, 23},
                                                                     {1, 24},
                                                                     {12, 25}
                                                                 };

        /// <summary>
        /// Fun_GetDate Method from GS workflow
        /// </summary>
        /// <param name="row">DataRow</param>
        /// <param name="fieldName">field name</param>
        /// <param name="defaultResult">default result</param>
        /// <param name="utcOffset"></param>
        /// <returns>DateTime value</returns>
        private DateTime GetDateFromDb(DataRow row, string fieldName, DateTime defaultResult, int utcOffset = 0)
        {
            // Same conversion as GsScan.GetDateFromDb: seconds since 1904-01-01 minus utcOffset. A
            // stored 18000 with the default offset 0 gives 1904-01-01 05:00.
            if (row[fieldName] != null && row[fieldName] != DBNull.Value)
            {
                long daysFrom = Convert.ToInt64(row[fieldName]) - utcOffset;
                var epochStart = new DateTime(1904, 1, 1);
                return epochStart.AddSeconds(daysFrom);
            }
            return defaultResult;
        }

        /// <summary>
        /// Finds an existing target patient for duplicate detection and returns its patient and
        /// doctor IDs, or empty strings when none matches.
        /// </summary>
        private void FindPatientParameters(string firstName, string lastName, DateTime dob, out string patientId, out string doctorId)
        {
            patientId = doctorId = string.Empty;
            // Names match as substrings through LIKE '%...%', with single quotes doubled so names
            // such as O'Neil work. The birth date matches on year, month and day joined without
            // padding, e.g. 1980-03-07 gives '198037'.
            DataTable dt =
                HelperDAC.GetTable(
                    string.Format(
                        "SELECT PatientId, DoctorId FROM Patient WHERE FirstName Like '%{0}%' AND LastName Like '%{1}%' AND CONCAT(year(DOB), month(DOB), day(DOB))='{2}{3}{4}' ORDER BY LastName",
                        firstName.Replace("'", "''"), lastName.Replace("'", "''"),
                        dob.Year, dob.Month, dob.Day));
            // Without a match both outputs keep the empty strings set above, which ImportPatient
            // checks for.
            if (dt.Rows.Count == 0) return;
            // When several patients match, the first one ordered by last name is used.
            patientId = dt.Rows[0]["PatientId"].ToString().Trim();
            doctorId = dt.Rows[0]["DoctorId"].ToString().Trim();
        }

        /// <summary>
        /// OnStatusUpdate method
        /// </summary>
        /// <param name="message"></param>
        private void OnStatusUpdate(string message)
        {
            // Status messages are dropped when no callback was given.
            if (_onStatusUpdate != null)
            {
                _onStatusUpdate(message);
            }
        }

        /// <summary>
        /// Log messages go to the event callback, which only the three-argument constructor sets.
        /// </summary>
        private void OnLog(string message)
        {
            if (_onEventUpdate != null)
            {
                _onEventUpdate(message);
            }
        }

        private void OnLog(Exception ex)
        {
            // The type is compared exactly, so only ScanDataMissingException itself is kept out of
            // the log.
            if (ex.GetType() != typeof(ScanDataMissingException))
                OnLog(ex.Message);
        }

        private void OnLog(string message, Exception ex)
        {
        }

        #endregion

        /// <summary>
        /// Releases the two source tables by reference; the scan list, cache and analyzer are left
        /// alone.
        /// </summary>
        public void Dispose()
        {
            _dtSqlLightPatients = null;
            _dtSqlLightExaminationFindings = null;
        }



        /// <summary>
        /// Returns the same target shoe size table that ImportPatient reads for its matching.
        /// </summary>
        public DataTable GetTcsShoeSizes()
        {
            return HelperDAC.GetTable("spShoeSizeSelectAll");
        }


        /// <summary>
        /// Adds one cache entry per source patient ID; gsId must be numeric or Convert.ToInt32
        /// throws.
        /// </summary>
        private void UpdateImportedPatientsCache(string gsId, string tcsId, string doctorId, string firstName, string lastName)
        {
            int gsIdInt = Convert.ToInt32(gsId);
            // The first entry for an ID wins, so a later row with the same source ID cannot change
            // the target patient.
            if (_importedPatientCache.ContainsKey(gsIdInt)) return;
            var patientData = new ImportedPatient
            {
                FirstName = firstName,
                LastName = lastName,
                GsPatientId = gsIdInt,
                TcsPatientId = tcsId,
                TcsDoctorId = doctorId,
            };

            // Detail IDs come from the map built in FilterDataSet; patients without an entry keep
            // null and get no scans.
            if (_patientScans.ContainsKey(patientData.GsPatientId))
            {
                patientData.DetailIds = _patientScans[patientData.GsPatientId];
            }
            _importedPatientCache.Add(patientData.GsPatientId, patientData);
        }
    }
}

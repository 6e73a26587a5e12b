/*
 * Reads and deletes patient and scan data through HelperDAC, passing SQL text built by string
 * formatting. Login looks up an active user. The query methods pick patient ids by the kinds of
 * scans they have. The delete methods remove a scan's bundle of child rows, then the scan itself.
 * DeletePatientImportedScans runs DeleteBundle once per type-1 scan, and DeleteBundle skips any
 * scan that an Order refers to.
 */
namespace GSImportController.DataAccess
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SQLite;
    using System.Linq;
    using System.Text;

    using GSImportController.Model;
    using GaitPlate;
    using System.Windows;
    public class ObdavioDbService
    {
        public User Login(string userName, string password)
        {
            // The user name is upper-cased before the match, but the password is compared as
            // given. Only rows with DeletionCode 0 can match.
            DataTable dt = HelperDAC.GetTable(string.Format("SELECT * FROM [user] WHERE DeletionCode=0 AND UserName='{0}' AND Password='{1}'", EscapeSql(userName.ToUpper()), EscapeSql(password)));
            if (dt != null && dt.Rows.Count > 0)
            {
                // Only the first matching row is used. Null is returned when nothing matches.
                User user = new User() 
                { 
                    UserId = dt.Rows[0]["UserId"].ToString(),
                    FirstName = dt.Rows[0]["FirstName"].ToString(),
                    LastName = dt.Rows[0]["LastName"].ToString(),
                    AccessType = dt.Rows[0]["AccessType"].ToString(),
                    Salutation = dt.Rows[0]["Salutation"].ToString()
                };
                return user;
            }
            return null;
        }

        private static string EscapeSql(string value)
        {
            // Doubles each single quote so that a value such as O'Neil stays inside the quoted SQL
            // literal. Null passes through unchanged.
            return value == null ? null : value.Replace("'", "''");
        }

        public int DeletePatientImportedScans(Guid patientId)
        {
            int result = 0;
            DataTable dtScan = HelperDAC.GetTable(string.Format("SELECT ScanId FROM Scan WHERE ScanTypeId=1 AND PatientId='{0}'", patientId));
            if (dtScan.Rows.Count > 0)
            {
                // Each pass overwrites result. The method therefore returns the count from the
                // last DeleteBundle call, or 0 when the patient has no type-1 scans.
                foreach (DataRow row in dtScan.Rows)
                {
                    result = DeleteBundle(new Guid(row["ScanId"].ToString()));
                }
                return result;
            }
            return result;
        }
        public List<Guid> GetPatientIdsFromOldGS(bool oldPatientOnly)
        {
            

            StringBuilder sbSQL = new StringBuilder();

            sbSQL.Append("WITH PivotTable AS (SELECT PatientID, [1] AS [Old],[2] AS [New] ");
            sbSQL.Append("FROM ");
            // The LEFT JOIN keeps patients with no scans, who then get 0 in both pivot columns.
            sbSQL.Append("(SELECT p.PatientID, ScanTypeId FROM dbo.Patient P LEFT JOIN Scan s ON P.PatientId = s.PatientId) AS Src ");
            sbSQL.Append("PIVOT (");
            // PIVOT counts each patient's scans per ScanTypeId. Type 1 becomes the Old column and
            // type 2 the New column.
            sbSQL.Append("count(ScanTypeId) ");
            
            sbSQL.Append("for ScanTypeId IN ([1], [2])");
            sbSQL.Append(") AS ppp");
            sbSQL.Append(")");
            // For example, a patient with two type-1 scans and no type-2 scans has Old=2 and
            // New=0. That patient is returned only when oldPatientOnly is true.
            if(oldPatientOnly)
                sbSQL.Append("SELECT * FROM PivotTable WHERE [Old] > 0 AND [New] = 0");
            else
                sbSQL.Append("SELECT * FROM PivotTable WHERE [Old] > 0 AND [New] > 0");
            // Patients that appear in Order are dropped in both cases.
            sbSQL.Append(" and PatientId not in (select PatientId from [Order])");


            return HelperDAC.GetTable(sbSQL.ToString()).Rows.Cast<DataRow>().Select(row => new Guid(row["PatientID"].ToString())).ToList();
        }

        public List<Guid> GetPatientIdsFromOldGSWithoutScans()
        {


            StringBuilder sbSQL = new StringBuilder();
            sbSQL.Append("SELECT PatientID ");
            sbSQL.Append("FROM Patient ");
            // Selects patients that have no Scan rows and a null TDate.
            sbSQL.Append("where PatientID not in (select PatientID from Scan) and TDate is null");
           

            return HelperDAC.GetTable(sbSQL.ToString()).Rows.Cast<DataRow>().Select(row => new Guid(row["PatientID"].ToString())).ToList();
        }
        public int DeletePatients(Guid patientID)
        {
            return HelperDAC.ExecTextCommand(string.Format("DELETE FROM Patient WHERE patientID='{0}';",patientID ));
        }

        public int DeleteBundle(Guid scanId)
        {
            string cmdTxt = string.Format("SELECT count(*) FROM [Order] WHERE ScanId='{0}'", scanId);
            DataTable dt = HelperDAC.GetTable(cmdTxt);
            // A scan that any Order refers to is left untouched, and 0 is returned.
            if (Convert.ToInt32(dt.Rows[0][0]) > 0)
            {
                return 0;
            }
            else
            {
                StringBuilder sb = new StringBuilder();
                //Delete GaitScanDetail
                cmdTxt = string.Format("SELECT [Left], [Right], [Static] FROM GaitScan WHERE ScanId='{0}'", scanId);
                DataTable dtGaitScan = HelperDAC.GetTable(cmdTxt);
                if (dtGaitScan.Rows.Count > 0)
                {
                    if (dtGaitScan.Rows[0]["Left"] != DBNull.Value)
                    {
                        sb.AppendFormat("DELETE FROM GaitScanDetail WHERE Id='{0}';", dtGaitScan.Rows[0]["Left"]);
                    }
                    if (dtGaitScan.Rows[0]["Right"] != DBNull.Value)
                    {
                        sb.AppendFormat("DELETE FROM GaitScanDetail WHERE Id='{0}';", dtGaitScan.Rows[0]["Right"]);
                    }
                    if (dtGaitScan.Rows[0]["Static"] != DBNull.Value)
                    {
                        sb.AppendFormat("DELETE FROM GaitScanDetail WHERE Id='{0}';", dtGaitScan.Rows[0]["Static"]);
                    }
                }

                //Delete ExaminationDetail
                cmdTxt = string.Format("SELECT [LeftId], [RightId] FROM Examination WHERE ScanId='{0}'", scanId);
                DataTable dtExamination = HelperDAC.GetTable(cmdTxt);
                if (dtExamination.Rows.Count > 0)
                {
                    if (dtExamination.Rows[0]["LeftId"] != DBNull.Value)
                    {
                        sb.AppendFormat("DELETE FROM ExaminationDetails WHERE Id='{0}';", dtExamination.Rows[0]["LeftId"]);
                    }
                    if (dtExamination.Rows[0]["RightId"] != DBNull.Value)
                    {
                        sb.AppendFormat("DELETE FROM ExaminationDetails WHERE Id='{0}';", dtExamination.Rows[0]["RightId"]);
                    }
                }

                // Child rows are queued ahead of the Scan row, so the parent is deleted last.
                sb.AppendFormat("DELETE FROM Examination WHERE ScanId='{0}';", scanId);
                sb.AppendFormat("DELETE FROM GaitReport WHERE ScanId='{0}';", scanId);
                sb.AppendFormat("DELETE FROM GaitScan WHERE ScanId='{0}';", scanId);
                sb.AppendFormat("DELETE FROM ScanImage WHERE ScanId='{0}';", scanId);
                sb.AppendFormat("DELETE FROM Scan WHERE ScanId='{0}';", scanId);

                // All queued statements go to the database as one command text, and its result is
                // returned.
                return HelperDAC.ExecTextCommand(sb.ToString());
            }
        }
    }
}

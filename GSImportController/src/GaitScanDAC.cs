/*
 * GaitScanDAC maps GaitScanInfo fields onto stored-procedure parameters and back. Most methods
 * build a parameter array, pass it to HelperDAC and return its count or DataSet unchanged. The
 * inserts and SelectOne build a SqlCommand through HelperDAC.CreateCommand instead and open its
 * Connection directly, so they depend on that helper attaching a connection. Each of them closes
 * its reader and the connection in a finally block. Ids travel as strings of up to 50 characters
 * (NVarChar 50) throughout.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using GSImportController.DataAccess;

namespace GSImportController.Model
{
	public class GaitScanDAC : GaitScanInfo
	{
		/// <summary>
		/// Used only by SelectOne, which opens it and closes it in its own finally block.
		/// </summary>
		private SqlDataReader dreader;

		public GaitScanDAC()
		{
		}

		public GaitScanDAC(GaitScanInfo info)
			: base(info)
		{
		}

		public string InsertDetailOne()
		{
			string result = "";
			SqlDataReader sqlDataReader = null;
			SqlCommand sqlCommand = new SqlCommand();
			HelperDAC.CreateCommand(sqlCommand, "spGaitScanDetailInsertOne");
			sqlCommand.Parameters.Add("@Direction", SqlDbType.NVarChar, 10).Value = Direction;
			sqlCommand.Parameters.Add("@ScannedData", SqlDbType.NText).Value = ScannedRawData;
			sqlCommand.Parameters.Add("@ProtocolId", SqlDbType.SmallInt).Value = ProtocolId;
			sqlCommand.Parameters.Add("@CreatedDate", SqlDbType.DateTime).Value = CreatedDate;
			SqlParameter sqlParameter = new SqlParameter("@Id", SqlDbType.NVarChar, 50);
			sqlParameter.Direction = ParameterDirection.Output;
			sqlCommand.Parameters.Add(sqlParameter);
			try
			{
				sqlCommand.Connection.Open();
				// ExecuteReader is used, but output parameter values are set in full only once the
				// reader is closed. The reader is therefore closed before sqlParameter.Value is
				// read.
				sqlDataReader = sqlCommand.ExecuteReader();
				sqlDataReader.Close();
				result = sqlParameter.Value.ToString();
				return result;
			}
			catch (Exception)
			{
				return "";
			}
			finally
			{
				// Runs on success and on failure. The reader can still be open here only if an
				// exception came between ExecuteReader and Close.
				if (sqlDataReader != null)
				{
					if (!sqlDataReader.IsClosed)
					{
						sqlDataReader.Close();
					}
				}
				sqlCommand.Connection.Close();
			}
		}

		public int UpdateDetailOne()
		{
			SqlParameter[] parameterValues = new SqlParameter[2]
			{
				new SqlParameter("@Id", SqlDbType.NVarChar, 50),
				new SqlParameter("@ProtocolId", SqlDbType.SmallInt)
			};
			parameterValues[0].Value = Static;
			parameterValues[1].Value = ProtocolId;
			return HelperDAC.ExecSPNonQueryWithParameters("spGaitScanDetailUpdateOne", parameterValues);
		}

		/// <summary>
		/// The row key comes from the Id argument, not from any property; only ScannedRawData is
		/// written.
		/// </summary>
		public int UpdateDataOne(string Id)
		{
			SqlParameter[] parameterValues = new SqlParameter[2]
			{
				new SqlParameter("@Id", SqlDbType.NVarChar, 50),
				new SqlParameter("@ScannedData", SqlDbType.NText)
			};
			parameterValues[0].Value = Id;
			parameterValues[1].Value = ScannedRawData;
			return HelperDAC.ExecSPNonQueryWithParameters("spGaitScanDataUpdateOne", parameterValues);
		}

		public string InsertOne14()
		{
			string result = "";
			SqlDataReader sqlDataReader = null;
			SqlCommand sqlCommand = new SqlCommand();
			HelperDAC.CreateCommand(sqlCommand, "spGaitScanInsertOne14");
			sqlCommand.Parameters.Add("@DoctorId", SqlDbType.NVarChar, 50).Value = DoctorId;
			sqlCommand.Parameters.Add("@PatientId", SqlDbType.NVarChar, 50).Value = PatientId;
			sqlCommand.Parameters.Add("@Left", SqlDbType.NVarChar, 50).Value = Left;
			sqlCommand.Parameters.Add("@Right", SqlDbType.NVarChar, 50).Value = Right;
			sqlCommand.Parameters.Add("@Static", SqlDbType.NVarChar, 50).Value = Static;
			sqlCommand.Parameters.Add("@Date", SqlDbType.DateTime).Value = CreatedDate;
			sqlCommand.Parameters.Add("@SavedScanSet", SqlDbType.Int).Value = (int)SavedScanSet;
			SqlParameter sqlParameter = new SqlParameter("@ScanId", SqlDbType.NVarChar, 50);
			sqlParameter.Direction = ParameterDirection.Output;
			sqlCommand.Parameters.Add(sqlParameter);
			try
			{
				sqlCommand.Connection.Open();
				sqlDataReader = sqlCommand.ExecuteReader();
				sqlDataReader.Close();
				result = sqlParameter.Value.ToString();
				return result;
			}
			catch (Exception)
			{
				// throw; rethrows the original exception with its stack trace intact, and the
				// finally block still closes the reader and the connection.
				throw;
			}
			finally
			{
				if (sqlDataReader != null)
				{
					if (!sqlDataReader.IsClosed)
					{
						sqlDataReader.Close();
					}
				}
				sqlCommand.Connection.Close();
			}
		}

		public string InsertOne()
		{
			string result = "";
			SqlDataReader sqlDataReader = null;
			SqlCommand sqlCommand = new SqlCommand();
			HelperDAC.CreateCommand(sqlCommand, "spGaitScanInsertOne");
			sqlCommand.Parameters.Add("@DoctorId", SqlDbType.NVarChar, 50).Value = DoctorId;
			sqlCommand.Parameters.Add("@PatientId", SqlDbType.NVarChar, 50).Value = PatientId;
			sqlCommand.Parameters.Add("@Left", SqlDbType.NVarChar, 50).Value = Left;
			sqlCommand.Parameters.Add("@Right", SqlDbType.NVarChar, 50).Value = Right;
			sqlCommand.Parameters.Add("@Static", SqlDbType.NVarChar, 50).Value = Static;
			sqlCommand.Parameters.Add("@Date", SqlDbType.DateTime).Value = CreatedDate;
			SqlParameter sqlParameter = new SqlParameter("@ScanId", SqlDbType.NVarChar, 50);
			sqlParameter.Direction = ParameterDirection.Output;
			sqlCommand.Parameters.Add(sqlParameter);
			try
			{
				sqlCommand.Connection.Open();
				sqlDataReader = sqlCommand.ExecuteReader();
				sqlDataReader.Close();
				result = sqlParameter.Value.ToString();
				return result;
			}
			catch (Exception)
			{
				throw;
			}
			finally
			{
				if (sqlDataReader != null)
				{
					if (!sqlDataReader.IsClosed)
					{
						sqlDataReader.Close();
					}
				}
				sqlCommand.Connection.Close();
			}
		}

		/// <summary>
		/// Sends only the four pain and callus text fields of the scan identified by ScanId; no
		/// other field is passed.
		/// </summary>
		public int UpdateOne()
		{
			SqlParameter[] parameterValues = new SqlParameter[5]
			{
				new SqlParameter("@ScanId", SqlDbType.NVarChar, 50),
				new SqlParameter("@LeftPain", SqlDbType.NText),
				new SqlParameter("@RightPain", SqlDbType.NText),
				new SqlParameter("@LeftCallus", SqlDbType.NText),
				new SqlParameter("@RightCallus", SqlDbType.NText)
			};
			parameterValues[0].Value = ScanId;
			parameterValues[1].Value = LeftPain;
			parameterValues[2].Value = RightPain;
			parameterValues[3].Value = LeftCallus;
			parameterValues[4].Value = RightCallus;
			return HelperDAC.ExecSPNonQueryWithParameters("spGaitScanUpdateOne", parameterValues);
		}

		public int DeleteOne()
		{
			SqlParameter[] parameterValues = new SqlParameter[1]
			{
				new SqlParameter("@ScanId", SqlDbType.NVarChar, 50)
			};
			parameterValues[0].Value = ScanId;
			return HelperDAC.ExecSPNonQueryWithParameters("spGaitScanDeleteOne", parameterValues);
		}

		/// <summary>
		/// Calls the same procedure as SelectOne but returns the raw DataSet instead of filling
		/// fields.
		/// </summary>
		public DataSet SelectOneDS()
		{
			SqlParameter[] parameterValues = new SqlParameter[1]
			{
				new SqlParameter("@ScanId", SqlDbType.NVarChar, 50)
			};
			parameterValues[0].Value = ScanId;
			return HelperDAC.ExecSPWithParameters("spGaitScanSelectOne", parameterValues);
		}

		/// <summary>
		/// Fills this instance from the first row returned for ScanId and returns true. It returns
		/// false when no row comes back, and any further rows are ignored.
		/// </summary>
		public bool SelectOne()
		{
			SqlCommand sqlCommand = new SqlCommand();
			HelperDAC.CreateCommand(sqlCommand, "spGaitScanSelectOne");
			sqlCommand.Parameters.Add("@ScanId", SqlDbType.NVarChar, 50).Value = ScanId;
			try
			{
				sqlCommand.Connection.Open();
				dreader = sqlCommand.ExecuteReader();
				if (dreader.Read())
				{
					// Text columns go through ToString, so a database NULL becomes an empty
					// string, not null.
					DoctorId = dreader["DoctorId"].ToString();
					PatientId = dreader["PatientId"].ToString();
					Left = dreader["Left"].ToString();
					Right = dreader["Right"].ToString();
					Static = dreader["Static"].ToString();
					LeftScannedData = dreader["LeftScannedData"].ToString();
					RightScannedData = dreader["RightScannedData"].ToString();
					StaticScannedData = dreader["StaticScannedData"].ToString();
					LeftPain = dreader["LeftPain"].ToString();
					RightPain = dreader["RightPain"].ToString();
					LeftCallus = dreader["LeftCallus"].ToString();
					RightCallus = dreader["RightCallus"].ToString();
					// A NULL protocol id falls back to 0, here and for the two that follow.
					if (dreader["LeftProtocolId"] != DBNull.Value)
					{
						LeftProtocolId = Convert.ToInt32(dreader["LeftProtocolId"]);
					}
					else
					{
						LeftProtocolId = 0;
					}
					if (dreader["RightProtocolId"] != DBNull.Value)
					{
						RightProtocolId = Convert.ToInt32(dreader["RightProtocolId"]);
					}
					else
					{
						RightProtocolId = 0;
					}
					if (dreader["StaticProtocolId"] != DBNull.Value)
					{
						StaticProtocolId = Convert.ToInt32(dreader["StaticProtocolId"]);
					}
					else
					{
						StaticProtocolId = 0;
					}
					// These two conversions have no DBNull check, so a NULL CreatedDate or Weight
					// throws and the catch below wraps it. Weight is read as a double and then
					// narrowed to float.
					CreatedDate = Convert.ToDateTime(dreader["CreatedDate"]);
					Weight = (float)Convert.ToDouble(dreader["Weight"]);
					FullName = dreader["PatientFullName"].ToString();
					Doctor = dreader["DoctorFullName"].ToString();
					USSizes = dreader["USSizes"].ToString();
					EURSizes = dreader["EURSizes"].ToString();
					UKSizes = dreader["UKSizes"].ToString();
					AUSSizes = dreader["AUSSizes"].ToString();
					ShoeSizeGender = dreader["ShoeSizeGender"].ToString();
					Gender = dreader["Gender"].ToString();
					if (dreader["IsReportUpgraded"] != DBNull.Value)
					{
						IsReportUpgraded = Convert.ToBoolean(dreader["IsReportUpgraded"]);
					}
					else
					{
						IsReportUpgraded = false;
					}
					// A NULL SavedScanSet leaves the property at the value it already held. The
					// direct cast unboxes, so the column's runtime type must be ScanBundleEnum's
					// underlying integer type, or an InvalidCastException follows.
					if (dreader["SavedScanSet"] != null && dreader["SavedScanSet"] != DBNull.Value)
					{
						SavedScanSet = (ScanBundleEnum)dreader["SavedScanSet"];
					}
					// Returning inside the try still runs finally, which closes the reader and the
					// connection before the caller gets true.
					return true;
				}
				return false;
			}
			catch (Exception ex)
			{
				// Callers receive a plain Exception that carries only the original message; the
				// original exception type and stack trace are not kept.
				throw new Exception(ex.Message);
			}
			finally
			{
				if (dreader != null)
				{
					if (!dreader.IsClosed)
					{
						dreader.Close();
					}
				}
				sqlCommand.Connection.Close();
			}
		}

		/// <summary>
		/// Lists scans for DoctorId only; no other field is sent.
		/// </summary>
		public DataSet SelectAll()
		{
			SqlParameter[] parameterValues = new SqlParameter[1]
			{
				new SqlParameter("@DoctorId", SqlDbType.NVarChar, 50)
			};
			parameterValues[0].Value = DoctorId;
			return HelperDAC.ExecSPWithParameters("spGaitScanSelectAll", parameterValues);
		}

		/// <summary>
		/// The same kind of listing, filtered by PatientId through its own procedure.
		/// </summary>
		public DataSet SelectAllByPatient()
		{
			SqlParameter[] parameterValues = new SqlParameter[1]
			{
				new SqlParameter("@PatientId", SqlDbType.NVarChar, 50)
			};
			parameterValues[0].Value = PatientId;
			return HelperDAC.ExecSPWithParameters("spGaitScanSelectAllByPatientId", parameterValues);
		}

		/// <summary>
		/// Keyed by ScanId; GaitScan.ReportUpgraded turns a positive result into true.
		/// </summary>
		public int ReportUpgraded()
		{
			SqlParameter[] parameterValues = new SqlParameter[1]
			{
				new SqlParameter("@ScanId", SqlDbType.NVarChar, 50)
			};
			parameterValues[0].Value = ScanId;
			return HelperDAC.ExecSPNonQueryWithParameters("spGaitScanReportUpgradedOne", parameterValues);
		}
	}
}

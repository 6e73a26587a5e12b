/*
 * ScanImageDAC turns a ScanImageInfo into stored-procedure calls through HelperDAC. Each method
 * builds a SqlParameter array, sets each Value from the matching property and returns HelperDAC's
 * count or DataSet unchanged. ScanId is the key for the insert, the delete and both per-scan
 * selects, and SelectAll takes no parameters.
 */
using System.Data;
using System.Data.SqlClient;
using GSImportController.DataAccess;

namespace GSImportController.Model
{
	public class ScanImageDAC : ScanImageInfo
	{
		public ScanImageDAC()
		{
		}

		/// <summary>
		/// Filled from info by the base constructor's reflection Clone, so every property value,
		/// including each byte array reference, comes from info.
		/// </summary>
		public ScanImageDAC(ScanImageInfo info)
			: base(info)
		{
		}

		/// <summary>
		/// Sends ScanId and all nineteen image arrays in one insert. Names and values are paired by
		/// array index: entry i of the initializer must match parameterValues[i]. A new image
		/// column therefore needs a larger array, a new entry and a new assignment at the same
		/// index. The image parameters use SqlDbType.Image to carry binary data.
		/// </summary>
		public int InsertOne()
		{
			SqlParameter[] parameterValues = new SqlParameter[20]
			{
				new SqlParameter("@ScanId", SqlDbType.NVarChar, 50),
				new SqlParameter("@LeftImage", SqlDbType.Image),
				new SqlParameter("@RightImage", SqlDbType.Image),
				new SqlParameter("@LeftImageWGL", SqlDbType.Image),
				new SqlParameter("@RightImageWGL", SqlDbType.Image),
				new SqlParameter("@LeftImageWPC", SqlDbType.Image),
				new SqlParameter("@RightImageWPC", SqlDbType.Image),
				new SqlParameter("@LeftZoneImage", SqlDbType.Image),
				new SqlParameter("@RightZoneImage", SqlDbType.Image),
				new SqlParameter("@LeftChartImage", SqlDbType.Image),
				new SqlParameter("@RightChartImage", SqlDbType.Image),
				new SqlParameter("@LeftActualImage", SqlDbType.Image),
				new SqlParameter("@RightActualImage", SqlDbType.Image),
				new SqlParameter("@LeftActualImageWPC", SqlDbType.Image),
				new SqlParameter("@RightActualImageWPC", SqlDbType.Image),
				new SqlParameter("@StaticImage", SqlDbType.Image),
				new SqlParameter("@RightImageWGA", SqlDbType.Image),
				new SqlParameter("@LeftImageWGA", SqlDbType.Image),
				new SqlParameter("@RightImageAll", SqlDbType.Image),
				new SqlParameter("@LeftImageAll", SqlDbType.Image)
			};
			parameterValues[0].Value = ScanId;
			parameterValues[1].Value = LeftImage;
			parameterValues[2].Value = RightImage;
			parameterValues[3].Value = LeftImageWGL;
			parameterValues[4].Value = RightImageWGL;
			parameterValues[5].Value = LeftImageWPC;
			parameterValues[6].Value = RightImageWPC;
			parameterValues[7].Value = LeftZoneImage;
			parameterValues[8].Value = RightZoneImage;
			parameterValues[9].Value = LeftChartImage;
			parameterValues[10].Value = RightChartImage;
			parameterValues[11].Value = LeftActualImage;
			parameterValues[12].Value = RightActualImage;
			parameterValues[13].Value = LeftActualImageWPC;
			parameterValues[14].Value = RightActualImageWPC;
			parameterValues[15].Value = StaticImage;
			parameterValues[16].Value = RightImageWGA;
			parameterValues[17].Value = LeftImageWGA;
			parameterValues[18].Value = RightImageAll;
			parameterValues[19].Value = LeftImageAll;
			return HelperDAC.ExecSPNonQueryWithParameters("spScanImageInsertOne", parameterValues);
		}

		public int UpdateOne()
		{
			return 0;
		}

		public int DeleteOne()
		{
			SqlParameter[] parameterValues = new SqlParameter[1]
			{
				new SqlParameter("@ScanId", SqlDbType.NVarChar, 50)
			};
			parameterValues[0].Value = ScanId;
			return HelperDAC.ExecSPNonQueryWithParameters("spScanImageDeleteOne", parameterValues);
		}

		public DataSet SelectOne()
		{
			SqlParameter[] parameterValues = new SqlParameter[1]
			{
				new SqlParameter("@ScanId", SqlDbType.NVarChar, 50)
			};
			parameterValues[0].Value = ScanId;
			return HelperDAC.ExecSPWithParameters("spScanImageSelectOne", parameterValues);
		}

		/// <summary>
		/// No filter: passes null instead of a parameter array.
		/// </summary>
		public DataSet SelectAll()
		{
			return HelperDAC.ExecSPWithParameters("spScanImageSelectAll", null);
		}

		/// <summary>
		/// Keyed by ScanId like SelectOne, but it calls a separate procedure.
		/// </summary>
		public DataSet SelectLeft_RightImagesByScanId()
		{
			SqlParameter[] parameterValues = new SqlParameter[1]
			{
				new SqlParameter("@ScanId", SqlDbType.NVarChar, 50)
			};
			parameterValues[0].Value = ScanId;
			return HelperDAC.ExecSPWithParameters("spSelectLeft_RightImagesByScanId", parameterValues);
		}
	}
}

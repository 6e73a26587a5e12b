/*
 * GaitScan is the object callers work with for a scan record. Each instance method builds a fresh
 * GaitScanDAC from this object and makes one stored-procedure call through it, so the fields that
 * call needs must be set first. Methods that return bool report whether the DAC returned a
 * positive count, and the inserts hand back the new id as a string. Load is the only method that
 * brings data back into this object, through Clone, after a successful SelectOne.
 */
using System;
using System.Data;

namespace GSImportController.Model
{
	public class GaitScan : GaitScanInfo
	{
		public GaitScan()
		{
		}

		/// <summary>
		/// Static shortcut: it sets only the four detail fields on a new instance and inserts them.
		/// The result is the id from InsertDetailOne, or an empty string if that insert failed.
		/// </summary>
		public static string SaveDetails(string scannedData, string direction, int protocolId, DateTime createdDate)
		{
			GaitScan gaitScan = new GaitScan();
			gaitScan.ScannedRawData = scannedData;
			gaitScan.Direction = direction;
			gaitScan.ProtocolId = protocolId;
			gaitScan.CreatedDate = createdDate;
			return gaitScan.AddDetail();
		}

		public string AddDetail()
		{
			GaitScanDAC gaitScanDAC = new GaitScanDAC(this);
			return gaitScanDAC.InsertDetailOne();
		}

		public bool ModifyDetail()
		{
			GaitScanDAC gaitScanDAC = new GaitScanDAC(this);
			if (gaitScanDAC.UpdateDetailOne() > 0)
			{
				return true;
			}
			return false;
		}

		public bool ModifyData(string Id)
		{
			GaitScanDAC gaitScanDAC = new GaitScanDAC(this);
			if (gaitScanDAC.UpdateDataOne(Id) > 0)
			{
				return true;
			}
			return false;
		}

		public string Add()
		{
			GaitScanDAC gaitScanDAC = new GaitScanDAC(this);
			return gaitScanDAC.InsertOne();
		}

		public bool Modify()
		{
			GaitScanDAC gaitScanDAC = new GaitScanDAC(this);
			if (gaitScanDAC.UpdateOne() > 0)
			{
				return true;
			}
			return false;
		}

		public bool Remove()
		{
			GaitScanDAC gaitScanDAC = new GaitScanDAC(this);
			if (gaitScanDAC.DeleteOne() > 0)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns false and calls no Clone when no row matches ScanId, so this object's fields are
		/// left as they were.
		/// </summary>
		public bool Load()
		{
			GaitScanDAC gaitScanDAC = new GaitScanDAC(this);
			if (gaitScanDAC.SelectOne())
			{
				Clone(gaitScanDAC);
				return true;
			}
			return false;
		}

		public DataSet LoadDS()
		{
			GaitScanDAC gaitScanDAC = new GaitScanDAC(this);
			return gaitScanDAC.SelectOneDS();
		}

		public DataSet LoadAll()
		{
			GaitScanDAC gaitScanDAC = new GaitScanDAC(this);
			return gaitScanDAC.SelectAll();
		}

		public DataSet LoadAllByPatient()
		{
			GaitScanDAC gaitScanDAC = new GaitScanDAC(this);
			return gaitScanDAC.SelectAllByPatient();
		}

		public bool ReportUpgraded()
		{
			GaitScanDAC gaitScanDAC = new GaitScanDAC(this);
			if (gaitScanDAC.ReportUpgraded() > 0)
			{
				return true;
			}
			return false;
		}
	}
}

/*
 * ScanImage is the object callers use for a scan's stored images. Each method creates a
 * ScanImageDAC from this instance and returns its result, turning positive counts into true and
 * passing DataSets straight through. Add, Remove, Load and LoadLeft_RightImagesByScanID all key on
 * ScanId, while LoadAll needs no field set.
 */
using System.Data;

namespace GSImportController.Model
{
	public class ScanImage : ScanImageInfo
	{
		public ScanImage()
		{
		}

		public ScanImage(ScanImageInfo info)
		{
			Clone(info);
		}

		public bool Add()
		{
			ScanImageDAC scanImageDAC = new ScanImageDAC(this);
			if (scanImageDAC.InsertOne() > 0)
			{
				return true;
			}
			return false;
		}

		public bool Modify()
		{
			ScanImageDAC scanImageDAC = new ScanImageDAC(this);
			if (scanImageDAC.UpdateOne() > 0)
			{
				return true;
			}
			return false;
		}

		public bool Remove()
		{
			ScanImageDAC scanImageDAC = new ScanImageDAC(this);
			if (scanImageDAC.DeleteOne() > 0)
			{
				return true;
			}
			return false;
		}

		public DataSet Load()
		{
			ScanImageDAC scanImageDAC = new ScanImageDAC(this);
			return scanImageDAC.SelectOne();
		}

		public DataSet LoadAll()
		{
			ScanImageDAC scanImageDAC = new ScanImageDAC(this);
			return scanImageDAC.SelectAll();
		}

		public DataSet LoadLeft_RightImagesByScanID()
		{
			ScanImageDAC scanImageDAC = new ScanImageDAC(this);
			return scanImageDAC.SelectLeft_RightImagesByScanId();
		}
	}
}

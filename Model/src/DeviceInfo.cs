/*
 * Serializable record of one device's ids, name, XML text, license, expiry date and type code,
 * each kept in a private field behind a plain get/set property. The copy constructor and Clone
 * copy every public property by reflection.
 */
namespace Model
{
	using System;
	using System.Reflection;

	[Serializable()]
	public class DeviceInfo
	{
		//constructor
		public DeviceInfo() {}

		public DeviceInfo( DeviceInfo info ) 
		{ Clone( info ); }
		/// <summary>
		/// Reads each public property of this runtime type from info and writes it here. info must
		/// be non-null and of this type or a subtype, or GetValue throws TargetException.
		/// </summary>
		public void Clone( DeviceInfo info ) 
		{
            foreach (PropertyInfo item in GetType().GetProperties())
            {
                item.SetValue(this, item.GetValue(info, null), null);
            }		
		}

		//fields
		string _DeviceId;
        string _SerialNumber;
        string _AccountNo;
		string _DeviceName;
		string _DeviceXML;
		string _License;
		/// <summary>
		/// Starts at DateTime.MinValue, and _DeviceType at 0, until set.
		/// </summary>
		DateTime _ExpireDate;
		int _DeviceType;

		//properties 
		public string DeviceId
		{
			get{ return _DeviceId; }
			set{ _DeviceId = value; }
		}
		public string DeviceName
		{
			get{ return _DeviceName; }
			set{ _DeviceName = value; }
		}
		public string DeviceXML
		{
			get{ return _DeviceXML; }
			set{ _DeviceXML = value; }
		}
		public string SerialNumber
		{
			get{ return _SerialNumber; }
			set{ _SerialNumber = value; }
		}
        public string AccountNo
        {
            get { return _AccountNo; }
            set { _AccountNo = value; }
        }
		public string License
		{
			get{ return _License; }
			set{ _License = value; }
		}
		public int DeviceType
		{
			get{ return _DeviceType; }
			set{ _DeviceType = value; }
		}
		public DateTime ExpireDate
		{
			get{ return _ExpireDate; }
			set{ _ExpireDate = value; }
		}


	}
	
}

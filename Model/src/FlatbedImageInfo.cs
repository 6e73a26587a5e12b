/*
 * Serializable record of one flatbed image with its ScanId, direction, format, creation date and
 * raw bytes. Clone copies it property by property through reflection.
 */
namespace Model
{
	using System;
	using System.Reflection;

	[Serializable()]
	public class FlatbedImageInfo
	{
		//constructor
		public FlatbedImageInfo() {}

		public FlatbedImageInfo( FlatbedImageInfo info ) 
		{ Clone( info ); }
		/// <summary>
		/// Shallow copy: afterwards Image refers to the same byte array, so writing into it through
		/// one object changes the other.
		/// </summary>
		public void Clone( FlatbedImageInfo info ) 
		{
            foreach (PropertyInfo item in GetType().GetProperties())
            {
                item.SetValue(this, item.GetValue(info, null), null);
            }		
		}

		//fields
		string _ScanId;
		string _Id;
		string _Direction;
        string _Format;
		DateTime _CreatedDate;
		byte[] _Image;
        
		//properties 
		public string ScanId
		{
			get{ return _ScanId; }
			set{ _ScanId = value; }
		}
        public string Format
        {
            get { return _Format; }
            set { _Format = value; }
        }
		public string Id
		{
			get{ return _Id; }
			set{ _Id = value; }
		}
		
		public string Direction
		{
			get{ return _Direction; }
			set{ _Direction = value; }
		}		

		public DateTime CreatedDate
		{
			get{ return _CreatedDate; }
			set{ _CreatedDate = value; }
		}

		/// <summary>
		/// Null until set; any byte array is accepted, with no check against Format.
		/// </summary>
		public byte[] Image
		{
			get{ return _Image; }
			set{ _Image = value; }
		}	


	}	
}

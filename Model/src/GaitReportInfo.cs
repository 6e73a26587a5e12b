/*
 * Serializable record of one gait row for a ScanId and Direction, holding timing and impulse
 * values, each with a matching color string. Values are kept as text, and nothing here parses them
 * or ties a color to its value. Clone copies every public property by reflection.
 */
namespace Model
{
	using System;
	using System.Reflection;

	[Serializable()]
	public class GaitReportInfo
	{
		//constructor
		public GaitReportInfo() {}

		public GaitReportInfo( GaitReportInfo info ) 
		{ Clone( info ); }
		/// <summary>
		/// Reflection copy of each public property; info must be non-null. GetProperties returns
		/// properties in no fixed order, which doesn't matter here because each property writes
		/// only its own field.
		/// </summary>
		public void Clone( GaitReportInfo info ) 
		{
            foreach (PropertyInfo item in GetType().GetProperties())
            {
                item.SetValue(this, item.GetValue(info, null), null);
            }		
		}

		#region Fields
		string _Id;
		string _ScanId;
		string _Direction;
		/// <summary>
		/// Times and impulse are strings, so comparing them compares text: in an ordinal comparison
		/// "9" sorts after "10".
		/// </summary>
		string _StartTime;
		string _EndTime;
		string _TotalTime;
		string _PeakTime;
		string _Impulse;

		/// <summary>
		/// Color values are free text, set separately from the values they sit beside.
		/// </summary>
		string _StartTimeColor;
		string _EndTimeColor;
		string _TotalTimeColor;
		string _PeakTimeColor;
        string _ImpulseColor;

		/// <summary>
		/// Both ints start at 0 on a new instance.
		/// </summary>
		int _CategoryId;
		int _ZoneId;
		#endregion

		#region Properties
		public string Id
		{
			get{ return _Id; }
			set{ _Id = value; }
		}
		public string ScanId
		{
			get{ return _ScanId; }
			set{ _ScanId = value; }
		}
		public string Direction
		{
			get{ return _Direction; }
			set{ _Direction = value; }
		}
		public string EndTime
		{
			get{ return _EndTime; }
			set{ _EndTime = value; }
		}
		public string StartTime
		{
            get { return _StartTime; }
            set { _StartTime = value; }
        }
        public int CategoryId
        {
            get { return _CategoryId; }
            set { _CategoryId = value; 
            }
        }
        public int ZoneId
		{
			get{ return _ZoneId; }
			set{ _ZoneId = value; }
		}

		public string TotalTime 
		{ 
			get{ return _TotalTime; }
			set{ _TotalTime = value; }
		}
		public string PeakTime 
		{ 
			get{ return _PeakTime; }
			set{ _PeakTime = value; }
		}
		public string Impulse 
		{ 
			get{ return _Impulse; }
			set{ _Impulse = value; }
		}

		public string StartTimeColor
		{
            get { return _StartTimeColor; }
            set { _StartTimeColor = value; }
        }
		public string EndTimeColor
		{
			get{ return _EndTimeColor; }
			set{ _EndTimeColor = value; }
		}
		
        public string TotalTimeColor
		{
			get{ return _TotalTimeColor; }
			set{ _TotalTimeColor = value; }
		}
		public string PeakTimeColor
		{
			get{ return _PeakTimeColor; }
			set{ _PeakTimeColor = value; }
		}
        public string ImpulseColor
		{
            get { return _ImpulseColor; }
            set { _ImpulseColor = value; }
        }
        #endregion
    }
}

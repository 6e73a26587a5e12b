/*
 * Serializable record of one examination carrying a ScanId, a chief complaint, a note, a creation
 * date and a deletion code, plus observations named after ankle, arch height, supination,
 * pronation, gait, foot motion and forefoot. The observations come in three parallel groups: an
 * unprefixed one, a Left one and a Right one. In each group every observation has an int field
 * ending in Id and a string field with the same stem. Every field sits behind a plain get/set
 * property, and Clone copies all of them by reflection. No setter touches any other field, so
 * pairs and groups change only when the caller sets them.
 */
namespace Model
{
	using System;
	using System.Reflection;

	[Serializable()]
	public class ExaminationInfo
	{
		//constructor
		public ExaminationInfo() {}

		public ExaminationInfo( ExaminationInfo info ) 
		{ Clone( info ); }
		/// <summary>
		/// Reads each public property of this runtime type from info and writes it here. info must
		/// be non-null and of this type or a subtype, or GetValue throws TargetException.
		/// GetProperties returns properties in no fixed order, but that doesn't change the result,
		/// because no setter reads or writes another field. Strings are shared by reference, which
		/// has no effect because they can't be changed in place.
		/// </summary>
		public void Clone( ExaminationInfo info ) 
		{
            foreach (PropertyInfo item in GetType().GetProperties())
            {
                item.SetValue(this, item.GetValue(info, null), null);
            }		
		}
       
		#region Fields
        /// <summary>
        /// CreatedDate starts at DateTime.MinValue and every int at 0. An examination whose codes
        /// were never set therefore reads 0 for each of them, not a missing value.
        /// </summary>
        private DateTime _CreatedDate;
		/// <summary>
		/// Id, ScanId, LeftId and RightId are plain strings, and nothing here checks what they
		/// refer to.
		/// </summary>
		private string _Id;
		/// <summary>
		/// Unprefixed int group: ChiefComplaintId plus one field per observation, Ankle through
		/// ForeFootValgus. Nothing ties this group to the Left or Right group, so filling one
		/// leaves the others unchanged.
		/// </summary>
		private int _ChiefComplaintId;
        private int _AnkleId;
		private int _ArchHeightWBId;
		private int _ArchHeightNWBId;
		private int _SupinationId;
		private int _PronationId;
		private int _GaitId;
		private int _GeneralFootMotionId;
		private int _ForeFootVarusId;
		private int _ForeFootValgusId;

        /// <summary>
        /// Left copy of the observation ints, in the same order as the unprefixed group but without
        /// ChiefComplaintId.
        /// </summary>
        private int _LeftAnkleId;
        private int _LeftArchHeightWBId;
        private int _LeftArchHeightNWBId;
        private int _LeftSupinationId;
        private int _LeftPronationId;
        private int _LeftGaitId;
        private int _LeftGeneralFootMotionId;
        private int _LeftForeFootVarusId;
        private int _LeftForeFootValgusId;

        /// <summary>
        /// Right copy of the same nine observation ints.
        /// </summary>
        private int _RightAnkleId;
        private int _RightArchHeightWBId;
        private int _RightArchHeightNWBId;
        private int _RightSupinationId;
        private int _RightPronationId;
        private int _RightGaitId;
        private int _RightGeneralFootMotionId;
        private int _RightForeFootVarusId;
        private int _RightForeFootValgusId;

        /// <summary>
        /// Ids for the left and right sides, separate from Id; both stay null until set.
        /// </summary>
        private string _LeftId;
        private string _RightId;

        private string _ScanId;
		/// <summary>
		/// String counterparts of the unprefixed ints. Each starts null and is set independently of
		/// its int twin: setting AnkleId to 3 leaves Ankle unchanged.
		/// </summary>
		private string _Ankle;
		private string _ArchHeightWB;
		private string _ArchHeightNWB;
		private string _Supination;
		private string _Pronation;
		private string _Gait;
		private string _GeneralFootMotion;
		private string _ForeFootVarus;
		private string _ForeFootValgus;

        /// <summary>
        /// Left string counterparts, in the same order as the left ints.
        /// </summary>
        private string _LeftAnkle;
        private string _LeftArchHeightWB;
        private string _LeftArchHeightNWB;
        private string _LeftSupination;
        private string _LeftPronation;
        private string _LeftGait;
        private string _LeftGeneralFootMotion;
        private string _LeftForeFootVarus;
        private string _LeftForeFootValgus;

        /// <summary>
        /// Right string counterparts, in the same order as the right ints.
        /// </summary>
        private string _RightAnkle;
        private string _RightArchHeightWB;
        private string _RightArchHeightNWB;
        private string _RightSupination;
        private string _RightPronation;
        private string _RightGait;
        private string _RightGeneralFootMotion;
        private string _RightForeFootVarus;
        private string _RightForeFootValgus;

        /// <summary>
        /// String twin of ChiefComplaintId, kept apart from it like the other pairs.
        /// </summary>
        private string _ChiefComplaint;

		private string _Note;
		/// <summary>
		/// This is a short, so values outside -32768 to 32767 can't be stored. OrderInfo and
		/// SettingsInfo use int for their DeletionCode.
		/// </summary>
		private short _DeletionCode;
		#endregion

		#region Properties
		/// <summary>
		/// Properties aren't declared in field order. The NWB, Pronation and ForeFootValgus members
		/// of each group are declared together near the end of this region.
		/// </summary>
		public DateTime CreatedDate
		{
			get{ return _CreatedDate; }
			set{ _CreatedDate = value; }
		}
		public short DeletionCode
		{
			get{ return _DeletionCode; }
			set{ _DeletionCode = value; }
		}
		public string Id
		{
			get{ return _Id; }
			set{ _Id = value; }
		}
        /// <summary>
        /// Plain pass-through: setting AnkleId doesn't clear or update Ankle, and the reverse holds
        /// too.
        /// </summary>
        public int AnkleId
        {
            get { return _AnkleId; }
            set { _AnkleId = value; }
        }
		public int ArchHeightWBId
		{
			get{ return _ArchHeightWBId; }
			set{ _ArchHeightWBId = value; }
		}
		public int SupinationId
		{
			get{ return _SupinationId; }
			set{ _SupinationId = value; }
		}
		public int GaitId
		{
			get{ return _GaitId; }
			set{ _GaitId = value; }
		}
		public int GeneralFootMotionId
		{
			get{ return _GeneralFootMotionId; }
			set{ _GeneralFootMotionId = value; }
		}
		public int ForeFootVarusId
		{
			get{ return _ForeFootVarusId; }
			set{ _ForeFootVarusId = value; }
		}

		public string Ankle
		{
			get{ return _Ankle; }
			set{ _Ankle = value; }
		}
		public string ArchHeightWB
		{
			get{ return _ArchHeightWB; }
			set{ _ArchHeightWB = value; }
		}
		public string Supination
		{
			get{ return _Supination; }
			set{ _Supination = value; }
		}
		public string Gait
		{
			get{ return _Gait; }
			set{ _Gait = value; }
		}
		public string GeneralFootMotion
		{
			get{ return _GeneralFootMotion; }
			set{ _GeneralFootMotion = value; }
		}
		public string ForeFootVarus
		{
			get{ return _ForeFootVarus; }
			set{ _ForeFootVarus = value; }
		}

        /// <summary>
        /// Left group starts here with LeftId, followed by its ints and then its strings.
        /// </summary>
        public string LeftId
        {
            get { return _LeftId; }
            set { _LeftId = value; }
        }
        public int LeftAnkleId
        {
            get { return _LeftAnkleId; }
            set { _LeftAnkleId = value; }
        }
        public int LeftArchHeightWBId
        {
            get { return _LeftArchHeightWBId; }
            set { _LeftArchHeightWBId = value; }
        }
        public int LeftSupinationId
        {
            get { return _LeftSupinationId; }
            set { _LeftSupinationId = value; }
        }
        public int LeftGaitId
        {
            get { return _LeftGaitId; }
            set { _LeftGaitId = value; }
        }
        public int LeftGeneralFootMotionId
        {
            get { return _LeftGeneralFootMotionId; }
            set { _LeftGeneralFootMotionId = value; }
        }
        public int LeftForeFootVarusId
        {
            get { return _LeftForeFootVarusId; }
            set { _LeftForeFootVarusId = value; }
        }

        public string LeftAnkle
        {
            get { return _LeftAnkle; }
            set { _LeftAnkle = value; }
        }
        public string LeftArchHeightWB
        {
            get { return _LeftArchHeightWB; }
            set { _LeftArchHeightWB = value; }
        }
        public string LeftSupination
        {
            get { return _LeftSupination; }
            set { _LeftSupination = value; }
        }
        public string LeftGait
        {
            get { return _LeftGait; }
            set { _LeftGait = value; }
        }
        public string LeftGeneralFootMotion
        {
            get { return _LeftGeneralFootMotion; }
            set { _LeftGeneralFootMotion = value; }
        }
        public string LeftForeFootVarus
        {
            get { return _LeftForeFootVarus; }
            set { _LeftForeFootVarus = value; }
        }

        /// <summary>
        /// Right group, laid out the same way as the left one.
        /// </summary>
        public string RightId
        {
            get { return _RightId; }
            set { _RightId = value; }
        }
        public int RightAnkleId
        {
            get { return _RightAnkleId; }
            set { _RightAnkleId = value; }
        }
        public int RightArchHeightWBId
        {
            get { return _RightArchHeightWBId; }
            set { _RightArchHeightWBId = value; }
        }
        public int RightSupinationId
        {
            get { return _RightSupinationId; }
            set { _RightSupinationId = value; }
        }
        public int RightGaitId
        {
            get { return _RightGaitId; }
            set { _RightGaitId = value; }
        }
        public int RightGeneralFootMotionId
        {
            get { return _RightGeneralFootMotionId; }
            set { _RightGeneralFootMotionId = value; }
        }
        public int RightForeFootVarusId
        {
            get { return _RightForeFootVarusId; }
            set { _RightForeFootVarusId = value; }
        }

        public string RightAnkle
        {
            get { return _RightAnkle; }
            set { _RightAnkle = value; }
        }
        public string RightArchHeightWB
        {
            get { return _RightArchHeightWB; }
            set { _RightArchHeightWB = value; }
        }
        public string RightSupination
        {
            get { return _RightSupination; }
            set { _RightSupination = value; }
        }
        public string RightGait
        {
            get { return _RightGait; }
            set { _RightGait = value; }
        }
        public string RightGeneralFootMotion
        {
            get { return _RightGeneralFootMotion; }
            set { _RightGeneralFootMotion = value; }
        }
        public string RightForeFootVarus
        {
            get { return _RightForeFootVarus; }
            set { _RightForeFootVarus = value; }
        }
        /// <summary>
        /// Plain string; FlatbedImageInfo, GaitReportInfo and OrderInfo carry a property of the
        /// same name.
        /// </summary>
        public string ScanId
		{
			get{ return _ScanId; }
			set{ _ScanId = value; }
		}
		
		
		/// <summary>
		/// Free text that may be null or empty, with no length limit applied here.
		/// </summary>
		public string Note
		{
			get{ return _Note; }
			set{ _Note = value; }
		}
		/// <summary>
		/// ChiefComplaint and ChiefComplaintId are declared here, apart from the observation pairs.
		/// </summary>
		public string ChiefComplaint
		{
			get{ return _ChiefComplaint; }
			set{ _ChiefComplaint = value; }
		}
		public int ChiefComplaintId
		{
			get{ return _ChiefComplaintId; }
			set{ _ChiefComplaintId = value; }
		}
		/// <summary>
		/// Unprefixed NWB, Pronation and ForeFootValgus pairs, ints first and then strings.
		/// </summary>
		public int ArchHeightNWBId
		{
			get{ return _ArchHeightNWBId; }
			set{ _ArchHeightNWBId = value; }
		}
		public int PronationId
		{
			get{ return _PronationId; }
			set{ _PronationId = value; }
		}
		public int ForeFootValgusId
		{
			get{ return _ForeFootValgusId; }
			set{ _ForeFootValgusId = value; }
		}
		public string ArchHeightNWB
		{
			get{ return _ArchHeightNWB; }
			set{ _ArchHeightNWB = value; }
		}
		public string Pronation
		{
			get{ return _Pronation; }
			set{ _Pronation = value; }
		}
		public string ForeFootValgus
		{
			get{ return _ForeFootValgus; }
			set{ _ForeFootValgus = value; }
		}
        /// <summary>
        /// Left NWB, Pronation and ForeFootValgus pairs.
        /// </summary>
        public int LeftArchHeightNWBId
        {
            get { return _LeftArchHeightNWBId; }
            set { _LeftArchHeightNWBId = value; }
        }
        public int LeftPronationId
        {
            get { return _LeftPronationId; }
            set { _LeftPronationId = value; }
        }
        public int LeftForeFootValgusId
        {
            get { return _LeftForeFootValgusId; }
            set { _LeftForeFootValgusId = value; }
        }
        public string LeftArchHeightNWB
        {
            get { return _LeftArchHeightNWB; }
            set { _LeftArchHeightNWB = value; }
        }
        public string LeftPronation
        {
            get { return _LeftPronation; }
            set { _LeftPronation = value; }
        }
        public string LeftForeFootValgus
        {
            get { return _LeftForeFootValgus; }
            set { _LeftForeFootValgus = value; }
        }
        /// <summary>
        /// Right NWB, Pronation and ForeFootValgus pairs, the last properties of the class.
        /// </summary>
        public int RightArchHeightNWBId
        {
            get { return _RightArchHeightNWBId; }
            set { _RightArchHeightNWBId = value; }
        }
        public int RightPronationId
        {
            get { return _RightPronationId; }
            set { _RightPronationId = value; }
        }
        public int RightForeFootValgusId
        {
            get { return _RightForeFootValgusId; }
            set { _RightForeFootValgusId = value; }
        }
        public string RightArchHeightNWB
        {
            get { return _RightArchHeightNWB; }
            set { _RightArchHeightNWB = value; }
        }
        public string RightPronation
        {
            get { return _RightPronation; }
            set { _RightPronation = value; }
        }
        public string RightForeFootValgus
        {
            get { return _RightForeFootValgus; }
            set { _RightForeFootValgus = value; }
        }
        #endregion
    }
}

/*
 * Serializable set of preferences keyed by Id and DoctorId. It holds unit choices, speed and
 * sort/option codes as ints, feature and display switches as bools, a display-order string and a
 * creation date. The copy constructor and Clone copy every public property by reflection,
 * including the IsShowAddModsInOneView auto-property. Each setter stores its value unchanged.
 */
namespace Model
{
	using System;
	using System.Reflection;

	[Serializable()]
	public class SettingsInfo
	{
		
		private string _DoctorId;
		private int _Id;
		/// <summary>
		/// Unit and mode values are plain ints with no range check here.
		/// </summary>
		private int _LengthUnit;
		private int _WeightUnit;
		private int _ShoeSizeUnit;
		private int _RTSpeed;
		private int _PatientSortMode;
		private int _PatientInfoOption;		
		private int _ArchitechDefaultView;

		private bool _HasVoice;
		private bool _ScanAutoSave;		
		private bool _DoStatic;
		private bool _DoPostural;	
		private bool _ShowNavigationPane;

		private bool _PromptOnExit;
		private int _DeletionCode;	
		private bool _HasGaitScan;
		private bool _HasArchitech;
		/// <summary>
		/// Stored as one string; nothing here splits or validates it.
		/// </summary>
		private string _ResourceDisplayOrder;
		private DateTime _CreatedDate;

		/// <summary>
		/// A new instance has every bool false, every int 0, both strings null and CreatedDate at
		/// DateTime.MinValue.
		/// </summary>
		public SettingsInfo() {}

		public SettingsInfo( SettingsInfo info ) 
		{ Clone( info ); }
		/// <summary>
		/// info must be non-null, otherwise GetValue throws TargetException. GetProperties returns
		/// properties in no fixed order, which is fine here because no setter reads another
		/// property.
		/// </summary>
		public void Clone( SettingsInfo info ) 
		{
            foreach (PropertyInfo item in GetType().GetProperties())
            {
                item.SetValue(this, item.GetValue(info, null), null);
            }		
		}


		public int Id
		{
			get{ return _Id; }
			set{ _Id = value; }
		}
		public string DoctorId
		{
			get{ return _DoctorId; }
			set{ _DoctorId = value; }
		}
		public int WeightUnit
		{
			get{ return _WeightUnit; }
			set{ _WeightUnit = value; }
		}

        
		public int LengthUnit
		{
			get{ return _LengthUnit; }
			set{ _LengthUnit = value; }
		}
		public DateTime CreatedDate
		{
			get{ return _CreatedDate; }
			set{ _CreatedDate = value; }
		}
        

		public int ShoeSizeUnit
		{
			get{ return _ShoeSizeUnit; }
			set{ _ShoeSizeUnit = value; }
		}
    
    

		public int RTSpeed
		{
			get{ return _RTSpeed; }
			set{ _RTSpeed = value; }
		}
        
		public int PatientSortMode
		{
			get{ return _PatientSortMode; }
			set{ _PatientSortMode = value; }
		}        

		
		public int PatientInfoOption
		{
			get{ return _PatientInfoOption; }
			set{ _PatientInfoOption = value; }
		}

		public int ArchitechDefaultView
		{
			get{ return _ArchitechDefaultView; }
			set{ _ArchitechDefaultView = value; }
		}	
      

        public int DeletionCode
		{
			get{ return _DeletionCode; }
			set{ _DeletionCode = value; }
		}


		

        public bool HasVoice
		{
			get{ return _HasVoice; }
			set{ _HasVoice = value; }
		}        
		

		

        public bool ScanAutoSave
		{
			get{ return _ScanAutoSave; }
			set{ _ScanAutoSave = value; }
		}

		public bool DoStatic
		{
			get{ return _DoStatic; }
			set{ _DoStatic = value; }
		}

        public bool DoPostural
		{
			get{ return _DoPostural; }
			set{ _DoPostural = value; }
		}


		public bool ShowNavigationPane
		{
			get{ return _ShowNavigationPane; }
			set{ _ShowNavigationPane = value; }
		}

		public bool HasGaitScan
		{
			get{ return _HasGaitScan; }
			set{ _HasGaitScan = value; }
		}	
		


        public bool HasArchitech
		{
			get{ return _HasArchitech; }
			set{ _HasArchitech = value; }
		}	

		public string ResourceDisplayOrder
		{
			get{ return _ResourceDisplayOrder; }
			set{ _ResourceDisplayOrder = value; }
		}
		/// <summary>
		/// Auto-property without a named field, copied by Clone like the rest.
		/// </summary>
		public bool IsShowAddModsInOneView { get; set; }

        public bool PromptOnExit
		{
			get{ return _PromptOnExit; }
			set{ _PromptOnExit = value; }
		}


	}
	
}

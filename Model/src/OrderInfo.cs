/*
 * Serializable record of one order. It mixes string identifiers (order, doctor, patient, product,
 * scan, detail, add-mod), display text such as names and instructions, int codes for status, type,
 * shipping and kind, float amounts and four dates. Each field sits behind a plain get/set
 * property, plus an AccountNumber auto-property, and Clone copies all of them by reflection. No
 * property validates or derives anything; each setter stores the value exactly as given.
 */
namespace Model
{
	using System;
	using System.Reflection;

	[Serializable()]
	public class OrderInfo
	{
		//constructor
		public OrderInfo() {}

		public OrderInfo( OrderInfo info ) 
		{ Clone( info ); }
		
		/// <summary>
		/// Copies every public property from info onto this object, including the AccountNumber
		/// auto-property. info must be non-null and of this type or a subtype, or reflection throws
		/// TargetException. Reference values end up shared rather than duplicated.
		/// </summary>
		public void Clone( OrderInfo info ) 
		{
            foreach (PropertyInfo item in GetType().GetProperties())
            {
                item.SetValue(this, item.GetValue(info, null), null);
            }		
		}
        #region Fields
        /// <summary>
        /// Identifiers are strings, so their format is whatever the caller stores.
        /// </summary>
        private string _OrderId;      
        private string _DoctorId;
		private string _PatientId;
		private string _FullName;
		private string _Doctor;
		private string _Gender;
		private string _ShoeSize;
		private string _Product;
		private string _TrackNumber;
		private string _ProductId;
		private string _ManufacturingInstruction;	
		private string _SpecialInstruction;
		private string _ThicknessName;
		private string _TopCoverId;

		private string _OrderNumber;
        private string _ScanId;
        private string _OrderDetailId;
        private string _AddModId;
        private string _AddModDetailId;
        /// <summary>
        /// Int codes default to 0 on a new instance, and nothing here limits their range.
        /// </summary>
        private int _AddModOption;
		private int _ProductKind;
		private int _OrderStatus;
		private int _OrderType;
		private int _ShipVia;
		private int _DeletionCode;

		/// <summary>
		/// A float keeps about seven significant digits, so a Quantity of 16777217 would be stored
		/// as 16777216.
		/// </summary>
		private float _Freight;
		private float _UnitPrice;
		private float _Quantity;
		private float _Weight;
        
		/// <summary>
		/// DateTime fields start at DateTime.MinValue. An instance whose ShippedDate was never set
		/// therefore reports that value, not null.
		/// </summary>
		private DateTime _OrderDate;
		private DateTime _RequiredDate;
		private DateTime _ShippedDate;
        private DateTime _SentDate;
        #endregion

        #region Properties
        public string OrderId
		{
			get{ return _OrderId; }
			set{ _OrderId = value; }
		}        

		public int ShipVia
		{
			get{ return _ShipVia; }
			set{ _ShipVia = value; }
		}
		public string TrackNumber
		{
			get{ return _TrackNumber; }
			set{ _TrackNumber = value; }
		}
		public int OrderStatus
		{
			get{ return _OrderStatus; }
			set{ _OrderStatus = value; }
		}
		public int OrderType
		{
			get{ return _OrderType; }
			set{ _OrderType = value; }
		}
		public string DoctorId
		{
			get{ return _DoctorId; }
			set{ _DoctorId = value; }
		}
		public string PatientId
		{
			get{ return _PatientId; }
			set{ _PatientId = value; }
		}
		public DateTime OrderDate
		{
			get{ return _OrderDate; }
			set{ _OrderDate = value; }
		}        
		/// <summary>
		/// This is an int here, while ExaminationInfo uses short for its property of the same name.
		/// </summary>
		public int DeletionCode
		{
			get{ return _DeletionCode; }
			set{ _DeletionCode = value; }
		}	          
		/// <summary>
		/// Plain int; the AddModId and AddModDetailId beside it are strings, and nothing here links
		/// the three.
		/// </summary>
		public int AddModOption
		{
			get{ return _AddModOption; }
			set{ _AddModOption = value; }
		}
		public string ProductId
		{
			get{ return _ProductId; }
			set{ _ProductId = value; }
		}

		public int ProductKind
		{
			get{ return _ProductKind; }
			set{ _ProductKind = value; }
		}
		public string SpecialInstruction
		{
			get{ return _SpecialInstruction; }
			set{ _SpecialInstruction = value; }
		}

		public string ThicknessName
		{
			get{ return _ThicknessName; }
			set{ _ThicknessName = value; }
		}
		public string TopCoverId
		{
			get{ return _TopCoverId; }
			set{ _TopCoverId = value; }
		}
		public string ManufacturingInstruction
		{
			get{ return _ManufacturingInstruction; }
			set{ _ManufacturingInstruction = value; }
		}
		public float Freight
		{
			get{ return _Freight; }
			set{ _Freight = value; }
		}
		public float UnitPrice
		{
			get{ return _UnitPrice; }
			set{ _UnitPrice = value; }
		}
		public float Quantity
		{
			get{ return _Quantity; }
			set{ _Quantity = value; }
		}
		public string OrderDetailId
		{
			get{ return _OrderDetailId; }
			set{ _OrderDetailId = value; }
		}
		public string OrderNumber
		{
			get{ return _OrderNumber; }
			set{ _OrderNumber = value; }
		}
		public string ScanId
		{
			get{ return _ScanId; }
			set{ _ScanId = value; }
		}

		public string FullName
		{
			get{ return _FullName; }
			set{ _FullName = value; }
		}
		public string Doctor
		{
			get{ return _Doctor; }
			set{ _Doctor = value; }
		}
		public string Gender
		{
			get{ return _Gender; }
			set{ _Gender = value; }
		}
		public string ShoeSize
		{
			get{ return _ShoeSize; }
			set{ _ShoeSize = value; }
		}
		public string Product
		{
			get{ return _Product; }
			set{ _Product = value; }
		}
		public DateTime RequiredDate
		{
			get{ return _RequiredDate; }
			set{ _RequiredDate = value; }
		}
		public DateTime ShippedDate
		{
			get{ return _ShippedDate; }
			set{ _ShippedDate = value; }
		}
        public DateTime SentDate
		{
			get{ return _SentDate; }
			set{ _SentDate = value; }
		}
        public float Weight
        {
            get { return _Weight; }
            set { _Weight = value; }
        }

        public string AddModId
        {
            get { return _AddModId; }
            set { _AddModId = value; }
        }

        public string AddModDetailId
        {
            get { return _AddModDetailId; }
            set { _AddModDetailId = value; }
        }

        /// <summary>
        /// Auto-property with no named field; Clone still copies it because it is public.
        /// </summary>
        public string AccountNumber { get; set; }
    }
        #endregion
}

/*
 * Holds one order as a row of an orders table, along with UI state that the table does not store
 * (selection, sending, display text, filter, detail lines). Each setter compares the new value
 * with the stored one and returns without any event if they are equal. Otherwise it raises
 * PropertyChanging, assigns the field, then raises PropertyChanged. Some read-only properties are
 * computed from other values: the status flags, ProductKind, PatientFullName and the sending text
 * of OrderDisplayStatus. The setters of the values they depend on also raise events under those
 * computed names, so bound views refresh them even though they have no setter of their own.
 */
#pragma warning disable 1591

namespace OrderingSystem.Models {
	using System;
	using System.ComponentModel;

	/// <summary>
	/// Implements both change interfaces through the two virtual raise methods at the end of the
	/// class. Every setter calls OnPropertyChanging and OnPropertyChanged, so a subclass that
	/// overrides them sees every change.
	/// </summary>
	public class ORDER : INotifyPropertyChanged, INotifyPropertyChanging {
		private string _orderId;

		private string _orderNumber;

		private string _userId;

		private string _accountNo;

		private System.Nullable<System.DateTime> _orderDate;

		private System.Nullable<System.DateTime> _requiredDate;

		private System.Nullable<System.DateTime> _shippedDate;

		private string _shipVia;

		private System.Nullable<double> _freight;

		private string _trackNumber;

		private System.Nullable<int> _orderStatus;

		private System.Nullable<int> _orderType;

		private System.Nullable<short> _deletionCode;

		private string _patientId;

		private string _scanId;

		private System.Nullable<int> _additionalOrderInfo;

		private System.Nullable<int> _servicePriority;

		private string _orderNotes;

		private System.Nullable<System.DateTime> _updatedOn;

		private System.Nullable<System.DateTime> _tDate;

		private string _patientFirstName;

		private string _patientLastName;

        /// <summary>
        /// Holds the detail lines of this order as one array. Changes are detected only when the
        /// whole array is replaced, not when its elements are edited in place.
        /// </summary>
        private ORDERDETAIL[] _orderDetails;

        private OrderFilter _filter;

        private bool _isSelected;

        /// <summary>
        /// Stored display text for the status. The OrderDisplayStatus getter replaces it while the
        /// order is being sent with status 1.
        /// </summary>
        private string _orderDisplayStatus;

        private bool _isSending;

        private bool _isInitialized;

        /// <summary>
        /// Запись из двух таблиц - нужно для корректной работы в будущем при Update
        /// </summary>
        private bool _isCreated;

        #region Свойства таблицы ORDERS

		public string ORDERID
		{
			get
			{
				return this._orderId;
			}
			set
			{
				// Static ordinal string comparison works when either side is null: null equals
				// null, null differs from an empty string, and "abc" differs from "ABC". So a
				// change of letter case alone raises the events.
				if ((string.Equals(this._orderId, value, StringComparison.Ordinal) == false))
				{
                    this.OnPropertyChanging("ORDERID");
					this._orderId = value;
                    this.OnPropertyChanged("ORDERID");
				}
			}
		}

		public string ORDERNUMBER
		{
			get
			{
				return this._orderNumber;
			}
			set
			{
				if ((string.Equals(this._orderNumber, value, StringComparison.Ordinal) == false))
				{
                    this.OnPropertyChanging("ORDERNUMBER");
					this._orderNumber = value;
                    this.OnPropertyChanged("ORDERNUMBER");
				}
			}
		}

		public string USERID
		{
			get
			{
				return this._userId;
			}
			set
			{
				if ((string.Equals(this._userId, value, StringComparison.Ordinal) == false))
				{
                    this.OnPropertyChanging("USERID");
					this._userId = value;
                    this.OnPropertyChanged("USERID");
				}
			}
		}

		public string ACCOUNTNO
		{
			get
			{
				return this._accountNo;
			}
			set
			{
				if ((string.Equals(this._accountNo, value, StringComparison.Ordinal) == false))
				{
                    this.OnPropertyChanging("ACCOUNTNO");
					this._accountNo = value;
                    this.OnPropertyChanged("ACCOUNTNO");
				}
			}
		}

		public System.Nullable<System.DateTime> ORDERDATE
		{
			get
			{
				return this._orderDate;
			}
			set
			{
				// Lifted != on nullable DateTime treats two nulls as equal and null versus any
				// date as unequal. DateTime equality compares ticks only, so the same instant with
				// a different Kind counts as no change and raises no events.
				if ((this._orderDate != value))
				{
                    this.OnPropertyChanging("ORDERDATE");
					this._orderDate = value;
                    this.OnPropertyChanged("ORDERDATE");
				}
			}
		}

		public System.Nullable<System.DateTime> REQUIREDDATE
		{
			get
			{
				return this._requiredDate;
			}
			set
			{
				if ((this._requiredDate != value))
				{
                    this.OnPropertyChanging("REQUIREDDATE");
					this._requiredDate = value;
                    this.OnPropertyChanged("REQUIREDDATE");
				}
			}
		}

		public System.Nullable<System.DateTime> SHIPPEDDATE
		{
			get
			{
				return this._shippedDate;
			}
			set
			{
				if ((this._shippedDate != value))
				{
                    this.OnPropertyChanging("SHIPPEDDATE");
					this._shippedDate = value;
                    this.OnPropertyChanged("SHIPPEDDATE");
				}
			}
		}

		public string SHIPVIA
		{
			get
			{
				return this._shipVia;
			}
			set
			{
				if ((string.Equals(this._shipVia, value, StringComparison.Ordinal) == false))
				{
                    this.OnPropertyChanging("SHIPVIA");
					this._shipVia = value;
                    this.OnPropertyChanged("SHIPVIA");
				}
			}
		}

		public System.Nullable<double> FREIGHT
		{
			get
			{
				return this._freight;
			}
			set
			{
				// Nullable.Equals uses double.Equals, so assigning NaN over a stored NaN counts as
				// equal and raises nothing. A plain != would treat NaN as unequal and raise the
				// events on every assignment.
				if ((System.Nullable.Equals(this._freight, value) == false))
				{
                    this.OnPropertyChanging("FREIGHT");
					this._freight = value;
                    this.OnPropertyChanged("FREIGHT");
				}
			}
		}

		public string TRACKNUMBER
		{
			get
			{
				return this._trackNumber;
			}
			set
			{
				if ((string.Equals(this._trackNumber, value, StringComparison.Ordinal) == false))
				{
                    this.OnPropertyChanging("TRACKNUMBER");
					this._trackNumber = value;
                    this.OnPropertyChanged("TRACKNUMBER");
				}
			}
		}

		public System.Nullable<int> ORDERSTATUS
		{
			get
			{
				return this._orderStatus;
			}
			set
			{
				// Every flag derived from the status is raised here as well as the status itself.
				// For example, going from 0 to 1 flips IsEditable and IsSendable from true to
				// false and IsOnQueuedStatus from false to true. A bound control relying on any of
				// them would otherwise show stale state.
				if ((this._orderStatus != value))
				{
                    // All Changing events fire before the assignment and all Changed events fire
                    // after it. Handlers therefore see the old status during the first group and
                    // the new status during the second.
                    this.OnPropertyChanging("OrderDisplayStatus");
                    this.OnPropertyChanging("IsEditable");
                    this.OnPropertyChanging("IsOnQueuedStatus");
                    this.OnPropertyChanging("IsReceived");
                    this.OnPropertyChanging("IsSendable");
                    this.OnPropertyChanging("IsReSendable");
                    this.OnPropertyChanging("IsSwitchable");
                    this.OnPropertyChanging("ORDERSTATUS");
					this._orderStatus = value;
                    this.OnPropertyChanged("OrderDisplayStatus");
                    this.OnPropertyChanged("IsEditable");
                    this.OnPropertyChanged("IsOnQueuedStatus");
                    this.OnPropertyChanged("IsReceived");
                    this.OnPropertyChanged("IsSendable");
                    this.OnPropertyChanged("IsReSendable");
                    this.OnPropertyChanged("IsSwitchable");
                    this.OnPropertyChanged("ORDERSTATUS");
				}
			}
		}

		public System.Nullable<int> ORDERTYPE
		{
			get
			{
				return this._orderType;
			}
			set
			{
				if ((this._orderType != value))
				{
                    // ProductKind is computed from ORDERTYPE, so its events are raised around the
                    // same assignment.
                    this.OnPropertyChanging("ProductKind");
                    this.OnPropertyChanging("ORDERTYPE");
					this._orderType = value;
                    this.OnPropertyChanged("ProductKind");
                    this.OnPropertyChanged("ORDERTYPE");
				}
			}
		}

		public System.Nullable<short> DELETIONCODE
		{
			get
			{
				return this._deletionCode;
			}
			set
			{
				if ((this._deletionCode != value))
				{
                    this.OnPropertyChanging("DELETIONCODE");
					this._deletionCode = value;
                    this.OnPropertyChanged("DELETIONCODE");
				}
			}
		}

		public string PATIENTID
		{
			get
			{
				return this._patientId;
			}
			set
			{
				if ((string.Equals(this._patientId, value, StringComparison.Ordinal) == false))
				{
                    this.OnPropertyChanging("PATIENTID");
					this._patientId = value;
                    this.OnPropertyChanged("PATIENTID");
				}
			}
		}

		public string SCANID
		{
			get
			{
				return this._scanId;
			}
			set
			{
				if ((string.Equals(this._scanId, value, StringComparison.Ordinal) == false))
				{
                    this.OnPropertyChanging("SCANID");
					this._scanId = value;
                    this.OnPropertyChanged("SCANID");
				}
			}
		}

		public System.Nullable<int> ADDITIONALORDERINFO
		{
			get
			{
				return this._additionalOrderInfo;
			}
			set
			{
				if ((this._additionalOrderInfo != value))
				{
                    this.OnPropertyChanging("ADDITIONALORDERINFO");
					this._additionalOrderInfo = value;
                    this.OnPropertyChanged("ADDITIONALORDERINFO");
				}
			}
		}

		public System.Nullable<int> SERVICEPRIORITY
		{
			get
			{
				return this._servicePriority;
			}
			set
			{
				if ((this._servicePriority != value))
				{
                    this.OnPropertyChanging("SERVICEPRIORITY");
					this._servicePriority = value;
                    this.OnPropertyChanged("SERVICEPRIORITY");
				}
			}
		}

		public string ORDERNOTES
		{
			get
			{
				return this._orderNotes;
			}
			set
			{
				if ((string.Equals(this._orderNotes, value, StringComparison.Ordinal) == false))
				{
                    this.OnPropertyChanging("ORDERNOTES");
					this._orderNotes = value;
                    this.OnPropertyChanged("ORDERNOTES");
				}
			}
		}

		public System.Nullable<System.DateTime> UPDATEDON
		{
			get
			{
				return this._updatedOn;
			}
			set
			{
				if ((this._updatedOn != value))
				{
                    this.OnPropertyChanging("UPDATEDON");
					this._updatedOn = value;
                    this.OnPropertyChanged("UPDATEDON");
				}
			}
		}

		public System.Nullable<System.DateTime> TDATE
		{
			get
			{
				return this._tDate;
			}
			set
			{
				if ((this._tDate != value))
				{
                    this.OnPropertyChanging("TDATE");
					this._tDate = value;
                    this.OnPropertyChanged("TDATE");
				}
			}
		}

		public string PatientFirstName {
			get {
				return this._patientFirstName;
			}
			set {
				if ((string.Equals(this._patientFirstName, value, System.StringComparison.Ordinal) == false)) {
                    // PatientFullName is built from both name parts, so each name setter also
                    // raises it.
                    this.OnPropertyChanging("PatientFullName");
                    this.OnPropertyChanging("PatientFirstName");
					this._patientFirstName = value;
                    this.OnPropertyChanged("PatientFullName");
                    this.OnPropertyChanged("PatientFirstName");
				}
			}
		}

		public string PatientLastName {
			get {
				return this._patientLastName;
			}
			set {
				if ((string.Equals(this._patientLastName, value, System.StringComparison.Ordinal) == false)) {
                    this.OnPropertyChanging("PatientFullName");
                    this.OnPropertyChanging("PatientLastName");
					this._patientLastName = value;
                    this.OnPropertyChanged("PatientFullName");
                    this.OnPropertyChanged("PatientLastName");
				}
			}
		}

		public System.String PatientFullName
		{
			// string.Format writes null as empty text. A last name "Smith" with a null first name
			// gives " Smith", and two null names give a single space.
			get { return string.Format("{0} {1}", this.PatientFirstName, this.PatientLastName); }
		}

        #endregion
        #region Calculated

        /// <summary>
        /// Вид продукции в заказе
        /// </summary>
        public Globals.ProductCategorys ProductKind
        {
            get
            {
                // Supply is the fallback. A null type, or any number other than 1, 2 or 3, ends
                // here, because a lifted == comparison with null is false.
                Globals.ProductCategorys productKind = Globals.ProductCategorys.Supply;
                if (ORDERTYPE == 1)
                    productKind = Globals.ProductCategorys.Orthotic;
                else if (ORDERTYPE == 2)
                    productKind = Globals.ProductCategorys.Footwear;
                else if (ORDERTYPE == 3)
                    productKind = Globals.ProductCategorys.Torsalia;
                return productKind;
            }
        }
        
        public ORDERDETAIL[] CurrentOrderDetails
        {
            get => _orderDetails;
            set
            {
                // Arrays compare by reference here. Assigning a new array with the same contents
                // still raises both events, while re-assigning the same instance raises nothing.
                if (CurrentOrderDetails == value)
                    return;
                OnPropertyChanging("CurrentOrderDetails");
                _orderDetails = value;
                OnPropertyChanged("CurrentOrderDetails");
            }
        }

        /// <summary>
        /// Фильтр, спользованный при получении данной записи
        /// </summary>
        public OrderFilter Filter
        {
            get
            { return _filter; }
            set
            {
                // Returns without events when == reports the new filter equal to the current one.
                if (_filter == value)
                    return;

                OnPropertyChanging("Filter");
                _filter = value;
                OnPropertyChanged("Filter");
            }
        }
        /// <summary>
        /// Выделение заказа
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected == value)
                    return;

                OnPropertyChanging("IsSelected");
                _isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }
        
        public string OrderDisplayStatus
        {
            get
            {
                // В процессе отправки / намеренная отправка
                if(IsSending && ORDERSTATUS == 1)
                    return TeltaTec.Resources.Strings.OrderingSystem_Model_Order_Sending;
                return _orderDisplayStatus;
            }
            set
            {
                // String == compares contents, so setting the same text from another instance
                // raises no events.
                if (_orderDisplayStatus == value)
                    return;

                OnPropertyChanging("OrderDisplayStatus");
                _orderDisplayStatus = value;
                OnPropertyChanged("OrderDisplayStatus");
            }
        }

        /// <summary>
        /// With a null status every flag below is false, because lifted comparisons against null
        /// return false.
        /// </summary>
        public bool IsEditable => ORDERSTATUS == 0;
        public bool IsOnQueuedStatus => ORDERSTATUS == 1;
        /// <summary>
        /// The flags overlap. Status 0 is both editable and sendable, status 4 is both received and
        /// re-sendable, and status 3 is received only. Any negative status also counts as sendable.
        /// </summary>
        public bool IsReceived => ORDERSTATUS > 2;
        public bool IsSendable => ORDERSTATUS < 1;
        public bool IsReSendable => ORDERSTATUS == 4;
        public bool IsSwitchable => ORDERSTATUS == 2;


        public bool IsSending
        {
            get { return _isSending; }
            set
            {
                if (_isSending == value)
                    return;

                // OrderDisplayStatus reads IsSending, so toggling the flag must also notify
                // listeners of the display text.
                OnPropertyChanging("OrderDisplayStatus");
                OnPropertyChanging("IsSending");
                _isSending = value;
                OnPropertyChanged("OrderDisplayStatus");
                OnPropertyChanged("IsSending");
            }
        }

        /// <summary>
        /// Флаг, показывающий, что заказ инициализирован
        /// </summary>
        public bool IsInitialized
        {
            get { return _isInitialized; }
            set
            {
                if (_isInitialized == value)
                    return;

                OnPropertyChanging("IsInitialized");
                _isInitialized = value;
                OnPropertyChanged("IsInitialized");
            }
        }

        /// <summary>
        /// Запись из двух таблиц - нужно для корректной работы в будущем при Update
        /// </summary>
        public bool IsCreated
        {
            get { return _isCreated; }
            set
            {
                if (_isCreated == value)
                    return;

                OnPropertyChanging("IsCreated");
                _isCreated = value;
                OnPropertyChanged("IsCreated");
            }
        }

        #endregion
        /// <summary>
        /// Leaves every field at its default: null references and nullables, false flags and no
        /// detail array.
        /// </summary>
        public ORDER()
		{
		}

        #region Обязательная реализация

        /// <summary>
        /// The attribute keeps the delegate field generated for this event out of binary
        /// serialization, so subscribers are not serialized along with the order.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Метод для того, чтобы вызывать из необходимых мест событие
        /// </summary>
        /// <param name="propertyName"></param>
        public virtual void OnPropertyChanged(String propertyName)
        {
            // The handler is copied to a local first. An unsubscribe on another thread between the
            // null check and the call then cannot make the call fail on null.
            var handler = PropertyChanged;
            if (null != handler)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public event PropertyChangingEventHandler PropertyChanging;
        /// <summary>
        /// Метод для того, чтобы вызывать из заданных мест вызов события PropertyChanging
        /// </summary>
        /// <param name="propertyName"></param>
        public virtual void OnPropertyChanging(String propertyName)
        {
            // Uses the same local-copy pattern as OnPropertyChanged. The setters call this method
            // before assigning, so handlers still read the old value.
            var handler = PropertyChanging;
            if (null != handler)
            {
                handler(this, new PropertyChangingEventArgs(propertyName));
            }
        }
        #endregion
    }
}
#pragma warning restore 1591

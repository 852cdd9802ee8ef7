/*
 * Holds one job's full state for data binding: header and status text, merchant and terminal
 * details, and the nested call, check-in, item, onsite, operation and check-out results. Each
 * public property has a private backing field. Its setter raises PropertyChanged with the
 * property's own name, so a bound view refreshes when the value is replaced. The setters raise the
 * event even when the new value equals the old one. Only reassigning a property notifies; changes
 * made inside a list or a nested object do not pass through this class's event.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
namespace DALTAVO.ViewModel.Job
{
    public class JobViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Guid is a value type, so this reads Guid.Empty rather than null until a request id is
        /// assigned.
        /// </summary>
        private Guid _outboundRequestId;
        /// <summary>
        /// The explicit null equals the default, so JobNo reads null until it is set.
        /// </summary>
        private string _jobNo = null;
        private string _jobType;
        /// <summary>
        /// Status values are free text. Nothing in this class checks or restricts them.
        /// </summary>
        private string _jobStatus;
        private string _mobilestatus;
        private string _webStatus;
        private string _urgencyStatus;
        private string _deliveryStatus;
        private string _typeOfServiceFee;
        /// <summary>
        /// Nullable, so a job without a commit date holds null instead of DateTime.MinValue.
        /// </summary>
        private DateTime? _commitDate;
        private string _jobDetail;
        private string _jobProblem;
        private string _jobRemark;
        private string _jobLocation;
        private string _merchantId;
        private string _merchantName;
        private string _merchantAddress;
        private string _merchantAddress2;
        /// <summary>
        /// The coordinates are nullable, so a missing position stays null rather than reading as 0,
        /// 0.
        /// </summary>
        private double? _merchantLatitude;
        /// <summary>
        /// Backs MerchantLongitude. The field is spelt differently, but the change event uses the
        /// property name.
        /// </summary>
        private double? _merchantLogitude;
        private string _merchantLocation;
        private string _merchantContact;
        /// <summary>
        /// Backs MerchantContactPhone. Only the property name appears in the change event string.
        /// </summary>
        private string _merchantCOntactPhone;
        private string _terminalId;
        private string _terminalSoftware;
        private string _terminalCommunication;
        private string _terminalModel;
        /// <summary>
        /// Backs CallResult, whose name differs from this field. It stays null until a call result
        /// is assigned.
        /// </summary>
        private CallResultViewModel _callModel = null;
        private LocationViewModel _checkin;
        /// <summary>
        /// Backs UsedItem. The list is held by reference, so edits made through it raise no event
        /// here.
        /// </summary>
        private List<ReceiveJobItemViewModel> _useItem;
        private List<ReceiveJobItemViewModel> _returnItem;
        private List<ReceiveJobItemViewModel> _oldItem;
        private OnsiteResultViewModel _onsiteResult;
        private OperationResultViewModel _operationResult;
        private LocationViewModel _checkout;

        /// <summary>
        /// Every property below follows this pattern: store the value, then raise PropertyChanged
        /// with the literal property name if any handler is attached. If a property is renamed,
        /// that string must change too, or bindings stop refreshing.
        /// </summary>
        public Guid OutboundRequestId
        {
            get { return _outboundRequestId; }
            set { _outboundRequestId = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("OutboundRequestId")); } }
        }

        public string JobNo
        {
            get { return _jobNo; }
            set { _jobNo = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("JobNo")); } }
        }

        public string JobType
        {
            get { return _jobType;  }
            set { _jobType = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("JobType")); } }
        }

        public string JobStatus
        {
            get { return _jobStatus; }
            set { _jobStatus = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("JobStatus")); } }
        }

        public string MobileStatus
        {
            get { return _mobilestatus; }
            set { _mobilestatus = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("MobileStatus")); } }
        }

        public string WebStatus
        {
            get { return _webStatus; }
            set { _webStatus = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("WebStatus")); } }
        }

        public string UrgencyStatus
        {
            get { return _urgencyStatus; }
            set { _urgencyStatus = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("UrgencyStatus")); } }
        }

        public string DeliveryStatus
        {
            get { return _deliveryStatus; }
            set { _deliveryStatus = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("DeliveryStatus")); } }
        }

        public string TypeOfServiceFee
        {
            get { return _typeOfServiceFee; }
            set { _typeOfServiceFee = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("TypeOfServiceFee")); } }
        }

        /// <summary>
        /// Setting CommitDate to null also raises the event, so a bound view can clear the date it
        /// shows.
        /// </summary>
        public DateTime? CommitDate
        {
            get { return _commitDate; }
            set { _commitDate = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("CommitDate")); } }
        }

        public string JobDetail
        {
            get { return _jobDetail; }
            set { _jobDetail = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("JobDetail")); } }
        }

        public string JobProblem
        {
            get { return _jobProblem; }
            set { _jobProblem = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("JobProblem")); } }
        }

        public string JobRemark
        {
            get { return _jobRemark; }
            set { _jobRemark = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("JobRemark")); } }
        }

        public string JobLocation
        {
            get { return _jobLocation; } 
            set { _jobLocation = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("JobLocation")); } }
        }

        public string MerchantId
        {
            get { return _merchantId; }
            set { _merchantId = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("MerchantId")); } }
        }

        public string MerchantName
        {
            get { return _merchantName; }
            set { _merchantName = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("MerchantName")); } }
        }

        public string MerchantAddress
        {
            get { return _merchantAddress; }
            set { _merchantAddress = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("MerchantAddress")); } }
        }

        public string MerchantAddress2
        {
            get { return _merchantAddress2; }
            set { _merchantAddress2 = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("MerchantAddress2")); } }
        }

        public double? MerchantLatitude
        {
            get { return _merchantLatitude; }
            set { _merchantLatitude = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("MerchantLatitude")); } }
        }

        public double? MerchantLongitude
        {
            get { return _merchantLogitude; }
            set { _merchantLogitude = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("MerchantLongitude")); } }
        }

        public string MerchantLocation
        {
            get { return _merchantLocation; }
            set { _merchantLocation = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("MerchantLocation")); } }
        }

        public string MerchantContact
        {
            get { return _merchantContact; }
            set { _merchantContact = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("MerchantContact")); } }
        }

        public string MerchantContactPhone
        {
            get { return _merchantCOntactPhone; }
            set { _merchantCOntactPhone = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("MerchantContactPhone")); } }
        }

        public string TerminalId
        {
            get { return _terminalId; }
            set { _terminalId = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("TerminalId")); } }
        }

        public string TerminalSoftware
        {
            get { return _terminalSoftware; }
            set { _terminalSoftware = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("TerminalSoftware")); } }
        }

        public string TerminalCommunication
        {
            get { return _terminalCommunication; }
            set { _terminalCommunication = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("TerminalCommunication")); } }
        }

        public string TerminalModel
        {
            get { return _terminalModel; }
            set { _terminalModel = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("TerminalModel")); } }
        }

        /// <summary>
        /// CallResultViewModel raises no change events of its own. Edits to its members therefore
        /// reach bindings only when a whole new object is assigned here.
        /// </summary>
        public CallResultViewModel CallResult
        {
            get { return _callModel; }
            set { _callModel = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("CallResult")); } }
        }

        /// <summary>
        /// LocationViewModel has no change event either. A new time stamp or position becomes
        /// visible to bindings only when a new instance is assigned.
        /// </summary>
        public LocationViewModel CheckIn
        {
            get { return _checkin; }
            set { _checkin = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("CheckIn")); } }
        }

        /// <summary>
        /// List&lt;T&gt; sends no collection notifications. Adding or removing items leaves
        /// bindings stale until a list is assigned again, which raises UsedItem.
        /// </summary>
        public List<ReceiveJobItemViewModel> UsedItem
        {
            get { return _useItem; }
            set { _useItem = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("UsedItem")); } }
        }

        /// <summary>
        /// ReturnItem and OldItem follow the same rule as UsedItem: only assigning a new list
        /// notifies.
        /// </summary>
        public List<ReceiveJobItemViewModel> ReturnItem
        {
            get { return _returnItem; }
            set { _returnItem = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("ReturnItem")); } }
        }

        public List<ReceiveJobItemViewModel> OldItem
        {
            get { return _oldItem; }
            set { _oldItem = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("OldItem")); } }
        }

        /// <summary>
        /// OnsiteResultViewModel raises its own PropertyChanged, but this class does not subscribe
        /// to it. Listeners on JobViewModel see only the replacement of the whole object.
        /// </summary>
        public OnsiteResultViewModel OnsiteResult
        {
            get { return _onsiteResult; }
            set { _onsiteResult = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("OnsiteResult")); } }
        }

        /// <summary>
        /// OperationResultViewModel is a plain data holder with no event, so only reassigning it
        /// notifies.
        /// </summary>
        public OperationResultViewModel OperationResult
        {
            get { return _operationResult; }
            set { _operationResult = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("OperationResult")); } }
        }

        public LocationViewModel CheckOut
        {
            get { return _checkout; }
            set { _checkout = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("CheckOut")); } }
        }

        /// <summary>
        /// Null while no handler is attached, which is why each setter checks it before raising.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
    }
}

/*
 * Holds one job's detail for display and for the close-job flow: job and merchant data, terminal
 * settings, item lists, reason choices, completion state, signature, survey and odometer values.
 * Only the properties that store into a private field and call PropertyChanged notify bindings.
 * The auto-properties and computed texts do not, so a bound page sees their new values only on
 * rebinding. Many string getters swap a null or empty value for a fixed Thai fallback text, so
 * readers never get an empty string from them. TJobType and TJobDetail build two-line display
 * texts from pairs of properties.
 */
using DALTAVO.Model.CloseJob;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Xamarin.Forms;

namespace DALTAVO.ViewModel.CloseJob
{
    public class JobDetailViewModel : INotifyPropertyChanged
    {
        #region variable
        /// <summary>
        /// These backing fields start empty, so their getters return the fallback text until a
        /// non-empty value is set.
        /// </summary>
        private string _deliveryStatus = string.Empty;
        private string _merchantContact = string.Empty;
        private string _specialRemark = string.Empty;
        private string _merchantContactPhone = string.Empty;
        private string _headerLine1 = string.Empty;
        private string _headerLine2 = string.Empty;
        private string _headerLine3 = string.Empty;
        private string _terminalCommunication = string.Empty;
        private string _terminalModel = string.Empty;
        #endregion

        #region INotify

        /// <summary>
        /// Each notifying setter raises this with its property name as a string literal, on every
        /// assignment, even when the value is unchanged.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

       



        /// <summary>
        /// The three item lists notify only when replaced as a whole. Adding to or removing from a
        /// list in place raises nothing.
        /// </summary>
        public List<ReceiveJobItemViewModel> UsedItem
        {
            get
            {
                return _useItem;
            }
            set
            {
                _useItem = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("UsedItem"));
            }
        }
        public List<ReceiveJobItemViewModel> ReturnItem
        {
            get
            {
                return _returnItem;
            }
            set
            {
                _returnItem = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ReturnItem"));
            }
        }
        public List<ReceiveJobItemViewModel> OldItem
        {
            get
            {
                return _oldItem;
            }
            set
            {
                _oldItem = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("OldItem"));
            }
        }

        /// <summary>
        /// Each reason id and its display name are separate properties with separate notifications,
        /// and nothing here keeps them in step.
        /// </summary>
        public Guid? OnsiteReasonId
        {
            get
            {
                return _onsiteReasonId;
            }
            set
            {
                _onsiteReasonId = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("OnsiteReasonId"));
            }
        }
        public string OnsiteReason
        {
            get
            {
                return _onsiteReason;
            }
            set
            {
                _onsiteReason = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("OnsiteReason"));
            }
        }

        public Guid? OverDueReasonId
        {
            get
            {
                return _overDueReasonId;
            }
            set
            {
                _overDueReasonId = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("OverDueReasonId"));
            }
        }
        public string OverDueReason
        {
            get
            {
                return _overDueReason;
            }
            set
            {
                _overDueReason = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("OverDueReason"));
            }
        }


        /// <summary>
        /// Nullable, so an unset state (null) stays apart from true and false.
        /// </summary>
        public bool? IsComplete
        {
            get
            {
                return _isComplete;
            }
            set
            {
                _isComplete = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsComplete"));
            }
        }
        public Guid? IncompleteGroupId
        {
            get
            {
                return _incompleteGroupId;
            }
            set
            {
                _incompleteGroupId = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IncompleteGroupId"));
            }
        }
        public string IncompleteGroup
        {
            get
            {
                return _incompleteGroup;
            }
            set
            {
                _incompleteGroup = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IncompleteGroup"));
            }
        }

        /// <summary>
        /// The raw signature stroke points sit beside the Signature string, and setting one does
        /// not change the other.
        /// </summary>
        public IEnumerable<Point> SignaturePoint
        {
            get
            {
                return _signPoint;
            }
            set
            {
                _signPoint = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("SignaturePoint"));
            }
        }
        public string Signature
        {
            get
            {
                return _signature;
            }
            set
            {
                _signature = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Signature"));
            }
        }


        public string CustomerMail
        {
            get
            {
                return _customerMail;
            }
            set
            {
                _customerMail = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("CustomerMail"));
            }
        }
        public string CustomerUnsatifyReason
        {
            get
            {
                return _customerUnsatifyReason;
            }
            set
            {
                _customerUnsatifyReason = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("CustomerUnsatifyReason"));
            }
        }

        

        #endregion

        //#tag =  openjob
        public List<OperationTaskModel> OperationTaskItemList
        {
            get; set;
        }
        public Guid OutboundRequestId { get; set; }
        public string JobNo { get; set; }
        public string JobType { get; set; }
        /// <summary>
        /// Appends a space and a fixed Thai status text when WebStatus equals that same text, then
        /// maps null or empty to "". For example, a stored "Urgent" with that web status gives
        /// "Urgent" plus a space and the text. A stored null gives the text with a leading space,
        /// since null concatenates as empty. The setter raises no notification.
        /// </summary>
        public string UrgencyStatus
        {
            get
            {
                var status = _urgencyStatus;
                if(this.WebStatus == "งานปิด-มีปัญหา")
                {
                    status += " งานปิด-มีปัญหา";
                }
                if (string.IsNullOrEmpty(status)) { return ""; }
                return status;
            }
            set
            {
                _urgencyStatus = value;
            }
        }
        public string JobStatus
        {
            get
            {

                // Null reads back as an empty string, so JobStatus never returns null.
                if (string.IsNullOrEmpty(_jobStatus)) { return ""; }
                return _jobStatus;
            }
            set
            {
                _jobStatus = value;
            }
        }
        public string MobileStatus { get; set; }
        public string WebStatus { get; set; }
        /// <summary>
        /// This getter, the three header lines, TerminalCommunication, TerminalModel,
        /// MerchantContact, MerchantContactPhone and SpecialRemark share one pattern: a stored null
        /// or empty string reads back as its own fixed Thai fallback message. Callers therefore
        /// cannot tell an unset value from the fallback by reading the property. Their setters
        /// store the raw value and raise no notification.
        /// </summary>
        public string JobDeliveryStatus
        {
            get
            {
                if (string.IsNullOrEmpty(_deliveryStatus))
                {
                    return "ไม่พบข้อมูลรับสินค้า";
                }
                return _deliveryStatus;
            }
            set
            {
                _deliveryStatus = value;
            }
        }
        public string TypeOfServiceFee { get; set; }
        public DateTime? JobCommitDate { get; set; }
        public string JobDetail { get; set; }
        public string JobProblem { get; set; }
        public string JobRemark { get; set; }
        public string JobLocation { get; set; }

        public string MerchantId { get; set; }
        public string MerchantName { get; set; }
        public string MerchantAddress { get; set; }
        public string MerchantAddress2 { get; set; }
        /// <summary>
        /// The coordinates are nullable, so a missing position stays apart from 0.
        /// </summary>
        public double? MerchantLatitude { get; set; }
        public double? MerchantLogitude { get; set; }
        public string MerchantLocation { get; set; }

        public string HeaderLine1
        {
            get
            {
                if (string.IsNullOrEmpty(_headerLine1)) {
                    return "ไม่พบข้อมูล Line 1";
                }
                return _headerLine1;
            }
            set
            {
                _headerLine1 = value;
            }
        }
        public string HeaderLine2
        {
            get
            {

                if (string.IsNullOrEmpty(_headerLine2)) {
                    return "ไม่พบข้อมูล Line 2";
                }
                return _headerLine2;
            }
            set
            {
                _headerLine2 = value;
            }
        }
        public string HeaderLine3
        {
            get
            {

                if (string.IsNullOrEmpty(_headerLine3)) {
                    return "ไม่พบข้อมูล Line 3";
                }
                return _headerLine3;
            }
            set
            {
                _headerLine3 = value;
            }
        }
        public string TerminalId { get; set; }
        public string TerminalSoftware { get; set; }
        public string TerminalCommunication
        {
            get
            {
                if (string.IsNullOrEmpty(_terminalCommunication)) {
                    return "ไม่พบข้อมูลชนิดการเชื่อมต่อ";
                }
                return _terminalCommunication;
            }
            set
            {
                _terminalCommunication = value;
            }
        }
        /// <summary>
        /// Network and SIM settings are plain strings with no format checks here.
        /// </summary>
        public string TerminalIP { get; set; }
        public string TerminalSubnet { get; set; }
        public string TerminalGateway { get; set; }
        public string IPInit { get; set; }
        public string PortInit { get; set; }
        public string IPServer { get; set; }
        public string PortServer { get; set; }
        public string SIMProvider { get; set; }
        public string SIMNumber { get; set; }
        public string SIMSerial { get; set; }
        public string TerminalModel
        {
            get
            {
                if(string.IsNullOrEmpty(_terminalModel))
                {
                    return "ไม่พบข้อมูลรุ่นที่ขอติดตั้ง";
                }
                return _terminalModel;
            }
            set
            {
                _terminalModel = value;
            }
        }
        public string MerchantContact
        {
            get
            {
                if (string.IsNullOrEmpty(_merchantContact))
                {
                    return "ไม่พบข้อมูลผู้ติดต่อ";
                }
                return _merchantContact;
            }
            set
            {
                _merchantContact = value;
            }
        }
        public string MerchantContactPhone
        {
            get
            {

                if (string.IsNullOrEmpty(_merchantContactPhone))
                {
                    return "ไม่พบข้อมูลเบอร์ติดต่อ";
                }
                return _merchantContactPhone;
            }
            set
            {
                _merchantContactPhone = value;
            }
        }
        public string SpecialRemark
        {
            get
            {
                if (string.IsNullOrEmpty(_specialRemark))
                {
                    return "ไม่พบข้อมูลหมายเหตุ";
                }
                return _specialRemark;
            }
            set
            {
                _specialRemark = value;
            }
        }

        public string TechnicialName { get; set; }

        /// <summary>
        /// The call and check-in flags and the call reason are plain auto-properties, so changing
        /// them does not notify bound views.
        /// </summary>
        public bool IsCall { get; set; }

        public Guid? CallReasonId { get; set; }
        public string CallReasonName { get; set; }

        public bool IsCheckIn { get; set; }


        #region Additional
        /// <summary>
        /// These lists start null until assigned.
        /// </summary>
        public List<AdditionalFieldModel> OnsiteAdditionalField { get; set; }
        public List<AdditionalFieldModel> OverdueAdditionalField { get; set; }

        #endregion
        //#tag incomplete
        private Guid? _overDueReasonId, _incompleteGroupId;
        private string _overDueReason, _incompleteGroup;
        //#tag = Close JobTask
        private List<ReceiveJobItemViewModel> _useItem, _returnItem, _oldItem;
        private bool? _isComplete;
        //#tag Sign
        private IEnumerable<Point> _signPoint;
        private string _signature;
        //#tag Customer Survey
        private string _customerMail;


        //#tag check-in
        private Guid? _onsiteReasonId;
        private string _onsiteReason;
        private string _urgencyStatus, _jobStatus;
        private string _customerUnsatifyReason;


        /// <summary>
        /// Joins JobType and TypeOfServiceFee with Environment.NewLine, but only when the fee text
        /// is non-empty, and nulls become empty. For example, "Install" and "Monthly" give
        /// "Install", a line break, then "Monthly", while "Install" and null give just "Install".
        /// Being computed, it raises no notification when either part changes.
        /// </summary>
        public string TJobType
        {
            get
            {
                return $"{JobType ?? ""}{(string.IsNullOrEmpty(TypeOfServiceFee)?"":Environment.NewLine)}{TypeOfServiceFee ?? ""}";
            }
        }

        /// <summary>
        /// Puts JobProblem after JobDetail on a new line. The line break is dropped when JobProblem
        /// is null, empty or exactly "-", yet JobProblem itself is still appended. For example,
        /// "Screen dark" and "No power" give two lines, while "Screen dark" and "-" give "Screen
        /// dark-".
        /// </summary>
        public string TJobDetail
        {
            get
            {
                return $"{JobDetail}{(string.IsNullOrEmpty(JobProblem) || JobProblem=="-" ? "" : Environment.NewLine)}{JobProblem}";
            }
        }



        /// <summary>
        /// The odometer readings are nullable, so an absent reading stays apart from a reading of
        /// 0.
        /// </summary>
        public int? OdometerStart { get; set; }
        public int? OdometerEnd { get; set; }
        /// <summary>
        /// Checklist results recorded for the job; the checklist photo step needs at least one.
        /// </summary>
        public List<string> JobChecklist { get; set; } = new List<string>();
        public string KCIResult { get; set; }
        //#tag UpdateCSV
        public DateTime? ActionDateTime { get; set; }
        public DateTime? FinishDateTime { get; set; }
        public CommunicationViewModel Communication { get; set; }
    }
}

/*
 * Describes one row in the job list: identifiers, merchant and terminal data, status texts, and
 * the call, check-in and check-out flags. JobType, IsCall, IsCallComplete, IsCheckIn and
 * IsCheckOut raise PropertyChanged on every set so bound rows refresh. The other setters, IsAssign
 * included, store silently. JobTypeHeader and JobHeader are rebuilt by string concatenation on
 * each read.
 */
using System;
using System.ComponentModel;

namespace DALTAVO.ViewModel.CloseJob
{
    public class JobListViewModel : INotifyPropertyChanged
    {
        private string _jobType;
        private bool _isCall, _isCheckedIn, _isCheckOut, _isAssign;
        private string _technicialName;
        private bool? _isCallComplete;

        public event PropertyChangedEventHandler PropertyChanged;

        public Guid? OutboundRequestId { get; set; }
        public string ProjectName { get; set; }
        public string JobNo { get; set; }
        public string JobType
        {
            get
            {
                return _jobType;
            }
            set
            {
                _jobType = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("JobType"));
            }
        }
        public string TypeOfServiceFee { get; set; }
        /// <summary>
        /// Joins the two parts with one space, and a null part concatenates as empty. So "Repair"
        /// with no fee gives "Repair " with a trailing space. It is not re-notified when JobType
        /// changes.
        /// </summary>
        public string JobTypeHeader
        {
            get
            {
                return JobType + " " + TypeOfServiceFee;
            }
        }
        public string TerminalId { get; set; }
        public string Bank { get; set; }
        public string MerchantName { get; set; }
        public DateTime? CommitDate { get; set; }
        public string Detail { get; set; }
        public bool IsClose { get; set; }
        public bool IsCall
        {
            get
            {
                return _isCall;
            }
            set
            {
                _isCall = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsCall"));
            }
        }
        /// <summary>
        /// Nullable, so no call result yet (null) stays apart from true and false.
        /// </summary>
        public bool? IsCallComplete
        {
            get
            {
                return _isCallComplete;
            }
            set
            {
                _isCallComplete = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsCallComplete"));
            }
        }

        public bool IsCheckIn
        {
            get
            {
                return _isCheckedIn;
            }
            set
            {
                _isCheckedIn = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsCheckIn"));
            }
        }
        public bool IsCheckOut
        {
            get
            {
                return _isCheckOut;
            }
            set
            {
                _isCheckOut = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsCheckOut"));
            }
        }

        public bool IsSignature { get; set; }
        public bool IsDeliveryReceive { get; set; }

        public string JobStatus { get; set; }
        public string UrgencyStatus { get; set; }
        public string WithdrawStatus { get; set; }
        /// <summary>
        /// For example, job "J100" at "Shop A" gives "J100-Shop A", and a null merchant name gives
        /// "J100-".
        /// </summary>
        public string JobHeader
        {
            get
            {
                return JobNo + "-" + MerchantName;
            }
        }
        /// <summary>
        /// Unlike the call and check-in flags, this setter raises no PropertyChanged, so a view
        /// already bound does not see the change.
        /// </summary>
        public bool IsAssign
        {
            get
            {
                return _isAssign;
            }
            set
            {
                _isAssign = value;
            }
        }

        public string TechnicialName
        {
            get
            {
                // Null reads back as "-", but an empty string is returned as is.
                return _technicialName ?? "-";
            }
            set
            {
                _technicialName = value;
            }
        }
        public string Remark { get; set; }
        public Guid? TechnicialContactId { get; set; }
    }
}

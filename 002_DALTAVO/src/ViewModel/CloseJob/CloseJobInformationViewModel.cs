/*
 * Presents the read-only details of one job for a close-job screen. The constructor that takes an
 * id loads the job through CloseJobService and copies each field of the returned model into a
 * bindable property. Every setter stores its value and raises PropertyChanged with the property's
 * name, even when the value is unchanged, so bound views re-read it. Most string getters show "-"
 * in place of null while the backing field keeps null. Urgency is computed on each read from
 * CommitDate, CloseJobDateTime and the current clock. Latitude and Longitude also raise
 * LocationChange so a listener can react to a new position.
 */
using DALTAVO.Helper.UI;
using DALTAVO.Services;
using System;
using System.ComponentModel;
using System.Windows.Input;
using Xamarin.Forms;

namespace DALTAVO.ViewModel.CloseJob
{
    /// <summary>
    /// An instance built with the parameterless constructor holds only nulls until callers assign
    /// properties. An instance built with a job id fills itself after an asynchronous service call.
    /// </summary>
    public class CloseJobInformationViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Raised by every property setter, including the Urgency setter, which stores nothing and
        /// only signals that bindings should re-read the computed value.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raised after each assignment to Latitude or Longitude with empty EventArgs. Handlers
        /// must read the coordinates back from the sender.
        /// </summary>
        public event EventHandler LocationChange;

        #region Property

        /// <summary>
        /// Each read of this property builds a new Command instance. Executing any of them assigns
        /// fixed text to ToolbarText, which in turn raises PropertyChanged.
        /// </summary>
        public ICommand ToolbarCommand => new Command(() =>
        {
            ToolbarText = "test";
        });

        private string _toolbarText;
        /// <summary>
        /// Unlike most string properties here, this getter has no "-" fallback, so null reaches the
        /// view unchanged.
        /// </summary>
        public string ToolbarText
        {
            get { return _toolbarText; }
            set
            {
                _toolbarText = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ToolbarText"));
            }
        }

        private string _remark;
        /// <summary>
        /// Returns null as is. GetData copies the model's Remark straight in, so an empty remark
        /// shows as nothing rather than "-".
        /// </summary>
        public string Remark
        {
            get { return _remark; }
            set
            {
                _remark = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Remark"));
            }
        }

        private string _terminalSimSerial;
        public string TerminalSimSerial
        {
            // The null-to-"-" swap happens only on read and the field keeps null. Through the
            // getter, a missing value and a stored "-" look the same. The same pattern repeats in
            // most string getters below.
            get { return _terminalSimSerial ?? "-"; }
            set
            {
                _terminalSimSerial = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("TerminalSimSerial"));
            }
        }

        private string _terminalSimNo;
        public string TerminalSimNo
        {
            get { return _terminalSimNo ?? "-"; }
            set
            {
                _terminalSimNo = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("TerminalSimNo"));
            }
        }

        private string _terminalSimProvider;
        public string TerminalSimProvider
        {
            get { return _terminalSimProvider ?? "-"; }
            set
            {
                _terminalSimProvider = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("TerminalSimProvider"));
            }
        }

        private string _terminalGateway;
        public string TerminalGateway
        {
            get { return _terminalGateway ?? "-"; }
            set
            {
                _terminalGateway = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("TerminalGateway"));
            }
        }

        private string _terminalSubnet;
        public string TerminalSubnet
        {
            get { return _terminalSubnet ?? "-"; }
            set
            {
                _terminalSubnet = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("TerminalSubnet"));
            }
        }

        private string _terminalIp;
        public string TerminalIP
        {
            get { return _terminalIp ?? "-"; }
            set
            {
                _terminalIp = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("TerminalIP"));
            }
        }

        private string _terminalPortInit;
        public string TerminalPortInit
        {
            get { return _terminalPortInit ?? "-"; }
            set
            {
                _terminalPortInit = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("TerminalPortInit"));
            }
        }

        private string _terminalIpInit;
        public string TerminalIPInit
        {
            get { return _terminalIpInit ?? "-"; }
            set
            {
                _terminalIpInit = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("TerminalIPInit"));
            }
        }

        private string _terminalLine3;
        public string TerminalLine3
        {
            get { return _terminalLine3 ?? "-"; }
            set
            {
                _terminalLine3 = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("TerminalLine3"));
            }
        }

        private string _terminalLine2;
        public string TerminalLine2
        {
            get { return _terminalLine2 ?? "-"; }
            set
            {
                _terminalLine2 = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("TerminalLine2"));
            }
        }

        private string _terminalLine1;
        public string TerminalLine1
        {
            get { return _terminalLine1 ?? "-"; }
            set
            {
                _terminalLine1 = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("TerminalLine1"));
            }
        }

        private string _terminalModel;
        public string TerminalModel
        {
            get { return _terminalModel ?? "-"; }
            set
            {
                _terminalModel = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("TerminalModel"));
            }
        }

        private string _terminalCommunication;
        public string TerminalCommunication
        {
            get { return _terminalCommunication ?? "-"; }
            set
            {
                _terminalCommunication = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("TerminalCommunication"));
            }
        }

        private string _terminalSoftware;
        public string TerminalSoftware
        {
            get { return _terminalSoftware ?? "-"; }
            set
            {
                _terminalSoftware = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("TerminalSoftware"));
            }
        }

        private string _tid;
        /// <summary>
        /// Backed by the field _tid. The pattern is the same: "-" is shown while no terminal id has
        /// been assigned.
        /// </summary>
        public string TerminalId
        {
            get { return _tid ?? "-"; }
            set
            {
                _tid = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("TerminalId"));
            }
        }

        private string _signatureName;
        public string SignatureName
        {
            get { return _signatureName ?? "-"; }
            set
            {
                _signatureName = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("SignatureName"));
            }
        }

        private ImageSource _signature;
        /// <summary>
        /// Signature has no fallback, so a null image source leaves a bound image empty.
        /// </summary>
        public ImageSource Signature
        {
            get { return _signature; }
            set
            {
                _signature = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Signature"));
            }
        }

        private string _merchantContactPhone;
        public string MerchantContactPhone
        {
            get { return _merchantContactPhone ?? "-"; }
            set
            {
                _merchantContactPhone = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("MerchantContactPhone"));
            }
        }

        private string _merchantContact;
        public string MerchantContact
        {
            get { return _merchantContact ?? "-"; }
            set
            {
                _merchantContact = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("MerchantContact"));
            }
        }

        private decimal? _longitude;
        /// <summary>
        /// Every assignment raises both PropertyChanged and LocationChange, even if the new value
        /// equals the old one.
        /// </summary>
        public decimal? Longitude
        {
            get { return _longitude; }
            set
            {
                _longitude = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Longitude"));
                LocationChange?.Invoke(this, new EventArgs());
            }
        }

        private decimal? _latitude;
        /// <summary>
        /// When both coordinates are assigned one after the other, as GetData does with Latitude
        /// first, LocationChange fires twice. At the first firing Longitude still holds its
        /// previous value, which is null on a fresh instance.
        /// </summary>
        public decimal? Latitude
        {
            get { return _latitude; }
            set
            {
                _latitude = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Latitude"));
                LocationChange?.Invoke(this, new EventArgs());
            }
        }

        private string _merchantAddress;
        public string MerchantAddress
        {
            get { return _merchantAddress ?? "-"; }
            set
            {
                _merchantAddress = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("MerchantAddress"));
            }
        }

        private string _merchantName;
        public string MerchantName
        {
            get { return _merchantName ?? "-"; }
            set
            {
                _merchantName = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("MerchantName"));
            }
        }

        private string _mid;
        public string MerchantId
        {
            get { return _mid ?? "-"; }
            set
            {
                _mid = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("MerchantId"));
            }
        }

        /// <summary>
        /// Nullable dates have no placeholder, so the view or a converter must handle null.
        /// </summary>
        private DateTime? _callDateTime;
        public DateTime? CallDateTime
        {
            get { return _callDateTime; }
            set
            {
                _callDateTime = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("CallDateTime"));
            }
        }

        private string _callUser;
        public string CallUser
        {
            get { return _callUser ?? "-"; }
            set
            {
                _callUser = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("CallUser"));
            }
        }

        private string _callContact;
        public string CallContact
        {
            get { return _callContact ?? "-"; }
            set
            {
                _callContact = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("CallContact"));
            }
        }

        private string _callPhoneNo;
        public string CallPhoneNo
        {
            get { return _callPhoneNo ?? "-"; }
            set
            {
                _callPhoneNo = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("CallPhoneNo"));
            }
        }

        private string _callReason;
        public string CallReason
        {
            get { return _callReason ?? "-"; }
            set
            {
                _callReason = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("CallReason"));
            }
        }

        /// <summary>
        /// Left null when the loaded job carries no date for it.
        /// </summary>
        private DateTime? _kciDateTime;
        public DateTime? KciDateTime
        {
            get { return _kciDateTime; }
            set
            {
                _kciDateTime = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("KciDateTime"));
            }
        }

        private string _kciResult;
        public string KciResult
        {
            get { return _kciResult ?? "-"; }
            set
            {
                _kciResult = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("KciResult"));
            }
        }

        private string _closeBy;
        public string CloseJobBy
        {
            get { return _closeBy ?? "-"; }
            set
            {
                _closeBy = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("CloseJobBy"));
            }
        }

        /// <summary>
        /// A non-null value makes Urgency report "Closed", whatever CommitDate says.
        /// </summary>
        private DateTime? _closeJobDateTime;
        public DateTime? CloseJobDateTime
        {
            get { return _closeJobDateTime; }
            set
            {
                _closeJobDateTime = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("CloseJobDateTime"));
            }
        }

        /// <summary>
        /// Computed on every read, so the result depends on when a binding reads it. Example with
        /// now at 10:00: commit today at 17:00 gives "Today Commit", commit today at 09:00 or on
        /// any earlier day gives "Overdue", and commit tomorrow gives "On Plan". A set
        /// CloseJobDateTime gives "Closed" in each of those cases.
        /// </summary>
        public string Urgency
        {
            get
            {
                // This fixed default text is returned only when CommitDate is null, before the
                // close time is looked at.
                string urgency = "ไม่พบ Commit Date";

                if (CommitDate != null)
                {
                    // The closed check comes before any date comparison, so a closed job is never
                    // reported as overdue.
                    if (CloseJobDateTime != null)
                    {
                        urgency = "Closed";
                    }
                    else
                    {
                        // Both tests must hold: the commit time is still ahead and falls on
                        // today's date. A commit earlier today fails the first test and drops to
                        // the overdue branch.
                        if (CommitDate >= DateTime.Now && CommitDate.Value.Date == DateTime.Today.Date)
                        {
                            urgency = "Today Commit";
                        }
                        else if (CommitDate < DateTime.Now)
                        {
                            // Catches any commit time already past, whether earlier today or on a
                            // previous day.
                            urgency = "Overdue";
                        }
                        else
                        {
                            // Reached only by commit times after today, because later times on
                            // today's date were taken by the first branch.
                            urgency = "On Plan";
                        }
                    }
                }

                return urgency;
            }
            // The assigned value is ignored. Assigning anything, as GetData does with Urgency =
            // Urgency, only tells bindings to re-read the getter. Nothing else raises this
            // notification when CommitDate, CloseJobDateTime or the clock change, so callers must
            // assign it again after changing those inputs.
            set
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Urgency"));
            }
        }

        private DateTime? _finishDateTime;
        public DateTime? FinishDateTime
        {
            get { return _finishDateTime; }
            set
            {
                _finishDateTime = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("FinishDateTime"));
            }
        }

        private DateTime? _serviceDatetime;
        public DateTime? ServiceDateTime
        {
            get { return _serviceDatetime; }
            set
            {
                _serviceDatetime = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ServiceDateTime"));
            }
        }

        private string _solution;
        public string Solution
        {
            get { return _solution ?? "-"; }
            set
            {
                _solution = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Solution"));
            }
        }

        private string _problem;
        public string Problem
        {
            get { return _problem ?? "-"; }
            set
            {
                _problem = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Problem"));
            }
        }

        private DateTime? _deliveryReceiveDate;
        /// <summary>
        /// Backed by _deliveryReceiveDate. GetData fills it from the model's delivery received date
        /// and time.
        /// </summary>
        public DateTime? DeliveryReceive
        {
            get { return _deliveryReceiveDate; }
            set
            {
                _deliveryReceiveDate = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("DeliveryReceive"));
            }
        }

        private string _deliveryStatus;
        public string DeliveryStatus
        {
            // DeliveryStatus, like JobStatus and ProjectName below, returns null as is, without
            // the "-" placeholder.
            get { return _deliveryStatus; }
            set
            {
                _deliveryStatus = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("DeliveryStatus"));
            }
        }

        private string _jobStatus;
        public string JobStatus
        {
            get { return _jobStatus; }
            set
            {
                _jobStatus = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("JobStatus"));
            }
        }

        private DateTime? _commitDate;
        /// <summary>
        /// Setting CommitDate raises only its own notification. Urgency stays stale in bound views
        /// until Urgency is assigned again.
        /// </summary>
        public DateTime? CommitDate
        {
            get { return _commitDate; }
            set
            {
                _commitDate = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("CommitDate"));
            }
        }

        private string _jobDetail;
        public string JobDetail
        {
            get { return _jobDetail ?? "-"; }
            set
            {
                _jobDetail = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("JobDetail"));
            }
        }

        private string _tof;
        public string TypeOfServiceFee
        {
            get { return _tof ?? "-"; }
            set
            {
                _tof = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("TypeOfServiceFee"));
            }
        }

        private string _jobType;
        public string JobType
        {
            get { return _jobType ?? "-"; }
            set
            {
                _jobType = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("JobType"));
            }
        }

        private string _jobNo;
        public string JobNo
        {
            get { return _jobNo ?? "-"; }
            set
            {
                _jobNo = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("JobNo"));
            }
        }

        private string _projectName;
        public string ProjectName
        {
            get { return _projectName; }
            set
            {
                _projectName = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ProjectName"));
            }
        }

        #endregion Property

        #region Constructor

        /// <summary>
        /// Performs no loading. Every field starts null, so the string getters that have a fallback
        /// show "-" and the others show null.
        /// </summary>
        public CloseJobInformationViewModel()
        {
        }

        /// <summary>
        /// GetData is async void and is not awaited, so the constructor can return before loading
        /// finishes. The properties then fill in later through PropertyChanged, which lets views
        /// bound right after construction still update. Exceptions from the load do not reach the
        /// caller of the constructor.
        /// </summary>
        public CloseJobInformationViewModel(Guid outboundRequestId)
        {
            GetData(outboundRequestId);
        }

        #endregion Constructor

        #region Method

        /// <summary>
        /// Loads one job by id and copies its fields into the properties. It assigns nothing when
        /// the response code is not OK or the data is not a JobDetailModel, so earlier values stay.
        /// </summary>
        async void GetData(Guid outboundRequestId)
        {
            // The using block disposes the indicator whenever control leaves the block, including
            // when ReadJobById throws.
            using (var loader = new WorkingIndicator())
            {
                loader.Show("");
                var service = new CloseJobService();
                // The request is authorised with App.Token, so the token must be set before this
                // view model is created with an id.
                var jobRequest = await service.ReadJobById(App.Token, outboundRequestId);
                // Any other status code skips all assignments, and the screen keeps its
                // placeholders.
                if (jobRequest.Code == System.Net.HttpStatusCode.OK)
                {
                    // The as cast yields null for any other data type, and that case is skipped
                    // like a failed request.
                    var data = jobRequest.Data as Model.CloseJob.JobDetailModel;
                    if (data != null)
                    {
                        ProjectName = data.ProjectName;
                        JobNo = data.JobNo;
                        JobType = data.JobType;
                        TypeOfServiceFee = data.TypeOfServiceFee;
                        JobDetail = data.JobDetail;
                        Remark = data.Remark;

                        // CommitDate and CloseJobDateTime must both be assigned before the Urgency
                        // refresh below, because Urgency reads them when bindings react to its
                        // notification.
                        CommitDate = data.CommitDateTime;
                        JobStatus = data.JobStatus;
                        DeliveryStatus = data.DeliveryStatus;
                        DeliveryReceive = data.DeliveryReceivedDateTime;
                        Problem = data.Problem;
                        Solution = data.Solution;
                        ServiceDateTime = data.ServiceDateTime;
                        FinishDateTime = data.FinishDateTime;
                        CloseJobDateTime = data.CloseJobDateTime;
                        CloseJobBy = data.CloseJobUser;
                        // This self-assignment raises PropertyChanged for Urgency once both of its
                        // inputs are in place. Moving it above either input would show an urgency
                        // based on the old values.
                        Urgency = Urgency;
                        KciResult = data.KCIResult;
                        KciDateTime = data.KCIDateTime;

                        CallDateTime = data.CallDateTime;
                        CallReason = data.CallReason;
                        CallContact = data.CallContact;
                        CallPhoneNo = data.CallPhoneNo;
                        CallUser = data.CallUserName;

                        MerchantId = data.MerchantId;
                        MerchantName = data.MerchantName;
                        MerchantAddress = data.MerchantAddress;
                        // Latitude is assigned before Longitude, so LocationChange fires twice,
                        // and the first time it fires only Latitude has the new value.
                        Latitude = data.MerchantLatitude;
                        Longitude = data.MerchantLongitude;
                        MerchantContact = data.MerchantContact;
                        MerchantContactPhone = data.MerchantContactPhone;

                        Signature = data.Signature;
                        SignatureName = data.SignatureName;

                        TerminalId = data.TerminalId;
                        TerminalSoftware = data.TerminalSoftware;
                        // The result communication is preferred, and the request communication is
                        // used only when the result is null. If both are null, the getter shows
                        // "-".
                        TerminalCommunication = data.TerminalResultCommunication ?? data.TerminalRequestCommunication;
                        // The model comes only from the request model, unlike communication, which
                        // has no result-side value here.
                        TerminalModel = data.TerminalRequestModel;
                        TerminalLine1 = data.TerminalHeaderLine1;
                        TerminalLine2 = data.TerminalHeaderLine2;
                        TerminalLine3 = data.TerminalHeaderLine3;
                        TerminalIPInit = data.TerminalIPInit;
                        TerminalPortInit = data.TerminalPortInit;
                        TerminalIP = data.TerminalIP;
                        TerminalSubnet = data.TerminalSubnet;
                        TerminalGateway = data.TerminalGateway;
                        TerminalSimProvider = data.TerminalSimProvider;
                        TerminalSimNo = data.TerminalSimNo;
                        TerminalSimSerial = data.TerminalSimSerial;
                    }
                }
            }
        }
        #endregion
    }
}

/*
 * Full record of one job, with job, delivery, service, call, merchant, signature, terminal and
 * communication fields. UrgencyStatus classifies the job from its commit, service and close times.
 * It reads DateTime.Now on each access, so the result can change between reads.
 */
using System;

namespace DALTAVO.Models
{
    public class JobDetails
    {
        public Guid OutboundRequestId { get; set; }
        public string ProjectName { get; set; }
        public string JobNo { get; set; }
        public string JobType { get; set; }
        public string BussinessSegment { get; set; }
        public string WarrantyStatus { get; set; }
        public string TypeOfServiceFee { get; set; }
        public string JobDetail { get; set; }
        public string HelpdeskDiagnostic { get; set; }
        public string Remark { get; set; }
        public DateTime? CommitDateTime { get; set; }
        public string MobileStatus { get; set; }
        public string JobStatus { get; set; }
        public string DeliveryStatus { get; set; }
        public DateTime? DeliveryReceivedDateTime { get; set; }
        public string Problem { get; set; }
        public string Solution { get; set; }
        public DateTime? ServiceDateTime { get; set; }
        public DateTime? FinishDateTime { get; set; }
        public DateTime? CloseJobDateTime { get; set; }
        public string CloseJobUser { get; set; }
        public string KCIResult { get; set; }
        public DateTime? KCIDateTime { get; set; }
        public string SOLVALIASuccessPhoneNo { get; set; }
        public string CallReason { get; set; }
        public bool IsCallComplete { get; set; }
        public string CallPhoneNo { get; set; }
        public string CallContact { get; set; }
        public string CallUserName { get; set; }
        public DateTime? CallDateTime { get; set; }
        public string MerchantId { get; set; }
        public string MerchantName { get; set; }
        public string MerchantAddress { get; set; }
        /// <summary>
        /// The coordinates are nullable decimals, so a merchant may have no location.
        /// </summary>
        public decimal? MerchantLatitude { get; set; }
        public decimal? MerchantLongitude { get; set; }
        public string MerchantContact { get; set; }
        public string MerchantContactPhone { get; set; }
        public string LastContact { get; set; }
        public string LastContactPhone { get; set; }
        public string Signature { get; set; }
        public string SignatureName { get; set; }
        public string TerminalId { get; set; }
        public string TerminalSoftware { get; set; }
        public string TerminalRequestCommunication { get; set; }
        public string TerminalResultCommunication { get; set; }
        public string TerminalRequestModel { get; set; }
        public string TerminalHeaderLine1 { get; set; }
        public string TerminalHeaderLine2 { get; set; }
        public string TerminalHeaderLine3 { get; set; }
        public string TerminalIPInit { get; set; }
        public string TerminalPortInit { get; set; }
        public string TerminalIP { get; set; }
        public string TerminalSubnet { get; set; }
        public string TerminalGateway { get; set; }
        public string TerminalSimProvider { get; set; }
        public string TerminalSimNo { get; set; }
        public string TerminalSimSerial { get; set; }
        public string Technician { get; set; }
        public string Node { get; set; }
        /// <summary>
        /// Computed on every read and never stored; no change event is raised for it.
        /// </summary>
        public string UrgencyStatus
        {
            get
            {
                // This default Thai text is returned whenever CommitDateTime is null, whatever the
                // other times hold.
                string result = "ไม่พบ Commit Date";
                // When a service time exists, a past commit is judged against the service time
                // rather than the clock.
                if (CommitDateTime != null && ServiceDateTime != null)
                {
                    // A close time overrides every other rule.
                    if (CloseJobDateTime != null)
                    {
                        result = "Closed";
                    }
                    else
                    {
                        // Today Commit needs the commit to be still ahead of now and on today's
                        // date. For example, a commit at 17:00 today, read at 10:00, gives Today
                        // Commit.
                        if (CommitDateTime >= DateTime.Now && CommitDateTime.Value.Date == DateTime.Today)
                        {
                            result = "Today Commit";
                        }
                        else if (CommitDateTime < ServiceDateTime)
                        {
                            // Reached when the commit is earlier than the service time; for
                            // example, a commit yesterday at 09:00 with service today at 10:00
                            // gives Overdue.
                            result = "Overdue";
                        }
                        else
                        {
                            // For example, a commit at 09:00 today with service at 08:00, read at
                            // 10:00, gives On Plan.
                            result = "On Plan";
                        }
                    }
                }
                else if (CommitDateTime != null)
                {
                    // Without a service time the same rules apply, but lateness is measured
                    // against the current time.
                    if (CloseJobDateTime != null)
                    {
                        result = "Closed";
                    }
                    else
                    {
                        if (CommitDateTime >= DateTime.Now && CommitDateTime.Value.Date == DateTime.Today)
                        {
                            result = "Today Commit";
                        }
                        else if (CommitDateTime < DateTime.Now)
                        {
                            // For example, a commit at 09:00 today, read at 10:00, gives Overdue
                            // here, where the branch above could give On Plan.
                            result = "Overdue";
                        }
                        else
                        {
                            // Only commits on a later day reach this line, because a future commit
                            // today is caught by Today Commit.
                            result = "On Plan";
                        }
                    }
                }

                return result;
            }
        }
        public string InstallLocation { get; set; }
    }
}

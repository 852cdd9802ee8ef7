/*
 * Flat worksheet record for one job: job type, number and bank; call, service and finish times;
 * merchant and terminal data; network settings; slip text lines; problem, solution and technician
 * text. None of its properties raise change events.
 */
using System;

namespace DALTAVO.ViewModel.Worksheet
{
    public class WorksheetInfoViewModel
    {
        public string JobType { get; set; }
        public string JobNo { get; set; }
        public string Bank { get; set; }
        /// <summary>
        /// The times are nullable, so an absent time reads null rather than DateTime.MinValue.
        /// </summary>
        public DateTime? CallDate { get; set; }
        public DateTime? ServiceDateTime { get; set; }
        public DateTime? FinishDateTime { get; set; }
        public string MerchantName { get; set; }
        public string MerchantContactName { get; set; }
        public string MerchantContactPhone { get; set; }
        public string InstallLocation { get; set; }
        public string MerchantAddress { get; set; }
        public string MerchantId { get; set; }
        public string TerminalId { get; set; }
        public string ModelName { get; set; }
        public string TerminalSoftware { get; set; }
        public string TerminalCommunication { get; set; }
        /// <summary>
        /// Network values are kept as strings, and nothing here checks their format.
        /// </summary>
        public string HostIp { get; set; }
        public string HostPort { get; set; }
        public string EdcIp { get; set; }
        public string EdcSubnet { get; set; }
        public string EdcGateWay { get; set; }
        public string SlipLine1 { get; set; }
        public string SlipLine2 { get; set; }
        public string SlipLine3 { get; set; }
        public string ProblemCase { get; set; }
        public string Solution { get; set; }
        public string Technician { get; set; }
        public string Node { get; set; }
    }
}

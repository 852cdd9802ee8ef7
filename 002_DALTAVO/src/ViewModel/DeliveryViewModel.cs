/*
 * Delivery records, job status records and a named group that is itself an ObservableCollection of
 * deliveries, so adding or removing items raises collection change notices.
 */
using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;

namespace DALTAVO.ViewModel
{
    public class DeliveryGroupViewModel : ObservableCollection<DeliveryViewModel>
    {
        public string Name { get; set; }
        public string ShortName { get; set; }
        /// <summary>
        /// Only Name is set here; ShortName stays null until assigned, and the group starts empty.
        /// </summary>
        public DeliveryGroupViewModel(string name)
        {
            Name = name;
        }
    }

    public class DeliveryViewModel
    {
        public Guid? SGSDeliveryId { get; set; }
        public string AWBNumber { get; set; }
        public string NodeName { get; set; }
        public DateTime? DeliveryDate { get; set; }
        public string DeliveryStatus { get; set; }
    }

    public class DeliveryJobViewModel
    {
        public string JobNo { get; set; }
        public string JobStatus { get; set; }
        public string JobRemark { get; set; }
    }
}

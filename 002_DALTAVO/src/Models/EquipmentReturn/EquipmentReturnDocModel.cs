/*
 * Header of an equipment return document, with number, holder, node receipt details, quantities
 * and technician. Status turns ReturnStatusId into a Thai label for display.
 */
using System;

namespace DALTAVO.Models.EquipmentReturn
{
    public class EquipmentReturnDocModel
    {
        public Guid MaterialReturnDocId { get; set; }
        public string MaterialReturnDocNo { get; set; }
        public Guid? ExistingHolderID { get; set; }
        public DateTime? CreateDate { get; set; }
        public Guid? ReturnStatusId { get; set; }
        public Guid? NodeReceiveContactId { get; set; }
        public DateTime? NodeReceiveDate { get; set; }
        public int? Quantity { get; set; }
        public int? QuantityReturn { get; set; }
        public bool IsDelete { get; set; }
        public string TechnicianName { get; set; }
        public Guid? OrganizationStructureId { get; set; }
        public string NodeName { get; set; }
        public string ReceivedBy { get; set; }
        public string Status
        {
            get
            {
                // A null ReturnStatusId prints as an empty string. That, and any id other than the
                // two listed, falls to default and gives an empty label. The match uses the
                // lower-case text of the id.
                switch (this.ReturnStatusId.ToString().ToLower())
                {
                    case "8ca36e9b-cda0-485c-a103-c4d83c71e25a":
                        return "รอโหนดรับ";
                    case "66b43df6-bbbd-4fda-8358-7267c12f9701":
                        return "โหนดรับแล้ว";
                    default:
                        return "";
                }
            }
        }
    }
}

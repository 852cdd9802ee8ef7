/*
 * One item to receive for a job. It records model, serial and part numbers, ordered and received
 * quantities, and category, scan and serial flags. It also holds its owning ids, a phone number
 * and whether it was newly inserted.
 */
using System;

namespace DALTAVO.Model
{
    public class ReceiveItemModel
    {
        public string ModelName { get; set; }
        public string SerialNo { get; set; }
        public string PartNo { get; set; }
        public int Qty { get; set; }
        public int QtyReceived { get; set; }
        public bool IsReceived { get; set; }

        public Guid StockItemCategoryId { get; set; }
        public bool IsScanRequire { get; set; }
        public bool IsSerial { get; set; }
        public Guid FTP3MelvonorId { get; set; }
        public Guid JobReceiveId { get; set; }
        public string PhoneNo { get; set; }
        public bool IsNewInsert { get; set; }
    }
}

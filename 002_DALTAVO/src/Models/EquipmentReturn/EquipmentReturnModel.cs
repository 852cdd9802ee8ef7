/*
 * One returnable item, carrying its job, holder, stock item, serial and quantity data. Only
 * IsReturn raises PropertyChanged, so a bound view sees changes to the return flag but to no other
 * property.
 */
using System;
using System.ComponentModel;

namespace DALTAVO.Models.EquipmentReturn
{
    public class EquipmentReturnModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing field for IsReturn; it stays false until set, so a new item starts unmarked.
        /// </summary>
        private bool _isReturn;

        public Guid? RawMaterialReturnId { get; set; }
        public Guid? MaterialReturnDocDetailId { get; set; }
        public Guid? OutboundRequestId { get; set; }
        public Guid StockItemId { get; set; }
        public string JobId { get; set; }
        public string TypeOfJob { get; set; }
        public string NodeName { get; set; }
        public string TechnicalName { get; set; }
        public string ModelName { get; set; }
        public string PartNo { get; set; }
        public string SerialNo { get; set; }
        public string PhoneNo { get; set; }
        public int Quantity { get; set; }
        public int QuantityReturn { get; set; }
        public DateTime? HolderDate { get; set; }
        public Guid? Technician { get; set; }
        public Guid? OrganizationStructureId { get; set; }
        public Guid? ReturnStatusId { get; set; }
        public Guid? HolderTypeId { get; set; }
        public Guid? MaterialReturnDocId { get; set; }
        public bool IsReturn
        {
            get { return _isReturn; }
            set
            {
                // The field is stored before the event fires, so handlers that read IsReturn see
                // the new value.
                _isReturn = value;
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsReturn"));
            }
        }
        public bool IsScanRequire { get; set; }
        public event PropertyChangedEventHandler PropertyChanged;
    }
}

/*
 * Describes one equipment item for data binding, and a subclass adds job receive ids and a
 * received flag. Only SerialNo, OldQuantity, Quantity and SimNo raise PropertyChanged when set.
 * The ids, names and flags are plain auto-properties, so changing them does not refresh a bound
 * view.
 */
using System;
using System.ComponentModel;

namespace DALTAVO.ViewModel.Equipment
{
    public class EquipmentViewModel : INotifyPropertyChanged
    {
        public Guid? StockItemId { get; set; }
        public String PartNo { get; set; }
        public String ModelName { get; set; }
        public Guid? StockItemCategoryId { get; set; }
        public String StockItemCategoryName { get; set; }
        public bool IsSerial { get; set; }
        public bool IsScanRequire { get; set; }

        private string _serialNo;

        public string SerialNo { get { return _serialNo; } set { _serialNo = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("SerialNo")); } } }
        /// <summary>
        /// The quantities are nullable and read null until set, so an unset count stays distinct
        /// from zero.
        /// </summary>
        private int? _oldQuantity;
        public int? OldQuantity { get { return _oldQuantity; } set { _oldQuantity = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("OldQuantity")); } } }
        private int? _quantity;
        public int? Quantity { get { return _quantity; } set { _quantity = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("Quantity")); } } }
        private string _simNo;
        public string SimNo { get { return _simNo; } set { _simNo = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("SimNo")); } } }
        
        public bool IsNewInsert { get; set; }
        public bool IsMerchantConfirm { get; set; }
        public event PropertyChangedEventHandler PropertyChanged;
    }

    /// <summary>
    /// Inherits the change event and the four notifying properties. Its own three properties raise
    /// no event.
    /// </summary>
    public class JobReceiveEquipmentViewModel : EquipmentViewModel
    {
        public Guid? FTP3MelvonorId { get; set; }
        public Guid? JobReceiveId { get; set; }
        public bool IsReceived { get; set; }
    }
}

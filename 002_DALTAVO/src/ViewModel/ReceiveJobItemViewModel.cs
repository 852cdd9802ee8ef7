using System;
using System.Linq;
using System.ComponentModel;
namespace DALTAVO.ViewModel
{
    /// <summary>
    /// Binds to item rows while receiving. Only PartNo, SerialNo, QtyReceived and IsMerchantConfirm
    /// raise PropertyChanged, so a bound view misses later changes to the other properties.
    /// </summary>
    public class ReceiveJobItemViewModel : INotifyPropertyChanged
    {
        public string ModelName { get; set; }
        private string _partNo = null;
        public string PartNo
        {
            get { return _partNo; }
            // The event name must match the property name exactly or a binding on PartNo will not
            // refresh.
            set { _partNo = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("PartNo")); } }
        }
        private string _serialNo = null;
        public string SerialNo
        {
            get { return _serialNo; }
            set { _serialNo = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("SerialNo")); } }
        }
        public int Qty { get; set; }
        private int _qtyReceived = 0;
        public int QtyReceived
        {
            get { return _qtyReceived; }
            // No range check here, so QtyReceived may exceed Qty or go negative unless the caller
            // prevents it.
            set { _qtyReceived = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("QtyReceived")); } }
        }
        public bool IsReceived { get; set; }
        public Guid? FTP3MelvonorId { get; set; }
        public Guid? JobReceiveId { get; set; }
        public Guid? StockItemCategoryId { get; set; }
        /// <summary>
        /// flag for just for notice if scanning is require
        /// </summary>
        public bool IsScanRequire { get; set; }
        /// <summary>
        /// true if equipment is serializable item : eg. phone = true, cable = false
        /// </summary>
        public bool IsSerial { get; set; }
        public string PhoneNo { get; set; }
        public string PhoneSerial { get; set; }

        public Boolean IsNewInsert { get; set; }
        public Guid StockItemId { get; set; }
        public String StockItemCategoryName { get; set; }

        private bool? _isMerchantConfirm;
        /// <summary>
        /// True if item has been received from merchant
        /// Null if receiving isn't completed
        /// False for not received
        /// </summary>
        public bool? IsMerchantConfirm { get { return _isMerchantConfirm;  } set { _isMerchantConfirm = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("IsMerchantConfirm")); } } }
        /// <summary>
        /// Raised on the setting thread; assign from the UI thread when a view is bound.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
    }
}

/*
 * Describes one item to return, keyed by job number, and tells bound views when its received
 * quantity changes.
 */
namespace DALTAVO.Model
{
    using System;
    using System.ComponentModel;


    public class ReturnItemModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public string ModelName { get; set; }
        public string PartNo { get; set; }
        public string SerialNo { get; set; }
        public int Qty { get; set; }
        private int _qtyReceived;
        /// <summary>
        /// Only QtyReceived raises PropertyChanged, and it does so on every set, even when the
        /// value is unchanged; changes to other properties are not reported to bindings.
        /// </summary>
        public int QtyReceived {
            get { return _qtyReceived; }
            set { _qtyReceived = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(QtyReceived)));
                }
        }
        public bool IsSerial { get; set; }
        public string PhoneNo { get; set; }
        public string JobNo { get; set; }

        public string Type { get; set; }
    }

}

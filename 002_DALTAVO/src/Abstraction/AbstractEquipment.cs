/*
 * Base equipment row that a bound view can watch: model, serial, old and new quantity and phone
 * number raise PropertyChanged with their own property name on every set. The stock ids, part
 * number and flags are plain properties that change silently.
 */
using System;
using System.ComponentModel;

namespace DALTAVO.Abstraction {
    public abstract class AbstractEquipment : INotifyPropertyChanged {
        private string _model;
        private string _serial;
        private int _oldQty;
        private int _qty;
        private string _phone;
        public Guid? StockItemCategoryId { get; set; }
        public Guid StockItemId { get; set; }
        public string ModelName {
            get => _model;
            // The event fires even when the new value equals the old one, so a listener sees every
            // assignment.
            set {
                _model = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ModelName)));
            }
        }
        /// <summary>
        /// PartNo raises no change event, like the ids and flags below, so a view bound to it does
        /// not refresh when code reassigns it.
        /// </summary>
        public string PartNo { get; set; }
        public string SerialNo {
            get => _serial;
            set {
                _serial = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SerialNo)));
            }
        }
        public int OldQty {
            get => _oldQty;
            set {
                _oldQty = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(OldQty)));
            }
        }
        public int Qty {
            get => _qty;
            set {
                _qty = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Qty)));
            }
        }
        public string PhoneNo {
            get => _phone;
            set {
                _phone = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(PhoneNo)));
            }
        }
        public bool IsSerial { get; set; }
        public bool? IsScanRequire { get; set; }
        public bool IsNewInsert { get; set; }
        public event PropertyChangedEventHandler PropertyChanged;

    }
}

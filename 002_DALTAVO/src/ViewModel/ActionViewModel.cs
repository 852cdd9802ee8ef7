/*
 * Plain data holders and one change-notifying model for serial checks, signatures, job item
 * actions and delivery confirmation. Only SignatureViewModel raises PropertyChanged; the other
 * classes are property bags with no behavior.
 */
using System;
using System.Collections.Generic;

namespace DALTAVO.ViewModel
{
    public class SerialValidationViewModel
    {
        public string SN { get; set; }
        public string HOLDERTYPE { get; set; }
        public string OWNERID { get; set; }
        public string ERROR { get; set; }
    }

    /// <summary>
    /// Each setter stores the value and then raises PropertyChanged with that property's name, on
    /// every assignment even when the value is unchanged, so bound views refresh.
    /// </summary>
    public class SignatureViewModel: System.ComponentModel.INotifyPropertyChanged
    {
        private IEnumerable<Xamarin.Forms.Point> _vectorPoints;
        private string _base64Image;
        private string _signatureName;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;


        public IEnumerable<Xamarin.Forms.Point> VectorPoints
        {
            get { return _vectorPoints; }
            set
            {
                _vectorPoints = value;
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(VectorPoints)));
            }
        }

        public string Base64Image
        {
            get { return _base64Image; }
            set
            {
                _base64Image = value;
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(Base64Image)));
            }
        }

        public string SignatureName
        {
            get { return _signatureName; }
            set
            {
                _signatureName = value;
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(SignatureName)));
            }
        }
    }

    /// <summary>
    /// Pairs an Action string with one ReceiveJobItemViewModel; nothing here limits which Action
    /// values are used.
    /// </summary>
    public class ActionReceiveJobItemViewModel
    {
        public string Action { get; set; }
        public ReceiveJobItemViewModel Item { get; set; }
    }

    /// <summary>
    /// Bundles the received items with one Reason string; ItemReceive stays null until assigned.
    /// </summary>
    public class DeliveryConfirm
    {
        public List<ReceiveJobItemViewModel> ItemReceive { get; set; }
        public string Reason { get; set; }
    }
}

/*
 * Tracks one job's attachment upload for binding: the chosen media file, a status text, a progress
 * value and a worksheet flag. Each of those four setters raises PropertyChanged using nameof, so
 * renaming a property keeps its event name in step. Header joins the job number and merchant name
 * for the page title.
 */
using Plugin.Media.Abstractions;
using System;
using System.ComponentModel;
using Xamarin.Forms;

namespace DALTAVO.ViewModel.CloseJob
{
    public class JobUploadAttachmentViewModel : INotifyPropertyChanged
    {
        private MediaFile _mediaFile;
        /// <summary>
        /// Starts as a fixed Thai prompt, which is shown until StatusText is first set.
        /// </summary>
        private string _statusText = "แตะเพื่อเลือกไฟล์";
        private double _progressNumber;
        private bool _hasWorksheet;

        public event PropertyChangedEventHandler PropertyChanged;

        public Guid OutboundRequestId { get; set; }
        public string JobNo { get; set; }
        public string MerchantName { get; set; }
        public string Header {
            get
            {
                // For example, "J100" and "Shop A" give "J100-Shop A", and null parts format as
                // empty. Being computed, it raises no notification when JobNo or MerchantName
                // change.
                return string.Format("{0}-{1}", JobNo, MerchantName);
            }
           
        }

        public bool HasWorksheet {
            get
            {
                return _hasWorksheet;
            }
            set
            {
                _hasWorksheet = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(HasWorksheet)));
            }
            
        }
       
        public MediaFile MediaFile
        {
            get
            {
                return _mediaFile;
            }
            set
            {
                _mediaFile = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(MediaFile)));
            }
        }

        public string StatusText
        {
            get
            {
                return _statusText;
            }
            set
            {
                _statusText = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(StatusText)));
            }
        }

        /// <summary>
        /// Exposed as TaskProgress but stored in _progressNumber. No range is enforced here, so the
        /// scale is whatever the caller supplies.
        /// </summary>
        public double TaskProgress
        {
            get
            {
                return _progressNumber;
            }
            set
            {
                _progressNumber = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(TaskProgress)));
            }
        }
    }
}

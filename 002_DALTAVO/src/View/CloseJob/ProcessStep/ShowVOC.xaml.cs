/*
 * Fetches a link for the job's outbound request from the close-job service, draws it as a 220 by
 * 220 QR code image, and lets the user accept, cancel or sign. The page is its own binding
 * context, so each property setter raises a change notification that the XAML bindings pick up.
 * Accept and Cancel set opposite flags, mark a choice as made, and report it through OnSelected;
 * Sign only raises OnSign for the host page to handle.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using DALTAVO.ViewModel.CloseJob;
using DALTAVO.Model.CloseJob;
using DALTAVO.ViewModel;
using DALTAVO.Services;

namespace DALTAVO.View.CloseJob.ProcessStep
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ShowVOC : ContentPage
    {
        private JobDetailViewModel _job;
        private string _bank;
        private bool _isAccept;
        private bool _isCancel;
        private bool _isSelected;
        private ImageSource _qr;
        public ImageSource QR
        {
            get
            {
                return _qr;
            }
            set
            {
                _qr = value;
                OnPropertyChanged("QR");
            }
        }
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                _isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }
        public bool IsCancel
        {
            get
            {
                return _isCancel;
            }
            set
            {
                _isCancel = value;
                OnPropertyChanged("IsCancel");
            }
        }
        public bool IsAccept
        {
            get
            {
                return _isAccept;
            }
            set
            {
                _isAccept = value;
                OnPropertyChanged("IsAccept");
            }
        }
        public string Bank
        {
            get
            {
                return _bank;
            }
            set
            {
                _bank = value;
                OnPropertyChanged("Bank");
            }
        }

        /// <summary>
        /// Both events start with an empty delegate, so raising them with no subscribers does
        /// nothing instead of failing.
        /// </summary>
        public event EventHandler<int> OnSelected = delegate { };
        public event EventHandler OnSign = delegate { };
        public ShowVOC(JobDetailViewModel job, string bank)
        {
            InitializeComponent();
            _job = job;
            Bank = bank;
            BindingContext = this;
            // GetQR is async void, so the constructor returns before the link arrives and the
            // image appears later through the QR setter.
            GetQR();
        }
        public async void GetQR()
        {
            using (var service = new CloseJobService())
            {
                var response = await service.GetVocLink(App.Token, _job.OutboundRequestId);
                // On any status other than OK, QR stays unset and no image is shown.
                if (response.Code == System.Net.HttpStatusCode.OK)
                {
                    var qr_stream = new System.IO.MemoryStream();
                    var result = await new BarcodeService().Create(response.Data?.URLLink, ZXing.BarcodeFormat.QR_CODE, 220, 220);
                    result.CopyTo(qr_stream);
                    // CopyTo leaves the barcode stream at its end, so it is rewound before the
                    // image source reads it.
                    result.Position = 0;
                    QR = ImageSource.FromStream(() => result);
                }
            }
        }
        private void BtnSign_Clicked(object sender, EventArgs e)
        {
            OnSign?.Invoke(this, new EventArgs());
        }

        private void BtnAccept_Clicked(object sender, EventArgs e)
        {
            IsAccept = true;
            IsCancel = false;
            IsSelected = true;
            // Accept reports 1, while Cancel below reports 0.
            OnSelected?.Invoke(this, 1);
        }

        private void BtnCancel_Clicked(object sender, EventArgs e)
        {
            IsAccept = false;
            IsCancel = true;
            IsSelected = true;
            OnSelected?.Invoke(this, 0);
        }
    }
}

/*
 * Captures a handwritten signature and the signer's name, which is bound through its own view
 * model, and hands them to the host as a PNG stream, a Base64 string and the raw stroke points.
 * The save button checks that strokes exist and the name is not blank. Only then does it call
 * Save, which builds the result and raises OnSave. Cancel raises OnCancel. Both paths then unlock
 * the device orientation, and any orientation change wipes the pad.
 */
using DALTAVO.Extensions;
using DALTAVO.ViewModel;
using Plugin.DeviceOrientation;
using Plugin.DeviceOrientation.Abstractions;
using SignaturePad.Forms;
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALTAVO.View.CloseJob.Control
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SignaturePadControl : ContentView, INotifyPropertyChanged
    {

        SignatureViewModel signatureVM = new SignatureViewModel();

        bool _hasSave = true;
        /// <summary>
        /// Notifies through the PropertyChanged event declared in this class, which hides the one
        /// inherited from the base view.
        /// </summary>
        public bool HasSaveButton
        {
            get
            {
                return _hasSave;
            }
            set
            {
                _hasSave = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("HasSaveButton"));
            }
        }
        /// <summary>
        /// Both events start with an empty handler, so raising them with no subscribers does
        /// nothing rather than failing.
        /// </summary>
        public event EventHandler<SignPadArgs> OnSave = (e,g) => { };

        public event EventHandler OnCancel = (e, g) => { };
        public new event PropertyChangedEventHandler PropertyChanged;

        private IDeviceOrientation xdevice;

        public SignaturePadControl()
        {
            InitializeComponent();
            BindingContext = signatureVM;

            xdevice = CrossDeviceOrientation.Current;
            xdevice.OrientationChanged += Xdevice_OrientationChanged;

        }

        /// <summary>
        /// Drawn strokes are discarded whenever the device orientation changes.
        /// </summary>
        private void Xdevice_OrientationChanged(object sender, OrientationChangedEventArgs e)
        {
            signPad.Clear();
        }
    

     


        /// <summary>
        /// Unlocks the orientation only after every OnSave handler has returned.
        /// </summary>
        protected virtual void SaveItem(SignPadArgs e)
        {

            OnSave?.Invoke(this, e);
            xdevice.UnlockOrientation();
        }
  

        /// <summary>
        /// Validation runs in order: strokes first, then a name that is not blank after trimming,
        /// so an empty pad is reported even when a name is filled in.
        /// </summary>
        private async void Button_Clicked(object sender, EventArgs e)
        {
            SignatureViewModel m = this.BindingContext as SignatureViewModel;

            if(signPad.Points.ToList().Count > 0)
            { 
                if (!string.IsNullOrEmpty(m.SignatureName?.Trim()))
                {
                    await Save();
                }
                else
                {
                    
                     await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("แจ้งเตือน", "โปรดระบุชื่อ-สกุลผู้ลงนาม", "Ok");
                    
                }
            }
            else
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("แจ้งเตือน", "กรุณาลงลายมือชื่อ", "Ok");
            }

        }

        /// <summary>
        /// Callable directly without the button's checks. It raises OnSave through SaveItem before
        /// returning the same arguments.
        /// </summary>
        public async Task<SignPadArgs> Save()
        {

            var points = signPad.Points.ToList();

            Stream stream = await signPad.GetImageStreamAsync(SignatureImageFormat.Png);



            // The same PNG stream is both converted to Base64 and handed over as ImageStream.
            SignPadArgs arg = new SignPadArgs
            {
                 Points = signPad.Points,
                 Base64String = stream.ToBase64String(),
                 ImageStream = stream,
                 SignatureName = signatureVM.SignatureName,
            };

            this.SaveItem(arg);

            return arg;

        }

        double width;
        double height;
        /// <summary>
        /// Reacts only to a real size change. In landscape, for example 800x400, the pad fills the
        /// whole 800x400 area. In portrait, for example 400x800, it spans the full 400 width at a
        /// fixed 300 height, pinned to the top.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height); // Very important

            if (this.width != width || this.height != height)
            {
                this.width = width;
                this.height = height;

                if (this.height < this.width)
                {
                     //for Landscape
                    signPad.VerticalOptions= LayoutOptions.CenterAndExpand;
                    signPad.HorizontalOptions = LayoutOptions.CenterAndExpand;
                    signPad.HeightRequest = this.height;
                    signPad.WidthRequest = this.width;
                 
                }
                else
                {
                     //for Portrait
                    signPad.HorizontalOptions = LayoutOptions.CenterAndExpand;
                    signPad.VerticalOptions = LayoutOptions.Start;
                    signPad.HeightRequest = 300;
                    signPad.WidthRequest = this.width;

                }
            }
        }

        private void btnCancel_Clicked(object sender, EventArgs e)
        {
            OnCancel?.Invoke(this, e);
           
            xdevice.UnlockOrientation();

        }

 
    }


    public class SignPadArgs
    {
        public Stream ImageStream {get;set;}
        public string Base64String { get; set; }
        public System.Collections.Generic.IEnumerable<Point> Points { get; set; }

        /// <summary>
        /// Decodes Base64String again on each read, so a null string throws.
        /// </summary>
        public byte[] ByteImage => System.Convert.FromBase64String(Base64String);

        /// <summary>
        /// Each load opens a fresh MemoryStream over the decoded bytes, so the source can be
        /// reused.
        /// </summary>
        public ImageSource SourceImage => Xamarin.Forms.ImageSource.FromStream(() => new MemoryStream(ByteImage));

        public string SignatureName { get; set; }
    }
}

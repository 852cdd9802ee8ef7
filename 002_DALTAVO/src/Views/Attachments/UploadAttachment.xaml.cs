/*
 * A page for attaching a photo: the user picks one from the gallery or takes one with the camera,
 * it is previewed in img and kept in _media, and saving uploads it through CloseJobService under
 * the request and process step ids. The page is its own binding context, so the XAML binds to its
 * commands and properties. IsBusy keeps a command from starting while another is running. OnSaved
 * is raised only when the upload reports success.
 */
using DALTAVO.Helper.UI;
using DALTAVO.Services;
using Plugin.Media;
using Plugin.Media.Abstractions;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALTAVO.Views.Attachments
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UploadAttachment : ContentPage
    {
        /// <summary>
        /// Starts with an empty handler, so the event is never null when raised.
        /// </summary>
        public event EventHandler OnSaved = (e, g) => { };

        private bool _canBrowse;
        private bool _canCapture;
        private string _desc;

        /// <summary>
        /// Holds the last picked or captured photo. It stays null until one is chosen, is cleared
        /// if picking or capturing throws, and is passed to the upload as it is.
        /// </summary>
        public MediaFile _media { get; set; }
        public Command PickImageCommand { get; set; }
        public Command TakePhotoCommand { get; set; }
        public Command SaveImageCommand { get; set; }

        /// <summary>
        /// Each setter raises OnPropertyChanged so bound controls refresh.
        /// </summary>
        public string Description
        {
            get { return _desc; }
            set
            {
                _desc = value;
                OnPropertyChanged(nameof(Description));
            }
        }

        public bool CanCapture
        {
            get { return _canCapture; }
            set
            {
                _canCapture = value;
                OnPropertyChanged(nameof(CanCapture));
            }
        }
        public bool CanBrowse
        {
            get { return _canBrowse; }
            set
            {
                _canBrowse = value;
                OnPropertyChanged(nameof(CanBrowse));
            }
        }

        public Guid OutboundRequestId { get; set; }
        public bool IsRequire { get; set; }
        public Guid ProcessStepId { get; set; }

        /// <summary>
        /// Both flags start true. The commands wrap the async methods so a tap starts them without
        /// blocking.
        /// </summary>
        public UploadAttachment(Guid outboundRequestId, bool isRequire, Guid ProcessStepId)
        {
            InitializeComponent();

            OutboundRequestId = outboundRequestId;
            IsRequire = isRequire;
            this.ProcessStepId = ProcessStepId;

            CanBrowse = true;
            CanCapture = true;

            PickImageCommand = new Command(async () => await ExecutePickImageCommand());
            TakePhotoCommand = new Command(async () => { await ExecuteTakePhotoCommand(); });
            SaveImageCommand = new Command(async () => { await ExecuteSaveCommand(); });
            this.BindingContext = this;
        }

        async Task ExecutePickImageCommand()
        {
            // A second tap while a pick is in progress returns at once.
            if (IsBusy) return;
            try
            {
                IsBusy = true;

                // The plugin is initialized before its support flags are read.
                await CrossMedia.Current.Initialize();

                if (CrossMedia.Current.IsPickPhotoSupported)
                {
                    PickMediaOptions pickMediaOptions = new PickMediaOptions()
                    {
                        CompressionQuality = 80,
                        PhotoSize = PhotoSize.Full
                    };

                    var media = await CrossMedia.Current.PickPhotoAsync(pickMediaOptions);
                    // A cancelled pick returns null and leaves the current preview and _media as
                    // they were.
                    if (media == null)
                        return;

                    img.Source = ImageSource.FromFile(media.Path);
                    _media = media;
                }
            }
            catch
            {
                // Any exception clears _media, but img is not reset and may still show an earlier
                // photo.
                _media = null;
            }
            finally
            {
                IsBusy = false;
            }
        }

        async Task ExecuteTakePhotoCommand()
        {
            if (IsBusy) return;
            try
            {
                await CrossMedia.Current.Initialize();

                // If there is no camera, or taking photos is not supported, the method does
                // nothing.
                if (CrossMedia.Current.IsCameraAvailable && CrossMedia.Current.IsTakePhotoSupported)
                {
                    StoreCameraMediaOptions pickMediaOptions = new StoreCameraMediaOptions();

                    var media = await CrossMedia.Current.TakePhotoAsync(pickMediaOptions);
                    if (media == null)
                        return;

                    img.Source = ImageSource.FromFile(media.Path);
                    _media = media;
                }
            }
            catch
            {
                _media = null;
            }
            finally
            {
                IsBusy = false;
            }
        }

        public async Task ExecuteSaveCommand()
        {
            if (IsBusy) return;
            IsBusy = true;


            // The using block disposes the indicator on every exit, including the early return
            // after success.
            using (var indicator = new WorkingIndicator())
            {
                indicator.Show("กำลังบันทึกรูปภาพ โปรดรอสักครู่");
                try
                {
                    // A photo is required only when IsRequire is true. Otherwise the upload runs
                    // even with a null _media.
                    if (IsRequire && _media == null)
                    {
                        throw new Exception("โปรด \"เลือกภาพ/ถ่ายภาพ\" เพื่อบันทึก");
                    }

                    ServiceResult<bool> result = await new CloseJobService().UploadAttachment(OutboundRequestId, ProcessStepId, _media);

                    // If Result is false, the service message is thrown and caught below. The user
                    // then sees only the generic error set on the indicator.
                    if (result.Result)
                    {
                        OnSaved?.Invoke(this, new EventArgs());
                        return;
                    }
                    else
                        throw new Exception(result.Message);
                }
                catch (Exception)
                {
                    indicator.SetError("ไม่สามารถบันทึกรูปภาพได้", TextAlignment.Center);
                }
                finally
                {
                    // IsBusy is reset after success, failure or an exception.
                    IsBusy = false;
                }
            }
        }
    }
}

/*
 * Lets the user pick a gallery image or take a camera photo through Plugin.Media, preview it in
 * the img element and keep it in _media. Saving raises OnSaved with whatever file is held at that
 * moment. IsBusy stops a new pick or save from starting while one is running, and the page binds
 * to itself.
 */
using Plugin.Media;
using Plugin.Media.Abstractions;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALTAVO.Views.Attachments
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewAttachmentPage : ContentPage
    {
        /// <summary>
        /// Starts with an empty handler, so invoking it works even when nothing has subscribed.
        /// </summary>
        public event EventHandler<MediaFile> OnSaved = delegate { };
        public MediaFile _media { get; set; }
        public Command LoadImageCommand { get; set; }
        public Command PickImageCommand { get; set; }
        public Command TakePhotoCommand { get; set; }
        public Command SaveImageCommand { get; set; }

        private string _desc;
        public string Description { get { return _desc; } set { _desc = value; this.OnPropertyChanged(nameof(Description)); } }

        private bool _canCapture;
        public bool CanCapture { get { return _canCapture; } set { _canCapture = value; this.OnPropertyChanged(nameof(CanCapture)); } }

        private bool _canBrowse;
        public bool CanBrowse { get {return _canBrowse; } set { _canBrowse = value; this.OnPropertyChanged(nameof(CanBrowse)); } }

        /// <summary>
        /// The two flags set CanBrowse and CanCapture, which the page exposes for binding, so a
        /// caller can offer only the gallery or only the camera.
        /// </summary>
        public NewAttachmentPage(bool IsBrowse = true, bool IsCapture = true)
        {
            InitializeComponent();
            CanBrowse = IsBrowse;
            CanCapture = IsCapture;
            // The commands are created before BindingContext is assigned because they raise no
            // change notification, so bindings would not see commands assigned later.
            PickImageCommand = new Command(async () => await ExecutePickImageCommand());
            TakePhotoCommand = new Command(async () => await ExecuteTakePhotoCommand());
            SaveImageCommand = new Command(() => ExecuteSaveCommand());
            this.BindingContext = this;
        }

        async Task ExecutePickImageCommand()
        {
            if (IsBusy) return;
            try
            {
                IsBusy = true;
                await CrossMedia.Current.Initialize();
                if (CrossMedia.Current.IsPickPhotoSupported)
                {
                    // Quality 80 with full size re-encodes the picked image at its original
                    // dimensions.
                    PickMediaOptions opt = new PickMediaOptions
                    {
                        CompressionQuality = 80,
                        PhotoSize = PhotoSize.Full
                    };
                    var result = await CrossMedia.Current.PickPhotoAsync(opt);
                    // A null result leaves any earlier image and _media unchanged.
                    if (result != null)
                    {
                        img.Source = ImageSource.FromFile(result.Path);
                        _media = result;
                    }
                }
            }
            catch
            {
                // A failure drops the stored file, so a later save sends null.
                _media = null;
            }finally {
                IsBusy = false;
            }
        }
        async Task ExecuteTakePhotoCommand()
        {
            if (IsBusy) return;
            try
            {
                await CrossMedia.Current.Initialize();
                // Capture goes ahead only when a camera exists and photo capture is supported.
                if (CrossMedia.Current.IsCameraAvailable && CrossMedia.Current.IsTakePhotoSupported)
                {
                    StoreCameraMediaOptions opt = new StoreCameraMediaOptions();
                    var result = await CrossMedia.Current.TakePhotoAsync(opt);
                    if (result != null)
                    {
                        img.Source = ImageSource.FromFile(result.Path);
                        _media = result;
                    }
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

        public void ExecuteSaveCommand()
        {
            if (IsBusy) return;
            IsBusy = true;
            try
            {
                // _media can be null if nothing was chosen, and any exception thrown by a handler
                // is swallowed so that IsBusy is still cleared.
                OnSaved?.Invoke(this, _media);
            }catch(Exception)
            {

            }finally
            {
                IsBusy = false;
            }
        }
    }
}

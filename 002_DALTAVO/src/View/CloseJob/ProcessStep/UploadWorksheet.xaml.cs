/*
 * Shows a worksheet image, lets the user replace it with a gallery photo, and uploads that photo
 * for an outbound request through the close-job service. The parameterless constructor loads a
 * preview from a fixed remote address, while the Guid constructor only records the request id and
 * leaves img empty. Picking fills _media and img; saving passes OutboundRequestId and _media to
 * Upload, which alerts when nothing was picked and otherwise sends the photo, pops the page on
 * HTTP 200, or shows the error.
 */
using Acr.UserDialogs;
using DALTAVO.Helper.UI;
using DALTAVO.Services;
using DALTAVO.ViewModel;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Share;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALTAVO.View.CloseJob.ProcessStep
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UploadWorksheet : ContentPage
    {
        /// <summary>
        /// Remote image address; only the parameterless constructor reads it.
        /// </summary>
        private string worksheetUrl = "https://ios.worksheets.example/JobManagement/Worksheet?req=4536569";

        public UploadWorksheet()
        {
            InitializeComponent();
            // Preview set before any pick; a picked photo replaces it but is the only image ever
            // uploaded.
            img.Source = ImageSource.FromUri(new Uri(this.worksheetUrl)); 
        }

        public Guid OutboundRequestId { get; set; }
        public MediaFile _media { get; set; }

        public UploadWorksheet(Guid outboudndRequestId)
        {
            InitializeComponent();
            // Only this constructor sets the id; the parameterless one leaves it unset.
            OutboundRequestId = outboudndRequestId;
        }

        /// <summary>
        /// Returns the popped page, or null when PopAsync throws.
        /// </summary>
        public async Task<Page> DoPopAsync()
        {
            try
            {
                Page p = await this.Navigation.PopAsync();
                return p;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        async void btnUpload_Clicked(object sender, EventArgs e)
        {
            using (WorkingIndicator indicator = new WorkingIndicator())
            {
                indicator.Show("กำลังอ่านข้อมูลภาพ");
                // Must complete before the support check and the picker call.
                await CrossMedia.Current.Initialize();

                if (CrossMedia.Current.IsPickPhotoSupported)
                {
                    // Re-encodes at quality 80 of 100 and scales to the plugin's Large size.
                    PickMediaOptions options = new PickMediaOptions
                    {
                        CompressionQuality = 80,
                        PhotoSize = PhotoSize.Large
                    };
                    MediaFile file = await CrossMedia.Current.PickPhotoAsync(options);
                    // A cancelled pick returns null and keeps the previous image and _media.
                    if (file != null)
                    {
                        img.Source = ImageSource.FromFile(file.Path);
                        this._media = file;
                    }
                }
            }
        }

        public async void Upload(Guid outboundRequestId, MediaFile media)
        {
            // A missing photo gives an alert instead of a request.
            if (media == null)
            {
                await this.DisplayAlert("แจ้งเตือน", "กรุณาเลือกรูปภาพก่อนอัพโหลด", "ตกลง");
            }
            else
            {

                using (WorkingIndicator indicator = new WorkingIndicator())
                {
                    indicator.Show("กำลังอัพโหลด Worksheet...");

                    CloseJobService service = new CloseJobService();
                    // Photo stream and file name go out with the token and request id.
                    ResponseServiceViewModel res = await service.WriteCapturePaperWorksheet<Model.MobileResultModel>(App.Token, outboundRequestId, new Model.UploadFileModel
                    {
                        FileName = System.IO.Path.GetFileName(media.Path),
                        FileStream = media.GetStream()
                    });
                    // On 200 the service message is shown and the page closes; otherwise the error
                    // stays visible and the page remains.
                    if (res.Code == System.Net.HttpStatusCode.OK)
                    {
                        Model.MobileResultModel result = res.Data as Model.MobileResultModel;
                        indicator.SetMessage(result.Message);
                        await this.DoPopAsync();
                    } else
                    {
                        indicator.SetError(res.Message);
                    }
                }
            }
        }

        private void btnSave_Clicked(object sender, EventArgs e)
        {
            // Not awaited because Upload returns void.
            this.Upload(OutboundRequestId, _media);
        }
    }
}

/*
 * Lets the user pick a gallery photo, preview it, and upload it to the close-job service for one
 * outbound request, closing the page on success. btnUpload_Clicked stores the picked file in
 * _media and shows it in img. btnSave_Clicked passes OutboundRequestId and _media to Upload, so a
 * photo must be picked before saving or Upload only alerts. Each step shows a WorkingIndicator
 * that is disposed when its using block ends.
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
    public partial class UploadSlip : ContentPage
    {
        /// <summary>
        /// Request the upload belongs to; the constructor does not set it, so the caller assigns it
        /// before saving.
        /// </summary>
        public Guid OutboundRequestId { get; set; }
        /// <summary>
        /// Last picked photo; null until a pick succeeds, and a cancelled pick keeps the earlier
        /// one.
        /// </summary>
        public MediaFile _media { get; set; }

        public UploadSlip()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns the popped page, or null if navigation throws, so callers never see navigation
        /// errors.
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
                // Initialize must finish before IsPickPhotoSupported and PickPhotoAsync give
                // reliable results.
                await CrossMedia.Current.Initialize();

                if (CrossMedia.Current.IsPickPhotoSupported)
                {
                    PickMediaOptions options = new PickMediaOptions
                    {
                        CompressionQuality = 80,
                        PhotoSize = PhotoSize.Large
                    };
                    MediaFile file = await CrossMedia.Current.PickPhotoAsync(options);
                    // Null means the picker was cancelled, so the current preview and _media stay
                    // as they were.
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
            if (media == null)
            {
                // Without a picked photo nothing is sent; the method ends after the alert.
                await this.DisplayAlert("แจ้งเตือน", "กรุณาเลือกรูปภาพก่อนอัพโหลด", "ตกลง");
            }
            else
            {

                using (WorkingIndicator indicator = new WorkingIndicator())
                {
                    indicator.Show("กำลังอัพโหลด Sale slip...");

                    CloseJobService service = new CloseJobService();
                    // Sends the file name and a freshly opened stream of the photo with the app
                    // token and request id; Data is expected to hold a MobileResultModel.
                    ResponseServiceViewModel res = await service.WriteCapturePaperWorksheet<Model.MobileResultModel>(App.Token, outboundRequestId, new Model.UploadFileModel
                    {
                        FileName = System.IO.Path.GetFileName(media.Path),
                        FileStream = media.GetStream()
                    });
                    // Only HTTP 200 counts as success; any other code shows the service message
                    // and leaves the page open so the user can retry.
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
            // Upload returns void, so this call is not awaited and uses the current property
            // values.
            this.Upload(OutboundRequestId, _media);
        }
    }
}

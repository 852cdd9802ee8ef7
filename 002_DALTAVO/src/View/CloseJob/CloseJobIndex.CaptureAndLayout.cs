/*
 * Uploads a captured photo for the current job's outbound request and builds the page's bare
 * layout. Each of the three capture handlers shows a working indicator and sends the file name and
 * stream through CloseJobService with App.Token and _jobView.OutboundRequestId. On success it
 * shows the server message and pops the page; otherwise it shows the error. InitializeComponent
 * must run before container or action are used, since it creates both.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using DALTAVO.Helper.UI;
using DALTAVO.Model;
using DALTAVO.Services;
using Plugin.Media.Abstractions;
using Xamarin.Forms;

namespace DALTAVO.View.CloseJob
{
    public partial class CloseJobIndex : ContentPage
    {
        #region "From Media Last CaptureFile"

        /// <summary>
        /// Returns true after a successful upload and pop, and false when the response code is
        /// anything other than OK; this code never returns null.
        /// </summary>
        public async Task<bool?> CaptureBluetoothPairing(MediaFile media)
        {
            using (var indicator = new WorkingIndicator())
            {
                indicator.Show("กำลังอัพโหลดรูปภาพ");

                CloseJobService service = new CloseJobService();

                // Path.GetFileName keeps only the last path segment, so a media path of
                // "/storage/pic/a.jpg" is sent as "a.jpg".
                var res = await service.WriteCaptureBluetoothPairing<MobileResultModel>(App.Token, _jobView.OutboundRequestId, new UploadFileModel
                {
                    FileName = Path.GetFileName(media.Path),
                    FileStream = media.GetStream()
                });

                if (res.Code == System.Net.HttpStatusCode.OK)
                {
                    var evt = res.Data as MobileResultModel;
                    indicator.SetMessage(evt.Message);

                    // The page is popped while still inside the indicator's using block, so the
                    // indicator is disposed only after the task from DoPopAsync completes.
                    await DoPopAsync();
                    return true;
                }
                else
                {
                    indicator.SetError(res.Message, TextAlignment.Center);
                    return false;
                }
            }
        }
        /// <summary>
        /// Same flow as the pairing upload, but the file goes through WriteCaptureSlip.
        /// </summary>
        public async Task<bool?> CaptureSlip(MediaFile media)
        {

            using (var indicator = new WorkingIndicator())
            {
                indicator.Show("กำลังอัพโหลดรูปภาพ");

                CloseJobService service = new CloseJobService();

                var res = await service.WriteCaptureSlip<MobileResultModel>(App.Token, _jobView.OutboundRequestId, new UploadFileModel
                {
                    FileName = Path.GetFileName(media.Path),
                    FileStream = media.GetStream()
                });

                if (res.Code == System.Net.HttpStatusCode.OK)
                {
                    var evt = res.Data as MobileResultModel;
                    indicator.SetMessage(evt.Message);

                    await DoPopAsync();
                    return true;
                }
                else
                {
                    indicator.SetError(res.Message, TextAlignment.Center);
                    return false;
                }
            }
        }

        /// <summary>
        /// Same flow again, with the file sent through WriteCaptureCheckList.
        /// </summary>
        public async Task<bool?> CaptureCheckListPaper(MediaFile media)
        {
            using (var indicator = new WorkingIndicator())
            {

                indicator.Show("กำลังอัพโหลดรูปภาพ");

                CloseJobService service = new CloseJobService();

                var res = await service.WriteCaptureCheckList<MobileResultModel>(App.Token, _jobView.OutboundRequestId, new UploadFileModel
                {
                    FileName = Path.GetFileName(media.Path),
                    FileStream = media.GetStream()
                });

                if (res.Code == System.Net.HttpStatusCode.OK)
                {
                    var evt = res.Data as MobileResultModel;
                    indicator.SetMessage(evt.Message);

                    await DoPopAsync();
                    return true;
                }
                else
                {
                    indicator.SetError(res.Message, TextAlignment.Center);
                    return false;
                }
            }
        }
        #endregion

        #region "Layout"

        StackLayout container;
        StackLayout action;

        /// <summary>
        /// Only container sits inside the ScrollView. The action layout is added after it with
        /// VerticalOptions End, so its contents stay below the scrolling area instead of scrolling
        /// with it.
        /// </summary>
        private void InitializeComponent()
        {
            container = new StackLayout();

            action = new StackLayout
            {
                VerticalOptions = LayoutOptions.End
            };

            var layout = new StackLayout();
            layout.Children.Add(new ScrollView { Content = container });
            layout.Children.Add(action);

            Content = layout;
        }

        #endregion
    }
}

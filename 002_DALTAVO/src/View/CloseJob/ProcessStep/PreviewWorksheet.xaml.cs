/*
 * Shows a QR code and job details for the worksheet identified by the Guid passed in. On first
 * appearance it requests the worksheet's QR data with the app token while a working indicator is
 * shown, and it reports a failed status or an empty result in that indicator. On success it builds
 * a link from the API address and the worksheet's unique key, renders the link as a 220×220 QR
 * image and fills the labels. Only then is the page marked as built, so a failed load is retried
 * the next time the page appears.
 */
using DALTAVO.CommonLibrary.Helper;
using DALTAVO.CommonLibrary.Network;
using DALTAVO.Helper.UI;
using DALTAVO.Services;
using DALTAVO.ViewModel.CloseJob;
using System;
using System.IO;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing;

namespace DALTAVO.View.CloseJob.ProcessStep
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PreviewWorksheet : ContentPage
    {
        private Guid _jobId;
        private bool _alreadyCreate;

        public PreviewWorksheet(Guid outboundRequestId)
        {
            InitializeComponent();


            _jobId = outboundRequestId;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (!_alreadyCreate)
            {
                GetBarcode(_jobId);
            }
        }

        private async void GetBarcode(Guid outboundRequestId)
        {
            using (var indicator = new WorkingIndicator())
            {
                indicator.Show("กำลังอ่านข้อมูล Worksheet");

                var service = new CloseJobService();

                HttpClientResult result = await service.ReadWorksheetQr(App.Token, outboundRequestId);

                // Only status 200 is parsed; any other code shows the result's message in the
                // indicator.
                if ((int)result.StatusCode == 200)
                {
                    var item = await result.Parse<QRWorksheetViewModel>();
                    if (item != null)
                    {
                        SetBarcode(item);
                    }
                    else
                    {
                        indicator.SetError("ไม่พบข้อมูล กรุณาลองอีกครั้ง", TextAlignment.Center);
                    }
                }
                else
                {
                    indicator.SetError(result.Message, TextAlignment.Center);
                }
            }

        }

        /// <summary>
        /// GetBarcode does not await this method, so the indicator's using block can end before the
        /// image is built.
        /// </summary>
        private async void SetBarcode(QRWorksheetViewModel data)
        {
            string link = Path.Combine(DALTAVO.CommonLibrary.Helper.AppSettings.API_URL.ToString(), "F/WS/", data.UniqueKey);

            var b = new BarcodeService();

            var memoryStream = await b.Create(link, BarcodeFormat.QR_CODE, 220, 220);
            var myStream = memoryStream;

            img.Source = ImageSource.FromStream(() => myStream);

            txtLink.Text = link;

            txtJob.Text = "หมายเลขงาน : " + data.JobNo;
            txtMerchant.Text = "ชื่อร้านค้า : " + data.MerchantName;
            txtTech.Text = "ชื่อช่าง : " + data.TechnicianName;
            txtSolution.Text = data.SolutionName;
            // ValidDate is shown as day/month/four-digit year.
            txtValid.Text = "QR Code หมดอายุวันที่ : " + data.ValidDate.ToString("dd/MM/yyyy");

            _alreadyCreate = true;
        }
    }
}

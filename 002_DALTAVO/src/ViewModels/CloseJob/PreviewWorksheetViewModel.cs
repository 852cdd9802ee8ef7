/*
 * Backs a worksheet preview screen. Given an outbound request id, it loads the preview from
 * JobService, builds a link from the worksheet's unique key, and renders that link as a 220×220 QR
 * code for binding. Loading starts in the constructor and other commands rely on its results: open
 * and share read Link and Item. Saving copies the QR bytes kept in qr_stream into a fresh stream
 * for FileService. Tapping the QR offers one save action that runs the save command.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using DALTAVO.Helper.UI;
using DALTAVO.Models;
using DALTAVO.Services;
using Plugin.Share;
using Plugin.Share.Abstractions;
using Xamarin.Forms;

namespace DALTAVO.ViewModels.CloseJob
{
    public class PreviewWorksheetViewModel : BaseViewModel
    {
        /// <summary>
        /// Private copy of the QR image bytes kept for saving, separate from the stream handed to
        /// the displayed ImageSource.
        /// </summary>
        private MemoryStream qr_stream;
        private PreviewWorksheet _item;
        private ImageSource _qr;
        private string _link;

        public PreviewWorksheet Item
        {
            get => _item;
            set => SetProperty(ref _item, value);
        }

        public ImageSource QR
        {
            get => _qr;
            set => SetProperty(ref _qr, value);
        }

        public string Link
        {
            get => _link;
            set => SetProperty(ref _link, value);
        }

        public Command LoadDataCommand { get; set; }
        public Command OpenUrlCommand { get; set; }
        public Command ShareCommand { get; set; }
        public Command TappedQRCommand { get; set; }
        public Command SaveImageCommand { get; set; }

        /// <summary>
        /// Leaves every command null and nothing loaded.
        /// </summary>
        public PreviewWorksheetViewModel()
        {

        }
        public PreviewWorksheetViewModel(Guid outboundRequestId)
        {
            qr_stream = new MemoryStream();
            LoadDataCommand = new Command(async () => await ExecuteLoadDataCommand(outboundRequestId));
            // Starts loading at once; the lambda ignores the parameter passed here and uses the
            // captured id. The async work is not awaited, so the constructor returns before any
            // data arrives.
            LoadDataCommand.Execute(outboundRequestId);
            OpenUrlCommand = new Command(() => ExecuteOpenUrlCommand());
            ShareCommand = new Command(() => ExecuteShareCommand());
            SaveImageCommand = new Command(() => ExecuteSaveImageCommand());
            TappedQRCommand = new Command(async () => await ExecuteTappedQRCommand());
        }

        private async Task ExecuteLoadDataCommand(Guid outboundRequestId)
        {
            // Errors are shown in the indicator rather than thrown. Properties set before the
            // failing step keep their new values: if QR creation fails, Item and Link are set but
            // QR is not.
            using(var indicator = new WorkingIndicator())
            {
                indicator.Show("กำลังอ่านข้อมูล Worksheet");
                try
                {
                    using(var service = new JobService())
                    {
                        var ws = await service.GetWorksheetPreview(outboundRequestId);

                        Item = ws;

                        // Path.Combine uses the platform separator, which is "/" on the mobile
                        // targets, and adds none after "F/WS/", giving base/F/WS/<UniqueKey>.
                        var _link = Path.Combine("https://som.example".ToString(), "F/WS/", ws.UniqueKey);

                        Link = _link;

                        var _qrsvc = new BarcodeService();
                        var _qr_img = await _qrsvc.Create(_link, ZXing.BarcodeFormat.QR_CODE, 220, 220);

                        MemoryStream _qrMemStream = _qr_img;
                        // Copying reads the generated stream from its current position to the end,
                        // so its position is reset before the ImageSource reads it.
                        _qrMemStream.CopyTo(qr_stream);
                        _qrMemStream.Position = 0;

                        QR = ImageSource.FromStream(() => _qrMemStream);
                    }
                }
                catch (Exception ex)
                {
                    indicator.SetError(ex.Message, TextAlignment.Center);
                }
            }
        }

            private void ExecuteOpenUrlCommand()
        {
            // Nothing to open until loading has set Link.
            if (string.IsNullOrEmpty(Link))
                return;
            MessageService.Show("กำลังเปิดลิงค์ กรุณารอสักครู่");
            Device.OpenUri(new Uri(Link));
        }

        private void ExecuteShareCommand()
        {
            // Shares the link with a "JobNo - MerchantName" title built from the loaded item.
            CrossShare.Current.Share(new ShareMessage { Url = Link, Title = $"{Item.JobNo} - {Item.MerchantName}" });
        }

        private async Task ExecuteTappedQRCommand()
        {
            var options = new List<string>();
            options.Add("บันทึกรูปภาพ");    

            // The action sheet gets empty title, cancel and destroy labels plus the one option;
            // any other answer, including dismissal, does nothing.
            var answer = await Application.Current.MainPage.DisplayActionSheet("", "", "", options.ToArray());
            switch (answer)
            {
                case "บันทึกรูปภาพ":
                    {
                        SaveImageCommand.Execute(null);
                        break;
                    }
            }
        }

        private void ExecuteSaveImageCommand()
        {
            try
            {
                var fileSvc = new FileService();
                // qr_stream is rewound and copied into a new stream, so the saved copy starts at
                // zero and qr_stream stays whole for later saves.
                qr_stream.Position = 0;
                MemoryStream _saveme = new MemoryStream();
                qr_stream.CopyTo(_saveme);
                _saveme.Position = 0;

                // The file name is the job number plus ".jpeg".
                fileSvc.SavePicture($"{ Item.JobNo }.jpeg", _saveme, "Mirivio Customer QR");

                MessageService.Show("บันทึกรูปภาพเรียบร้อย");
            }
            catch (Exception ex)
            {
                // Any failure is shown as a message instead of propagating out of the command.
                MessageService.Show(ex.Message);
            }
        }
    }
}

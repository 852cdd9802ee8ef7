/*
 * The creator fills in a job summary; this class adds the signer's name, a comment and the
 * signature image. Two commands toggle IsShowSignPad. The save command checks the name, uploads
 * the pad's base64 image behind a busy indicator, and only on success turns the same base64 into a
 * preview and closes the pad. Only properties written through SetProperty notify the view, so the
 * summary properties must be set before the page binds to them.
 */
using System;
using System.IO;
using System.Windows.Input;
using DALTAVO.Helper.UI;
using DALTAVO.Model;
using DALTAVO.Services;
using Xamarin.Forms;

namespace DALTAVO.ViewModels.ProcessTask
{
    /// <summary>
    /// The job summary MerchantSignature shows, and the merchant's signature: the pad opens and
    /// closes on command, and SaveSignPadCommand sends SignatureBase64 with SignatureName to the
    /// server.
    /// </summary>
    public class MerchantSignatureViewModel : BaseViewModel
    {
        /// <summary>
        /// The job the signature is saved against; it is fixed for the life of the view model.
        /// </summary>
        readonly Guid outboundRequestId;
        bool isShowSignPad;
        ImageSource signature;
        string signatureName;
        string comment;

        public MerchantSignatureViewModel(Guid outboundRequestId)
        {
            this.outboundRequestId = outboundRequestId;
            ShowSignPadCommand = new Command(() => IsShowSignPad = true);
            HideSignPadCommand = new Command(() => IsShowSignPad = false);
            // Execute returns as soon as the save starts; the work goes on in SaveSignPad.
            SaveSignPadCommand = new Command(async () => await SaveSignPad());
        }

        public string JobNo { get; set; }
        public string JobType { get; set; }
        public string TerminalId { get; set; }
        public string MerchantId { get; set; }
        public string MerchantName { get; set; }
        public string MerchantAddress { get; set; }
        public string TerminalSoftware { get; set; }
        public string Communication { get; set; }
        public string Solution { get; set; }
        public string Technician { get; set; }
        public string OperationTask { get; set; }
        /// <summary>
        /// Filled from the sign pad. It must be valid base64, because a successful save decodes it
        /// with Convert.FromBase64String.
        /// </summary>
        public string SignatureBase64 { get; set; }

        public string Comment { get => comment; set => SetProperty(ref comment, value); }
        public string SignatureName { get => signatureName; set => SetProperty(ref signatureName, value); }
        public bool IsShowSignPad { get => isShowSignPad; set => SetProperty(ref isShowSignPad, value); }
        public ImageSource Signature { get => signature; set => SetProperty(ref signature, value); }

        public ICommand ShowSignPadCommand { get; }
        public ICommand HideSignPadCommand { get; }
        public ICommand SaveSignPadCommand { get; }

        async System.Threading.Tasks.Task SaveSignPad()
        {
            // A blank or whitespace-only name stops here with a message, before any indicator is
            // shown or network call made.
            if (string.IsNullOrWhiteSpace(SignatureName))
            {
                MessageService.Show("โปรดระบุชื่อ-สกุลผู้ลงนาม");
                return;
            }
            // The using block disposes the indicator on every return path, including those after
            // SetError.
            using (var indicator = new WorkingIndicator())
            {
                indicator.Show("กำลังบันทึกลายเซ็นต์");
                var res = await new CloseJobService().WriteMerchantSignature(App.Token, outboundRequestId, SignatureBase64, SignatureName);
                // Any status other than 200 gets a fixed message, and the body is parsed only for
                // 200.
                if (res.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    indicator.SetError("บันทึกไม่สำเร็จ กรุณาลองใหม่อีกครั้ง");
                    return;
                }
                var result = await res.Parse<MobileResultModel>();
                // The server can answer 200 yet refuse the save; its own Message is then shown.
                if (!result.Result)
                {
                    indicator.SetError(result.Message);
                    return;
                }
                // The preview is built and the pad closed only after the server has accepted the
                // signature, so a failed save leaves the pad open for another try.
                var bytes = Convert.FromBase64String(SignatureBase64);
                // FromStream takes a factory. Each call wraps the same decoded bytes in a new
                // MemoryStream, so the image can be loaded more than once.
                Signature = ImageSource.FromStream(() => new MemoryStream(bytes));
                IsShowSignPad = false;
            }
        }
    }
}

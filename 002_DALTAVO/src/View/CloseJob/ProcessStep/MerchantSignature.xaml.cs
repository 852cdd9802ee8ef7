/*
 * Shows a signature page for closing a job: the constructor copies the job's details into a view
 * model bound to the page, and the button handler turns the drawn signature into a PNG, stores it
 * as Base64 on that view model and runs its save command.
 */
using DALTAVO.ViewModel.CloseJob;
using DALTAVO.ViewModels.ProcessTask;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DALTAVO.Extensions;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Share;
using Plugin.Share.Abstractions;

namespace DALTAVO.View.CloseJob.ProcessStep
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MerchantSignature : ContentPage
    {
        MerchantSignatureViewModel vm;
        public MerchantSignature(JobDetailViewModel job)
        {
            vm = new MerchantSignatureViewModel(job.OutboundRequestId)
            {
                JobNo = job.JobNo,
                JobType = job.JobType,
                TerminalId = job.TerminalId,
                MerchantId = job.MerchantId,
                MerchantName = job.MerchantName,
                MerchantAddress = job.MerchantAddress,
                TerminalSoftware = job.TerminalSoftware,
                Communication=job.Communication?.ToString(),
                Solution=job.OnsiteReason,
                Technician=job.TechnicialName
            };
            // The binding context is set before the XAML is loaded.
            BindingContext = vm;
            InitializeComponent();
        }

        private async void Button_Clicked(object sender, EventArgs e)
        {
            var stream = await this.signPad.GetImageStreamAsync(SignaturePad.Forms.SignatureImageFormat.Png);
            // If the pad returns no image stream, nothing is stored or saved.
            if (stream == null)
                return;
            vm.SignatureBase64 =stream.ToBase64String();
            // The save command runs only after SignatureBase64 has been set.
            vm.SaveSignPadCommand.Execute(null);
        }
    }
}

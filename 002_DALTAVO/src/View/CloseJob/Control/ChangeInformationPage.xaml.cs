/*
 * Collects a description of what changed plus a repeat-job reason, then reports them to listeners
 * through MessagingCenter. On construction the page requests the reason list with the app token
 * and deserializes the JSON into the picker's items. If the request fails, it shows an error in
 * the picker title instead. Accept requires non-empty text and a selected reason before sending a
 * ConfirmInfoEventArgs under the "ChangeInfo" message. Cancel sends an empty ConfirmInfoEventArgs
 * under the same message, so subscribers must tell the two apart by its contents.
 */
using DALTAVO.CommonLibrary.Network;
using DALTAVO.Model.CloseJob;
using DALTAVO.Services;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALTAVO.View.CloseJob.Control
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangeInformationPage : ContentPage
    {
        /// <summary>
        /// Replaced wholesale after each successful load, so the picker is rebound to a new
        /// collection rather than updated in place.
        /// </summary>
        ObservableCollection<RepeatJobInformationReasonModel> RepeatJobReason = new ObservableCollection<RepeatJobInformationReasonModel>();
        public ChangeInformationPage()
        {
            InitializeComponent();

            // Fire-and-forget async call: the constructor returns before the reasons arrive, so
            // the picker stays empty until the request completes.
            SetOverdueData();
        }

        private async void SetOverdueData(Guid? selected = null)
        {
            CloseJobService service = new CloseJobService();
            HttpClientResult result = await service.ReadRepeatJobReason<RepeatJobInformationReasonModel>(App.Token);
            if (result != null && result.StatusCode == HttpStatusCode.OK)
            {
                var json = await result.Content.ReadAsStringAsync();
                List<RepeatJobInformationReasonModel> list = JsonConvert.DeserializeObject<List<RepeatJobInformationReasonModel>>(json);
                RepeatJobReason = new ObservableCollection<RepeatJobInformationReasonModel>(list);
                pickerMissmatchReason.ItemsSource = RepeatJobReason;
                // When a Guid is passed, the matching reason is preselected. If no reason matches,
                // FirstOrDefault leaves the selection null.
                if (selected.HasValue)
                    pickerMissmatchReason.SelectedItem = list.Where(x => x.RepeatJobInformationReasonId == selected).FirstOrDefault();
            }
            else
            {
                pickerMissmatchReason.Title = "Error, Try again.";
            }
        }

        private async void btnAcp_Clicked(object sender, EventArgs e)
        {
            var detail = txtChangeInfo.Text;
            var reason = pickerMissmatchReason.SelectedItem as RepeatJobInformationReasonModel;

            if (string.IsNullOrEmpty(detail) || reason == null)
            {
                await DisplayAlert("แจ้งเตือน", "กรุณาคีย์ข้อมูลรายละเอียดที่เปลี่ยนแปลง ก่อนกดบันทึก", "Ok");
                return;
            }

            ConfirmInfoEventArgs args = new ConfirmInfoEventArgs()
            {
                ChangeDetail = detail,
                RepeatJobInformationReasonId = reason.RepeatJobInformationReasonId
            };

            MessagingCenter.Send<ConfirmInfoEventArgs>(args, "ChangeInfo");
        }

        private void btnCancel_Clicked(object sender, EventArgs e)
        {
            MessagingCenter.Send<ConfirmInfoEventArgs>(new ConfirmInfoEventArgs(), "ChangeInfo");
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            txtChangeInfo.Focus();
        }
    }
}

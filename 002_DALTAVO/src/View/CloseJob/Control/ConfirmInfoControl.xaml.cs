using DALTAVO.ViewModel.CloseJob;
using Plugin.Media.Abstractions;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALTAVO.View.CloseJob.Control
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfirmInfoControl : ContentPage
    {
        /// <summary>
        /// Registered under the name "JobDetailViewModel", while the CLR wrapper is JobDetail; XAML
        /// bindings go through the wrapper, so they resolve as JobDetail.
        /// </summary>
        public static readonly BindableProperty JobDetailProperty
            = BindableProperty.Create(
                "JobDetailViewModel",
                typeof(JobDetailViewModel),
                typeof(ConfirmInfoControl),
                defaultValue: null,
                defaultBindingMode: BindingMode.TwoWay);

        public JobDetailViewModel JobDetail
        {
            get { return (JobDetailViewModel)GetValue(JobDetailProperty); }
            set { SetValue(JobDetailProperty, value); }
        }
        /// <summary>
        /// One args instance is shared by every button, so a value set by an earlier tap (such as
        /// ChangeDetail) stays in the args passed by a later Save.
        /// </summary>
        ConfirmInfoEventArgs infoEventArgs = new ConfirmInfoEventArgs();
        public event EventHandler<ConfirmInfoEventArgs> OnSave = delegate
        {
        };

        protected virtual void EventSave(ConfirmInfoEventArgs e)
        {
            OnSave?.Invoke(this, e);
        }

        public void Save()
        {
            EventSave(infoEventArgs);
        }
        public ConfirmInfoControl(JobDetailViewModel jobDetailView)
        {
            InitializeComponent();

            JobDetail = jobDetailView;
            // The page binds to itself, so XAML paths start with JobDetail rather than with the
            // view model's own members.
            this.BindingContext = this;
        }

        private async void btnDecline_Clicked(object sender, EventArgs e)
        {
            ChangeInformationPage page = new ChangeInformationPage();
            // The handler runs once per "ChangeInfo" message and unsubscribes itself after popping
            // the modal; it saves only when a detail text or a non-empty reason id came back.
            MessagingCenter.Subscribe<ConfirmInfoEventArgs>(this, "ChangeInfo", async (ConfirmInfoEventArgs s) =>
            {
                //แจ้งแก้ไข
                if (!string.IsNullOrEmpty(s.ChangeDetail) ||
                !(s.RepeatJobInformationReasonId == Guid.Empty) && s.RepeatJobInformationReasonId != null)
                {
                    infoEventArgs.ChangeDetail = s.ChangeDetail;
                    infoEventArgs.RepeatJobInformationReasonId = s.RepeatJobInformationReasonId;
                    await Navigation.PopModalAsync();

                    Save();
                }
                else
                {
                    await Navigation.PopModalAsync();
                }
                MessagingCenter.Unsubscribe<ConfirmInfoEventArgs>(this, "ChangeInfo");
            });

            await Navigation.PushModalAsync(page);

            // Set once the modal has been pushed, which can be before the message handler calls
            // Save.
            infoEventArgs.Result = true;
        }

        private async void btnAccept_Clicked(object sender, EventArgs e)
        {
            if (await DisplayAlert("Confirm", "ยืนยันข้อมูลกับร้านค้าแล้วและร้านค้าแจ้งกลับว่า ถูกต้อง", "Ok", "Cancel"))
            {
                infoEventArgs.Result = true;
                Save();
            }
        }

        private async void btnMissmatch_Clicked(object sender, EventArgs e)
        {
            if (await DisplayAlert("Confirm", "*** เข้าผิดร้านค้า ระบบจะล้างข้อมูลที่บันทึกทั้งหมด ยืนยันหรือไม่", "Ok", "Cancel"))
            {
                // False marks the wrong-store outcome, which the confirmation text says clears all
                // saved data.
                infoEventArgs.Result = false;
                Save();
            }
        }
    }
}

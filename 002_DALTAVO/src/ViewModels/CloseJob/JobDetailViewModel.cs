/*
 * Shows one job's details, its merchant coordinates and its close-job process steps. The card
 * constructor stores the card, sets the title and starts a load that fetches the details, copies
 * the merchant coordinates into Latitude and Longitude, picks the toolbar label from
 * IsCallComplete, and then reads the step list through CloseJobService. The toolbar command hands
 * the card to JobActivity.Go and reloads everything when that returns true.
 */
using Acr.UserDialogs;
using DALTAVO.Helper.UI;
using DALTAVO.Model.CloseJob;
using DALTAVO.Models;
using DALTAVO.Services;
using DALTAVO.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DALTAVO.ViewModels.CloseJob
{
    public class JobDetailViewModel : BaseViewModel
    {
        private JobCard _jobCard;
        private JobDetails _item;
        private string _toolbarText;

        /// <summary>
        /// Coordinates shown until details load and replace them.
        /// </summary>
        private double _lat = 13.750314;
        private double _lon = 100.558108;

        /// <summary>
        /// Initialised with empty delegates, so raising them needs no null check.
        /// </summary>
        public event EventHandler OnClick2Call = delegate { };
        public event EventHandler OnClick2Close = delegate { };
        public event EventHandler LocationChange;

        public string ToolbarText
        {
            get => _toolbarText;
            set => SetProperty(ref _toolbarText, value);
        }
        public System.Windows.Input.ICommand ToolbarCommand { get; set; }

        public ObservableCollection<CloseJobProcessStepModel> CloseJobSteps { get; set; }
        public JobDetails Item
        {
            get => _item;
            set => SetProperty(ref _item, value);
        }

        public double Latitude
        {
            get => _lat;
            set => SetProperty(ref _lat, value);
        }
        public double Longitude
        {
            get => _lon;
            // LocationChange fires on every set, even an unchanged value, while Latitude raises
            // nothing; setting Latitude first means listeners see both new values.
            set
            {
                SetProperty(ref _lon, value);
                LocationChange?.Invoke(this, new EventArgs());
            }
        }

        public Command LoadJobDetailCommand { get; set; }

        public JobDetailViewModel()
        {
        }

        public JobDetailViewModel(JobCard card)
        {
            _jobCard = card;

            Title = $"{card.JobNo} {card.MerchantName}";

            CloseJobSteps = new ObservableCollection<CloseJobProcessStepModel>();

            LoadJobDetailCommand = new Command(async () => await ExecuteLoadJobDetailCommand());

            ToolbarCommand = new Command(() => ExecuteToolbarCommand());

            LoadJobDetailCommand.Execute(null);
        }

        /// <summary>
        /// Requires _item to be loaded; it is only called after Item has been assigned.
        /// </summary>
        void SetToolbarCommandText()
        {
            if (_item.IsCallComplete)
                ToolbarText = "กรอกข้อมูลปิดงาน";
            else if (!_item.IsCallComplete)
                ToolbarText = "ติดต่อร้านค้า";
        }

        async void ExecuteToolbarCommand()
        {
            // Both states call JobActivity.Go with an empty action and the stored card; a true
            // result reloads the details and steps.
            if (_item.IsCallComplete)
            {
                if (await JobActivity.Go<JobCard>("", _jobCard))
                    LoadJobDetailCommand.Execute(null);
            }
            else if (!_item.IsCallComplete)
            {
                if (await JobActivity.Go<JobCard>("", _jobCard))
                    LoadJobDetailCommand.Execute(null);
            }
        }

        async Task ExecuteLoadJobDetailCommand()
        {
            // A request while a load is running is dropped.
            if (IsBusy)
                return;

            var reqId = _jobCard.OutboundRequestId;

            IsBusy = true;

            try
            {
                using (var indicator = new WorkingIndicator())
                {
                    indicator.Show($"กำลังอ่านรายละเอียดงาน");

                    using (var jobService = new JobService())
                    {
                        var res = await jobService.GetJobDetail(reqId);

                        if (res != null)
                        {
                            Item = res;
                            // Missing coordinates become 0, replacing the defaults, and the
                            // Longitude set then raises LocationChange.
                            Latitude = (double)(res.MerchantLatitude ?? 0m);
                            Longitude = (double)(res.MerchantLongitude ?? 0m);
                            SetToolbarCommandText();
                        }
                    }

                    // Runs inside the same try, so step-list errors also reach MessageService and
                    // IsBusy stays set until the steps arrive.
                    await GetStepList(reqId);
                }
            }
            catch (Exception ex)
            {
                MessageService.Show(ex.Message);
            }
            finally
            {
                IsBusy = false;
            }
        }

        async Task GetStepList(Guid reqId)
        {
            var service = new CloseJobService();
            // App.Token is sent along with the request id.
            var res = await service.ReadCloseJobProcessStepModel<List<CloseJobProcessStepModel>>(App.Token, reqId);

            if (res.Code == System.Net.HttpStatusCode.OK)
            {
                // Steps are replaced only when Data is a step list; any other OK payload leaves
                // the old steps, and a non-OK code shows the server message.
                if (res.Data is List<CloseJobProcessStepModel> list)
                {
                    CloseJobSteps.Clear();
                    foreach (var itm in list)
                        CloseJobSteps.Add(itm);
                }
            }
            else
                MessageService.Show(res.Message);
        }
    }
}

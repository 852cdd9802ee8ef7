/*
 * Lets a user search jobs by the numeric text in the search bar, list the matches and act on a
 * tapped job. The search button runs SetData, which queries CloseJobService and refills the shared
 * Items collection, and every change to Items rewrites the page title with the current count.
 * Tapping a row opens an action sheet that opens the job detail page, takes the job back through
 * TakeJobBack, or reassigns it to a technician chosen from a second action sheet. After a
 * successful take-back or reassignment the job is removed from Items and the search text is
 * cleared.
 */
using DALTAVO.Helper.UI;
using DALTAVO.Model;
using DALTAVO.Services;
using DALTAVO.ViewModel.CloseJob;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALTAVO.View.Job
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TransferJob : ContentPage
    {
        /// <summary>
        /// Becomes the list view's ItemsSource once SetData fills it, so removals in the tap
        /// handler update both the visible list and the title count.
        /// </summary>
        public ObservableCollection<JobListViewModel> Items = new ObservableCollection<JobListViewModel>();
        public TransferJob()
        {
            InitializeComponent();
            searchBar.Keyboard = Keyboard.Numeric;
            // Fires on each Add, Remove and Clear, so while SetData refills the list the title is
            // rewritten once per item and ends with the final count.
            Items.CollectionChanged += (s,e) =>
            {
                Title = $"ดึงงานคืน ({Items.Count})";
            };
        }

        async void SetData()
        {

            using (var indicator = new WorkingIndicator())
            {
                indicator.Show("กำลังค้นหาข้อมูลงาน");

                var service = new CloseJobService();
                var q = searchBar.Text;
                // The search text is passed as the id-or-terminal query, with an empty string as
                // the third argument, and App.Token must already hold the session token.
                var result = await service.ReadOrganizeJobByIdOrTerminal<JobMobileSearchModel>(App.Token, q, "");
                if (result.Code == System.Net.HttpStatusCode.OK)
                {
                    var obj = result.Data as List<JobMobileSearchModel>;
                    // When the search returns nothing, Items is left untouched, so the previous
                    // results stay listed and only the indicator message changes.
                    if (obj.Count > 0)
                    {
                        // Select is lazy, so the mapping runs once, inside the foreach that fills
                        // Items.
                        var newobj = obj.Select(x => new JobListViewModel
                        {
                            OutboundRequestId = x.OutboundRequestId,
                            Bank = x.Bank,
                            CommitDate = x.AppointmentDate,
                            Detail = x.JobDetail,
                            JobNo = x.JobNo,
                            MerchantName = x.MerchantName,
                            TerminalId = x.TID,
                            JobStatus = x.JobStatus,
                            IsCall = x.IsCall,
                            IsCheckIn = x.IsCheckIn,
                            IsSignature = x.IsSignature,
                            JobType = x.JobType,
                            IsAssign = x.IsAssign,
                            TechnicialContactId = x.TechnicialContactId,
                            TechnicialName = x.TechnicialName,
                            WithdrawStatus = x.WithdrawStatus
                        });

                        // Clearing first replaces earlier results instead of appending to them;
                        // for example, a search returning 3 jobs after one returning 5 leaves
                        // exactly 3 rows.
                        Items.Clear();
                        foreach (var item in newobj)
                            Items.Add(item);

                        listView.ItemsSource = Items;
                    }
                    else
                    {
                        indicator.SetMessage("ไม่พบงานที่ค้นหา");
                    }
                }
                else
                {
                    indicator.SetError(result.Message, TextAlignment.Center);
                }
            }
        }

        async void GotoDetail(JobListViewModel jobListViewModel)
        {
            // OutboundRequestId is nullable, and .Value throws if the tapped job has none.
            var page = new CloseJob.JobDetailPage(jobListViewModel.OutboundRequestId.Value);
            await Navigation.PushAsync(page);
        }

        /// <summary>
        /// Returns true only when the HTTP status is OK and the parsed MobileResultModel reports
        /// Result true. Every other path shows an error on the indicator and returns false, so the
        /// caller keeps the job in the list.
        /// </summary>
        async Task<bool> TakeJobBack(JobListViewModel job)
        {
            using (var indicator = new WorkingIndicator())
            {
                indicator.Show("กำลังบันทึกการดึงงานคืน");

                var service = new CloseJobService();
                var result = await service.WriteTakeJobBack(App.Token, job.OutboundRequestId.Value);
                if (result.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var obj = await result.Parse<MobileResultModel>();
                    if (obj.Result)
                    {
                        indicator.SetMessage(obj.Message);
                        return true;
                    }
                    else
                        indicator.SetError(obj.Message, TextAlignment.Center);

                    return false;
                }
                else
                    indicator.SetError(result.Message, TextAlignment.Center);

                return false;
            }
        }

        private async void listView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null)
                return;

            var item = (JobListViewModel)e.Item;
            // Only these three strings are matched below, so any other response, such as
            // dismissing the sheet, falls through every branch and does nothing.
            var responses = new List<string> { "ดึงงานคืน", "มอบหมายงาน", "แสดงรายละเอียด" }.ToArray();
            var response = await DisplayActionSheet("", null, null, responses);
            if (response == "แสดงรายละเอียด")
            {
                GotoDetail(item);
            }
            else if (response == "ดึงงานคืน")
            {
                if (await TakeJobBack(item))
                {
                    // The job is dropped locally instead of re-running the search, because
                    // ResetSearch only empties the search bar.
                    Items.Remove(item);
                    ResetSearch();
                }
            }
            else if (response == "มอบหมายงาน")
            {
                JobListViewModel job = item;
                List<Model.CloseJob.TechnicialModel> techList = new List<Model.CloseJob.TechnicialModel>();
                using (var service = new CloseJobService())
                {
                    // Created outside a using so the same indicator can be hidden while the
                    // technician sheet is open and reused for the save step. It is disposed at the
                    // end of the service block.
                    var indicator = new WorkingIndicator();
                    indicator.Show("กำลังดึงข้อมูลช่าง");

                    var result = await service.ReadOrganizeTechnicial
                        <Model.CloseJob.TechnicialModel>(App.Token);
                    // On a failed request techList stays empty, so the following action sheet
                    // shows no technician names.
                    if (result.IsSuccessStatusCode)
                    {
                        techList = await result.Parse
                            <List<Model.CloseJob.TechnicialModel>>();
                    }

                    indicator.Hide();


                    var techNameList = new List<string>();
                    foreach (var t in techList)
                    {
                        techNameList.Add(t.TechnicialName);
                    }

                    var responses2 = techNameList.ToArray();
                    var response2 = await DisplayActionSheet("ช่างในแผนก", null, null, responses2);
                    var selectedTech = response2;
                    if (!string.IsNullOrEmpty(selectedTech))
                    {
                        if (await DisplayAlert("ยืนยัน", "ยืนยันมอบหมาย " + item.JobHeader
                            + " ให้ " + selectedTech, "ตกลง", "ยกเลิก"))
                        {
                            // Matches by display name, so if two technicians share a name, the
                            // first one in the list receives the job.
                            var selectedUser = techList.Where(x =>
                                x.TechnicialName == selectedTech).FirstOrDefault();
                            if (selectedUser != null)
                            {
                                indicator.Show("กำลังบันทึกการมอบหมายงาน");

                                // Sends the chosen technician's ContactId together with the job's
                                // OutboundRequestId.
                                var result2 = await service.WriteReAssignJobToTechnician(App.Token,
                                    selectedUser.ContactId, job.OutboundRequestId.Value);
                                if (result2.IsSuccessStatusCode)
                                {
                                    var msg = await result2.Parse<MobileResultModel>();
                                    if (msg.Result)
                                    {
                                        indicator.SetMessage(msg.Message);
                                        Items.Remove(item);
                                        ResetSearch();
                                    }
                                    else
                                        indicator.SetError(msg.Message, TextAlignment.Center);
                                }
                                else
                                {
                                    indicator.SetError(result2.Message, TextAlignment.Center);
                                }
                            }
                            else
                            {
                                indicator.SetError("ไม่พบชื่อผู้ใช้", TextAlignment.Center);
                            }
                        }
                    }

                    indicator.Dispose();
                }
            }
        }

        /// <summary>
        /// Clears only the search text and does not reload or clear Items.
        /// </summary>
        void ResetSearch()
        {
            searchBar.Text = "";
        }

        private void ViewCell_BindingContextChanged(object sender, EventArgs e)
        {
        }

        private void searchBar_SearchButtonPressed(object sender, EventArgs e)
        {
            // SetData is async void, so this handler returns before the search completes and any
            // exception from it is not observed here.
            SetData();
        }
    }
}

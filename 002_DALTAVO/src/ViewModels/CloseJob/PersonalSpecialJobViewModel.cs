/*
 * Lists the current user's special jobs and turns a tapped job into an action sheet whose options
 * depend on its call, check-in, check-out and signature flags. Setting SelectedItem runs
 * SelectItemCommand and then clears the selection, so the same job can be tapped again. The chosen
 * option text and the job go to JobActivity.Go, and a true result reloads the list.
 */
using DALTAVO.Models;
using DALTAVO.Services;
using Xamarin.Forms;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Plugin.DeviceOrientation;

namespace DALTAVO.ViewModels.CloseJob
{
    public class PersonalSpecialJobViewModel : BaseViewModel
    {
        private JobCard _selectedItem;
        /// <summary>
        /// Reused and rebuilt on every selection.
        /// </summary>
        private readonly List<string> ActionList = new List<string>();

        public JobCard SelectedItem
        {
            get => _selectedItem;
            set
            {
                SetProperty(ref _selectedItem, value);
                if (_selectedItem != null)
                {
                    // The lambda reads SelectedItem before its first await, so it still gets the
                    // tapped job despite the reset on the next line.
                    if (SelectItemCommand.CanExecute(SelectedItem))
                        SelectItemCommand.Execute(SelectedItem);
                    // The null set re-enters the setter but skips this block, ending the
                    // recursion.
                    SelectedItem = null;
                }
            }
        }

        public ObservableCollection<JobCard> Items { get; set; }
        public Command LoadItemsCommand { get; set; }
        public Command SelectItemCommand { get; set; }

        public PersonalSpecialJobViewModel()
        {
            Title = "งานพิเศษ";
            Items = new ObservableCollection<JobCard>();

            LoadItemsCommand = new Command(async () => await ExecuteLoadItemsCommand());
            SelectItemCommand = new Command(async () => await ExecuteSelectItemCommand(SelectedItem));

            LoadItemsCommand.Execute(null);
        }

        async Task ExecuteLoadItemsCommand()
        {
            // A request while a load is running is dropped.
            if (IsBusy)
                return;

            IsBusy = true;

            try
            {
                using (var service = new JobService())
                {
                    // Cleared before the fetch, so the list stays empty if the fetch throws.
                    Items.Clear();

                    var items = await service.GetPersonalSpecialJob();

                    foreach (var itm in items)
                        Items.Add(itm);

                    // Three jobs give the base title followed by "(3)".
                    Title = $"งานพิเศษ({Items.Count})";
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

        async Task ExecuteSelectItemCommand(JobCard param)
        {
            if (param == null)
            {
                return;
            }
            else
            {
                if (IsBusy)
                    return;

                ActionList.Clear();
                ActionList.Add("แสดงรายละเอียด");

                // With IsCall true, IsCallComplete false and IsCheckIn false this adds the contact
                // option; a call that is made and complete without check-in adds the
                // cancel-contact option.
                if (!(param.IsCall && param.IsCallComplete == true) && param.IsCheckIn == false)
                {
                    ActionList.Add("ติดต่อร้านค้า");
                }
                else if (param.IsCall && param.IsCheckIn == false)
                {
                    ActionList.Add("ยกเลิกการติดต่อร้านค้า");
                }

                // Only one branch applies: completed call without check-in, checked in but not
                // out, or checked out; otherwise nothing is added here.
                if (param.IsCheckIn == false && param.IsCall == true && param.IsCallComplete == true)
                {
                    ActionList.Add("บันทึกเวลาเริ่มงาน");
                }
                else if (param.IsCheckOut == false && param.IsCheckIn == true)
                {
                    ActionList.Add("ยกเลิกบันทึกเวลาเริ่มงาน");
                    ActionList.Add("กรอกข้อมูลปิดงาน");
                    ActionList.Add("บันทึกเวลาเสร็จงาน");
                }
                else if (param.IsCheckOut == true)
                {
                    ActionList.Add("กรอกข้อมูลปิดงาน");
                    ActionList.Add("ยกเลิกบันทึกเวลาเสร็จงาน");
                }

                if (param.IsSignature == true)
                {
                    ActionList.Add("แสดงลิงค์ข้อมูล Worksheet");
                }

                var buttons = ActionList.ToArray();

                // A null or empty answer means nothing was picked and is ignored.
                var action = await Application.Current.MainPage.DisplayActionSheet(param.JobNo + " " + param.MerchantName, string.Empty, string.Empty, buttons);
                if (!string.IsNullOrEmpty(action))
                {
                    if (await JobActivity.Go<JobCard>(action, param))
                        LoadItemsCommand.Execute(null);
                }
            }
        }
    }
}

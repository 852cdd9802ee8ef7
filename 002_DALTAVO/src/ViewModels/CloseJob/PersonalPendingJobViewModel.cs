/*
 * Loads the current user's pending jobs into Items and shows their count in the title. The
 * constructor doesn't start the load and there is no selection command, so LoadItemsCommand must
 * be executed from outside to fill the list.
 */
using DALTAVO.Models;
using DALTAVO.Services;
using Plugin.DeviceOrientation;
using Xamarin.Forms;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace DALTAVO.ViewModels.CloseJob
{
    public class PersonalPendingJobViewModel : BaseViewModel
    {
        public ObservableCollection<JobCard> Items { get; set; }

        public Command LoadItemsCommand { get; set; }

        public PersonalPendingJobViewModel()
        {
            Title = "งานติดปัญหา";
            Items = new ObservableCollection<JobCard>();

            LoadItemsCommand = new Command(async () => await ExecuteLoadItemsCommand());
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

                    var items = await service.GetPersonalPendingJob();

                    foreach (var itm in items)
                        Items.Add(itm);

                    Title = $"งานติดปัญหา({Items.Count})";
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
    }
}

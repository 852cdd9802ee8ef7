/*
 * Lists the details of one return document, identified by the id passed at construction. The
 * constructor fires LoadItemsCommand without awaiting it. The load clears Items, fetches the
 * details from EquipmentReturnService and adds them one at a time, and shows the error message
 * instead if the fetch fails.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using DALTAVO.Models;
using DALTAVO.Models.EquipmentReturn;
using DALTAVO.Services;
using Xamarin.Forms;

namespace DALTAVO.ViewModels.TechnicianReturn
{
   public class TechnicianReturnDocDetailsViewModel : BaseViewModel
    {
        public Guid MaterialReturnDocId { get; set; }
        public ObservableCollection<EquipmentReturnModel> Items { get; set; }
        public Command LoadItemsCommand { get; set; }
        public TechnicianReturnDocDetailsViewModel(Guid materialReturnDocId)
        {
            MaterialReturnDocId = materialReturnDocId;
            Items = new ObservableCollection<EquipmentReturnModel>();
            LoadItemsCommand = new Command(async () => await ExecuteLoadItemsCommand());
            LoadItemsCommand.Execute(null);
        }

        async Task ExecuteLoadItemsCommand()
        {
            try
            {
                // Clearing before the fetch stops a reload from adding duplicates and leaves the
                // list empty if the fetch throws.
                Items.Clear();
                IsBusy = true;
                var returnService = new EquipmentReturnService();
                var data = await returnService.GetTechnicianReturnDocDetails(MaterialReturnDocId);
                foreach (var i in data)
                {
                    Items.Add(i);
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

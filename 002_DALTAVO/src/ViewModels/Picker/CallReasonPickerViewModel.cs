/*
 * Lists call reasons from JobService for picking, filters them by name, and announces the picked
 * reason on MessagingCenter rather than through an event. Loading fills both Items, the bound
 * list, and PersistanceItems, the full copy. A search rebuilds Items from that copy. Setting a row
 * as selected runs the select command and then clears the selection.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using DALTAVO.Model.CloseJob;
using DALTAVO.Services;
using System.Collections.ObjectModel;
using System.Linq;
using System.Collections.Generic;

namespace DALTAVO.ViewModels.Picker
{
    public class CallReasonPickerViewModel : BaseViewModel
    {
        public Command LoadItemsCommand { get; set; }
        public Command SelectItemCommand { get; set; }
        public Command SearchItemCommand { get; set; }

        OncallReasonModel _selected;

        private string _searchText;

        public OncallReasonModel SelectedItem
        {
            get { return _selected; }
            set
            {
                // A non-null item runs SelectItemCommand, which reads SelectedItem itself, and the
                // setter then resets it to null. That inner set re-enters with null and stops, so
                // the same row can be set again later.
                SetProperty(ref _selected, value);
                if (_selected != null)
                {
                    if (SelectItemCommand.CanExecute(SelectedItem))
                        SelectItemCommand.Execute(SelectedItem);
                    SelectedItem = null;
                }
            }
        }

        public string SearchText
        {
            get { return _searchText; }
            set { SetProperty(ref _searchText, value); }
        }

        public ObservableCollection<OncallReasonModel> Items { get; set; }
        public List<OncallReasonModel> PersistanceItems { get; set; }


        public CallReasonPickerViewModel()
        {
            Items = new ObservableCollection<OncallReasonModel>();
            PersistanceItems = new List<OncallReasonModel>();
            LoadItemsCommand = new Command(async () => await ExecuteLoadItemsCommand());
            SelectItemCommand = new Command(() => ExecuteSelectItemCommand(this.SelectedItem));

            SearchItemCommand = new Command<object>((e) =>
            {
                Items.Clear();
                // The match trims the search text but is case-sensitive. For example, " Bat "
                // keeps names containing "Bat" but not "bat".
                var q = PersistanceItems.Where(x => x.OncallReasonName.Contains(SearchText?.Trim() ?? string.Empty)).ToList();

                foreach (var item in q)
                {
                    Items.Add(item);
                }
            });
            LoadItemsCommand.Execute(null);

        }

        async Task ExecuteLoadItemsCommand()
        {
            // Returns at once while a load is in progress, so two loads never fill the lists
            // together.
            if (IsBusy)
                return;

            IsBusy = true;

            try
            {
                using (var service = new JobService())
                {
                    Items.Clear();
                    PersistanceItems.Clear();
                    var q = await service.GetCallReason(System.Guid.Empty);

                    foreach (var item in q)
                    {
                        Items.Add(item);
                        PersistanceItems.Add(item);
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                IsBusy = false;
            }
        }

        void ExecuteSelectItemCommand(OncallReasonModel param)
        {
            if (param == null)
                return;
            // A selection is ignored while a load runs. Otherwise, subscribers registered for this
            // sender type and the "PickCallReason" message receive the reason.
            if (IsBusy)
                return;

            MessagingCenter.Send(this, "PickCallReason", param);
        }

      
    }

}

/*
 * Lists officers from the app service for picking, filters them by name without regard to case,
 * and reports the picked officer through OnSelectionChange. Items is the bound list and
 * PersistanceItems is the full copy a search filters from. Setting a row as selected raises the
 * event and clears the selection right after.
 */
using DALTAVO.Models;
using DALTAVO.Services;
using DALTAVO.Services.Apps;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DALTAVO.ViewModels.Picker
{
    public class OfficerPickerViewModel : BaseViewModel
    {
        public event EventHandler<OfficerModel> OnSelectionChange;

        public Command LoadItemsCommand { get; set; }
        public Command SelectItemCommand { get; set; }
        public Command SearchItemCommand { get; set; }
        public ObservableCollection<OfficerModel> Items { get; set; }
        public List<OfficerModel> PersistanceItems { get; set; }

        OfficerModel _selected;
        public OfficerModel SelectedItem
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

        private string _searchText;
        public string SearchText
        {
            get { return _searchText; }
            set { SetProperty(ref _searchText, value); }
        }

        public OfficerPickerViewModel()
        {
            Items = new ObservableCollection<OfficerModel>();
            PersistanceItems = new List<OfficerModel>();
            LoadItemsCommand = new Command(async () => await ExecuteLoadItemsCommand());
            SelectItemCommand = new Command(() => ExecuteSelectItemCommand(this.SelectedItem));

            SearchItemCommand = new Command<object>((e) =>
            {
                Items.Clear();
                // Both the name and the trimmed search text are lower-cased, so " Ab " becomes
                // "ab" and matches names containing "AB" or "ab".
                var q = PersistanceItems.Where(x => x.Name.ToLower().Contains(SearchText?.Trim()?.ToLower() ?? string.Empty)).ToList();

                foreach (var item in q)
                {
                    Items.Add(item);
                }
            });

            LoadItemsCommand.Execute(null);

        }

        async Task ExecuteLoadItemsCommand()
        {
            // Returns at once while a load is running, so overlapping loads cannot interleave into
            // the lists.
            if (IsBusy)
                return;

            IsBusy = true;

            try
            {
                using (var service = new MelvoraAppService())
                {
                    Items.Clear();
                    PersistanceItems.Clear();
                    // Officers without a name are dropped here, so the search filter's
                    // Name.ToLower() never meets null.
                    var q = (await service.GetOfficers()).Where(x => x.Name != null).ToList();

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

        void ExecuteSelectItemCommand(OfficerModel param)
        {
            if (param == null)
                return;
            // While a load runs, a selection raises nothing.
            if (IsBusy)
                return;

            OnSelectionChange?.Invoke(this, param);
        }
    }

}

/*
 * Lists the on-site reasons that JobService returns for one outbound request id, filters them by
 * name without regard to case, and reports the pick through OnSelectionChange. The request id is
 * kept in a field and read by the load, which the constructor starts. Items is the bound list and
 * PersistanceItems is the full copy a search filters from.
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
    public class OnsiteReasonPickerViewModel : BaseViewModel
    {
        public event EventHandler<OffOnSiteReasonModel> OnSelectionChange;

        public Command LoadItemsCommand { get; set; }
        public Command SelectItemCommand { get; set; }
        public Command SearchItemCommand { get; set; }

        OffOnSiteReasonModel _selected;

        private string _searchText;
        /// <summary>
        /// Set only by the id-taking constructor and passed to GetOnSiteReason on every load.
        /// </summary>
        private Guid _outboundRequestId;

        public OffOnSiteReasonModel SelectedItem
        {
            get { return _selected; }
            set
            {
                // A non-null item runs SelectItemCommand, which reads SelectedItem itself, and the
                // setter then resets it to null. That inner set re-enters with null and stops,
                // leaving no row selected.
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

        public ObservableCollection<OffOnSiteReasonModel> Items { get; set; }
        public List<OffOnSiteReasonModel> PersistanceItems { get; set; }

        /// <summary>
        /// Leaves the lists, the commands and the request id unset; only the other constructor
        /// prepares and loads the picker.
        /// </summary>
        public OnsiteReasonPickerViewModel()
        {
        }

        public OnsiteReasonPickerViewModel(Guid outboundRequestId)
        {
            _outboundRequestId = outboundRequestId;
            Items = new ObservableCollection<OffOnSiteReasonModel>();
            PersistanceItems = new List<OffOnSiteReasonModel>();
            LoadItemsCommand = new Command(async () => await ExecuteLoadItemsCommand());
            SelectItemCommand = new Command(() => ExecuteSelectItemCommand(this.SelectedItem));

            SearchItemCommand = new Command<object>((e) =>
            {
                Items.Clear();
                // Lower-cases both sides after trimming the search text, so " Ab " matches a name
                // containing "AB".
                var q = PersistanceItems.Where(x => x.OnsiteReasonName.ToLower().Contains(SearchText?.Trim()?.ToLower() ?? string.Empty)).ToList();

                foreach (var item in q)
                {
                    Items.Add(item);
                }
            });
            LoadItemsCommand.Execute(null);

        }

        async Task ExecuteLoadItemsCommand()
        {
            // Skips a load while one is already running.
            if (IsBusy)
                return;

            IsBusy = true;

            try
            {
                using (var service = new JobService())
                {
                    Items.Clear();
                    PersistanceItems.Clear();
                    var q = await service.GetOnSiteReason(_outboundRequestId);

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

        void ExecuteSelectItemCommand(OffOnSiteReasonModel param)
        {
            if (param == null)
                return;
            // A pick made during loading raises no event.
            if (IsBusy)
                return;

            OnSelectionChange?.Invoke(this, param);
        }
    }

}

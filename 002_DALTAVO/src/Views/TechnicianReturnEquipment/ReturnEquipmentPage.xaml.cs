using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.ComponentModel; // PropertyChangedEventArgs

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using DALTAVO.Models.EquipmentReturn;
using DALTAVO.ViewModels.TechnicianReturn;

namespace DALTAVO.Views.TechnicianReturnEquipment
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ReturnEquipmentPage : ContentPage
	{
		public ReturnEquipmentPage()
		{
			InitializeComponent();
			Appearing += ReturnEquipmentPage_Appearing;
		}
		private async void ReturnEquipmentPage_Appearing(object sender, EventArgs e)
		{
			// Reloads on every appearance, not only the first; while the view model's own load is
			// still running (as on the first), a second one would add every row twice.
			var vm = BindingContext as TechnicianWaitingReturnViewModel;
			if (!vm.IsBusy)
				await vm.ExecuteLoadItemsCommand();

		}

		private void Switch_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Runs on every property change of any row's Switch, not just IsToggled, so the count
			// over all Items is recomputed each time and the toolbar label always reflects the
			// full list, even while a search filter hides rows.
			var sum = (BindingContext as TechnicianWaitingReturnViewModel).Items.Where(x => x.IsReturn == true).Count();
			btnCreateDoc.Text = $"เพิ่มรายการในแบบร่าง({sum})";
		}

		private void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
		{
			(sender as ListView).SelectedItem = null;
		}

		private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
		{
			// Filtering replaces ItemsSource with a copy, cutting the Items binding; rows still
			// share the same models, so switch changes carry back. A null JobId throws here.
			var filter = (BindingContext as TechnicianWaitingReturnViewModel).Items.Where(x => x.JobId.Contains(e.NewTextValue) || (x.SerialNo ?? "").Contains(e.NewTextValue)).ToList();
			EquipmentListView.ItemsSource = new ObservableCollection<EquipmentReturnModel>(filter);
		}
	}
}

/*
 * Shows a form for recording the result of a call about a job: it loads past call logs and
 * selectable call reasons, and it builds extra input fields for whichever reason the user picks.
 * Picking a reason fetches that reason's additional field definitions into Additionals, whose
 * change handler rebuilds the views in additionalContainer. The save toolbar item runs Save, which
 * reads those views back, checks required values, gets a location and posts everything. Only after
 * a successful post does the page raise OnSave with the job and the reason's close-job flag, then
 * pop itself.
 */
using DALTAVO.CommonLibrary.Extensions;
using DALTAVO.CommonLibrary.Network;
using DALTAVO.Helper.UI;
using DALTAVO.Model;
using DALTAVO.Services;
using DALTAVO.ViewModel;
using DALTAVO.ViewModel.CloseJob;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DALTAVO.Model.CloseJob;
using System.Collections.Specialized;
using DALTAVO.Model.Location;
namespace DALTAVO.View.CloseJob
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PreOnsiteCall : ContentPage
	{
		/// <summary>
		/// Holds the job being called about. The default is null and the binding is one-way.
		/// </summary>
		public static readonly BindableProperty JobDetailProperty = BindableProperty.Create("JobDetailViewModel", typeof(JobDetailViewModel), typeof(PreOnsiteCall), null, BindingMode.OneWay, null, null, null, null, null);

		/// <summary>
		/// When this has a value, SetSolutionData leaves out the reason with this id. It is read
		/// only after the reasons request returns, so a value set right after construction can
		/// still apply.
		/// </summary>
		public Guid? LastCallReasonId { get; set; }

		public JobDetailViewModel JobDetail
		{
			get
			{
				return (JobDetailViewModel)GetValue(JobDetailProperty);
			}
			set
			{
				SetValue(JobDetailProperty, value);
			}
		}

		/// <summary>
		/// Starts with an empty handler so raising the event works before anyone subscribes.
		/// </summary>
		public event EventHandler<SaveJobEventArgs> OnSave = delegate (object e, SaveJobEventArgs g)
		{
		};

		public ObservableCollection<OncallReasonModel> Reasons = new ObservableCollection<OncallReasonModel>();

		public ObservableCollection<AdditionalFieldModel> Additionals = new ObservableCollection<AdditionalFieldModel>();

		public ObservableCollection<CloseJobCallLogViewModel> History = new ObservableCollection<CloseJobCallLogViewModel>();

		/// <summary>
		/// Swallows any navigation exception and returns null, so the save handler never fails on
		/// the pop.
		/// </summary>
		public async Task<Page> DoPopAsync()
		{
			try
			{
				return await base.Navigation.PopAsync();
			}
			catch
			{
				return null;
			}
		}

		protected virtual void EventSave(SaveJobEventArgs e)
		{
			EventHandler<SaveJobEventArgs> onSave = this.OnSave;
			if (onSave != null)
			{
				onSave(this, e);
			}
		}

		/// <summary>
		/// GetCallHistory and SetSolutionData are async void, so they run on after the constructor
		/// returns. BindingContext is set to the page itself, so XAML bindings resolve against
		/// these members.
		/// </summary>
		public PreOnsiteCall(JobDetailViewModel jobDetail)
		{
			InitializeComponent();
			JobDetail = jobDetail;
			base.BindingContext = this;
			GetCallHistory();
			ToolbarItem toolbarItem = new ToolbarItem
			{
				Text = "บันทึก"
			};
			// The IsCloseJob flag comes from the picker's current selection, which Save has
			// already confirmed is set. IsCall is set before subscribers get the event.
			toolbarItem.Clicked += async delegate
			{
				if (await Save())
				{
					SaveJobEventArgs saveJobEventArgs = new SaveJobEventArgs();
					OncallReasonModel oncallReasonModel = oncallSolution.SelectedItem as OncallReasonModel;
					JobDetail.IsCall = true;
					saveJobEventArgs.Item = JobDetail;
					saveJobEventArgs.IsCloseJob = oncallReasonModel.IsCloseJob;
					EventSave(saveJobEventArgs);
					await DoPopAsync();
				}
			};
			base.ToolbarItems.Add(toolbarItem);
			SetSolutionData();
			Additionals.CollectionChanged += Additionals_CollectionChanged;
			// Each tap copies one contact value to the clipboard and shows a short message.
			TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
			tapGestureRecognizer.Tapped += delegate
			{
				MobileManagementService.SetClipboard(JobDetail.MerchantContact);
				MessageService.Show(JobDetail.MerchantContact + " คัดลอกไปคลิปบอร์ดแล้ว");
			};
			copyContact.GestureRecognizers.Add(tapGestureRecognizer);
			TapGestureRecognizer tapGestureRecognizer2 = new TapGestureRecognizer();
			tapGestureRecognizer2.Tapped += delegate
			{
				MobileManagementService.SetClipboard(JobDetail.MerchantContactPhone);
				MessageService.Show(JobDetail.MerchantContactPhone + " คัดลอกไปคลิปบอร์ดแล้ว");
			};
			copyPhone.GestureRecognizers.Add(tapGestureRecognizer2);
			// The label only displays the chosen reason. Focusing it opens the picker instead and
			// drops the label's own focus.
			lbCallSolution.Focused += delegate
			{
				oncallSolution.Focus();
				lbCallSolution.Unfocus();
			};
		}

		/// <summary>
		/// History is filled only on an OK response. Even so, the list source is always assigned
		/// and the history label is hidden when nothing was loaded.
		/// </summary>
		public async void GetCallHistory()
		{
			using (CloseJobService closeJobService = new CloseJobService())
			{
				ResponseServiceViewModel responseServiceViewModel = await closeJobService.GetCloseJobCallLogAsync<List<CloseJobCallLogViewModel>>(App.Token, JobDetail.OutboundRequestId);
				if (responseServiceViewModel.Code == System.Net.HttpStatusCode.OK)
				{
					foreach (CloseJobCallLogViewModel item in responseServiceViewModel.Data as List<CloseJobCallLogViewModel>)
					{
						History.Add(item);
					}
				}
				listHistory.ItemsSource = History;
				lbHistory.IsVisible = (History.Count > 0);
			}
		}

		/// <summary>
		/// Reset clears all field views. Each Add rebuilds every view from the whole collection, so
		/// adding three fields rebuilds after one, two and three items, and only the last pass
		/// remains. Remove and Replace leave the views as they are.
		/// </summary>
		private void Additionals_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (e.Action == NotifyCollectionChangedAction.Reset)
			{
				additionalContainer.Children.Clear();
			}
			else if (e.Action == NotifyCollectionChangedAction.Add)
			{
				Collection<AdditionalFieldModel> collection = sender as Collection<AdditionalFieldModel>;
				if (collection != null)
				{
					additionalContainer.Children.Clear();
					foreach (AdditionalFieldModel additional in collection)
					{
						AdditionalFieldHelper additionalFieldHandler = new AdditionalFieldHelper();
						foreach (Xamarin.Forms.View fieldView in additionalFieldHandler.GetFieldViews(additional.FieldName, additional.DataType, additional.LabelName, null, null))
						{
							additionalContainer.Children.Add(fieldView);
						}
					}
				}
			}
		}

		/// <summary>
		/// A null response or a non-OK code leaves the picker without items.
		/// </summary>
		private async void SetSolutionData()
		{
			CloseJobService closeJobService = new CloseJobService();
			ResponseServiceViewModel responseServiceViewModel = await closeJobService.ReadOnCallReason<List<OncallReasonModel>>(App.Token, JobDetail.OutboundRequestId);
			if (responseServiceViewModel != null && responseServiceViewModel.Code == System.Net.HttpStatusCode.OK)
			{
				foreach (OncallReasonModel item in responseServiceViewModel.Data as List<OncallReasonModel>)
				{
					if (LastCallReasonId.HasValue)
					{
						Guid callReasonId = item.CallReasonId;
						Guid? lastCallReasonId = LastCallReasonId;
						if (!(callReasonId == lastCallReasonId))
						{
							Reasons.Add(item);
						}
					}
					else
					{
						Reasons.Add(item);
					}
				}
				oncallSolution.ItemsSource = Reasons;
			}
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
		}

		/// <summary>
		/// Clear raises Reset and empties the container. Each copied item then raises Add, which
		/// redraws the fields for the new reason.
		/// </summary>
		private async void oncallSolution_SelectedIndexChanged(object sender, EventArgs e)
		{
			OncallReasonModel oncallReasonModel = (sender as Picker).SelectedItem as OncallReasonModel;
			if (oncallReasonModel != null)
			{
				lbCallSolution.Text = oncallReasonModel.OncallReasonName;
				using (WorkingIndicator indicator = new WorkingIndicator())
				{
					indicator.Show("กำลังอ่านข้อมูลที่เกี่ยวข้อง");
					Guid callReasonId = oncallReasonModel.CallReasonId;
					CloseJobService closeJobService = new CloseJobService();
					ResponseServiceViewModel response = await closeJobService.ReadOnCallReasonAdditional<List<AdditionalFieldModel>>(App.Token, callReasonId);
					if (response.Code == System.Net.HttpStatusCode.OK)
					{
						Additionals.Clear();
						foreach (AdditionalFieldModel item in response.Data as List<AdditionalFieldModel>)
						{
							Additionals.Add(new AdditionalFieldModel
							{
								AdditionalRequireFieldConfigId = item.AdditionalRequireFieldConfigId,
								DataType = item.DataType,
								FieldName = item.FieldName,
								FieldLength = item.FieldLength,
								LabelName = item.LabelName,
								ReasonId = item.ReasonId
							});
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns true only when a reason is chosen, any close-job confirmation is accepted, every
		/// required field has a value and the server call succeeds. A close-job reason first asks
		/// the user to confirm, and cancelling returns false without sending anything.
		/// </summary>
		private async Task<bool> Save()
		{
			if (oncallSolution.SelectedIndex >= 0)
			{
				OncallReasonModel selectedItem = oncallSolution.SelectedItem as OncallReasonModel;
				bool isSave = !selectedItem.IsCloseJob;
				if (!isSave)
				{
					isSave = await DisplayAlert("แจ้งเตือน", "ต้องการส่งข้อมูลเพื่อปิดงานหรือไม่", "ตกลง", "ยกเลิก");
				}
				if (!isSave)
				{
					return isSave;
				}
				using (WorkingIndicator indicator = new WorkingIndicator())
				{
					indicator.Show("กำลังบันทึกข้อมูลการโทร");
					try
					{
						foreach (AdditionalFieldModel item in Additionals)
						{
							AdditionalFieldHelper additionalFieldHandler = new AdditionalFieldHelper();
							object additionalFieldValue = additionalFieldHandler.GetAdditionalFieldValue(additionalContainer.Children, item);
							// A null value or one that is blank after trimming fails only for
							// required fields, and the field's label is shown as the error. An
							// optional blank field keeps its previous UserData and is skipped.
							if (additionalFieldValue == null || string.IsNullOrEmpty(additionalFieldValue.ToString().Trim()))
							{
								if (item.IsRequire)
								{
									indicator.SetError(item.LabelName ?? string.Empty, TextAlignment.Center);
									return false;
								}
								continue;
							}
							item.UserData = additionalFieldValue.ToString();
						}
						LocationService locationService = new LocationService();
						string locationProvider = await locationService.GetLocationProvider();
						LocationModel locationModel = await locationService.GetLocation(locationProvider);
						CloseJobService closeJobService = new CloseJobService();
						// Every field in Additionals is sent, including skipped optional ones,
						// along with the coordinates from the current location provider.
						HttpClientResult response = await closeJobService.WriteCallReason<MobileResultModel>(App.Token, JobDetail.OutboundRequestId, selectedItem.CallReasonId, Additionals.ToList(), locationModel.Latitude, locationModel.Longitude);
						if (!response.IsSuccessStatusCode)
						{
							indicator.SetError(response.Message, TextAlignment.Center);
							return false;
						}
						MobileResultModel mobileResultModel = await response.Parse<MobileResultModel>();
						indicator.SetMessage(mobileResultModel.Message);
						return true;
					}
					catch (Exception ex2)
					{
						indicator.SetError(ex2.Message, TextAlignment.Center);
						return false;
					}
				}
			}
			// Reached when no reason is selected.
			await DisplayAlert("แจ้งเตือน", "กรุณาเลือกอย่างน้อย 1 รายการ", "ok");
			return false;
		}

		private void listHistory_ItemTapped(object sender, ItemTappedEventArgs e)
		{
			// Clearing the selection stops a tapped history row from staying highlighted.
			listHistory.SelectedItem = null;
		}
	}
}

/*
 * Shows a merchant sign-off page for a job and returns the outcome to whoever subscribes to
 * OnSave. On construction the page binds to itself, then starts two async loads by outbound
 * request id without waiting: one fills the used-item and return-item lists and the operation-task
 * summary, the other reads any signature already stored. The accept, decline and force-save
 * actions run modal flows: a reason page, then a signature pad inside CloseJobMenuView, or a
 * camera page followed by a name prompt. Each flow ends by raising OnSave with a CustomerSignArgs.
 * The signature-pad flows fill the shared result field, while the photo and force-save flows build
 * a new one.
 */
using DALTAVO.Extensions;
using DALTAVO.Model.CloseJob;
using DALTAVO.Services;
using DALTAVO.View.CloseJob.Control;
using DALTAVO.ViewModel;
using DALTAVO.ViewModel.CloseJob;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALTAVO.View.CloseJob.ProcessStep
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MerchantSignPage : ContentPage, INotifyPropertyChanged
    {
        /// <summary>
        /// Backing field for IsScrollToEnd. It is set to true once LoadCheckboxDataAsync has filled
        /// the lists.
        /// </summary>
        private bool _scrollToEnd = false;
        /// <summary>
        /// The page lists INotifyPropertyChanged again, so consumers that use the interface
        /// subscribe to this event and not to the inherited one. Only IsScrollToEnd raises it.
        /// </summary>
        public new event PropertyChangedEventHandler PropertyChanged;
        public bool IsScrollToEnd
        {
            get
            {
                return _scrollToEnd;
            }
            set
            {
                _scrollToEnd = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsScrollToEnd"));
            }
        }
        /// <summary>
        /// The stored signature read by LoadOldSignature. A non-empty value makes the accept and
        /// force-save actions ask before replacing it.
        /// </summary>
        public string SignatureData
        {
            get;
            set;
        }
        /// <summary>
        /// The ListView heights follow these collections through the CollectionChanged handlers set
        /// in the constructor.
        /// </summary>
        public ObservableCollection<ReceiveJobItemViewModel> UseItemList = new ObservableCollection<ReceiveJobItemViewModel>();
        public ObservableCollection<ReceiveJobItemViewModel> ReturnItemList = new ObservableCollection<ReceiveJobItemViewModel>();
        public ObservableCollection<OperationTaskModel> OperationTaskItemList = new ObservableCollection<OperationTaskModel>();

        /// <summary>
        /// Starts with an empty handler, so raising the event with no subscribers does nothing.
        /// </summary>
        public event EventHandler<CustomerSignArgs> OnSave = delegate { };
        /// <summary>
        /// Shared by the decline flow and the signature-pad accept flow, so values set in one pass
        /// stay for later passes. For example, a reason set by an earlier decline is still present
        /// on a later accept.
        /// </summary>
        CustomerSignArgs result = new CustomerSignArgs();
        /// <summary>
        /// Registered under the name "JobDetailViewModel" but exposed through the Job property. The
        /// default is null and the binding is one-way.
        /// </summary>
        public static readonly BindableProperty JobDetailProperty = BindableProperty.Create("JobDetailViewModel", typeof(JobDetailViewModel), typeof(MerchantSignPage), default(JobDetailViewModel), BindingMode.OneWay);
        public JobDetailViewModel Job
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
        /// Raises OnSave with the page as sender. Every completed flow in this page ends here.
        /// </summary>
        protected virtual void Save(CustomerSignArgs e)
        {
            OnSave?.Invoke(this, e);
        }

        public MerchantSignPage(JobDetailViewModel jobDetail)
        {
            // Job is assigned before InitializeComponent, so XAML bindings to it see the value at
            // once.
            this.Job = jobDetail;

            InitializeComponent();

            // The page is its own binding source, so XAML binds to Job, IsScrollToEnd and the
            // other page properties.
            BindingContext = this;

            #region [คำนวนความสูงของ UseItem Listview]
            this.UseItemList.CollectionChanged += (s, e) =>
            {
                if (s is ObservableCollection<ReceiveJobItemViewModel> notes)
                {
                    // The height is one fixed 60 plus 60 per item. For 3 items that gives 60 + 3 *
                    // 60 = 240. It changes only when the collection changes, so an empty list
                    // keeps its XAML height.
                    this.UseItemListView.HeightRequest = 60 + notes.Count * 60;
                }
            };
            #endregion

            #region [คำนวนความสูงของ Return Item Listview]
            this.ReturnItemList.CollectionChanged += (s, e) =>
            {
                if (s is ObservableCollection<ReceiveJobItemViewModel> notes)
                {
                    this.ReturnItemListView.HeightRequest = 60 + notes.Count * 60;
                }
            };
            #endregion

            this.OperationTaskItemList.CollectionChanged += (s, e) =>
            {
            };

            // The item sources are set in code, so the lists show the same collections that the
            // load methods fill and that the save flows copy.
            this.UseItemListView.ItemsSource = UseItemList;
            this.ReturnItemListView.ItemsSource = ReturnItemList;

            // Both loads are async void and start without being awaited. The constructor returns
            // before any data or signature arrives.
            LoadCheckboxDataAsync(jobDetail.OutboundRequestId);
            LoadOldSignature(jobDetail.OutboundRequestId);
        }

        async void btnDecline_Clicked(object sender, EventArgs e)
        {
            // IsAccept is set before the reason page opens, so the value is already false even if
            // the user later cancels.
            result.IsAccept = false;
            // Intercept เพื่อระบุเหตุผล กดยกเลิก
            var userUnsatify = new UserUnsatifyPage();
            // Accepting a reason pops the reason page and then opens the signature pad. OnSave is
            // raised only after the pad's own save, with the reason, image and name stored in the
            // shared result.
            userUnsatify.OnAccept += async (s, ev) =>
            {
                result.MerchantUnsitifyReason = userUnsatify.UnsatifyReason;
                await Navigation.PopModalAsync();

                // Route to SignPad
                var signPadView = new SignaturePadControl();
                signPadView.OnSave += async (se, eve) =>
                {
                    this.result.SignatureBase64Image = eve.Base64String;
                    this.result.SignatureName = eve.SignatureName;
                    await Navigation.PopModalAsync();
                    Save(this.result);
                };
                signPadView.OnCancel += async (se, eve) =>
                {
                    await Navigation.PopModalAsync();
                };
                var window = new CloseJobMenuView(signPadView);
                await Navigation.PushModalAsync(window);
            };

            // Route to Unsatify Reasons
            userUnsatify.OnCancel += async (s, ev) =>
            {
                // Cancelling clears the reason and closes the page without raising OnSave.
                result.MerchantUnsitifyReason = "";
                await Navigation.PopModalAsync();
            };
            await Navigation.PushModalAsync(userUnsatify);
        }

        async void btnAccept_Clicked(object sender, EventArgs e)
        {
            // When a signature already exists, the user must confirm replacing it. Choosing Cancel
            // ends the action with nothing saved.
            if (!string.IsNullOrEmpty(SignatureData))
            {
                if (await DisplayAlert("ยืนยัน", "งานนี้มีข้อมูลลายมือชื่ออยู่แล้ว ต้องการล้างและลงลายมือชื่อใหม่หรือไม่", "Ok", "Cancel"))
                {
                    DoSave();
                }
            }
            else
            {
                DoSave();
            }
        }

        private async void DoSave()
        {
            // An action sheet with no title or cancel button offers two options, signing on the
            // pad or taking a photo. Any other outcome, such as dismissing the sheet, does
            // nothing.
            var action = await DisplayActionSheet("", null, null, "ลงลายมือชื่อ", "ถ่ายรูป");
            if (action == "ลงลายมือชื่อ")
            {
                this.result.IsAccept = true;

                // Route to SignPad
                var signPadView = new SignaturePadControl();
                signPadView.OnSave += async (s, ev) =>
                {
                    // The three lists are copied with ToList at the moment the pad saves, so later
                    // taps on the page do not change what is passed to OnSave.
                    var saveOperationTask = new SaveOperationTaskModel()
                    {
                        UseItemList = UseItemList.ToList(),
                        ReturnItemList = ReturnItemList.ToList(),
                        OperationTaskItemList = OperationTaskItemList.ToList()
                    };

                    this.result.SaveOpertionTaskArgs = saveOperationTask;
                    this.result.SignatureBase64Image = ev.Base64String;
                    this.result.SignatureName = ev.SignatureName;
                    await Navigation.PopModalAsync();
                    Save(this.result);
                };
                signPadView.OnCancel += async (se, ev) =>
                {
                    await Navigation.PopModalAsync();
                };
                var window = new CloseJobMenuView(signPadView);
                await Navigation.PushModalAsync(window);
            }
            else if (action == "ถ่ายรูป")
            {
                // The photo option pushes a normal page, not a modal one, and so closes it with
                // PopAsync.
                var cameraPage = new Views.Attachments.NewAttachmentPage(true, true)
                {
                    Title = "รูปถ่ายผู้รับเครื่อง"
                };
                cameraPage.OnSaved += async (s, e) =>
                {
                    // A null attachment is ignored. The page stays open and nothing is saved.
                    if (e != null)
                    {
                        // This local result is the prompt reply and hides the shared result field
                        // inside the lambda.
                        var result = await Acr.UserDialogs.UserDialogs.Instance.PromptAsync(new Acr.UserDialogs.PromptConfig()
                        {
                            IsCancellable = true,
                            InputType = Acr.UserDialogs.InputType.Default,
                            OkText = "Ok",
                            CancelText = "Cancel",
                            Placeholder = "ชื่อ / สกุล",
                            Title = "ชื่อ-สกุล บุคคลในภาพ"
                        });
                        if (result.Ok)
                        {
                            // A blank or whitespace name shows a warning and leaves the camera
                            // page open, so the user can save the photo again.
                            if (string.IsNullOrWhiteSpace(result.Value))
                            {
                                await DisplayAlert("Warning", "โปรดระบุชื่อ-สกุลบุคคลในภาพ", "Ok");
                            }
                            else
                            {
                                await Navigation.PopAsync();
                                // A new CustomerSignArgs is built here with no
                                // SaveOpertionTaskArgs. The photo flow therefore passes no item
                                // lists and does not touch the shared result.
                                var datax = new CustomerSignArgs()
                                {
                                    IsAccept = true,
                                    SignatureName = result.Value,
                                    SignatureBase64Image = e.GetStream().ToBase64String()
                                };
                                Save(datax);
                            }
                        }
                    }
                };
                await Navigation.PushAsync(cameraPage);
            }
        }

        /// <summary>
        /// Raises OnSave with no image and no name but with copies of the current lists. IsAccept
        /// is left unset. An existing signature must be confirmed first, as in btnAccept_Clicked.
        /// </summary>
        public async void ForceSave(object sender, EventArgs e)
        {
            var taskArgs = new SaveOperationTaskModel()
            {
                UseItemList = UseItemList.ToList(),
                ReturnItemList = ReturnItemList.ToList(),
                OperationTaskItemList = OperationTaskItemList.ToList()
            };

            if (!string.IsNullOrEmpty(SignatureData))
            {
                if (await DisplayAlert("ยืนยัน", "งานนี้มีข้อมูลลายมือชื่ออยู่แล้ว ต้องการล้างและใช้ลายมือชื่อจากงานอื่นหรือไม่", "Ok", "Cancel"))
                {
                    Save(new CustomerSignArgs()
                    {
                        SignatureBase64Image = null,
                        SignatureName = null,
                        SaveOpertionTaskArgs = taskArgs
                    });
                }
            }
            else
            {
                Save(new CustomerSignArgs()
                {
                    SignatureBase64Image = null,
                    SignatureName = null,
                    SaveOpertionTaskArgs = taskArgs
                });
            }
        }

        #region [load data for display]
        /// <summary>
        /// Fills the three sections in order using one service instance. Each item section turns
        /// its refresh indicator off in a finally block, so the indicator clears even when the call
        /// throws.
        /// </summary>
        async void LoadCheckboxDataAsync(Guid outboundRequestId)
        {
            using (var service = new CloseJobService())
            {
                #region [อุปกรณ์ที่ใช้]
                try
                {
                    UseItemListView.IsRefreshing = true;
                    var isSuccess = await service.ReadUsedItem(App.Token, outboundRequestId);
                    if (isSuccess.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        var dat = await isSuccess.Parse<List<ReceiveJobItemViewModel>>();

                        foreach (var item in dat)
                        {
                            // Only used items with QtyReceived above zero are listed. The list is
                            // hidden only when the server returns no items at all, so 2 items that
                            // both have quantity 0 leave a visible but empty list.
                            if (item.QtyReceived > 0)
                                UseItemList.Add(item);
                        }

                        if (dat.Count <= 0)
                        {
                            UseItemListView.IsVisible = false;
                        }
                    }
                    else
                    {
                        // A non-OK status hides the list instead of showing an error.
                        UseItemListView.IsVisible = false;
                    }
                }
                finally
                {
                    UseItemListView.IsRefreshing = false;
                }
                #endregion

                #region[อุปกรณ์นำกลับ]
                try
                {
                    ReturnItemListView.IsRefreshing = true;
                    var isSuccess = await service.ReadReturnItem(App.Token, outboundRequestId);
                    if (isSuccess.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        var dat = await isSuccess.Parse<List<ReceiveJobItemViewModel>>();

                        // Return items are all added, with no quantity filter.
                        foreach (var item in dat)
                            ReturnItemList.Add(item);

                        if (dat.Count <= 0)
                        {
                            ReturnItemListView.IsVisible = false;
                        }
                    }
                    else
                    {
                        ReturnItemListView.IsVisible = false;
                    }
                }
                finally
                {
                    ReturnItemListView.IsRefreshing = false;
                }
                #endregion

                #region[List Operation Task ที่ถูกเลือก]
                var getOperationTaskIsSuccess = await service.ReadOperationTaskAsync(App.Token, outboundRequestId);
                if (getOperationTaskIsSuccess.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var dat = await getOperationTaskIsSuccess.Parse<List<OperationTaskModel>>();
                    // A task counts as selected when its UserData is not null. For tasks A and B
                    // that are both selected, the text becomes "A, B" followed by the completion
                    // suffix. When no task is selected, the label keeps its XAML text.
                    var taskList = dat.Where(x => x.UserData != null).Select(x => x.TaskName).ToList();
                    if (taskList.Count > 0)
                        txtOperationTask.Text = string.Join(", ", taskList) + " เรียบร้อย";
                }
                #endregion

                // Raises PropertyChanged so a binding can scroll the page to the end after the
                // lists are filled.
                IsScrollToEnd = true;
            }
        }

        async void LoadOldSignature(Guid outboundRequestId)
        {
            using (var service = new CloseJobService())
            {
                // The status code is not checked here. The response body is parsed as a string as
                // it is.
                var result = await service.ReadOldSignatureData(App.Token, outboundRequestId);
                var data = await result.Parse<string>();

                SignatureData = data;

                if (!string.IsNullOrEmpty(data))
                {
                    // When a stored signature exists, the force-save toolbar item is removed, so
                    // that action is no longer offered.
                    ToolbarItems.Remove(btnForceSave);
                }
            }
        }
        #endregion

        private void OperationListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (sender is ListView lv)
            {
                // Clearing the selection removes the highlight, so a row does not stay marked
                // after a tap.
                lv.SelectedItem = null;
            }
        }

        private void UseItemListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (sender is ListView lv)
            {
                lv.SelectedItem = null;
            }
            if (e.Item is ReceiveJobItemViewModel item)
            {
                // Tapping cycles the nullable flag: null becomes true, then each later tap flips
                // it between true and false.
                if (!item.IsMerchantConfirm.HasValue)
                    item.IsMerchantConfirm = true;
                else
                    item.IsMerchantConfirm = !item.IsMerchantConfirm;
            }
        }

        private void ReturnItemListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (sender is ListView lv)
            {
                lv.SelectedItem = null;
            }
            if (e.Item is ReceiveJobItemViewModel item)
            {
                // Same tap toggle as the used-item list: the first tap sets true and later taps
                // flip the value.
                if (!item.IsMerchantConfirm.HasValue)
                    item.IsMerchantConfirm = true;
                else
                    item.IsMerchantConfirm = !item.IsMerchantConfirm;
            }
        }
    }
}

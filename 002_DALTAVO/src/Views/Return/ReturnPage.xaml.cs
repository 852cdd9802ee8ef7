/*
 * Builds a list of items to return, grouped by outbound request, from a server search by code or
 * barcode or by hand through an equipment editor. Search results come from ReturnService and are
 * inserted as groups at the top of Items. Hand-added rows all go into one group whose JobNo is
 * "Other". Save flattens every group's rows into ReturnTransactionModel records, sends them in one
 * CreateReturnPacking call, and raises OnSaveChange on success. Cancel and the hardware back
 * button both ask for confirmation before leaving the page, which is its own binding context.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Windows.Input;
using DALTAVO.Helper;
using DALTAVO.Views.Return.Model;
using DALTAVO.Helper.UI;
using Plugin.Media.Abstractions;
using Plugin.Media;
using DALTAVO.Model.CloseJob;
using System.Collections.ObjectModel;
using DALTAVO.Services;
using DALTAVO.Views.Return.ViewModel;
using DALTAVO.Views.Return.Service;
using DALTAVO.Views.Equipment;
using CoreLibrary.Network;

namespace DALTAVO.Views.Return
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReturnPage : ContentPage, INotifyPropertyChanged
    {
        /// <summary>
        /// Because the class lists INotifyPropertyChanged itself, this event re-implements the
        /// interface, so listeners through the interface get the events the setters below raise.
        /// </summary>
        public new event PropertyChangedEventHandler PropertyChanged;

        private string _searchValue;
        public string SearchValue { get { return _searchValue; } set { _searchValue = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SearchValue))); } }

        private ObservableCollection<TransactionGroupViewModel> _items;
        public ObservableCollection<TransactionGroupViewModel> Items { get { return _items; } set { _items = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Items))); } }

        /// <summary>
        /// JobNo value that marks the single group holding hand-added rows; AddItem finds that
        /// group by it, and the search never treats it as a matching request.
        /// </summary>
        private string _otherItem = "Other";

        /// <summary>
        /// Starts with an empty handler, so it is never null; it is raised only after a successful
        /// save, and the page does not close itself.
        /// </summary>
        public event EventHandler OnSaveChange = (e, g) => { };

        public ReturnPage()
        {
            BindingContext = this;
            InitializeComponent();

            Items = new ObservableCollection<TransactionGroupViewModel>();
        }
        /// <summary>
        /// Items is set before InitializeComponent here and after it in the other constructor;
        /// either way the setter raises PropertyChanged, so bindings pick up the collection.
        /// </summary>
        public ReturnPage(List<TransactionGroupViewModel> transactions)
        {
            BindingContext = this;
            Items = new ObservableCollection<TransactionGroupViewModel>(transactions);
            InitializeComponent();
        }

        private async void Save()
        {
            // Counts rows across all groups, not groups: groups with 3 and 2 rows give 5, which is
            // the number shown in the confirmation.
            int roz = Items.Sum(x => x.Transactions.Count());
            if (roz <= 0)
            {
                await DisplayAlert("แจ้งเตือน", "ไม่สามารถบันทึกได้หากไม่มีรายการ", "ตกลง");
                return;
            }
            else if (!await DisplayAlert("ยืนยัน", $"บันทึกสร้างรายการนำกลับ {roz} รายการ", "ตกลง", "ยกเลิก"))
                return;

            // Disposing the indicator at the end of the block also covers the early return on a
            // failed save.
            using (var indicator = new WorkingIndicator())
            {
                indicator.Show("กำลังสร้าง Packing คืนของ");

                // Each row takes OutboundRequestId and JobNo from its group, so rows in the
                // "Other" group carry JobNo "Other" and that group's unset request id; a null
                // Quantity or ConfirmQuantity is sent as the type's default.
                var Transactions = Items
                    .SelectMany(lst => lst.Transactions, (lst, item) => new ReturnTransactionModel
                    {
                        RawMaterialReturnId = item.RawMaterialReturnId,
                        OutboundRequestId = lst.OutboundRequestId,
                        JobNo = lst.JobNo,
                        ModelName = item.ModelName,
                        SerialNo = item.SerialNo,
                        PhoneNo = item.PhoneNo,
                        Quantity = item.Quantity.GetValueOrDefault(),
                        QuantityReturn = item.ConfirmQuantity.GetValueOrDefault()
                    }).ToList();
                var service = new ReturnService();
                var re = await service.CreateReturnPacking(Transactions);
                // On failure the error is shown and Items is left as it was, so the user can
                // retry.
                if (!re.IsSuccessStatusCode)
                {
                    indicator.SetError(re.Message, TextAlignment.Center);
                    return;
                }

                OnSaveChange?.Invoke(this, new EventArgs());
            }
        }
        private async void Cancel()
        {
            if (!await DisplayAlert("ยืนยัน", "ข้อมูลจะไม่ถูกบันทึก", "ตกลง", "ยกเลิก"))
                return;

            // Only reached after the user confirms; nothing is saved.
            await Navigation.PopAsync();
        }
        /// <summary>
        /// Save, Cancel and AddItem are async void, so the handlers start them and return without
        /// waiting.
        /// </summary>
        private void Save_Handler(object sender, EventArgs e)
        {
            Save();
        }
        private void Cancel_Handler(object sender, EventArgs e)
        {
            Cancel();
        }
        private void AddNew_Handler(object sender, EventArgs e)
        {
            AddItem();
        }

        public ICommand SearchValueCommand
        {
            get
            {
                // A new Command is built on every read of the property; a non-string parameter
                // becomes a null search value through the as cast.
                return new Command(async (e) =>
                {
                    using (var indicator = new WorkingIndicator())
                    {
                        indicator.Show("กำลังค้นหาข้อมูล");
                        ReturnService service = new ReturnService();
                        HttpClientResult result = await service.SearchForTransaction(e as string);
                        if (result.IsSuccessStatusCode)
                        {
                            var re = await result.Parse<List<ReturnTransactionModel>>();
                            if (re.Count > 0)
                            {
                                // Groups are keyed by OutboundRequestId, and each group's rows are
                                // picked by OutboundRequestId below, so requests that share a JobNo
                                // keep their own rows.
                                foreach (var item in re.GroupBy(x => x.OutboundRequestId, (key, g) => g.OrderBy(o => o.OutboundRequestId).FirstOrDefault()).ToList())
                                {
                                    // The "Other" group is never matched here, even if its unset
                                    // request id equals a result's id.
                                    if (Items.Any(x => x.JobNo != _otherItem && x.OutboundRequestId == item.OutboundRequestId))
                                        continue;
                                    TransactionGroupViewModel group = new TransactionGroupViewModel
                                    {
                                        OutboundRequestId = item.OutboundRequestId,
                                        JobNo = item.JobNo
                                    };
                                    // ConfirmQuantity starts at the server's QuantityReturn, and
                                    // it is the value Save later sends back as QuantityReturn.
                                    foreach (var child in re.Where(x => x.OutboundRequestId == item.OutboundRequestId).ToList())
                                    {
                                        group.Transactions.Add(new TransactionViewModel
                                        {
                                            RawMaterialReturnId = child.RawMaterialReturnId,
                                            ModelName = child.ModelName,
                                            SerialNo = child.SerialNo,
                                            PhoneNo = child.PhoneNo,
                                            Quantity = child.Quantity,
                                            ConfirmQuantity = child.QuantityReturn
                                        });
                                    }
                                    // Each group goes in at index 0, so a search adds its groups
                                    // above earlier results and keeps them. A request already
                                    // listed is skipped, so searching the same code twice does
                                    // not list its rows again.
                                    Items.Insert(0, group);
                                }
                            }
                            else
                                indicator.SetInfo("ไม่พบรายการของคืน");
                        }
                        else
                        {
                            // A failed request leaves Items unchanged.
                            indicator.SetError(result.Message, TextAlignment.Center);
                        }

                    }
                });
            }
        }
        /// <summary>
        /// Opens the editor in add mode; each save from it adds one row and closes the editor.
        /// </summary>
        private async void AddItem(string type = "ACCESSORY")
        {
            EquipmentEditor f = new EquipmentEditor(EquipmentEditor.Action.Add, type, null);
            f.OnSave += async (s, e) =>
            {
                var _otherGroup = Items.Where(x => x.JobNo == _otherItem).FirstOrDefault();
                if (_otherGroup != null)
                {
                    // Quantity and ConfirmQuantity both take the editor's Qty, so a hand-added row
                    // is returned in full.
                    _otherGroup.Transactions.Add(new TransactionViewModel { ModelName = e.ModelName, SerialNo = e.SerialNo, PhoneNo = e.PhoneNo, Quantity = e.Qty, ConfirmQuantity = e.Qty });
                }
                else
                {
                    // A new "Other" group is appended with Add, while search groups are inserted
                    // at index 0, so groups from later searches appear above it.
                    TransactionGroupViewModel group = new TransactionGroupViewModel { new TransactionViewModel { ModelName = e.ModelName, SerialNo = e.SerialNo, PhoneNo = e.PhoneNo, Quantity = e.Qty, ConfirmQuantity = e.Qty } };
                    group.JobNo = _otherItem;
                    Items.Add(group);
                }
                await Navigation.PopAsync();
            };

            await Navigation.PushAsync(f);
        }

        private enum ActionType
        {
            Create,
            Edit
        }

        /// <summary>
        /// The result arrives through the TaskCompletionSource: at once for a scan, or later from
        /// the "InputSerialNo" message sent by the manual input page.
        /// </summary>
        private async Task<string> InputSerial()
        {
            TaskCompletionSource<string> tcs = new TaskCompletionSource<string>();
            var result = await DisplayActionSheet("เลือกวิธีการกรอกข้อมูล Serial No", "ยกเลิก", "ตกลง", "Scan", "กรอกข้อมูล Serial No");
            if (result == "Scan")
            {
                BarcodeService barcodeService = new BarcodeService();
                string serialNo = await barcodeService.Scan(true);
                tcs.SetResult(serialNo);
            }
            else if (result == "กรอกข้อมูล Serial No")
            {
                MessagingCenter.Subscribe<string>(this, "InputSerialNo", async s =>
                {
                    // Unsubscribing before SetResult keeps a second message from completing the
                    // same task again, which would throw.
                    MessagingCenter.Unsubscribe<string>(this, "InputSerialNo");
                    tcs.SetResult(s);
                    await Navigation.PopAsync();
                });
                View.Item.SerializeItemInput f = new View.Item.SerializeItemInput { Title = "กรอกข้อมูล Serial" };
                await Navigation.PushAsync(f);
            }
            return await tcs.Task;
        }

        public ICommand ScanCommand => new Command(async () =>
        {
            BarcodeService barcodeService = new BarcodeService();
            string barcode = await barcodeService.Scan(true);
            // A null scan result does nothing; otherwise the barcode is shown in the search field
            // and searched at once.
            if (barcode != null)
            {
                SearchValue = barcode;
                SearchValueCommand.Execute(SearchValue);

            }
        });
        protected override bool OnBackButtonPressed()
        {
            // Returning true stops the default back navigation; Cancel runs on the main thread to
            // show its dialog and pops the page only if the user confirms.
            Device.BeginInvokeOnMainThread(() =>
            {
                Cancel();
            });
            return true;
        }

        void ListView_ItemTapped(object sender, Xamarin.Forms.ItemTappedEventArgs e)
        {
            if (e.Item == null)
                return;

            //Deselect Item
            ((Xamarin.Forms.ListView)sender).SelectedItem = null;
        }
    }
}

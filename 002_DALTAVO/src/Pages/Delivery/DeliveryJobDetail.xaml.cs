/*
 * Lets a user check the items of one delivery job against the server's list and then confirm the
 * receipt. Construction loads the job details through DeliveryService into Items, which is bound
 * to listView. Taps, the search bar and menu actions then change each row's QtyReceived, either
 * directly or through child pages that answer over MessagingCenter with one-shot subscriptions.
 * Rows missing from the server list can be added with IsNewInsert set, and each unmatched serial
 * adds a line to the remark text. Closing the job sends every row plus the reason text and pops
 * the page on success, while a job already marked complete has its editing handlers detached and
 * its input controls hidden.
 */
using Plugin.Media;
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.ObjectModel;
using DALTAVO.Services;
using DALTAVO.ViewModel;
using DALTAVO.View.Item;
using Acr.UserDialogs;
using System.Net;
using Newtonsoft.Json;
using Plugin.Media.Abstractions;
using DALTAVO.Models;

namespace DALTAVO.Pages.Delivery
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeliveryJobDetail : ContentPage, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Only assigned by SetData when the server returns at least one row, and replaced by
        /// RefreshList, so handlers must read this property each time rather than keep a copy;
        /// btnCloseJobInComplete_Clicked and RefreshList fall back to an empty list while it is
        /// null.
        /// </summary>
        public ObservableCollection<ReceiveJobItemViewModel> Items { get; set; }

        /// <summary>
        /// Last result of GetItem; SetData reads IsComplete, Reason and ReceiveItems from it.
        /// </summary>
        private ReceiveJobViewModel data = null;
        /// <summary>
        /// The job passed to the constructor: JobNo keys the detail request and JobStatus becomes
        /// the button text once the job is complete.
        /// </summary>
        private DeliveryJobViewModel _job = null;

        /// <summary>
        /// Gathers one not-found line per distinct unmatched serial in OnReceiveSerial;
        /// btnCloseJobInComplete_Clicked puts it in front of the shortage lines in txtReason.
        /// </summary>
        private string remark = string.Empty;

        //Serialize Item
        private string[] SerializeItemType = { "EDC", "BASE", "BSS", "CONTACTLESS", "HUB", "SCANNER", "SIGNPAD", "SIM" };

        /// <summary>
        /// _job is stored before SetData runs because GetItem reads _job.JobNo; SetData is async
        /// void, so the constructor returns before the data arrives and the indicator covers the
        /// wait.
        /// </summary>
        public DeliveryJobDetail(DeliveryJobViewModel job)
        {
            _job = job;
            InitializeComponent();

            listView.IsPullToRefreshEnabled = true;
            // The RefreshList getter builds a new Command on every read, so it is read once here
            // and kept by the list.
            listView.RefreshCommand = RefreshList;

            SetData();
        }

        /// <summary>
        /// Any exception from PopAsync is swallowed and turned into a null result, so callers that
        /// pop after a successful confirm carry on either way.
        /// </summary>
        public async Task<Page> DoPopAsync()
        {
            try
            {
                return await Navigation.PopAsync();
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Starts from an empty ReceiveJobViewModel so SetData still gets an object on failure.
        /// Unauthorized and BadRequest both show the server message and push the Login page; any
        /// other non-OK code only shows the message.
        /// </summary>
        private async Task<ReceiveJobViewModel> GetItem()
        {
            ReceiveJobViewModel result = new ReceiveJobViewModel();

            DeliveryService s = new DeliveryService();
            var response = await s.GetDeliveryJobDetails(App.Token, _job.JobNo);

            if (response.Code == System.Net.HttpStatusCode.OK)
            {
                result = response.Data as ReceiveJobViewModel;
            }
            else if (response.Code == HttpStatusCode.Unauthorized)
            {
                await DisplayAlert("แจ้งเตือน", response.Message, "ตกลง");
                await Navigation.PushAsync(new Account.Login());
            }
            else if (response.Code == HttpStatusCode.BadRequest)
            {
                await DisplayAlert("แจ้งเตือน", response.Message, "ตกลง");
                await Navigation.PushAsync(new Account.Login());
            }
            else
            {
                await DisplayAlert("แจ้งเตือน", response.Message, "ตกลง");
            }
            return result;
        }

        /// <summary>
        /// Order matters: the indicator is shown, the details are awaited, the completed-job
        /// handling runs, then the list is bound and the indicator is hidden.
        /// </summary>
        private async void SetData()
        {
            indicator.IsVisible = true;

            data = await GetItem();

            // Removing a delegate that was never attached does nothing, so these unsubscriptions
            // are harmless whichever handlers the XAML wired up; afterwards taps and the close
            // button no longer change rows.
            if (data.IsComplete)
            {
                btnIncomplete.Text = _job.JobStatus;
                btnIncomplete.Clicked -= btnCloseJobInComplete_Clicked;
                listView.Focused -= OnCancelReceived;
                btnAddWithOutFTP3.Clicked -= btnAddWithOutFTP3_Clicked;

                btnAddWithOutFTP3.IsVisible = false;
                searchBar.IsVisible = false;
                listView.ItemTapped -= listView_ItemTapped;
                txtReason.IsVisible = false;

                // The server's reason is shown only when it has text.
                if (!string.IsNullOrEmpty(data.Reason))
                    await DisplayAlert("แจ้งเตือน", data.Reason, "ตกลง");
            }

            if (data.ReceiveItems != null && data.ReceiveItems.Count > 0)
            {
                // Descending on a bool puts rows with IsScanRequire true first; LINQ's OrderBy is
                // stable, so rows keep server order within each group.
                Items = new ObservableCollection<ReceiveJobItemViewModel>(data.ReceiveItems.OrderByDescending(x => x.IsScanRequire));
                listView.ItemsSource = Items;
            }

            searchBar.Text = "";

            indicator.IsVisible = false;
        }

        /// <summary>
        /// Writes one shortage line for every row whose QtyReceived differs from Qty, over or
        /// under. Example: rows Qty 2/received 2 and Qty 3/received 1 give one line for the second
        /// row, and since two rows have QtyReceived above zero the confirm dialog follows. If no
        /// row has received anything, the method stops with an alert.
        /// </summary>
        private async void btnCloseJobInComplete_Clicked(object sender, EventArgs e)
        {
            var listItem = Items?.ToList() ?? new List<ReceiveJobItemViewModel>();

            StringBuilder content = new StringBuilder();
            foreach (var v in listItem)
            {
                if (v.Qty != v.QtyReceived)
                    content.AppendLine($"รับ {v.ModelName} ไม่ครบ");
            }

            var userAccept = listItem.Count();
            var isReceive = listItem.Where(x => x.QtyReceived > 0).Count();

            if (isReceive == 0)
            {
                await DisplayAlert("แจ้งเตือน", "คุณยังไม่ได้รับสินค้า", "ยกเลิก");
                return;
            }

            var msg = content.ToString();
            // ConfirmReceive sends txtReason.Text as the reason, so this text, which replaces
            // anything already typed there, is what gets submitted.
            txtReason.Text = remark + msg;
            var result = await DisplayAlert("ยืนยัน", "ยืนยันรับสินค้า", "ตกลง", "ยกเลิก");
            if (result == true)
            {
                // IsRefreshing serves as a busy indicator around the server call and is cleared
                // whether or not the call succeeds.
                listView.IsRefreshing = true;
                var isSuccess = await ConfirmReceive();
                if (isSuccess)
                {
                    // The handler is detached before the alert and pop so the button cannot send a
                    // second confirmation.
                    btnIncomplete.Clicked -= btnCloseJobInComplete_Clicked;
                    await DisplayAlert("แจ้งเตือน", "ยืนยันรับสินค้าสำเร็จ", "ตกลง");
                    await DoPopAsync();
                }
                listView.IsRefreshing = false;
            }
        }

        /// <summary>
        /// Sends every row in Items, including added rows and rows with nothing received. Returns
        /// true only for an OK response; the failure handling mirrors GetItem.
        /// </summary>
        private async Task<bool> ConfirmReceive()
        {
            DeliveryConfirm c = new DeliveryConfirm()
            {
                ItemReceive = Items.ToList(),
                Reason = txtReason.Text
            };

            DeliveryService dlv = new DeliveryService();

            var confirmReceive = await dlv.ConfirmReceive(App.Token, c);
            if (confirmReceive.Code == System.Net.HttpStatusCode.OK)
            {
                return true;
            }
            else if (confirmReceive.Code == HttpStatusCode.Unauthorized)
            {
                await DisplayAlert("แจ้งเตือน", confirmReceive.Message, "ตกลง");
                await Navigation.PushAsync(new Account.Login());
            }
            else if (confirmReceive.Code == HttpStatusCode.BadRequest)
            {
                await DisplayAlert("แจ้งเตือน", confirmReceive.Message, "ตกลง");
                await Navigation.PushAsync(new Account.Login());
            }
            else
            {
                await DisplayAlert("แจ้งเตือน", confirmReceive.Message, "ตกลง");
            }
            return false;
        }

        /// <summary>
        /// Text typed in the search bar is matched as a serial number against the rows.
        /// </summary>
        private void searchBar_SearchButtonPressed(object sender, EventArgs e)
        {
            OnReceiveSerial(searchBar.Text);
        }

        /// <summary>
        /// Rebuilds the collection from the same row objects and rebinds it, so received counts and
        /// added rows survive; the work is synchronous, so IsRefreshing is set and cleared within
        /// one call.
        /// </summary>
        public ICommand RefreshList
        {
            get
            {
                return new Command(() =>
                {

                    listView.IsRefreshing = true;

                    var newItems = Items?.ToList() ?? new List<ReceiveJobItemViewModel>();
                    Items = null;
                    Items = new ObservableCollection<ReceiveJobItemViewModel>(newItems);
                    listView.ItemsSource = Items;
                    listView.IsRefreshing = false;

                });
            }
        }

        /// <summary>
        /// The row travels in the button's CommandParameter. OnReceiveItem is async void and not
        /// awaited, so the indicator is hidden as soon as that method reaches its first await, not
        /// after its dialogs finish.
        /// </summary>
        private void Received_Handler(object sender, EventArgs e)
        {
            var btn = sender as Button;
            var item = btn.CommandParameter as ReceiveJobItemViewModel;

            indicator.IsVisible = true;
            OnReceiveItem(item);
            indicator.IsVisible = false;

        }

        /// <summary>
        /// Chooses a path from IsScanRequire, IsSerial and IsNewInsert; added rows and
        /// scan-required rows without IsSerial fall through with no change.
        /// </summary>
        private async void OnReceiveItem(ReceiveJobItemViewModel item)
        {
            Guid StockItemCategoryId_EDC = Guid.Parse("CFB045A1-3206-434F-BF83-D9B1F6870332");
            Guid StockItemCategoryId_Signpad = Guid.Parse("E95ADCBD-81D5-4231-BEA1-F74C739A42C9");
            Guid StockItemCategoryId_Sim = Guid.Parse("9CD62FC2-3E5D-461D-9037-A6703887EB82");

            ReceiveJobItemViewModel SearchItem = null;

            if (item.IsScanRequire && item.IsSerial && !item.IsNewInsert)
            {
                if (string.IsNullOrEmpty(item.SerialNo))
                {
                    // For a scan-required item with no serial yet, the entered serial is written
                    // onto the tapped item. That item then counts up by one.
                    var sn = await InputSerial();
                    if (!string.IsNullOrEmpty(sn))
                    {
                        SearchItem = item;
                        SearchItem.SerialNo = sn;

                        // The serial is written even when the row is already full. Example: Qty 3
                        // with 1 received becomes 2 and the message reports 1 still pending; Qty 1
                        // with 0 received becomes 1 with no pending part.
                        if (SearchItem.QtyReceived == SearchItem.Qty)
                        {
                            await DisplayAlert("แจ้งเตือน", $"{SearchItem.ModelName} รับครบแล้ว", "ตกลง");
                        }
                        else
                        {
                            SearchItem.QtyReceived = SearchItem.QtyReceived + 1;
                            var displayText = $"รับ {SearchItem.ModelName} แล้ว";
                            if (SearchItem.Qty != SearchItem.QtyReceived)
                            {
                                displayText += $" ค้างรับ {SearchItem.Qty - SearchItem.QtyReceived} ชิ้น";
                            }
                            MessageService.Show(displayText);
                        }

                    }
                }
                else
                {
                    // A row that already has a serial is not updated directly; the entered serial
                    // is matched across all rows by OnReceiveSerial.
                    var sn = await InputSerial();
                    if (!string.IsNullOrEmpty(sn))
                    {
                        OnReceiveSerial(sn);
                    }
                    else
                    {
                        MessageService.Show($"โปรดระบุ Serial");
                    }
                }
            }
            else if (!item.IsScanRequire && item.IsSerial && !item.IsNewInsert)
            {
                // Among non-scan serial rows only the SIM category reacts; the subscription is
                // registered before the page is pushed so the reply is caught.
                if (item.StockItemCategoryId == StockItemCategoryId_Sim)
                {
                    MessagingCenter.Subscribe<ReceiveJobItemViewModel>(this, "NewSerialSim", async (s) =>
                    {
                        // Unsubscribe to the message.
                        MessagingCenter.Unsubscribe<ReceiveJobItemViewModel>(this, "NewSerialSim");

                        // The reply is matched to a row by its non-empty serial, and its serial,
                        // phone number and QtyReceived overwrite that row, replacing the count
                        // rather than adding to it.
                        SearchItem = Items.Where(x => x.SerialNo == s.SerialNo && !string.IsNullOrEmpty(s.SerialNo)).FirstOrDefault();
                        if (SearchItem != null)
                        {
                            SearchItem.SerialNo = s.SerialNo;
                            SearchItem.PhoneNo = s.PhoneNo;
                            SearchItem.QtyReceived = s.QtyReceived;
                        }
                        else
                        {
                            await DisplayAlert("แจ้งเตือน", $"ไม่พบ Serial No. ที่ระบุ โปรดเพิ่มรายการใหม่", "ตกลง");
                        }
                    }, null);

                    var addView = new DeliverySerialSimAdd(item);
                    await Navigation.PushAsync(addView);
                }
            }
            else if (!item.IsScanRequire && !item.IsSerial && !item.IsNewInsert)
            {
                // Takes the first row sharing the tapped row's PartNo, which is the tapped row
                // itself unless an earlier row has the same PartNo, and adds one to it.
                SearchItem = Items.Where(x => x.PartNo == item.PartNo).FirstOrDefault();

                if (SearchItem.QtyReceived == SearchItem.Qty)
                {
                    await DisplayAlert("แจ้งเตือน", $"{SearchItem.ModelName} รับครบแล้ว", "ตกลง");
                }
                else
                {
                    SearchItem.QtyReceived = SearchItem.QtyReceived + 1;
                    var displayText = $"รับ {item.ModelName} แล้ว";
                    if (SearchItem.Qty != SearchItem.QtyReceived)
                    {
                        displayText += $" ค้างรับ {SearchItem.Qty - SearchItem.QtyReceived} ชิ้น";
                    }
                    MessageService.Show(displayText);
                }
            }

        }

        /// <summary>
        /// Only rows added on this page can be removed; server rows are kept and the user is told
        /// so.
        /// </summary>
        private async void OnCancelAdded(object sender, EventArgs e)
        {
            var mnu = sender as MenuItem;
            var item = mnu.CommandParameter as ReceiveJobItemViewModel;

            if (item.IsNewInsert)
            {
                Items.Remove(item);
                await DisplayAlert("แจ้งเตือน", $"ลบรายการที่เลือกแล้ว", "ตกลง");
            }
            else
            {
                await DisplayAlert("แจ้งเตือน", $"ไม่สามารถลบรายการนี้ได้", "ตกลง");
            }
        }

        /// <summary>
        /// Sets the received count back to zero on the first row with the same non-empty serial, or
        /// else on the first row with the same PartNo.
        /// </summary>
        private async void OnCancelReceived(object sender, EventArgs e)
        {
            var mnu = sender as MenuItem;
            var item = mnu.CommandParameter as ReceiveJobItemViewModel;

            var SearchItem = Items.Where(x => x.SerialNo == item.SerialNo && !string.IsNullOrEmpty(item.SerialNo)).FirstOrDefault();
            if (SearchItem != null)
            {
                SearchItem.QtyReceived = 0;
                await DisplayAlert("แจ้งเตือน", $"{item.ModelName} รับ 0 ชิ้น", "ตกลง");
            }
            else
            {
                SearchItem = Items.Where(x => x.PartNo == item.PartNo).FirstOrDefault();
                SearchItem.QtyReceived = 0;
                await DisplayAlert("แจ้งเตือน", $"{item.ModelName} รับ 0 ชิ้น", "ตกลง");
            }
        }

        /// <summary>
        /// Matching ignores case because both sides are lowered, and rows with a null or empty
        /// serial never match; a null input gives a null search value and so no match. Example:
        /// typing "ab12" matches a row holding "AB12", whose serial is then rewritten as "ab12".
        /// </summary>
        private async void OnReceiveSerial(string serial)
        {
            string searchSerial = serial?.ToLower();

            var item = Items.Where(x =>
                x.SerialNo != "" && x.SerialNo != null &&
                x.SerialNo.ToLower() == searchSerial).FirstOrDefault();

            if (item != null)
            {
                if (item.QtyReceived == item.Qty)
                {
                    await DisplayAlert("แจ้งเตือน", $"{item.ModelName} รับครบแล้ว", "ตกลง");
                }
                else
                {
                    item.SerialNo = serial;
                    item.QtyReceived = item.QtyReceived + 1;
                    var displayText = $"รับ {item.ModelName} แล้ว";
                    if (item.Qty != item.QtyReceived)
                    {
                        displayText += $" ค้างรับ {item.Qty - item.QtyReceived} ชิ้น";
                    }
                    MessageService.Show(displayText);
                }
            }
            else
            {
                #region NewInsert
                // The Contains check keeps remark to one line per serial, so scanning the same
                // unknown serial twice adds a single note.
                var notFoundText = $"ไม่พบ Serial {serial}" + Environment.NewLine;

                if (!remark.Contains(notFoundText))
                {
                    remark += notFoundText;
                }

                txtReason.Text = remark;

                var result = await DisplayAlert("แจ้งเตือน", $"ไม่พบ Serial {serial} ต้องการเพิ่มในรายการรับหรือไม่", "ตกลง", "ยกเลิก");
                if (result == true)
                {
                    // The subscription is made before DeliverySerialAdd is pushed and removed
                    // after the first reply, whose row is appended to Items as given.
                    MessagingCenter.Subscribe<ReceiveJobItemViewModel>(this, "NewSerialItem", (s) =>
                    {
                        Items.Add(s);

                        // Unsubscribe to the message.
                        MessagingCenter.Unsubscribe<ReceiveJobItemViewModel>(this, "NewSerialItem");
                    }, null);

                    // The add page always opens for the first entry of SerializeItemType, whatever
                    // the serial was.
                    var skuType = SerializeItemType[0];
                    var addView = new DeliverySerialAdd(skuType) { Title = $"เพิ่ม {skuType}" };

                    await Navigation.PushAsync(addView);
                }
                #endregion
            }
        }

        /// <summary>
        /// Opens AddStockItemPage for an item missing from the job. On confirm a row with the same
        /// PartNo and SerialNo is refused and the page stays open; otherwise a row is added with
        /// IsNewInsert set and QtyReceived equal to the quantity, so it counts as fully received,
        /// and the page is popped. PhoneSerial is filled only when a SIM number was given.
        /// </summary>
        private async void btnAddWithOutFTP3_Clicked(object sender, EventArgs e)
        {
            var view = new DALTAVO.Views.Inventory.AddStockItemPage(null);
            view.Title = $"เพิ่มสินค้าที่ไม่มีในรายการรับ";

            view.OnConfirm += async (se, arg) =>
            {
                var item = Items.Where(x => x.PartNo == arg.PartNo && x.SerialNo == arg.SerialNo).FirstOrDefault();
                if (item == null)
                {
                    ReceiveJobItemViewModel newItem = new ReceiveJobItemViewModel()
                    {
                        ModelName = arg.ModelName,
                        PartNo = arg.PartNo,
                        SerialNo = arg.SerialNo,
                        Qty = arg.Quantity,
                        PhoneNo = arg.SimNo,
                        IsNewInsert = true,
                        QtyReceived = arg.Quantity,
                        StockItemId = arg.StockItemId.Value,
                        StockItemCategoryId = arg.StockItemCategoryId,
                        StockItemCategoryName = arg.CategoryName,
                        PhoneSerial = !string.IsNullOrEmpty(arg.SimNo) ? arg.SerialNo : null
                    };
                    Items.Add(newItem);
                    await Navigation.PopAsync();
                }
                else
                {
                    MessageService.Show("ไม่สามารถเพิ่มอุปกรณ์ซ้ำได้");
                }
            };
            await Navigation.PushAsync(view);
        }

        /// <summary>
        /// Added rows open an edit page chosen by category and answer with Edit or Delete; server
        /// rows without a serial open DeliveryInputQty; full serial rows ask to undo; unfilled SIM
        /// rows open the SIM serial page. The selection is cleared at the end so no row stays
        /// highlighted.
        /// </summary>
        void listView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            Guid StockItemCategoryId_EDC = Guid.Parse("CFB045A1-3206-434F-BF83-D9B1F6870332");
            Guid StockItemCategoryId_Signpad = Guid.Parse("E95ADCBD-81D5-4231-BEA1-F74C739A42C9");
            Guid StockItemCategoryId_Sim = Guid.Parse("9CD62FC2-3E5D-461D-9037-A6703887EB82");
            Guid StockItemCategoryId_Hub = Guid.Parse("BE56E08F-6DA7-4636-9F3D-2F19A0E38054");

            // A null tap returns before the selection is cleared.
            if (e.Item == null)
                return;

            var Item = (e.Item as ReceiveJobItemViewModel);

            #region NewInsert
            if (Item.IsNewInsert)
            {
                // The child page sets Action on this wrapper and sends it back under
                // "ActionReceiveJobItem".
                var act = new ActionReceiveJobItemViewModel { Item = Item};


                MessagingCenter.Subscribe<ActionReceiveJobItemViewModel>(this, "ActionReceiveJobItem", (s) =>
                {
                    MessagingCenter.Unsubscribe<ActionReceiveJobItemViewModel>(this, "ActionReceiveJobItem");

                    if (s.Action == "Edit")
                    {
                        UpdateReceiveJobItem(s.Item);
                    }
                    else if (s.Action == "Delete")
                    {
                        DeleteReceiveJobItem(s.Item);
                    }
                }, null);

                // Category names are compared as exact uppercase strings; any other name,
                // including null, goes to DeliveryNoSerialView.
                if (Item.StockItemCategoryName == "EDC" ||
                    Item.StockItemCategoryName == "CONTACTLESS" || 
                    Item.StockItemCategoryName == "SIGNPAD" || 
                    Item.StockItemCategoryName == "HUB" || 
                    Item.StockItemCategoryName == "SCANNER" || 
                    Item.StockItemCategoryName == "BSS")
                {
                    var view = new DeliverySerialView(act) { Title = Item.StockItemCategoryName };
                    // The handler is synchronous, so the push is started without being awaited.
                    Navigation.PushAsync(view);
                }
                else if (Item.StockItemCategoryName == "SIM")
                {
                    var view = new DeliverySerialSimView(act) { Title = Item.StockItemCategoryName };
                    Navigation.PushAsync(view);
                }
                else
                {
                    var view = new DeliveryNoSerialView(act) { Title = Item.StockItemCategoryName };
                    Navigation.PushAsync(view);
                }
            }
            #endregion
            else if (!Item.IsNewInsert)
            {
                #region NoSerial ItemTapped
                if (!Item.IsSerial)
                {
                    ReceiveJobItemViewModel SearchItem = null;
                    MessagingCenter.Subscribe<ReceiveJobItemViewModel>(this, "ReceiveItem", (s) =>
                    {
                        // Unsubscribe to the message.
                        MessagingCenter.Unsubscribe<ReceiveJobItemViewModel>(this, "ReceiveItem");

                        // Non-serial rows are matched by FTP3MelvonorId. The quantity from
                        // DeliveryInputQty replaces the count rather than adding to it.
                        SearchItem = Items.Where(x => x.FTP3MelvonorId == s.FTP3MelvonorId).FirstOrDefault();
                        SearchItem.QtyReceived = s.QtyReceived;

                        var displayText = $"รับ {Item.ModelName} แล้ว";
                        // Example: Qty 5 with 3 returned reports 2 pending, 7 returned reports 2
                        // over, and 5 adds nothing; the model name comes from the tapped row.
                        if (SearchItem.Qty > SearchItem.QtyReceived)
                        {
                            displayText += $" ค้างรับ {SearchItem.Qty - SearchItem.QtyReceived} ชิ้น";
                        }
                        else if (SearchItem.Qty < SearchItem.QtyReceived)
                        {
                            displayText += $" เกินรับ {SearchItem.QtyReceived - SearchItem.Qty} ชิ้น";
                        }

                        MessageService.Show(displayText);
                    }, null);

                    var addView = new DeliveryInputQty(Item);
                    Navigation.PushAsync(addView);
                }
                #endregion
                else if (Item.IsSerial)
                {
                    ReceiveJobItemViewModel SearchItem = null;

                    // Tapping a full serial row offers to undo its receipt instead of receiving it
                    // again.
                    if (Item.Qty == Item.QtyReceived)
                    {
                        //Undo รายการรับ
                        ResetReceive(Item);
                    }
                    else
                    {
                        // Unfilled serial rows outside the SIM category do nothing on tap.
                        if (Item.StockItemCategoryId == StockItemCategoryId_Sim)
                        {
                            #region Sim No Subscribe
                            MessagingCenter.Subscribe<ReceiveJobItemViewModel>(this, "NewSerialSim", async (s) =>
                            {
                                // Unsubscribe to the message.
                                MessagingCenter.Unsubscribe<ReceiveJobItemViewModel>(this, "NewSerialSim");

                                SearchItem = Items.Where(x => x.SerialNo == s.SerialNo && !string.IsNullOrEmpty(s.SerialNo)).FirstOrDefault();

                                if (SearchItem != null)
                                {
                                    SearchItem.SerialNo = s.SerialNo;
                                    SearchItem.PhoneNo = s.PhoneNo;
                                    SearchItem.QtyReceived = s.QtyReceived;
                                }
                                else
                                {
                                    await DisplayAlert("แจ้งเตือน", $"ไม่พบ Serial No. ที่ระบุ โปรดเพิ่มรายการใหม่", "ตกลง");
                                }

                            }, null);

                            var addView = new DeliverySerialSimAdd(Item);
                            Navigation.PushAsync(addView);
                            #endregion
                        }
                    }
                }
            }

            ((ListView)sender).SelectedItem = null;
        }

        /// <summary>
        /// Uses the given instance when it is already in Items, otherwise the first row with the
        /// same FTP3MelvonorId. Serial rows take the serial, plus the phone number for SIM; other
        /// rows take both quantities. BeginRefresh and EndRefresh make the list redraw the changed
        /// row.
        /// </summary>
        void UpdateReceiveJobItem(ReceiveJobItemViewModel item)
        {
            var jbItem = Items.Contains(item) ? item : Items.Where(x => x.FTP3MelvonorId == item.FTP3MelvonorId).FirstOrDefault();

            jbItem.ModelName = item.ModelName;
            jbItem.PartNo = item.PartNo;

            if (jbItem.IsSerial)
            {
                jbItem.SerialNo = item.SerialNo;

                if (jbItem.StockItemCategoryName == "SIM")
                {
                    jbItem.PhoneNo = item.PhoneNo;
                }
            }
            else
            {
                jbItem.Qty = item.Qty;
                jbItem.QtyReceived = item.QtyReceived;
            }

            listView.BeginRefresh();
            listView.EndRefresh();
        }

        /// <summary>
        /// Removal is by reference, so only the exact row instance sent back by the child page is
        /// removed.
        /// </summary>
        void DeleteReceiveJobItem(ReceiveJobItemViewModel item)
        {
            Items.Remove(item);

            listView.BeginRefresh();
            listView.EndRefresh();
        }


        /// <summary>
        /// After confirmation the first row with the same FTP3MelvonorId is set to zero received;
        /// if none matches, nothing changes and no message is shown.
        /// </summary>
        async void ResetReceive(ReceiveJobItemViewModel item)
        {
            var result = await DisplayAlert("แจ้งเตือน", $"คุณต้องการยกเลิกการรับของรายการนี้ใช่หรือไม่", "ตกลง", "ยกเลิก");

            if (result == true)
            {
                var SearchItem = Items.Where(x => x.FTP3MelvonorId == item.FTP3MelvonorId).FirstOrDefault();
                if (SearchItem != null)
                {
                    SearchItem.QtyReceived = 0;
                    await DisplayAlert("แจ้งเตือน", $"{item.ModelName} รับ 0 ชิ้น", "ตกลง");
                }
            }

        }

        /// <summary>
        /// A TaskCompletionSource joins the action sheet, the scanner and the input page into one
        /// awaited string, where null means nothing was entered.
        /// </summary>
        public async Task<string> InputSerial()
        {
            var tcs = new TaskCompletionSource<string>();

            // Any choice other than the two named options, including the cancel button or
            // dismissing the sheet, ends in the null branch.
            var selection = await DisplayActionSheet("เลือกวิธีการกรอกข้อมูล Serial No", "ยกเลิก", "ตกลง", "Scan", "กรอกข้อมูล Serial No");
            if (selection == "Scan")
            {
                BarcodeService _barcodeService = new BarcodeService();
                var result = await _barcodeService.Scan(true);
                tcs.SetResult(result);
            }
            else if (selection == "กรอกข้อมูล Serial No")
            {
                MessagingCenter.Subscribe<string>(this, "InputSerialNo", async (s) =>
                {
                    // Unsubscribe to the message.
                    MessagingCenter.Unsubscribe<string>(this, "InputSerialNo");
                    // The result is set before the page is popped, so the Disappearing handler's
                    // TrySetResult finds the task done and leaves the value alone.
                    tcs.SetResult(s);
                    await Navigation.PopAsync();
                }, null);
                SerializeItemInput addView = new SerializeItemInput() { Title = "กรอกข้อมูล Serial" };
                addView.Disappearing += (o, a) =>
                {
                    // Leaving the input page without sending a value unsubscribes and completes
                    // the task with null, so the caller is not left waiting.
                    MessagingCenter.Unsubscribe<string>(this, "InputSerialNo");
                    tcs.TrySetResult(null);
                };
                await Navigation.PushAsync(addView);
            }
            else
            {
                tcs.SetResult(null);
            }

            return await tcs.Task;
        }
    }

}

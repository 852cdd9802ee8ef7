/*
 * Lets a field user load, count, add, edit and save the equipment already at a site for one job.
 * The constructor binds the list view to Items, and SetItems fills it from CloseJobService. Row
 * buttons and taps then lead into the receive, serial-check and reset handlers, or into child
 * pages. Those pages report back through one-shot MessagingCenter subscriptions that edit the
 * shared Items and the remark text. Serial entry always goes through InputSerial, which turns a
 * scan or a pushed input page into one awaited string. Save posts the whole list and reports the
 * outcome only through the OnSave event.
 */
using System;
using System.Collections.ObjectModel;
using DALTAVO.CommonLibrary.Network;
using DALTAVO.Helper.UI;
using DALTAVO.Model;
using DALTAVO.Pages.Delivery;
using DALTAVO.Services;
using DALTAVO.Views.Inventory;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using DALTAVO.Views;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Text;
using DALTAVO.ViewModel;
using DALTAVO.ViewModel.CloseJob;


namespace DALTAVO.View.CloseJob.ProcessStep
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ItemsOld : ContentPage
	{
        /// <summary>
        /// Job whose OutboundRequestId keys every service call; its MerchantId and TerminalId also
        /// feed the validation in NewItem.
        /// </summary>
        private JobDetailViewModel _job;
        /// <summary>
        /// Raised once per Save call, on success and on failure alike. The empty default delegate
        /// means the handler list starts non-null.
        /// </summary>
        public event EventHandler<SaveResultEventArgs<List<ReceiveJobItemViewModel>>> OnSave = delegate { };
        /// <summary>
        /// Protected virtual, so a subclass can intercept or add to the notification before
        /// handlers run.
        /// </summary>
        protected virtual void EventSave(SaveResultEventArgs<List<ReceiveJobItemViewModel>> e)
        {
            OnSave?.Invoke(this, e);
        }
        /// <summary>
        /// Collects one line per serial that did not match in OnReceiveSerial. A line already
        /// present is not added again, and the text is mirrored into txtReason.
        /// </summary>
        string remark = string.Empty;
        /// <summary>
        /// Rows shown in listView. Handlers edit entries in place, or add and remove them, so the
        /// ObservableCollection keeps the bound list in step.
        /// </summary>
        ObservableCollection<ReceiveJobItemViewModel> Items = new ObservableCollection<ReceiveJobItemViewModel>();

        /// <summary>
        /// ItemsSource is bound before SetItems runs, so rows appear as they arrive. SetItems is
        /// async void, so the constructor returns before the data is loaded.
        /// </summary>
        public ItemsOld(JobDetailViewModel jobDetail)
		{
            InitializeComponent ();
            listView.ItemsSource = Items;
            _job = jobDetail;
            SetItems();
		}

        /// <summary>
        /// Returning true swallows the hardware back button, so only code-driven navigation leaves
        /// this page.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }

        /// <summary>
        /// Reads the existing items for the job. An OK response replaces the contents of Items; any
        /// other status shows an error and pops this page. Because the method is async void,
        /// callers cannot await it or observe its exceptions.
        /// </summary>
        public async void SetItems()
        {
            using (WorkingIndicator indicator = new WorkingIndicator())
            {
                using (CloseJobService service = new CloseJobService())
                {
                    indicator.Show("กำลังอ่านข้อมูลอุปกรณ์ที่มีอยู่เดิม กระบวนการนี้อาจะใช้เวลานาน");
                    HttpClientResult result = await service.ReadOldItem(App.Token, _job.OutboundRequestId);
                    if (result.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        // Clearing happens only after an OK response, so a failed reload does not
                        // wipe the rows already shown.
                        Items.Clear();
                        List<ReceiveJobItemViewModel> viewItems = await result.Parse<List<ReceiveJobItemViewModel>>();
                        // Items are added one by one instead of replacing the collection, so the
                        // binding set in the constructor stays attached.
                        foreach (var item in viewItems)
                        {
                            this.Items.Add(item);
                        }

                    }
                    else
                    {
                        indicator.SetError("อ่านข้อมูลอุปกรณ์ที่มีอยู่เดิมผิดพลาด กรุณาลองใหม่อีกครั้ง", TextAlignment.Center);
                        // After a failed read, leaves this page and returns to whatever pushed it.
                        await Navigation.PopAsync();
                    }
                }
            } 
        }

        /// <summary>
        /// Sends the full current list to WriteOldAsset, including rows with QtyReceived 0 and rows
        /// added locally. There are three outcomes: a non-OK HTTP status, OK with Result false, and
        /// OK with Result true. Only the last sets IsSuccess and Data.
        /// </summary>
        public async void Save()
        {
            // Created before the indicator so that every branch only fills fields, and one
            // EventSave call at the end covers all paths.
            SaveResultEventArgs<List<ReceiveJobItemViewModel>> saveResult = new SaveResultEventArgs<List<ReceiveJobItemViewModel>>();
            using (WorkingIndicator indicator = new WorkingIndicator())
            {
                indicator.Show("กำลังบันทึกอุปกรณ์ที่มีอยู่เดิม");
                CloseJobService service = new CloseJobService();
                var result = await service.WriteOldAsset(App.Token, _job.OutboundRequestId, this.Items.ToList());
                if(result.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var mobileResult = await result.Parse<MobileResultModel>();
                    if (mobileResult.Result)
                    {
                        // Prefers the server's message and falls back to the fixed text when it is
                        // null.
                        indicator.SetMessage(mobileResult.Message ?? "บันทึกสำเร็จ");
                        saveResult.IsSuccess = true;
                        // ToList gives handlers a new list holding the same item objects, so later
                        // adds or removes on Items do not change it.
                        saveResult.Data = this.Items.ToList();
                    }
                    else
                    {
                        saveResult.IsSuccess = false;
                        indicator.SetError(mobileResult.Message ?? "ไม่สามารถบันทึกได้", TextAlignment.Center);
                    }
                }
                else
                {
                    saveResult.IsSuccess = false;
                    indicator.SetError(result.Message ?? "การเชื่อมต่อผิดพลาด", TextAlignment.Center);
                }
            }

            // Raised after the indicator's using block ends, so the indicator is already disposed
            // when handlers run.
            EventSave(saveResult);
        }

        private void Received_Handler(object sender, EventArgs e)
        {
            // The button's CommandParameter is expected to carry the row's view model.
            var receiveJob = (sender as Button).CommandParameter as ReceiveJobItemViewModel;
            OnReceiveItem(receiveJob);
        }

        /// <summary>
        /// Chooses a path from three flags: IsScanRequire, IsSerial and IsNewInsert. Four
        /// combinations are handled: scan plus serial on an existing row, scan plus serial on a new
        /// row, no scan plus serial on an existing row of the Category_SimId category, and no scan
        /// without serial on an existing row. Any other combination does nothing.
        /// </summary>
        private async void OnReceiveItem(ReceiveJobItemViewModel item)
        {
            // Compared against StockItemCategoryId in the no-scan serial branch below;
            // listView_ItemTapped parses the same constant.
            Guid Category_SimId = Guid.Parse("9CD62FC2-3E5D-461D-9037-A6703887EB82");

            ReceiveJobItemViewModel SearchItem = null;
            if (item.IsScanRequire && item.IsSerial && !item.IsNewInsert)
            {
                // A row with no serial yet takes the entered serial and counts one unit. For
                // example, with Qty 2 and QtyReceived 0, the first serial makes QtyReceived 1 and
                // the message adds 1 pending.
                if (string.IsNullOrEmpty(item.SerialNo))
                {
                    string serial = await this.InputSerial();

                    if (!string.IsNullOrEmpty(serial))
                    {
                        // Uses the tapped row itself, since several rows may share a part number.
                        SearchItem = item;
                        SearchItem.SerialNo = serial;

                        // The >= check stops a row that is already full from going higher. The
                        // serial is still overwritten above before this check.
                        if (SearchItem.QtyReceived >= SearchItem.Qty)
                        {
                            await DisplayAlert("แจ้งเตือน", SearchItem.ModelName + " ครบแล้ว", "ตกลง");
                        }
                        else
                        {
                            SearchItem.QtyReceived += 1;
                            string message = "รับ " + SearchItem.ModelName + " แล้ว";
                            if (SearchItem.Qty != SearchItem.QtyReceived)
                            {
                                message += " ค้างรับ " + (SearchItem.Qty - SearchItem.QtyReceived) + " ชิ้น";
                            }
                            MessageService.Show(message);
                        }
                    }
                }
                else
                {
                    // Scan serial
                    string serialNumber = await InputSerial();

                    // A row with an expected serial has the entered value checked in
                    // OnReceiveSerial. A cancelled or empty entry does nothing.
                    if (!string.IsNullOrEmpty(serialNumber))
                    {
                        this.OnReceiveSerial(item, serialNumber);
                    }
                }
            }
            else if (item.IsScanRequire && item.IsSerial && item.IsNewInsert)
            {
                // Same flow for rows added on this page, except the row is looked up again through
                // Items.
                if (string.IsNullOrEmpty(item.SerialNo))
                {
                    string serial = await this.InputSerial();

                    if (!string.IsNullOrEmpty(serial))
                    {
                        // If the row was removed while the user typed, IndexOf gives -1 and
                        // ElementAtOrDefault gives null, so the update is skipped.
                        int index = Items.IndexOf(item);
                        SearchItem = Items.ElementAtOrDefault(index);
                        if (SearchItem != null)
                        {
                            SearchItem.SerialNo = serial;

                            // This branch uses ==, so a row already above Qty is still incremented
                            // here.
                            if (SearchItem.QtyReceived == SearchItem.Qty)
                            {
                                await DisplayAlert("แจ้งเตือน", SearchItem.ModelName + " รับครบแล้ว", "ตกลง");
                            }
                            else
                            {
                                SearchItem.QtyReceived += 1;
                                string message = "รับ " + SearchItem.ModelName + " แล้ว";
                                if (SearchItem.Qty != SearchItem.QtyReceived)
                                {
                                    message += " ค้างรับ " + (SearchItem.Qty - SearchItem.QtyReceived) + " ชิ้น";
                                }
                                MessageService.Show(message);
                            }
                        }
                    }
                }
                else
                {
                    // Scan serial
                    string serialNumber = await InputSerial();

                    if (!string.IsNullOrEmpty(serialNumber))
                    {
                        this.OnReceiveSerial(item, serialNumber);
                    }
                }
            }
            else if (!item.IsScanRequire && item.IsSerial && !item.IsNewInsert)
            {
                // Only rows whose category matches Category_SimId go on; other non-scan serial
                // rows do nothing on this button.
                if (item.StockItemCategoryId == Category_SimId)
                {
                    // Subscribes before pushing DeliverySerialSimAdd. The handler unsubscribes
                    // first, so only one reply is handled for each push.
                    MessagingCenter.Subscribe<ReceiveJobItemViewModel>(this, "NewSerialSim", async (s) =>
                    {
                        MessagingCenter.Unsubscribe<ReceiveJobItemViewModel>(this, "NewSerialSim");
                        // Searches all Items by the returned serial, not just the tapped row. A
                        // match gets the serial, phone number and one more unit; no match offers
                        // NewItem with the serial prefilled. An empty returned serial never
                        // matches.
                        SearchItem = Items.Where(x => x.SerialNo == s.SerialNo && !string.IsNullOrEmpty(s.SerialNo)).FirstOrDefault();
                        if (SearchItem == null)
                        {
                            // ​กด ตกลง/ยกเลิก แจ้งเตือน
                            var confirmAdd = await DisplayAlert("แจ้งเตือน", "ไม่พบ " + item.ModelName + " S/N " + s.SerialNo + " ต้องการเพิ่มหรือไม่", "ตกลง", "ยกเลิก");
                            if (confirmAdd)
                            {
                                // เพิ่มรายการ
                                this.NewItem(s.SerialNo);
                            }
                        }
                        else
                        {
                            SearchItem.SerialNo = s.SerialNo;
                            SearchItem.PhoneNo = s.PhoneNo;
                            SearchItem.QtyReceived += 1;
                        }
                    });
                    var serialSimAdd = new DeliverySerialSimAdd(item);
                    await Navigation.PushAsync(serialSimAdd);
                }
            }
            else if (!item.IsScanRequire && !item.IsSerial && !item.IsNewInsert)
            {
                // Takes the first row with the same PartNo, so when several rows share a part
                // number, counts land on the first of them.
                SearchItem = Items.Where(x => x.PartNo == item.PartNo).FirstOrDefault();

                if (SearchItem.QtyReceived == SearchItem.Qty)
                {
                    await DisplayAlert("แจ้งเตือน", SearchItem.ModelName + " รับครบแล้ว", "ตกลง");
                }
                else
                {
                    SearchItem.QtyReceived += 1;
                    string message = "รับ " + item.ModelName + " แล้ว";
                    if (SearchItem.Qty != SearchItem.QtyReceived)
                    {
                        message += " ค้างรับ " + (SearchItem.Qty - SearchItem.QtyReceived) + " ชิ้น";
                    }
                    MessageService.Show(message);
                }
            }
        }

        /// <summary>
        /// Checks an entered serial against the row's expected serial, ignoring case and
        /// surrounding spaces. For example, expected "ab12 " and entered "AB12" match. A mismatch
        /// logs a remark line and offers to add a new item through DeliverySerialAdd.
        /// </summary>
        private async void OnReceiveSerial(ReceiveJobItemViewModel item, string serial)
        {
            int index = Items.IndexOf(item);
            ReceiveJobItemViewModel searchItem = Items.ElementAtOrDefault(index);
            if (searchItem != null)
            {
                // Callers reach this only when item.SerialNo is non-empty, so ToUpper is called on
                // a real string.
                if (serial.ToUpper().Trim() != item.SerialNo.ToUpper().Trim())
                {
                    string str = "ไม่พบ Serial " + serial + Environment.NewLine;
                    // The Contains check keeps a serial entered wrongly twice from being logged
                    // twice.
                    if (!remark.Contains(str))
                    {
                        remark += str;
                    }

                    txtReason.Text = remark;

                    var confirmAdd = await DisplayAlert("แจ้งเตือน", "ไม่พบ " + item.ModelName + " S/N " + serial + " ต้องการเพิ่มหรือไม่", "ตกลง", "ยกเลิก");
                    if (confirmAdd)
                    {
                        // The added page sends back a whole view model, which is appended
                        // unchanged; the handler then unsubscribes so later messages are ignored.
                        MessagingCenter.Subscribe<ReceiveJobItemViewModel>(this, "NewSerialItem", (s) =>
                        {
                            Items.Add(s);
                            MessagingCenter.Unsubscribe<ReceiveJobItemViewModel>(this, "NewSerialItem");
                        });

                        string title = "EDC";
                        DeliverySerialAdd viewPage = new DeliverySerialAdd(title) { Title = "เพิ่ม " + title };
                        await Navigation.PushAsync(viewPage);
                    }
                }
                else
                {
                    searchItem.SerialNo = serial;
                    // Assigned, not incremented, so repeating a matching scan leaves the count at
                    // 1.
                    searchItem.QtyReceived = 1;
                }
            }
        }
        /// <summary>
        /// Pushes AddStockItemPage, with serialNo null when called from btnAdd. On confirm, serial
        /// items pass a chain of checks: holder type "MER", then the job's merchant, then the job's
        /// terminal. Only the messages from the first failing stage are collected. Non-serial items
        /// skip the checks.
        /// </summary>
        private async void NewItem(string serialNo)
        {
            var viewPage = new AddStockItemPage(serialNo);
            viewPage.OnConfirm += async (se, arg) => {

                List<string> error = new List<string>();
                try
                {
                    List<string> result;
                    List<string> result2;
                    List<string> result3;

                    if (arg.IsSerial)
                    {
                        if (arg.HolderTypeValidation(new List<string>() { "MER" }, out result))
                        {
                            if (arg.MerchantIdValidation(this._job.MerchantId, out result2))
                            {
                                // The return value is ignored; only the messages in result3 decide
                                // whether the item is rejected.
                                arg.TerminalValidation(this._job.TerminalId, out result3);
                                foreach (string str in result3)
                                {
                                    error.Add(str);
                                }
                            }
                            else
                            {
                                foreach (string str2 in result2)
                                {
                                    error.Add(str2);
                                }
                            }
                        }
                        else
                        {
                            foreach (string str3 in result)
                            {
                                error.Add(str3);
                            }
                        }
                        if (error.Count > 0)
                        {
                            // Throwing jumps to the catch, which shows the collected lines. Any
                            // other exception in the try, such as StockItemId having no value,
                            // also lands there, possibly with an empty error list.
                            throw new Exception();
                        }
                    }
                    // Added rows count as fully received, because QtyReceived equals Quantity.
                    // PhoneSerial takes the serial only when a SIM number was given.
                    ReceiveJobItemViewModel item = new ReceiveJobItemViewModel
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
                        PhoneSerial = (!string.IsNullOrEmpty(arg.SimNo)) ? arg.SerialNo : null
                    };
                    this.Items.Add(item);
                    // Closes AddStockItemPage only after the row is added; when validation fails,
                    // the page stays open for correction.
                    await this.Navigation.PopAsync();
                }
                catch
                {
                    StringBuilder builder = new StringBuilder();
                    foreach (string str in error)
                    {
                        builder.AppendLine(str);
                    }
                    await this.DisplayAlert("ไม่สามารถเพิ่มอุปกรณ์ได้", builder.ToString(), "Ok");
                }

            };
            await Navigation.PushAsync(viewPage);
        }
        private void btnAdd_Clicked(object sender, EventArgs e)
        {
            // Passing null opens the add page without a prefilled serial.
            this.NewItem(null);
        }
        /// <summary>
        /// Counts rows with QtyReceived above 0 only to choose which of two confirmation texts to
        /// show. For example, counts 0, 2 and 0 give a count of 1 and the first prompt. Save runs
        /// only after confirmation.
        /// </summary>
        private async void btnSave_Clicked(object sender, EventArgs e)
        {
            int count = Items.Where(x => x.QtyReceived > 0).Count();
            bool confirm = false;
            if (count > 0)
            {
                confirm = await DisplayAlert("ยืนยัน", "บันทึกอุปกรณ์ที่มีอยู่เดิม", "ตกลง", "ยกเลิก");
            }
            else
            {
                confirm = await DisplayAlert("ยืนยัน", "บันทึกข้อมูลโดยไม่มีรายการที่มีอยู่เดิม", "ตกลง", "ยกเลิก");
            }
            if (confirm)
            {
                Save();
            }
        }

        /// <summary>
        /// New rows open an edit or delete page chosen by category name. Existing non-serial rows
        /// open quantity input. Existing serial rows offer a reset when full, or open the SIM page
        /// when the category matches.
        /// </summary>
        private void listView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            Guid Category_SimId = Guid.Parse("9CD62FC2-3E5D-461D-9037-A6703887EB82");

            if (e.Item == null)
                return;

            var item = e.Item as ReceiveJobItemViewModel;
            if (item.IsNewInsert)
            {
                var action = new ActionReceiveJobItemViewModel
                {
                    Item = item
                };
                // The child page replies with Action "Edit" or "Delete" plus the item. The handler
                // unsubscribes first, so one reply is handled per tap.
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
                });

                // The category name string chooses the page: these six names open
                // DeliverySerialView, "SIM" opens the SIM view, and anything else opens the
                // no-serial view.
                if (item.StockItemCategoryName == "EDC"
                    || item.StockItemCategoryName == "CONTACTLESS"
                    || item.StockItemCategoryName == "SIGNPAD"
                    || item.StockItemCategoryName == "HUB"
                    || item.StockItemCategoryName == "SCANNER"
                    || item.StockItemCategoryName == "BASE")
                {
                    //EDC
                    var viewPage = new DeliverySerialView(action) { Title = item.StockItemCategoryName };
                    // Not awaited, because this tap handler is synchronous.
                    Navigation.PushAsync(viewPage);
                }
                else if (item.StockItemCategoryName == "SIM")
                {
                    //SIM
                    var viewPage = new DeliverySerialSimView(action)
                    {
                        Title = item.StockItemCategoryName,
                    };
                    Navigation.PushAsync(viewPage);
                }
                else
                {
                    //NoSerial
                    var viewPage = new DeliveryNoSerialView(action) { Title = item.StockItemCategoryName };
                    Navigation.PushAsync(viewPage);
                }

            }
            else if (!item.IsNewInsert)
            {
                if (!item.IsSerial)
                {

                    //กรณี noserial รับ อุปกรณ์ตามที่นับได้ จำนวนใด ๆ  
                    ReceiveJobItemViewModel SearchItem = null;
                    // Unsubscribing before subscribing keeps repeated taps from stacking several
                    // handlers for "ReceiveItem".
                    MessagingCenter.Unsubscribe<ReceiveJobItemViewModel>(this, "ReceiveItem");
                    MessagingCenter.Subscribe<ReceiveJobItemViewModel>(this, "ReceiveItem", (s) =>
                    {
                        MessagingCenter.Unsubscribe<ReceiveJobItemViewModel>(this, "ReceiveItem");

                        int index = Items.IndexOf(item);
                        SearchItem = Items.ElementAtOrDefault(index);
                        // The entered count replaces the old one and may exceed Qty. With Qty 3, a
                        // count of 1 reports 2 pending, 5 reports 2 over, and 3 adds no suffix.
                        SearchItem.QtyReceived = s.QtyReceived;
                        string message = "รับ " + item.ModelName + " แล้ว";
                        if (SearchItem.Qty > SearchItem.QtyReceived)
                        {
                            message += " ค้างรับ " + (SearchItem.Qty - SearchItem.QtyReceived) + " ชิ้น";
                        }
                        else if (SearchItem.Qty < SearchItem.QtyReceived)
                        {
                            message += " เกินรับ " + (SearchItem.QtyReceived - SearchItem.Qty) + " ชิ้น";
                        }
                        MessageService.Show(message);
                    });
                    var viewPage = new DeliveryInputQty(item);
                    Navigation.PushAsync(viewPage);
                }
                else if (item.IsSerial)
                {
                    ReceiveJobItemViewModel SearchItem = null;
                    // A fully received serial row offers a reset instead of taking more input.
                    if (item.Qty == item.QtyReceived)
                    {
                        ResetReceive(item);
                    }
                    else if (item.StockItemCategoryId == Category_SimId)
                    {
                        // Clears any earlier handler so that only this row receives the next
                        // "NewSerialSim" reply.
                        MessagingCenter.Unsubscribe<ReceiveJobItemViewModel>(this, "NewSerialSim");
                        MessagingCenter.Subscribe<ReceiveJobItemViewModel>(this, "NewSerialSim", (s) =>
                        {
                            MessagingCenter.Unsubscribe<ReceiveJobItemViewModel>(this, "NewSerialSim");
                            int index = Items.IndexOf(item);
                            SearchItem = Items.ElementAtOrDefault(index);
                            SearchItem.SerialNo = s.SerialNo;
                            SearchItem.PhoneNo = s.PhoneNo;
                            // Copies serial, phone number and count from the reply onto the tapped
                            // row, looked up again by reference.
                            SearchItem.QtyReceived = s.QtyReceived;
                        });
                        var serialSimAdd = new DeliverySerialSimAdd(item);
                        Navigation.PushAsync(serialSimAdd);
                    }
                }
            }
            ((ListView)sender).SelectedItem = null;
        }

        /// <summary>
        /// Finds the row by reference and copies fields onto it. Serial rows take SerialNo, plus
        /// PhoneNo when the category is "SIM"; non-serial rows take QtyReceived.
        /// </summary>
        private void UpdateReceiveJobItem(ReceiveJobItemViewModel item)
        {
            int index = Items.IndexOf(item);
            ReceiveJobItemViewModel SearchItem = Items.ElementAtOrDefault(index);
            SearchItem.ModelName = item.ModelName;
            SearchItem.PartNo = item.PartNo;

            if (SearchItem.IsSerial)
            {
                SearchItem.SerialNo = item.SerialNo;
                if (SearchItem.StockItemCategoryName == "SIM")
                {
                    SearchItem.PhoneNo = item.PhoneNo;
                }
            }
            else
            {
                //NoSerial
                SearchItem.QtyReceived = item.QtyReceived;
            }

            // Toggles the refresh state so the list redraws rows whose properties changed in
            // place.
            listView.BeginRefresh();
            listView.EndRefresh();
        }

        private void DeleteReceiveJobItem(ReceiveJobItemViewModel item)
        {
            // Removes by reference, so only that exact object leaves the list.
            Items.Remove(item);
            listView.BeginRefresh();
            listView.EndRefresh();
        }

        /// <summary>
        /// After confirmation, sets QtyReceived back to 0 and leaves SerialNo as it was.
        /// </summary>
        private async void ResetReceive(ReceiveJobItemViewModel item)
        {
            var confirmReset = await DisplayAlert("แจ้งเตือน", "คุณต้องการยกเลิกการรับของรายการนี้ใช่หรือไม่", "ตกลง", "ยกเลิก");
            if (confirmReset)
            {
                int index = Items.IndexOf(item);
                ReceiveJobItemViewModel SearchItem = Items.ElementAtOrDefault(index);
                if (SearchItem != null)
                {
                    SearchItem.QtyReceived = 0;
                    await DisplayAlert("แจ้งเตือน", item.ModelName + " รับ 0 ชิ้น", "ตกลง");
                }
            }
        }

        /// <summary>
        /// Offers Scan or manual entry in an action sheet. A TaskCompletionSource joins the
        /// message-based manual path to the single awaited result.
        /// </summary>
        public async Task<string> InputSerial()
        {
            var tcs = new TaskCompletionSource<string>();

            string action = await DisplayActionSheet("เลือกวิธีการกรอกข้อมูล Serial No", "ยกเลิก", "ตกลง", "Scan", "กรอกข้อมูล Serial No");
            if (action == "Scan")
            {
                BarcodeService barcodes = new BarcodeService();
                string serialNo = await barcodes.Scan(true);
                tcs.SetResult(serialNo);
            }
            else if (action == "กรอกข้อมูล Serial No")
            {
                // The input page sends the typed serial as a string under "InputSerialNo".
                MessagingCenter.Subscribe<string>(this, "InputSerialNo", async (s) =>
                {
                    MessagingCenter.Unsubscribe<string>(this, "InputSerialNo");
                    tcs.SetResult(s);
                    // Popping the input page fires Disappearing; TrySetResult there does nothing
                    // because the result is already set.
                    await this.Navigation.PopAsync();
                });

                var input = new View.Item.SerializeItemInput()
                {
                    Title = "กรอกข้อมูล Serial"
                };
                // Covers leaving the input page without sending, so the awaiting caller gets null
                // instead of waiting forever.
                input.Disappearing += (o, a) =>
                {
                    MessagingCenter.Unsubscribe<string>(this, "InputSerialNo");
                    tcs.TrySetResult(null);
                };
                await Navigation.PushAsync(input);

            }
            else
            {
                // Cancel, or any other choice, completes with null right away.
                tcs.SetResult(null);
            }

            // Completes either when the scanner returns a value or when the "InputSerialNo"
            // message arrives. If the sheet is dismissed with any other choice, or the input page
            // is left without a serial, the result is null.
            return await tcs.Task;
        }

        /// <summary>
        /// Asks the server to pull the site's previous installation items, then reloads the list
        /// only if that succeeded.
        /// </summary>
        private async void BtnRefresh_Clicked(object sender, EventArgs e)
        {
            var results = new ServiceResult<bool>();

            using (var loader = new WorkingIndicator())
            {

                loader.Show("กำลังดึงข้อมูลเดิมที่ร้านค้า");
                var service = new CloseJobService();
                results = await service.RetrievePreviousInstallationItem(_job.OutboundRequestId);
                if (results.Result)
                {
                    loader.SetMessage(results.Message);
                }
                else
                {
                    loader.SetError(results.Message, TextAlignment.Center);
                }
            }

            // Runs after the using block, so this indicator is closed before SetItems shows its
            // own.
            if (results.Result)
            {
                this.SetItems();
            }

        }
    }
}

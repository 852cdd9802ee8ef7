/*
 * Loads the items to be brought back for one outbound request, lets the user mark them as
 * received, and adds, edits or removes extra rows before sending the list to the close-job
 * service. The constructor fills the shared Items collection through SetItems. Every handler after
 * that finds rows in Items by reference and changes their QtyReceived, SerialNo and PhoneNo in
 * place. Serial, quantity and SIM input are handed to other pages, whose results come back through
 * MessagingCenter subscriptions. Each such callback removes its own subscription when it first
 * runs. Save posts the whole collection and reports the outcome through the OnSave event, whether
 * it succeeded or failed.
 */
using DALTAVO.CommonLibrary.Network;
using DALTAVO.Convertibility;
using DALTAVO.Helper.UI;
using DALTAVO.Model;
using DALTAVO.Models.Inventory;
using DALTAVO.Pages.Delivery;
using DALTAVO.Services;
using DALTAVO.ViewModel;
using DALTAVO.Views.Inventory;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALTAVO.View.CloseJob.ProcessStep
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ItemsReturn : ContentPage
    {
        /// <summary>
        /// Request id used both to read and to write the return items; the constructor overwrites
        /// this empty Guid before SetItems runs.
        /// </summary>
        private Guid _outboundRequestId = new Guid();

        /// <summary>
        /// Raised once after every Save attempt with the outcome. The empty delegate gives the
        /// event a target even when no page has subscribed.
        /// </summary>
        public event EventHandler<SaveResultEventArgs<List<ReceiveJobItemViewModel>>> OnSave = delegate { };
        protected virtual void EventSave(SaveResultEventArgs<List<ReceiveJobItemViewModel>> e)
        {
            OnSave?.Invoke(this, e);
        }
        #region Property
        /// <summary>
        /// Collects one "serial not found" line per distinct missing serial and is shown in
        /// txtReason; it only grows while the page lives.
        /// </summary>
        string remark = string.Empty;
        /// <summary>
        /// Bound as the list's ItemsSource in the constructor, so adds and removes appear at once;
        /// handlers locate rows in it by reference with IndexOf.
        /// </summary>
        private ObservableCollection<ReceiveJobItemViewModel> Items = new ObservableCollection<ReceiveJobItemViewModel>();
        #endregion
        #region Constructor
        public ItemsReturn(Guid OutboundRequestId)
        {
            InitializeComponent();
            // The source is bound before SetItems starts, so rows added by the asynchronous load
            // show up without rebinding.
            listView.ItemsSource = Items;
            _outboundRequestId = OutboundRequestId;
            // SetItems is async void, so the constructor returns before loading ends and the list
            // fills when the response arrives.
            SetItems();
        }
        protected override bool OnBackButtonPressed()
        {
            // Returning true consumes the hardware back button, so this page is only left through
            // navigation started in code.
            return true;
        }
        #endregion
        /// <summary>
        /// Appends rather than replaces, so a second call would add the same rows again. On a
        /// non-OK status nothing is added and the indicator just closes.
        /// </summary>
        public async void SetItems()
        {
            using (var indicator = new WorkingIndicator())
            {
                using (var service = new Services.CloseJobService())
                {
                    indicator.Show("กำลังอ่านข้อมูลอุปกรณ์ที่นำกลับ");
                    var respone = await service.ReadReturnItem(App.Token, _outboundRequestId);
                    if (respone.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        var itemsPoint = await respone.Parse<List<ReceiveJobItemViewModel>>();
                        foreach (var item in itemsPoint)
                        {
                            // Every loaded row starts fully received, e.g. Qty 3 gives QtyReceived
                            // 3. This is why a tap on a complete serial row offers ResetReceive,
                            // and why btnSave_Clicked usually finds rows with a positive count.
                            item.QtyReceived = item.Qty;
                            Items.Add(item);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Save ends in one of three outcomes: service OK with Result true, service OK with Result
        /// false, or a non-OK status. Only the first sets IsSuccess and a snapshot of Items as
        /// Data. Server messages are preferred over the fixed fallback texts.
        /// </summary>
        public async void Save()
        {
            var saveResult = new SaveResultEventArgs<List<ReceiveJobItemViewModel>>();
            using (var indicator = new WorkingIndicator())
            {
                indicator.Show("กำลังบันทึกอุปกรณ์ที่ต้องนำกลับ");

                var service = new Services.CloseJobService();
                // Sends every row, including rows reset to 0 and rows added on this page, as a
                // copied list.
                var result = await service.WriteReturnAsset(App.Token, _outboundRequestId, Items.ToList());
                if (result.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var resultModel = await result.Parse<MobileResultModel>();
                    if (resultModel.Result)
                    {
                        indicator.SetMessage(resultModel.Message ?? $"บันทึกสำเร็จ");
                        saveResult.IsSuccess = true;
                        saveResult.Data = Items.ToList();
                    }
                    else
                    {
                        saveResult.IsSuccess = false;
                        indicator.SetError(resultModel.Message ?? "ไม่สามารถบันทึกได้");
                    }
                }
                else
                {
                    saveResult.IsSuccess = false;
                    indicator.SetError(result.Message ?? "การเชื่อมต่อผิดพลาด");
                }
            }
            // Fired after the using block, so the indicator is disposed before listeners react; it
            // runs on failure too, with IsSuccess false.
            EventSave(saveResult);
        }
        /// <summary>
        /// ฟังก์ชั่นการรับของ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Received_Handler(object sender, EventArgs e)
        {
            // Relies on the tapped button carrying its row as CommandParameter; the row is passed
            // on as is.
            var button = sender as Button;
            var param = button.CommandParameter as ReceiveJobItemViewModel;
            OnReceiveItem(param);
        }
        /// <summary>
        /// Picks a receive path from IsScanRequire, IsSerial and IsNewInsert. With scanning
        /// required on a serial row, the first serial entered is stored and counts one unit; later
        /// serials must match through OnReceiveSerial. Without scanning, only SIM serial rows that
        /// are not new and non-serial rows that are not new do anything. Scan-required rows without
        /// a serial, other serial rows and new rows without scanning are left unchanged.
        /// </summary>
        private async void OnReceiveItem(ReceiveJobItemViewModel item)
        {
            var SimCard = Guid.Parse("9CD62FC2-3E5D-461D-9037-A6703887EB82"); // Sim Card
            ReceiveJobItemViewModel SearchItem = null;
            //กรณี input Serial ได้, มีสิทธิ์ scan barcode,ไม่ใช่อุปกรณ์ที่เพิ่มใหม่, QtyReceived < Qty

            if (item.IsScanRequire && item.IsSerial && !item.IsNewInsert)//เลือกวิธีการกรอกข้อมูล
            {
                

                if (string.IsNullOrEmpty(item.SerialNo))
                {
                    string serial = await InputSerial();
                    if (!string.IsNullOrEmpty(serial))
                    {
                        var index = Items.IndexOf(item);
                        SearchItem = Items.ElementAt(index);
                        SearchItem.SerialNo = serial;
                        // The serial was already stored on the previous line, so it is kept even
                        // when this alert reports the row as full (QtyReceived 1 of Qty 1).
                        if (SearchItem.QtyReceived >= SearchItem.Qty)
                        {
                            await DisplayAlert("แจ้งเตือน", SearchItem.ModelName + " ครบแล้ว", "ตกลง");
                        }
                        else
                        {
                            SearchItem.QtyReceived += 1;
                            var text = "รับ " + SearchItem.ModelName + " แล้ว";
                            // Example: Qty 3 and QtyReceived going from 1 to 2 gives a message
                            // with 1 piece still outstanding; at 3 of 3 no remainder is appended.
                            if (SearchItem.Qty != SearchItem.QtyReceived)
                            {
                                text += " ค้างรับ " + (SearchItem.Qty - SearchItem.QtyReceived).ToString() + " ชิ้น";
                            }
                            MessageService.Show(text);
                        }
                    }
                }
                else
                {
                    string serial = await InputSerial();
                    if (!string.IsNullOrEmpty(serial))
                    {
                        OnReceiveSerial(item, serial);
                    }
                }
            }
            else if (item.IsScanRequire && item.IsSerial && item.IsNewInsert)
            {
                if (string.IsNullOrEmpty(item.SerialNo))
                {
                    string serial = await InputSerial();
                    if (!string.IsNullOrEmpty(serial))
                    {
                        var index = Items.IndexOf(item);
                        // Same flow as the branch above for rows added on this page, but the row
                        // counts as full only when QtyReceived equals Qty.
                        SearchItem = Items.ElementAtOrDefault(index);
                        if (SearchItem != null)
                        {
                            SearchItem.SerialNo = serial;

                            if (SearchItem.QtyReceived == SearchItem.Qty)
                            {
                                await DisplayAlert("แจ้งเตือน", SearchItem.ModelName + " รับครบแล้ว", "ตกลง");
                            }
                            else
                            {
                                SearchItem.QtyReceived += 1;
                                var text = "รับ " + SearchItem.ModelName + " แล้ว";
                                if (SearchItem.Qty != SearchItem.QtyReceived)
                                {
                                    text += " ค้างรับ " + (SearchItem.Qty - SearchItem.QtyReceived).ToString() + " ชิ้น";
                                }
                                MessageService.Show(text);
                            }
                        }
                    }
                }
                else
                {
                    string serial = await InputSerial();
                    if (!string.IsNullOrEmpty(serial))
                    {
                        OnReceiveSerial(item, serial);
                    }
                }
            }
            //กรณี input Serial ได้, ไม่มีสิทธิ์ scan barcode,ไม่ใช่อุปกรณ์ที่เพิ่มใหม่, QtyReceived < Qty
            if (!item.IsScanRequire && item.IsSerial && !item.IsNewInsert)
            {
                // Compared with the SimCard id parsed above; serial rows in other categories get
                // no action on this path.
                if (item.StockItemCategoryId == SimCard)//ถ้าเป็น Sim Card
                {
                    // Clearing any earlier handler first keeps repeated taps from stacking several
                    // "NewSerialSim" callbacks.
                    MessagingCenter.Unsubscribe<ReceiveJobItemViewModel>(this, "NewSerialSim");
                    MessagingCenter.Subscribe<ReceiveJobItemViewModel>(this, "NewSerialSim", (s) =>
                    {
                        // The handler removes itself before applying values, so only the first
                        // message from the SIM page updates the row.
                        MessagingCenter.Unsubscribe<ReceiveJobItemViewModel>(this, "NewSerialSim");
                        var index = Items.IndexOf(item);
                        SearchItem = Items.ElementAtOrDefault(index);
                        SearchItem.SerialNo = s.SerialNo;
                        SearchItem.PhoneNo = s.PhoneNo;
                        // The received quantity is replaced by the page's value rather than
                        // incremented.
                        SearchItem.QtyReceived = s.QtyReceived;
                    });

                    var view = new DeliverySerialSimAdd(item);
                    await Navigation.PushAsync(view);
                }
            }
            //กรณี input Serial ไม่ได้, ไม่มีสิทธิ์ scan barcode,ไม่ใช่อุปกรณ์ที่เพิ่มใหม่, QtyReceived < Qty
            else if (!item.IsScanRequire && !item.IsSerial && !item.IsNewInsert)
            {
                // Non-serial rows count up by one per press until QtyReceived equals Qty; after
                // that only the alert is shown.
                var index = Items.IndexOf(item);
                SearchItem = Items.ElementAtOrDefault(index);
                if (SearchItem.QtyReceived == SearchItem.Qty)
                {
                    await DisplayAlert("แจ้งเตือน", SearchItem.ModelName + " รับครบแล้ว", "ตกลง");
                }
                else
                {
                    SearchItem.QtyReceived += 1;
                    var text = "รับ " + item.ModelName + " แล้ว";
                    if (SearchItem.Qty != SearchItem.QtyReceived)
                    {
                        text += " ค้างรับ " + (SearchItem.Qty - SearchItem.QtyReceived).ToString() + " ชิ้น";
                    }
                    MessageService.Show(text);
                }
            }
        }
        /// <summary>
        /// Accepts the serial only if it equals the row's own SerialNo, compared with ordinal
        /// string equality. A match counts one more unit, e.g. "A1" against "A1" with Qty 1 moves
        /// QtyReceived from 0 to 1. A mismatch is recorded in the reason text, and the user may add
        /// a new row instead.
        /// </summary>
        private async void OnReceiveSerial(ReceiveJobItemViewModel item, string serial)
        {
            int index = Items.IndexOf(item);
            var acceptItem = Items.ElementAtOrDefault(index);
            var sameitem = acceptItem?.SerialNo == serial ? acceptItem : null;
            if (sameitem != null)
            {
                if (sameitem.QtyReceived == sameitem.Qty)
                {
                    await DisplayAlert("แจ้งเตือน", sameitem.ModelName + " ครบแล้ว", "ตกลง");
                }
                else
                {
                    sameitem.QtyReceived += 1;
                    var text = sameitem.ModelName + " แล้ว";
                    if (sameitem.Qty != sameitem.QtyReceived)
                    {
                        text += " ค้าง " + (sameitem.Qty - sameitem.QtyReceived).ToString() + " ชิ้น";
                    }
                    MessageService.Show(text);
                }
            }
            else
            {
                var reason = "ไม่พบ Serial " + serial + Environment.NewLine;
                // Entering the same missing serial twice leaves a single line in the remark.
                if (!remark.Contains(reason))
                {
                    remark += reason;
                }
                txtReason.Text = remark;
                if (await DisplayAlert("แจ้งเตือน", "ไม่พบ Serial " + serial + " ต้องการเพิ่มหรือไม่", "ตกลง", "ยกเลิก"))
                {
                    // The handler appends the first row that comes back and then removes itself,
                    // so later messages do not add rows.
                    MessagingCenter.Subscribe<ReceiveJobItemViewModel>(this, "NewSerialItem", (s) =>
                    {
                        Items.Add(s);
                        MessagingCenter.Unsubscribe<ReceiveJobItemViewModel>(this, "NewSerialItem");
                    });
                    // The add page is always opened with the title EDC, whatever category the
                    // tapped row has.
                    var title = "EDC";
                    var view = new DeliverySerialAdd(title) { Title = "เพิ่ม " + title };
                    await Navigation.PushAsync(view);
                }
            }
        }
        #region Event
        /// <summary>
        /// กดเพิ่มรายการที่ต้องนำกลับ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void btnAdd_Clicked(object sender, EventArgs e)
        {
            // Opens the stock picker and builds a row from its confirmation. The row is flagged
            // IsNewInsert and counted as fully received (QtyReceived equals Quantity).
            // arg.StockItemId must have a value because .Value is read. PhoneSerial copies the
            // serial only when a SIM number was given.
            var view = new AddStockItemPage(null);
            view.OnConfirm += async (se, arg) =>
            {
                var item = new ReceiveJobItemViewModel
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
                    PhoneSerial = !string.IsNullOrEmpty(arg.SimNo) ? arg.SerialNo : null
                };

                Items.Add(item);
                // Pops the picker only after the row is in Items, so the list already shows it on
                // return.
                await Navigation.PopAsync();
            };
            await Navigation.PushAsync(view);
        }
        /// <summary>
        /// กดปุ่มบันทึก Item ที่ต้องนำกลับ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void btnSave_Clicked(object sender, EventArgs e)
        {
            // Counts rows with a positive received quantity only to choose the confirmation text;
            // confirming either prompt runs Save.
            var countRecive = Items.Where(x => x.QtyReceived > 0).Count();
            bool confirm = false;
            if (countRecive > 0)
            {
                confirm = await DisplayAlert("ยืนยัน", "บันทึกอุปกรณ์ที่ต้องนำกลับ", "ตกลง", "ยกเลิก");
            }
            else
            {
                confirm = await DisplayAlert("ยืนยัน", "บันทึกข้อมูลโดยไม่มีรายการที่ต้องนำกลับ", "ตกลง", "ยกเลิก");
            }
            if (confirm)
            {
                // Save is async void and not awaited, so this handler returns at once and the
                // result arrives through OnSave.
                Save();
               

            }
        }
        /// <summary>
        /// กดรายการอุปกรณ์ที่ต้องนำกลับ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void listView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Same category id as in OnReceiveItem, used to send untouched SIM serial rows to the
            // SIM page.
            var SimCard = Guid.Parse("9CD62FC2-3E5D-461D-9037-A6703887EB82"); // Sim Card
            if (e.Item == null)
            {
                return;
            }

            var item = e.Item as ReceiveJobItemViewModel;
            var index = Items.IndexOf(item);
            var SearchItem = Items.ElementAtOrDefault(index);
            #region เพิ่มใหม่
            // Rows added on this page open an action page by category and report back Edit or
            // Delete through "ActionReceiveJobItem". An edit with QtyReceived of 0 or less is
            // refused with a message and no change.
            if (item.IsNewInsert)
            {
                var action = new ActionReceiveJobItemViewModel()
                {
                    Item = item
                };

                MessagingCenter.Subscribe<ActionReceiveJobItemViewModel>(this, "ActionReceiveJobItem", (s) =>
                {
                    MessagingCenter.Unsubscribe<ActionReceiveJobItemViewModel>(this, "ActionReceiveJobItem");
                    if (s.Action == "Edit")
                    {
                        if (s.Item.QtyReceived <= 0)
                        {
                            MessageService.Show("ไม่สามารถแก้ไขข้อมูลให้น้อยกว่าหรือเท่ากับ 0 ได้");
                            return;
                        }
                        UpdateReceiveJobItem(s.Item);
                    }
                    else if (s.Action == "Delete")
                    {
                        DeleteReceiveJobItem(s.Item);
                    }
                });

                // Serial device categories open the serial view, "SIM" opens the SIM view, and any
                // other name, including empty or null, opens the no-serial view.
                if (item.StockItemCategoryName == "EDC" || item.StockItemCategoryName == "CONTACTLESS" || item.StockItemCategoryName == "SIGNPAD" || item.StockItemCategoryName == "HUB" || item.StockItemCategoryName == "SCANNER" || item.StockItemCategoryName == "BASE")
                {
                    var view = new DeliverySerialView(action) { Title = item.StockItemCategoryName };
                    Navigation.PushAsync(view);
                }
                else if (item.StockItemCategoryName == "SIM")
                {
                    var view = new DeliverySerialSimView(action) { Title = item.StockItemCategoryName };
                    Navigation.PushAsync(view);
                }
                else
                {
                    var view = new DeliveryNoSerialView(action) { Title = item.StockItemCategoryName };
                    Navigation.PushAsync(view);
                }
            }
            #endregion
            #region มีใน list อยู่แล้ว
            else if (!item.IsNewInsert)
            {
                // Existing non-serial rows get a quantity page whose value replaces QtyReceived.
                // The message reports a shortfall or an excess, e.g. Qty 5 with 7 received reports
                // 2 over, and 5 of 5 reports neither.
                if (!item.IsSerial)//ไม่ Serial
                {
                    MessagingCenter.Subscribe<ReceiveJobItemViewModel>(this, "ReceiveItem", (s) =>
                    {
                        MessagingCenter.Unsubscribe<ReceiveJobItemViewModel>(this, "ReceiveItem");
                        // The row is matched by FTP3MelvonorId, so the received quantity lands on
                        // the row with the same id, and the first one if several share it.
                        SearchItem = Items.Where(x => x.FTP3MelvonorId == s.FTP3MelvonorId).FirstOrDefault();
                        SearchItem.QtyReceived = s.QtyReceived;
                        var text = "รับ " + item.ModelName + " แล้ว";
                        if (SearchItem.Qty > SearchItem.QtyReceived)
                        {
                            text += " ค้างรับ " + (SearchItem.Qty - SearchItem.QtyReceived).ToString() + " ชิ้น";
                        }
                        else if (SearchItem.Qty < SearchItem.QtyReceived)
                        {
                            text += " เกินรับ " + (SearchItem.QtyReceived - SearchItem.Qty).ToString() + " ชิ้น";
                        }
                        MessageService.Show(text);
                    });
                    var view = new DeliveryInputQty(item);
                    Navigation.PushAsync(view);
                }
                else if (item.IsSerial)//Serial
                {
                    // A complete serial row offers a reset. An incomplete one opens the SIM page
                    // only for SIM rows, and other incomplete serial rows get no action on tap.
                    if (item.Qty == item.QtyReceived)//ถ้าเป็น Serial และรับครบแล้วจะให้ Reset การรับ
                    {
                        ResetReceive(item);
                    }
                    else
                    {
                        if (item.StockItemCategoryId == SimCard)//ถ้าเป็น Sim Card
                        {
                            MessagingCenter.Unsubscribe<ReceiveJobItemViewModel>(this, "NewSerialSim");
                            MessagingCenter.Subscribe<ReceiveJobItemViewModel>(this, "NewSerialSim", (s) =>
                            {
                                MessagingCenter.Unsubscribe<ReceiveJobItemViewModel>(this, "NewSerialSim");

                                // The values that came back are applied to the tapped row.
                                SearchItem = Items.ElementAtOrDefault(Items.IndexOf(item));
                                SearchItem.SerialNo = s.SerialNo;
                                SearchItem.PhoneNo = s.PhoneNo;
                                SearchItem.QtyReceived = s.QtyReceived;
                            });

                            var view = new DeliverySerialSimAdd(item);
                            Navigation.PushAsync(view);
                        }
                    }
                }
            }
            #endregion
            ((ListView)sender).SelectedItem = null;
        }
        #endregion
        #region ฟังก์ชั่น
        // Edit Item
        private void UpdateReceiveJobItem(ReceiveJobItemViewModel item)
        {
            // Copies the edited values onto the row found by reference. Serial rows take serial,
            // and phone when the category is "SIM", but keep their quantity. Non-serial rows take
            // only the quantity.
            var index = Items.IndexOf(item);
            var data = Items.ElementAtOrDefault(index);

            data.ModelName = item.ModelName;
            data.PartNo = item.PartNo;

            if (data.IsSerial)
            {
                data.SerialNo = item.SerialNo;
                if (data.StockItemCategoryName == "SIM")
                {
                    data.PhoneNo = item.PhoneNo;
                }
            }
            else
            {
                data.QtyReceived = item.QtyReceived;
            }
            // Begin and end refresh make the list redraw after the in-place property changes.
            listView.BeginRefresh();
            listView.EndRefresh();
        }
        // Delete
        private void DeleteReceiveJobItem(ReceiveJobItemViewModel item)
        {
            // Removal is by the item's equality; an item not in the collection leaves the list
            // unchanged.
            Items.Remove(item);
            listView.BeginRefresh();
            listView.EndRefresh();
        }
        // Reset Receive
        private async void ResetReceive(ReceiveJobItemViewModel item)
        {
            // After confirmation the row drops to 0 received, so the next tap on a serial row
            // takes the incomplete path again.
            if (await DisplayAlert("แจ้งเตือน", "คุณต้องการยกเลิกการรับของรายการนี้ใช่หรือไม่", "ตกลง", "ยกเลิก"))
            {
                var index = Items.IndexOf(item);
                var data = Items.ElementAtOrDefault(index);
                if (data != null)
                {
                    data.QtyReceived = 0;
                    await DisplayAlert("แจ้งเตือน", item.ModelName + " รับ 0 ชิ้น", "ตกลง");
                }
            }
        }
        // Input Serial
        public async System.Threading.Tasks.Task<string> InputSerial()
        {
            // Turns the choice of scanning, typing on another page, or cancelling into one
            // awaitable string.
            var tcs = new System.Threading.Tasks.TaskCompletionSource<string>();

            var action = await DisplayActionSheet("เลือกวิธีการกรอกข้อมูล Serial No", "ยกเลิก", "ตกลง", "Scan", "กรอกข้อมูล Serial No");
            if (action == "Scan")
            {
                var barcode = new BarcodeService();
                // The scanner's result is returned as is, so an empty or null scan goes back to
                // the caller, which ignores empty values.
                var result = await barcode.Scan(true);
                tcs.SetResult(result);

            }
            else if (action == "กรอกข้อมูล Serial No")
            {
                MessagingCenter.Subscribe<string>(this, "InputSerialNo", async (s) =>
                {
                    // Unsubscribes before completing, so a second message cannot try to set the
                    // result again.
                    MessagingCenter.Unsubscribe<string>(this, "InputSerialNo");
                    tcs.SetResult(s);
                    // Popping the input page also raises its Disappearing handler below.
                    await Navigation.PopAsync();
                });

                var view = new Item.SerializeItemInput() { Title = "กรอกข้อมูล Serial" };
                view.Disappearing += (o, a) =>
                {
                    MessagingCenter.Unsubscribe<string>(this, "InputSerialNo");
                    // TrySetResult is used because after a submitted serial the result is already
                    // set, and a second SetResult would throw; on a plain back navigation it
                    // completes with null.
                    tcs.TrySetResult(null);
                };
                await Navigation.PushAsync(view);
            }
            else
            {
                // Reached for the cancel and OK buttons of the sheet, or when it is dismissed, and
                // returns null.
                tcs.SetResult(null);
            }
            // Completes only after a value is set: Scan sets it right away, manual entry sets it
            // when the "InputSerialNo" message arrives. If the sheet is dismissed with "ยกเลิก" or
            // "ตกลง", or the input page is left without a serial, the result is null.
            return await tcs.Task;
        }
        #endregion
    }
}

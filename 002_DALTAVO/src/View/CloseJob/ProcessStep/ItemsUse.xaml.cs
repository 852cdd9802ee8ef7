/*
 * A Xamarin.Forms page that shows the items used on one outbound request, lets the user count them
 * as received, add or edit rows, and post the list back. The Guid constructor binds listView to
 * Items and loads rows through CloseJobService.ReadUsedItem. Taps and row buttons then change
 * QtyReceived, SerialNo and the contents of Items in place. Several flows take data back from
 * pushed pages through MessagingCenter subscriptions that remove themselves on their first
 * message. btnSave_Clicked checks the list and asks for confirmation, then Save writes Items with
 * WriteUsedAsset and reports the outcome to OnSave subscribers through EventSave.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using DALTAVO.Helper.UI;
using DALTAVO.Model;
using DALTAVO.Models.Inventory;
using DALTAVO.Pages.Delivery;
using DALTAVO.Services;
using DALTAVO.View.Item;
using DALTAVO.ViewModel;
using DALTAVO.Views.Inventory;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALTAVO.View.CloseJob.ProcessStep
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ItemsUse : ContentPage
    {
        /// <summary>
        /// Raises OnSave; the null-conditional call covers the event having no handlers.
        /// </summary>
        protected virtual void EventSave(SaveResultEventArgs<List<ReceiveJobItemViewModel>> e)
        {
            OnSave?.Invoke(this, e);
        }

        /// <summary>
        /// Id of the outbound request whose items are read, written and validated. Only the Guid
        /// constructor sets it, so it stays Guid.Empty after the bool constructor.
        /// </summary>
        Guid _outboundRequestId;
        /// <summary>
        /// Collects one line for each serial that OnReceiveSerial could not match, each line added
        /// once, and is copied into txtReason.
        /// </summary>
        private string remark = string.Empty;

        /// <summary>
        /// Starting with an empty handler makes subscribers optional.
        /// </summary>
        public event EventHandler<SaveResultEventArgs<List<ReceiveJobItemViewModel>>> OnSave =
            (e, g) =>
            {
            };

        /// <summary>
        /// Backing list for listView, so Add and Remove show up in the list. Many handlers find a
        /// row again with IndexOf followed by ElementAtOrDefault, which gives null for an item not
        /// in this list.
        /// </summary>
        private ObservableCollection<ReceiveJobItemViewModel> Items =
            new ObservableCollection<ReceiveJobItemViewModel>();

        /// <summary>
        /// Builds the XAML only: listView is not bound to Items and nothing is loaded.
        /// </summary>
        public ItemsUse(bool forExternal)
        {
            InitializeComponent();
        }


        public ItemsUse(Guid OutboundRequestId)
        {
            InitializeComponent();
            // ItemsSource is set before SetItems runs, so rows appear as the asynchronous load
            // adds them.
            listView.ItemsSource = Items;
            _outboundRequestId = OutboundRequestId;

            // SetItems is async void, so the constructor returns before the data arrives, and an
            // exception inside it is not seen here.
            SetItems();
        }

        /// <summary>
        /// Returning true consumes the hardware back button, so the page can be left only through
        /// the app's own navigation.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }

        /// <summary>
        /// Appends the rows returned by ReadUsedItem for _outboundRequestId. When the status is not
        /// OK, nothing is added. Because rows are appended rather than replaced, a second call
        /// duplicates them.
        /// </summary>
        public async void SetItems()
        {
            // The indicator is disposed after the service, so it covers the whole request.
            using (var indicator = new WorkingIndicator())
            {
                using (var service = new Services.CloseJobService())
                {
                    indicator.Show("กำลังอ่านข้อมูลอุปกรณ์ที่ใช้");
                    var result = await service.ReadUsedItem(App.Token, _outboundRequestId);
                    if (result.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        var items = await result.Parse<List<ReceiveJobItemViewModel>>();
                        foreach (var i in items)
                        {
                            Items.Add(i);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Posts every row in Items and reports the result through EventSave. Data is set only on
        /// success, so handlers of a failure get Data at its default.
        /// </summary>
        public async void Save()
        {
            var saveResult = new SaveResultEventArgs<List<ReceiveJobItemViewModel>>();
            using (var indicator = new WorkingIndicator())
            {
                indicator.Show("กำลังบันทึกอุปกรณ์ที่ใช้");
                var service = new Services.CloseJobService();
                var result = await service.WriteUsedAsset(
                    App.Token,
                    _outboundRequestId,
                    Items.ToList()
                );
                // There are two failure levels. A non-OK status uses the transport message, while
                // an OK reply whose Result is false uses the server message. Each falls back to a
                // fixed text when its message is null.
                if (result.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var r = await result.Parse<MobileResultModel>();
                    if (r.Result)
                    {
                        indicator.SetMessage(r.Message ?? "บันทึกสำเร็จ");
                        saveResult.IsSuccess = true;
                        // ToList gives handlers a separate list, but the row objects are still
                        // shared with Items.
                        saveResult.Data = Items.ToList();
                    }
                    else
                    {
                        saveResult.IsSuccess = false;
                        indicator.SetError(r.Message ?? "ไม่สามารถบันทึกได้");
                    }
                }
                else
                {
                    saveResult.IsSuccess = false;
                    indicator.SetError(result.Message ?? "การเชื่อมต่อผิดพลาด");
                }
            }
            // This runs after the using block, so the indicator is already disposed when handlers
            // run, on success and failure alike.
            EventSave(saveResult);
        }

        /// <summary>
        /// The row's button carries its row item in CommandParameter.
        /// </summary>
        private void Received_Handler(object sender, EventArgs e)
        {
            var item = (sender as Button).CommandParameter as ReceiveJobItemViewModel;
            OnReceiveItem(item);
        }

        /// <summary>
        /// Handles one receive press, chosen by IsScanRequire, IsSerial and IsNewInsert. For
        /// scan-required serial rows, InputSerial asks for a serial. A row with no SerialNo takes
        /// that serial and counts one more unit. A row that already has a serial sends it to
        /// OnReceiveSerial for matching. Non-scan rows that are not new count one unit when they
        /// are non-serial, or when they are serial with the category id in Sim. Every other
        /// combination does nothing.
        /// </summary>
        private async void OnReceiveItem(ReceiveJobItemViewModel item)
        {
            // Fixed category id that is compared with StockItemCategoryId below;
            // listView_ItemTapped parses the same value.
            var Sim = Guid.Parse("9CD62FC2-3E5D-461D-9037-A6703887EB82");

            ReceiveJobItemViewModel Searchitem = null;
            #region receive scan serial require
            // This branch and the next differ only in IsNewInsert and run the same steps.
            if (item.IsScanRequire && item.IsSerial && item.IsNewInsert == false)
            {
                if (string.IsNullOrEmpty(item.SerialNo))
                {
                    var serial = await InputSerial();
                    if (!string.IsNullOrEmpty(serial))
                    {
                        // The row is looked up again. If item has been removed from Items, the
                        // index is -1, Searchitem is null, and the entered serial is dropped.
                        var vindex = Items.IndexOf(item);
                        Searchitem = Items.ElementAtOrDefault(vindex);
                        if (Searchitem != null)
                        {
                            // SerialNo is written before the limit check, so a row that is already
                            // full still takes the new serial.
                            Searchitem.SerialNo = serial;

                            if (Searchitem.QtyReceived == Searchitem.Qty)
                            {
                                #region limit alert
                                await DisplayAlert(
                                    "แจ้งเตือน",
                                    Searchitem.ModelName + " รับครบแล้ว",
                                    "ตกลง"
                                );
                                #endregion
                            }
                            else
                            {
                                // For example, with Qty 3 and QtyReceived 1, the row becomes 2 and
                                // the message reports 1 still outstanding.
                                Searchitem.QtyReceived = Searchitem.QtyReceived + 1;
                                #region alert
                                var myalert = "รับ " + Searchitem.ModelName + " แล้ว";
                                // The outstanding count is added only while Qty and QtyReceived
                                // differ, so the last unit gives the plain message.
                                if (Searchitem.Qty != Searchitem.QtyReceived)
                                {
                                    myalert =
                                        myalert
                                        + " ค้างรับ "
                                        + (Searchitem.Qty - Searchitem.QtyReceived).ToString()
                                        + " ชิ้น";
                                }

                                MessageService.Show(myalert);
                                #endregion
                            }
                        }
                    }
                }
                else
                {
                    // The row already has a serial, so the entered value must equal it;
                    // OnReceiveSerial handles both a match and a mismatch.
                    var serial = await InputSerial();
                    if (!string.IsNullOrEmpty(serial))
                    {
                        OnReceiveSerial(item, serial);
                    }
                }
            }
            else if (
                item.IsScanRequire
                && item.IsSerial
                && item.IsNewInsert == true
            )
            {
                if (string.IsNullOrEmpty(item.SerialNo))
                {
                    var serial = await InputSerial();
                    if (!string.IsNullOrEmpty(serial))
                    {
                        var vindex = Items.IndexOf(item);
                        Searchitem = Items.ElementAtOrDefault(vindex);
                        if (Searchitem != null)
                        {
                            Searchitem.SerialNo = serial;
                            if (Searchitem.QtyReceived == Searchitem.Qty)
                            {
                                #region limit alert
                                await DisplayAlert(
                                    "แจ้งเตือน",
                                    Searchitem.ModelName + " รับครบแล้ว",
                                    "ตกลง"
                                );
                                #endregion
                            }
                            else
                            {
                                Searchitem.QtyReceived = Searchitem.QtyReceived + 1;
                                #region alert
                                var myalert = "รับ " + Searchitem.ModelName + " แล้ว";
                                if (Searchitem.Qty != Searchitem.QtyReceived)
                                {
                                    myalert =
                                        myalert
                                        + " ค้างรับ "
                                        + (Searchitem.Qty - Searchitem.QtyReceived).ToString()
                                        + " ชิ้น";
                                }

                                MessageService.Show(myalert);
                                #endregion
                            }
                        }
                    }
                }
                else
                {
                    var serial = await InputSerial();
                    if (!string.IsNullOrEmpty(serial))
                    {
                        OnReceiveSerial(item, serial);
                    }
                }
            }
            #endregion

            #region recieve serial no require
            // This if and the else if after the #endregion form one chain, so the non-serial
            // branch is checked only when this one does not match. The >= test means a row at or
            // above Qty is never raised.
            if (!item.IsScanRequire 
                && item.IsSerial 
                && item.IsNewInsert == false
                && item.StockItemCategoryId == Sim)
            {
                var index = Items.IndexOf(item);
                Searchitem = Items.ElementAtOrDefault(index);

                if (Searchitem.QtyReceived >= Searchitem.Qty)
                {
                    #region limit alert
                    await DisplayAlert(
                        "แจ้งเตือน",
                        Searchitem.ModelName + " ครบแล้ว",
                        "ตกลง"
                    );
                    #endregion
                }
                else
                {
                    Searchitem.QtyReceived = Searchitem.QtyReceived + 1;
                    #region alert
                    var myalert = "รับ " + item.ModelName + " แล้ว";
                    if (Searchitem.Qty != Searchitem.QtyReceived)
                    {
                        myalert =
                            myalert
                            + " ค้างรับ "
                            + (Searchitem.Qty - Searchitem.QtyReceived).ToString()
                            + " ชิ้น";
                    }

                    MessageService.Show(myalert);
                    #endregion
                }
            }
            #endregion

            #region receive no serial require
            else if (!item.IsScanRequire 
                    && !item.IsSerial 
                    && item.IsNewInsert == false
            )
            {
                // For an existing non-serial row, each press adds one unit up to Qty. With Qty 2
                // and QtyReceived 2, only the alert is shown.
                var index = Items.IndexOf(item);
                Searchitem = Items.ElementAtOrDefault(index);

                if (Searchitem.QtyReceived >= Searchitem.Qty)
                {
                    #region limit alert
                    await DisplayAlert(
                        "แจ้งเตือน",
                        Searchitem.ModelName + " รับครบแล้ว",
                        "ตกลง"
                    );
                    #endregion
                }
                else
                {
                    Searchitem.QtyReceived = Searchitem.QtyReceived + 1;
                    #region alert
                    var myalert = "รับ " + item.ModelName + " แล้ว";
                    if (Searchitem.Qty != Searchitem.QtyReceived)
                    {
                        myalert =
                            myalert
                            + " ค้างรับ "
                            + (Searchitem.Qty - Searchitem.QtyReceived).ToString()
                            + " ชิ้น";
                    }

                    MessageService.Show(myalert);
                    #endregion
                }
            }
            #endregion

        }

        /// <summary>
        /// Matches the serial only against the tapped row. On a match it counts one more unit up to
        /// Qty. Otherwise it records the serial in remark and txtReason and asks whether to add it.
        /// If the user agrees, it waits for "NewSerialItem" from DeliverySerialAdd and adds the
        /// returned item only when SerialValidation reports no ERROR.
        /// </summary>
        private async void OnReceiveSerial(
            ReceiveJobItemViewModel item,
            string serial
        )
        {
            var index = Items.IndexOf(item);
            var searchView = Items.ElementAtOrDefault(index);

            // The ?. sends a row that is no longer in Items down the not-found path. String ==
            // here is an ordinal, case-sensitive comparison.
            var SerialItem =
                searchView?.SerialNo == serial ? searchView : null;
            if (SerialItem != null)
            {
                if (SerialItem.QtyReceived == SerialItem.Qty)
                {
                    #region limit alert
                    await DisplayAlert(
                        "แจ้งเตือน",
                        SerialItem.ModelName + " รับครบแล้ว",
                        "ตกลง"
                    );
                    #endregion
                }
                else
                {
                    SerialItem.QtyReceived = SerialItem.QtyReceived + 1;
                    #region alert
                    var myalert = "รับ " + SerialItem.ModelName + " แล้ว";
                    if (SerialItem.Qty != SerialItem.QtyReceived)
                    {
                        myalert =
                            myalert
                            + " ค้างรับ "
                            + (SerialItem.Qty - SerialItem.QtyReceived).ToString()
                            + " ชิ้น";
                    }

                    MessageService.Show(myalert);
                    #endregion
                }
            }
            else
            {
                var euitem = "ไม่พบ Serial " + serial + Environment.NewLine;
                // The Contains check keeps each missing serial in remark once, however many times
                // it is entered.
                if (!remark.Contains(euitem))
                    remark += euitem;

                txtReason.Text = remark;

                #region alert
                var popup = await DisplayAlert(
                    "แจ้งเตือน",
                    "ไม่พบ Serial " + serial + " ต้องการเพิ่มในรายการรับหรือไม่",
                    "ตกลง",
                    "ยกเลิก"
                );
                if (popup)
                {
                    // The handler unsubscribes on its first message, so one add page contributes
                    // at most one item.
                    MessagingCenter.Subscribe<ReceiveJobItemViewModel>(
                        this,
                        "NewSerialItem",
                        async s =>
                        {
                            MessagingCenter.Unsubscribe<
                                ReceiveJobItemViewModel
                            >(this, "NewSerialItem");

                            // Validation uses the fixed type "edc" and an empty phone whatever the
                            // returned item holds, and a failure only shows the error; the item is
                            // not added.
                            var validation =
                                await SerialValidation(
                                    _outboundRequestId,
                                    "edc",
                                    s.SerialNo,
                                    ""
                                );

                            if (
                                string.IsNullOrEmpty(validation.ERROR)
                            )
                            {
                                Items.Add(s);
                            }
                        }
                    );
                    #region navigate to add new page
                    // The add page is opened with the category text "EDC", which also makes its
                    // title.
                    string _mycategoryType = "EDC";
                    var pageAdd = new DeliverySerialAdd(_mycategoryType)
                    {
                        Title = "เพิ่ม " + _mycategoryType
                    };
                    await Navigation.PushAsync(pageAdd);
                    #endregion
                }
                #endregion
            }
        }

        /// <summary>
        /// Runs ValidationHelper.SerialValidation behind an indicator. Exceptions from the helper
        /// become a result whose ERROR holds the message, so callers only need to test ERROR for
        /// null or empty. Any error is also shown on the indicator.
        /// </summary>
        private async Task<SerialValidationViewModel> SerialValidation(
            Guid outboundRequestId,
            string type,
            string serial,
            string phone
        )
        {
            // The indicator is disposed when the method returns, after any SetError call.
            using (var indicator = new WorkingIndicator())
            {
                indicator.Show("กำลังตรวจสอบ Serial Number");
                try
                {
                    var helper = new Helper.ValidationHelper();

                    var validation = await helper.SerialValidation(
                        outboundRequestId,
                        type,
                        serial,
                        phone
                    );

                    if (!string.IsNullOrEmpty(validation.ERROR))
                    {
                        indicator.SetError(validation.ERROR);
                    }

                    return validation;
                }
                catch (Exception err)
                {
                    indicator.SetError(err.Message);
                    return new SerialValidationViewModel
                    {
                        ERROR = err.Message
                    };
                }
            }

        }


        /// <summary>
        /// Opens AddStockItemPage. On confirm it builds a row marked IsNewInsert with QtyReceived
        /// equal to Quantity, so the row counts as fully received. StockItemId.Value requires the
        /// confirm data to carry a stock item id. PhoneSerial repeats SerialNo only when a SimNo is
        /// given.
        /// </summary>
        private async void btnAdd_Clicked(object sender, EventArgs e)
        {
            var page = new AddStockItemPage(null);
            page.OnConfirm +=
                async (se, arg) =>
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
                        PhoneSerial = string.IsNullOrEmpty(arg.SimNo) ? null : arg.SerialNo,
                        IsSerial = arg.IsSerial
                    };

                    // Serial rows join Items only after validation passes, and non-serial rows are
                    // always added.
                    if(item.IsSerial)
                    {
                        // The category name from the add page is the validation type, and SimNo is
                        // the phone.
                        var validation = await SerialValidation( _outboundRequestId, arg.CategoryName, arg.SerialNo, arg.SimNo);

                        if (string.IsNullOrEmpty(validation.ERROR))
                        {
                            Items.Add(item);
                        }
                    }
                    else
                    {
                        Items.Add(item);
                    }

                    

                    // The add page is popped whether or not the row was added, so a row that fails
                    // validation is dropped and the user is back on this list.
                    await Navigation.PopAsync();
                };
            await Navigation.PushAsync(page);
        }

        /// <summary>
        /// Checks the list and asks for confirmation before Save. It counts rows that are EDC by
        /// name or by the type_edc id and are fully received, and more than one stops the save. For
        /// example, two EDC rows at Qty 1 and QtyReceived 1 give 2 and are blocked, while one full
        /// row and one at 0 give 1 and pass.
        /// </summary>
        private async void btnSave_Clicked(object sender, EventArgs e)
        {
            var type_edc = Guid.Parse("BE56E08F-6DA7-4636-9F3D-2F19A0E38054");

            var q_mycategory =
                Items
                    .Where(x =>
                    (x.StockItemCategoryName == "EDC" || x.StockItemCategoryId == type_edc)
                        && x.Qty == x.QtyReceived
                    )
                    .Count();

            // q_receive only chooses the confirmation text; a list with nothing received can still
            // be saved.
            var q_receive = Items.Where(x => x.QtyReceived > 0).Count();

            if (q_mycategory > 1)
            {
                await DisplayAlert(
                    "แจ้งเตือน",
                    "ไม่สามารถใช้ EDC ได้มากกว่า 1 ได้",
                    "ตกลง"
                );
                return;
            }

            var action = false;
            if (q_receive > 0)
            {
                action = await DisplayAlert(
                    "ยืนยัน",
                    "บันทึกอุปกรณ์ที่ใช้",
                    "ตกลง",
                    "ยกเลิก"
                );
            }
            else
            {
                action = await DisplayAlert(
                    "ยืนยัน",
                    "บันทึกข้อมูลโดยไม่มีรายการที่ใช้",
                    "ตกลง",
                    "ยกเลิก"
                );
            }

            if (action)
            {
                // Save is async void, so this handler returns before the write ends; the outcome
                // arrives only through OnSave.
                Save();
            }
        }

        /// <summary>
        /// Routes a tapped row. New rows open a page chosen by StockItemCategoryName and wait for
        /// "ActionReceiveJobItem" to edit or delete the row. Existing non-serial rows open
        /// DeliveryInputQty and take back a QtyReceived through "ReceiveItem". Existing serial rows
        /// are offered a reset when full. Otherwise, only rows whose category id equals Sim open
        /// DeliverySerialSimAdd, and other serial rows do nothing.
        /// </summary>
        private void listView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var Sim = Guid.Parse("9CD62FC2-3E5D-461D-9037-A6703887EB82");

            // A null item can come from clearing SelectedItem below, which can raise the event
            // again.
            if (e.Item == null)
                return;

            var item = e.Item as ReceiveJobItemViewModel;
            // SearchItem is the same object as item when item is in Items, and null when it is
            // not.
            var index = Items.IndexOf(item);
            var SearchItem = Items.ElementAtOrDefault(index);
            if (item.IsNewInsert == true)
            {
                var viewmodel = new ActionReceiveJobItemViewModel
                {
                    Item = item,
                };
                // The handler unsubscribes on its first message, so one opened page applies one
                // action.
                MessagingCenter.Subscribe<ActionReceiveJobItemViewModel>(
                    this,
                    "ActionReceiveJobItem",
                    async s =>
                    {
                        MessagingCenter.Unsubscribe<ActionReceiveJobItemViewModel>(
                            this,
                            "ActionReceiveJobItem"
                        );

                        if (s.Action == "Edit")
                        {
                            // The edit is kept whatever the following validation returns; a
                            // failure only shows on the indicator.
                            UpdateReceiveJobItem(s.Item);

                            var validation = await SerialValidation(
                                    _outboundRequestId,
                                    s.Item.StockItemCategoryName,
                                    s.Item.SerialNo,
                                    s.Item.PhoneNo);
                        }
                        else if (s.Action == "Delete")
                        {
                            DeleteReceiveJobItem(s.Item);
                        }
                    }
                );
                #region navigate to add new page
                // The listed category names use DeliverySerialView, "SIM" uses the SIM view, and
                // any other name, including a null one, uses DeliveryNoSerialView.
                if (item.StockItemCategoryName == "EDC"
                    || item.StockItemCategoryName == "CONTACTLESS"
                    || item.StockItemCategoryName == "SIGNPAD"
                    || item.StockItemCategoryName == "HUB"
                    || item.StockItemCategoryName == "SCANNER"
                    || item.StockItemCategoryName == "BSS"
                    || item.StockItemCategoryName == "BASE")
                {
                    DeliverySerialView page =
                   new DeliverySerialView(viewmodel)
                   {
                       Title = item.StockItemCategoryName
                   };
                    Navigation.PushAsync(page);
                }
                else if (item.StockItemCategoryName == "SIM")
                {
                    DeliverySerialSimView page =
                           new DeliverySerialSimView(viewmodel)
                           {
                               Title = item.StockItemCategoryName
                           };
                    Navigation.PushAsync(page);
                }
                else
                {
                    DeliveryNoSerialView page =
                           new DeliveryNoSerialView(viewmodel)
                           {
                               Title = item.StockItemCategoryName
                           };
                    Navigation.PushAsync(page);
                }

                #endregion
            }
            else if (item.IsNewInsert == false )
            {
                if(item.IsSerial == false)
                {
                    // Unsubscribing before subscribing leaves a single "ReceiveItem" handler even
                    // when an earlier quantity page was left without sending.
                    MessagingCenter.Unsubscribe<ReceiveJobItemViewModel>(this, "ReceiveItem");
                    MessagingCenter.Subscribe<
                        ReceiveJobItemViewModel
                    >(
                        this,
                        "ReceiveItem",
                        s =>
                        {
                            MessagingCenter.Unsubscribe<
                                ReceiveJobItemViewModel
                            >(this, "ReceiveItem");
                            // Unlike the receive button, this path accepts any count. The message
                            // shows the outstanding amount when below Qty and the excess when
                            // above. For example, Qty 5 with 7 received reports 2 extra.
                            SearchItem.QtyReceived = s.QtyReceived;
                            #region alert
                            var myalert = "รับ " + item.ModelName + " แล้ว";
                            if (SearchItem.Qty > SearchItem.QtyReceived)
                            {
                                myalert =
                                    myalert
                                    + " ค้างรับ "
                                    + (SearchItem.Qty - SearchItem.QtyReceived).ToString()
                                    + " ชิ้น";
                            }
                            else if (SearchItem.Qty < SearchItem.QtyReceived)
                            {
                                myalert =
                                    myalert
                                    + " เกินรับ "
                                    + (SearchItem.QtyReceived - SearchItem.Qty).ToString()
                                    + " ชิ้น";
                            }
                            MessageService.Show(myalert);
                            #endregion
                        }
                    );
                    DeliveryInputQty page = new DeliveryInputQty(item);
                    Navigation.PushAsync(page);
                    
                }
                else if (item.IsSerial == true)
                {
                    // A fully received serial row is not reopened; it is offered a reset to zero
                    // instead.
                    if(item.Qty == item.QtyReceived)
                    {
                        ResetReceive(item);
                    }
                    else 
                    {
                        if (item.StockItemCategoryId == Sim)
                        {
                            // The same unsubscribe-then-subscribe pattern keeps one "NewSerialSim"
                            // handler.
                            MessagingCenter.Unsubscribe<ReceiveJobItemViewModel>(this, "NewSerialSim");
                            MessagingCenter.Subscribe<
                               ReceiveJobItemViewModel
                           >(
                               this,
                               "NewSerialSim",
                               s =>
                               {
                                   MessagingCenter.Unsubscribe<
                                       ReceiveJobItemViewModel
                                   >(this, "NewSerialSim");

                                   // The SIM page returns serial, phone and count together, and
                                   // all three overwrite the row.
                                   SearchItem.SerialNo = s.SerialNo;
                                   SearchItem.PhoneNo = s.PhoneNo;
                                   SearchItem.QtyReceived = s.QtyReceived;
                               }
                           );

                            DeliverySerialSimAdd page =
                                new DeliverySerialSimAdd(item);
                            Navigation.PushAsync(page);
                        }
                    }

                }
            }

            ((ListView)sender).SelectedItem = null;
        }

        /// <summary>
        /// Copies values from an edit page onto the matching row. ModelName and PartNo are always
        /// copied. SerialNo is copied for serial rows, and PhoneNo only when the category name is
        /// "SIM". QtyReceived is copied only for non-serial rows. The BeginRefresh and EndRefresh
        /// pair asks the list to redraw after these in-place changes.
        /// </summary>
        private void UpdateReceiveJobItem(ReceiveJobItemViewModel item)
        {
            var index = Items.IndexOf(item);
            var searchView = Items.ElementAtOrDefault(index);
            searchView.ModelName = item.ModelName;
            searchView.PartNo = item.PartNo;

            if (searchView.IsSerial)
            {
                searchView.SerialNo = item.SerialNo;
                if (searchView.StockItemCategoryName == "SIM")
                {
                    searchView.PhoneNo = item.PhoneNo;
                }
            }
            else
            {
                searchView.QtyReceived = item.QtyReceived;
            }

            listView.BeginRefresh();
            listView.EndRefresh();
        }

        /// <summary>
        /// Removing from the observable list updates the view; an item not in the list leaves Items
        /// unchanged.
        /// </summary>
        private void DeleteReceiveJobItem(ReceiveJobItemViewModel item)
        {
            Items.Remove(item);

            listView.BeginRefresh();
            listView.EndRefresh();
        }

        /// <summary>
        /// After confirmation, sets QtyReceived of the matching row to 0 and tells the user.
        /// SerialNo and the other fields stay as they are.
        /// </summary>
        private async void ResetReceive(ReceiveJobItemViewModel item)
        {
            if (
                await DisplayAlert(
                    "แจ้งเตือน",
                    "คุณต้องการยกเลิกการรับของรายการนี้ใช่หรือไม่",
                    "ตกลง",
                    "ยกเลิก"
                )
            )
            {
                var index = Items.IndexOf(item);
                var SearchItem = Items.ElementAtOrDefault(index);
                if (SearchItem != null)
                {
                    SearchItem.QtyReceived = 0;
                    await DisplayAlert(
                        "แจ้งเตือน",
                        item.ModelName + " รับ 0 ชิ้น",
                        "ตกลง"
                    );
                }
            }
        }

        /// <summary>
        /// Asks the user to choose scanning or typing and returns the serial, or null on cancel.
        /// The TaskCompletionSource lets the typed path wait for an "InputSerialNo" message sent
        /// after the input page is pushed.
        /// </summary>
        public async Task<string> InputSerial()
        {
            TaskCompletionSource<string> tcs = new TaskCompletionSource<string>();

            string result = await DisplayActionSheet(
                "เลือกวิธีการกรอกข้อมูล Serial No",
                "ยกเลิก",
                "ตกลง",
                "Scan",
                "กรอกข้อมูล Serial No"
            );

            if (result == "Scan")
            {
                var service = new BarcodeService();
                // The scan result is passed through as is; callers reject null or empty values
                // with IsNullOrEmpty.
                string ans = await service.Scan(true);

                tcs.SetResult(ans);
            }
            else if (result == "กรอกข้อมูล Serial No")
            {
                // On the message, the handler completes the task and pops the input page. That pop
                // raises Disappearing, where TrySetResult then has no effect.
                MessagingCenter.Subscribe<string>(
                    this,
                    "InputSerialNo",
                    async s =>
                    {
                        MessagingCenter.Unsubscribe<string>(
                            this,
                            "InputSerialNo"
                        );
                        tcs.SetResult(s);

                        await Navigation.PopAsync();
                    }
                );
                var inputPage = new SerializeItemInput
                {
                    Title = "กรอกข้อมูล Serial"
                };
                // Leaving the input page without sending a serial completes the task with null and
                // drops the subscription. TrySetResult avoids an exception when the message path
                // has already set the result.
                inputPage.Disappearing += (o, a) =>
                {
                    MessagingCenter.Unsubscribe<string>(this, "InputSerialNo");
                    tcs.TrySetResult(null);
                };
                await Navigation.PushAsync(inputPage);
            }
            else
            {
                // Cancelling the sheet, or any other choice, completes at once with null.
                tcs.SetResult(null);
            }

            // Completes when a scanned value or a typed serial arrives, or with null when the
            // sheet or the input page is left without one; the typed path unsubscribes first so
            // a second "InputSerialNo" message cannot set it again.
            return await tcs.Task;
        }
    }
}

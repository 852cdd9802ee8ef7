/*
 * Builds the close-job checklist page for one job. A fixed catalogue of step menu items is created
 * up front, each bound to a process-step GUID and a click action. The server's step list for the
 * job's OutboundRequestId then decides which items appear, in what order and with what text. The
 * constructor stores the job view, builds the catalogue into CloseJobControls and starts SetStep
 * without awaiting it, so the steps are filled in after the page already exists. Each catalogue
 * click handler opens a page or calls a handler method, then raises OnCheckout. DoPopAsync is the
 * shared way back and calls OnAppearing before popping.
 */
using DALTAVO.Core;
using DALTAVO.Helper.CloseJob;
using DALTAVO.Helper.UI;
using DALTAVO.Model.CloseJob;
using DALTAVO.Services;
using DALTAVO.View.CloseJob.Control;
using DALTAVO.ViewModel;
using DALTAVO.ViewModel.CloseJob;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALTAVO.View.CloseJob
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CloseJobIndex : ContentPage
    {
        /// <summary>
        /// Catalogue returned by InitControl. SetStep searches it by CloseJobProcessStepId to find
        /// the control for each non-attachment step the server returns.
        /// </summary>
        List<CloseJobMenuItemView> CloseJobControls;
        /// <summary>
        /// One field per catalogue item, so each click handler can read its own item's IsRequire,
        /// CloseJobProcessStepId or Text when it runs. SetStep may already have overwritten those
        /// values by then.
        /// </summary>
        CloseJobMenuItemView menuCustomerSignature, menuMerchantItem, menuUseItem, menuReturnItem, menuCaptureIdCard, menuCaptureInstallationSite, menuCaptureSlip, menuCaptureCheckList,
            menuCaptureMerchantLabel, menuCaptureWorksheet, menuCaptureAlipay, menuCaptureWeChat, menuCapturePOS, menuCaptureEDC, menuCaptureBluetoothPairing, menuConfirmInfo,
            menuConfirmInstallationSite, menuConfirmEmail, menuConfirmPaperWorksheet, menuRecordLocation, menuRecordSolution, writeOdometer, stepVoc;
        /// <summary>
        /// Job whose OutboundRequestId keys the step list and every upload page opened from this
        /// page.
        /// </summary>
        JobDetailViewModel _jobView;
        string _bank = null;

        #region evnet
        /// <summary>
        /// Both events start with an empty delegate, so the handlers can raise them without a null
        /// check even when no subscriber is attached.
        /// </summary>
        public event EventHandler<EventArgs> OnJobClosed = delegate { };
        public event EventHandler<EventArgs> OnCheckout = delegate { };
        #endregion

        public CloseJobIndex(JobDetailViewModel jobDetailView,string bank)
        {
            InitializeComponent();
            // Hands the job view to the shared JobInstance singleton before any menu item is
            // built.
            JobInstance.Instance.SetDetail(jobDetailView);
            _jobView = jobDetailView;
            _bank = bank;

            // Must run before SetStep, because SetStep looks controls up in CloseJobControls.
            // SetStep only reaches that lookup after its first await, but the field has to be
            // assigned by then.
            CloseJobControls = InitControl();
            Title = _jobView.JobNo;
            // SetStep is async void, so the constructor returns as soon as the service call
            // starts. Any failure is reported by an alert and a pop, not by an exception here.
            SetStep(_jobView.OutboundRequestId);

        }
       

        /// <summary>
        /// Used both after a failed step load and after an upload is saved. PopAsync removes
        /// whatever page is currently on top of the stack, which is not necessarily this one.
        /// </summary>
        public async Task<Page> DoPopAsync()
        {
            try
            {
                // OnAppearing is called directly on this page before the pop, not by the
                // navigation system.
                OnAppearing();
                return await Navigation.PopAsync();
            }
            catch
            {
                // Any exception from the pop is swallowed, and callers get null instead of the
                // removed page.
                return null;
            }            
        }

        #region initial
        /// <summary>
        /// Creates the 23 catalogue items and returns them in a fixed list order. That order does
        /// not decide the screen order, because SetStep uses the server's Ranking instead.
        /// </summary>
        public List<CloseJobMenuItemView> InitControl()
        {
            List<CloseJobMenuItemView> controls = new List<CloseJobMenuItemView>();
            #region CloseJobMenuItemView init
            // The GUID is the join key with the server's CloseJobProcessStepModel records. The
            // Text and Description set here are replaced by server values whenever SetStep shows
            // this item.
            menuCustomerSignature = new CloseJobMenuItemView
            {
                CloseJobProcessStepId = Guid.Parse("B041FF1B-9879-438E-9597-64C8151874AC"),
                Text = "ลูกค้าลงลายมือชื่อ",
                Description = "ช่างกดปุ่มนี้แล้วส่งมือถือไปให้ลูกค้าตรวจสอบรายละเอียดการรับริการก่อนลงลายมือชื่อ"
            };
            // Like every catalogue handler, this runs the step action first and then raises
            // OnCheckout with the same sender and args.
            menuCustomerSignature.OnClick += (s, e) =>
            {
                lookCustomerSignature(s, e);
                OnCheckout(s, e);
            };
            menuMerchantItem = new CloseJobMenuItemView
            {
                CloseJobProcessStepId = Guid.Parse("ECCA2285-13A1-414E-8659-EC48CBDA128D"),
                Text = "บันทีกข้อมูลอุปกรณ์ที่ติดตั้งอยู่เดิม",
                Description = "อ่านข้อมูลของเครื่องและอุปกรณ์ที่มีหมายเลขเครื่องที่ติดตั้งอยู่ที่ร้านค้าอยู่ก่อนหน้านี้"
            };
            menuMerchantItem.OnClick += (s, e) =>
            {
                recordMerchant_Item(s, e);
                OnCheckout(s, e);
            };
            menuUseItem = new CloseJobMenuItemView
            {
                CloseJobProcessStepId = Guid.Parse("D5684154-2AB3-468C-B60C-0D9179E71D89"),
                Text = "บันทึกข้อมูลอุปกรณ์ที่ใช้",
                Description = "บันทึกรายการที่ใช้ไปกับจ๊อบนี้ เพื่อเป็นการยืนยันการใช้เครืองและอุปกรณ์ต่างๆ (Use)"

            };
            menuUseItem.OnClick += (s, e) =>
            {
                UseItem_Clicked(s);
                OnCheckout(s, e);
            };
            menuReturnItem = new CloseJobMenuItemView
            {
                CloseJobProcessStepId = Guid.Parse("73DCDAF8-F349-466E-837E-E0E6B0DC9084"),
                Text = "บันทึกข้อมูลอุปกรณ์ที่นำกลับ",
                Description = "ตรวจสอบรายการที่จะต้องนำกลับเนื่องจากไม่ได้ใช้ในจ๊อบนี้ หรือเป็นเครื่องที่ไปสัปเปลี่ยนมา หรือเป็นเครื่องที่ทำการถอนจากร้านค้า เพื่อเป็นรายการที่จะต้องนำส่งกลับสต๊อกโหนดหรือส่วนกลางต่อไป"
            };
            menuReturnItem.OnClick += (s, e) =>
            {
                ReturnItem_Clicked(s);
                OnCheckout(s, e);
            };
            menuCaptureIdCard = new CloseJobMenuItemView
            {
                CloseJobProcessStepId = Guid.Parse("5661F8A7-8E28-48F6-86F9-AD50FCDCC03E"),
                Text = "ถ่ายภาพบัตรประชาชน",
                Description = "ช่างจะต้องถ่ายภาพบัตรประชาชนตามชื่อที่ธนาคารกำหนดให้ และต้องให้ร้านค้าลงนามรับรองสำเนาถูกต้องก่อนถ่ายเท่านั้น"

            };
            menuCaptureIdCard.OnClick += (s, e) =>
            {
                // IsRequire is compared with true, so an unset value counts as not required. The
                // step GUID tells the upload page which step its attachments belong to.
                var statusView = new Views.Attachments.UploadAttachment(_jobView.OutboundRequestId, menuCaptureIdCard.IsRequire == true, menuCaptureIdCard.CloseJobProcessStepId);
                // The push is not awaited, so OnCheckout fires while the page transition is still
                // in progress.
                Navigation.PushAsync(statusView);
                OnCheckout(s, e);
            };
            menuCaptureInstallationSite = new CloseJobMenuItemView
            {
                CloseJobProcessStepId = Guid.Parse("0325939F-CFDE-46F1-BE64-34BFFEF1AE28"),
                Text = "ถ่ายภาพจุดติดตั้ง",
                Description = "ช่างจะต้องถ่ายภาพจุดติดตั้งเครื่อคู่กันกับคนรับเครื่องหรือคนของร้านค้า"

            };
            menuCaptureInstallationSite.OnClick += (s, e) =>
            {
                var statusView = new Views.Attachments.UploadAttachment(_jobView.OutboundRequestId, menuCaptureInstallationSite.IsRequire == true, menuCaptureInstallationSite.CloseJobProcessStepId);
                Navigation.PushAsync(statusView);
                OnCheckout(s, e);
            };

            menuCaptureSlip = new CloseJobMenuItemView
            {
                CloseJobProcessStepId = Guid.Parse("8D47EB26-265F-4460-B910-3BB9811CCF9C"),
                Text = "ถ่ายภาพสลิปผลการทดสอบ",
                Description = "ช่างจะต้องทำการถ่ายภาพสลิปเพื่อยืนยันผลการทดสอบของจ๊อบ"

            };
            menuCaptureSlip.OnClick += (s, e) =>
            {
                // Unlike the generic capture items, the slip page is created without the request
                // id or the requirement flag.
                var statusView = new ProcessStep.UploadSlip();
                Navigation.PushAsync(statusView);
                OnCheckout(s, e);
            };
            menuCaptureCheckList = new CloseJobMenuItemView
            {
                CloseJobProcessStepId = Guid.Parse("857411C8-9C73-44AC-AD36-3DEC9CE0C74C"),
                Text = "แนบภาพแสกน Check list",
                Description = "เลือกภาพแสกนเอกสาร Check list เฉพาะลูกค้าหรือโครงการ โปรดตรวจสอบแบบฟอร์มให้ถูกต้องกับลูกค้าหรือโครงการด้วย"
            };
            // Async handler: the checklist may have to be loaded before the upload page is allowed
            // to open.
            menuCaptureCheckList.OnClick += async (s, e) =>
            {
                // An empty in-memory checklist triggers a load from local storage only, not from
                // the service.
                if (_jobView.JobChecklist.Count <= 0)
                {
                    _genericResult result = await TaskChecklistHelper.Instances.LoadLocalOnly(_jobView.OutboundRequestId);
                    // The count is read again after the load. A load that fills the job's
                    // checklist lets the flow continue; otherwise the step is blocked.
                    if (_jobView.JobChecklist.Count <= 0)
                    {
                        Page dummy = new Page();
                        // The alert is not awaited. The handler returns without opening the upload
                        // page and without raising OnCheckout.
                        DisplayAlert("แจ้งเตือน", "โปรดบันทึกผล CheckList ก่อนทำการขอถ่ายภาพ", "Ok");
                        dummy.SendBackButtonPressed();
                        return;
                    }
                }
                // Reached only when the job has at least one checklist entry.
                var statusView = new ProcessStep.UploadCheckList();
                Navigation.PushAsync(statusView);
                OnCheckout(s, e);
            };

            menuCaptureMerchantLabel = new CloseJobMenuItemView
            {
                CloseJobProcessStepId = Guid.Parse("6098B4FE-235B-4851-9B27-FB5B32AF4C8E"),
                Text = "ถ่ายภาพป้ายหน้าร้านค้า",
                Description = "ช่างจะต้องทำการถ่ายภาพด้านหน้าร้านค้าต้องติดชื่อป้ายด้วย เพื่อเป็นการยืนยันการติดตั้งร้านนั้นๆ"
            };
            menuCaptureMerchantLabel.OnClick += (s, e) =>
            {
                var statusView = new Views.Attachments.UploadAttachment(_jobView.OutboundRequestId, menuCaptureMerchantLabel.IsRequire == true, menuCaptureMerchantLabel.CloseJobProcessStepId);
                Navigation.PushAsync(statusView);
                OnCheckout(s, e);
            };

            menuCaptureWorksheet = new CloseJobMenuItemView
            {
                CloseJobProcessStepId = Guid.Parse("62A4211C-85EE-4123-88D3-5A168B894428"),
                Text = "ถ่ายภาพ Worksheet ตัวจริง",
                Description = "ภ่ายภาพเอกสาร Worksheet ตัวจริง และบันทึก"
            };
            menuCaptureWorksheet.OnClick += (s, e) =>
            {
                var statusView = new ProcessStep.UploadWorksheet(_jobView.OutboundRequestId);
                Navigation.PushAsync(statusView);
                OnCheckout(s, e);
            };
            menuCaptureAlipay = new CloseJobMenuItemView
            {
                CloseJobProcessStepId = Guid.Parse("d64eea52-8bfb-4324-a182-92c9c5dd7e2b"),
                Text = "ถ่ายภาพ EDC+Alipay+Slip",
                Description = "ถ่ายภาพเครื่อง EDC คู่กับเครื่องหมาย Alipay และสลิปที่แสดงรายละเอียด ชื่อร้านค้า TID และ MID ให้ชัดเจน"
            };
            menuCaptureAlipay.OnClick += (s, e) =>
            {
                var statusView = new Views.Attachments.UploadAttachment(_jobView.OutboundRequestId, menuCaptureAlipay.IsRequire == true, menuCaptureAlipay.CloseJobProcessStepId);
                Navigation.PushAsync(statusView);
                OnCheckout(s, e);
            };
            menuCaptureWeChat = new CloseJobMenuItemView
            {
                CloseJobProcessStepId = Guid.Parse("f2c654fc-1aed-4788-baea-33518c514cb6"),
                Text = "ถ่ายภาพ EDC+WeChat+Slip",
                Description = "ถ่ายภาพเครื่อง EDC คู่กับเครื่องหมาย WeChat และสลิปที่แสดงรายละเอียด ชื่อร้านค้า TID และ MID ให้ชัดเจน"
            };
            menuCaptureWeChat.OnClick += (s, e) =>
            {
                var statusView = new Views.Attachments.UploadAttachment(_jobView.OutboundRequestId, menuCaptureWeChat.IsRequire == true, menuCaptureWeChat.CloseJobProcessStepId);
                Navigation.PushAsync(statusView);
                OnCheckout(s, e);
            };
            menuCapturePOS = new CloseJobMenuItemView
            {
                CloseJobProcessStepId = Guid.Parse("d37641b5-ced8-4791-ae07-00384c41c644"),
                Text = "ถ่ายภาพ POS + Sticker",
                Description = "ถ่ายภาพเครื่อง POS คู่กับ Sticker ที่แสดงรายละเอียดให้ชัดเจน"
            };
            menuCapturePOS.OnClick += (s, e) =>
            {
                var statusView = new Views.Attachments.UploadAttachment(_jobView.OutboundRequestId, menuCapturePOS.IsRequire == true, menuCapturePOS.CloseJobProcessStepId);
                Navigation.PushAsync(statusView);
                OnCheckout(s, e);
            };
            menuCaptureEDC = new CloseJobMenuItemView
            {
                CloseJobProcessStepId = Guid.Parse("3eeaea8f-c5e9-43c2-b25e-3864ddbc8ca5"),
                Text = "ถ่ายภาพ Poster",
                Description = "ถ่ายภาพเครื่อง EDC ที่แสดงรายละเอียดให้ชัดเจน"
            };
            menuCaptureEDC.OnClick += (s, e) =>
            {
                var statusView = new Views.Attachments.UploadAttachment(_jobView.OutboundRequestId, menuCaptureEDC.IsRequire == true, menuCaptureEDC.CloseJobProcessStepId);
                Navigation.PushAsync(statusView);
                OnCheckout(s, e);
            };
            menuCaptureBluetoothPairing = new CloseJobMenuItemView
            {
                CloseJobProcessStepId = Guid.Parse("bb7aaf71-ac7d-460f-b370-3dc23764e15a"),
                Text = "ถ่ายภาพ EDC + สถานะ Bluetooth Pairing",
                Description = "ถ่ายภาพ EDC + หน้าจอสถานะ Bluetooth Pairing ที่แสดงรายละเอียดให้ชัดเจน"
            };
            menuCaptureBluetoothPairing.OnClick += (s, e) =>
            {
                var statusView = new Views.Attachments.UploadAttachment(_jobView.OutboundRequestId, menuCaptureBluetoothPairing.IsRequire == true, menuCaptureBluetoothPairing.CloseJobProcessStepId);
                Navigation.PushAsync(statusView);
                OnCheckout(s, e);
            };


            menuConfirmInfo = new CloseJobMenuItemView
            {
                CloseJobProcessStepId = Guid.Parse("F966D1F4-4A79-4965-95E5-2816C5A1B212"),
                Text = "ทวนข้อมูล ให้ลูกค้าทราบ",
                Description = "ช่างจะต้องทำการอ่านข้อมูลที่ปรากฏบนหน้าจอให้ลูกค้าได้ยิน และสอบถามร้านค้าว่าถูกต้องหรือไม่ก่อนทำการให้ลูกค้าลงลายมือชื่อเพื่อยืนยันว่าได้รับบริการแล้ว"
            };
            menuConfirmInfo.OnClick += (s, e) =>
            {
                // The confirm page gets the whole job view, and its OnSave is routed to
                // menuConfirmInfo_OnClick.
                var statusView = new ConfirmInfoControl(_jobView);
                statusView.OnSave += menuConfirmInfo_OnClick;
                Navigation.PushAsync(statusView);
                OnCheckout(s, e);
            };

            menuConfirmInstallationSite = new CloseJobMenuItemView
            {
                CloseJobProcessStepId = Guid.Parse("47D900CF-642C-4779-8373-654D89DC7E0D"),
                Text = "ตรวจสอบที่อยู่ที่ติดตั้งปัจจุบัน",
                Description = "ตรวจสอบข้อมูลที่อยู่จุดติดตั้งของร้านค้าว่าใช่ที่อยู่ตามที่มีอยุ่ในระบบหรือไม่ หากไม่ตรงให้บันทึกที่อยู่ใหม่"
            };
            menuConfirmInstallationSite.OnClick += (s, e) =>
            {
                // The confirm controls are wrapped in a bare ContentPage with no title and no
                // constructor arguments.
                var statusView = new ContentPage { Content = new ConfirmInstallationSiteControl() };
                Navigation.PushAsync(statusView);
                OnCheckout(s, e);
            };
            menuConfirmEmail = new CloseJobMenuItemView
            {
                CloseJobProcessStepId = Guid.Parse("57A598FF-109F-4968-A261-E8E53BB2AF8F"),
                Text = "ตรวจสอบที่อยู่อีเมล์ที่ใช้รับ Worksheet",
                Description = "ทวนอีเมล์ที่ระบบจะส่งอีเมล์สำเนา worksheet ให้แก่ร้านค้า ถ้าไม่ถูกต้องให้แก้ไขให้ถูกต้อง หรือหากร้านค้าต้องการเพิ่มให้เพิ่มอีเมล์ใหม่เข้าไปในระบบ"
            };
            menuConfirmEmail.OnClick += (s, e) =>
            {
                var statusView = new ContentPage { Content = new ConfirmMerchantEmailControl() };
                Navigation.PushAsync(statusView);
                OnCheckout(s, e);
            };
            // No Text or Description is set here. The page title pushed below uses whatever Text
            // SetStep has assigned from the server step; if SetStep has not assigned it, the
            // control's default is used.
            menuConfirmPaperWorksheet = new CloseJobMenuItemView
            {
                CloseJobProcessStepId = Guid.Parse("E6E2E2EF-ABA4-47FB-B699-50D65608E7AA")
            };
            menuConfirmPaperWorksheet.OnClick += (s, e) =>
            {
                var control = new ConfirmPaperWorksheet();
                control.OnSave += OnConfirmWorksheetPaper;
                // The title is read at click time, so it reflects the server step name that
                // SetStep has written.
                Navigation.PushAsync(new ContentPage { Title = menuConfirmPaperWorksheet.Text, Content = control });
                OnCheckout(s, e);
            };
            
            menuRecordLocation = new CloseJobMenuItemView
            {
                CloseJobProcessStepId = Guid.Parse("22B46FF1-7C51-453E-989D-94335D169007"),
                Text = "บันทึกข้อมูลตำแหน่งที่ตั้งของร้านค้า",
                Description = "ช่างจะต้องบันทึกตำแหน่งของร้านค้ากรณีติดตั้งใหม่ หากมีตำแหน่งที่ตั้งอยู่บนระบบอยู่แล้วให้ตรวจสอบและทำการแก้ไขให้ถูกต้อง กรณีข้อมูลยังไม่ถูกต้อง"
            };
            menuRecordLocation.OnClick += (s, e) =>
            {
                recordMerchant_Location(s, e);
                OnCheckout(s, e);
            };
            menuRecordSolution = new CloseJobMenuItemView
            {
                CloseJobProcessStepId = Guid.Parse("DCCC630D-5666-42F4-98D9-D1E69ABB6DE6"),
                Text = "บันทึกผลการดำเนินงาน",
                Description = "ทำการบันทึกผลการดำเนินงานของช่าง ว่าทำอะไรไปบ้าง มีข้อมูลอะไรที่ต้องการจากช่างเพื่มเติมจะปรากฏในขั้นตอนนี้ และผลการดำเนินงาน สมบูรณ์หรือไม่สมบูรณ์ เพื่อใช้ในการปิดจ๊อบต่อไป"
            };
            menuRecordSolution.OnClick += (s, e) =>
            {
                writeResolve_merchant(s, e);
                OnCheckout(s, e);
            };

            writeOdometer = new CloseJobMenuItemView
            {
                CloseJobProcessStepId = Guid.Parse("69123473-7942-41A6-8E18-D736FBCB8653"),
                Text = "บันทึกเลขไมล์",
                Description = "บันทึกเลขไมล์เริ่มต้น และ เลขไมล์สุดท้าย"
            };
            writeOdometer.OnClick += (s, e) =>
            {
                recordOdometer(s, e);
                OnCheckout(s, e);
            };

            stepVoc = new CloseJobMenuItemView
            {
                CloseJobProcessStepId = Guid.Parse("a3a8640b-328a-40d0-a745-9d895d187ba0"),
                Text = "แบบสำรวจความพึงพอใจในการให้บริการ",
                Description = "บันทึกความประสงค์การทำแบบสำรวจความพึงพอใจของลูกค้าพร้อมแสดง QR Code เพื่อให้ลูกค้าแสกนเข้าแบบฟอร์มประเมิน"
            };
            stepVoc.OnClick += (s, e) =>
            {
                showVOC(s, e);
                OnCheckout(s, e);
            };
            #endregion
            #region add item
            // All 23 items are added once each. Every GUID in ValidateControl's required list is
            // among them, so passing this list to ValidateControl returns true.
            controls.Add(menuCustomerSignature);
            controls.Add(menuMerchantItem);
            controls.Add(menuUseItem);
            controls.Add(menuReturnItem);
            controls.Add(menuCaptureIdCard);
            controls.Add(menuCaptureSlip);
            controls.Add(menuCaptureInstallationSite);
            controls.Add(menuCaptureMerchantLabel);
            controls.Add(menuCaptureCheckList);
            controls.Add(menuCaptureWorksheet);
            controls.Add(menuConfirmInfo);
            controls.Add(menuConfirmInstallationSite);
            controls.Add(menuConfirmEmail);
            controls.Add(menuConfirmPaperWorksheet);
            controls.Add(menuRecordLocation);
            controls.Add(menuRecordSolution);
            controls.Add(writeOdometer);
            controls.Add(menuCaptureAlipay);
            controls.Add(menuCaptureWeChat);
            controls.Add(menuCapturePOS);
            controls.Add(menuCaptureEDC);
            controls.Add(menuCaptureBluetoothPairing);
            controls.Add(stepVoc);
            #endregion
            // The same instances are stored in the menu fields, so a change made through either
            // path is seen by both.
            return controls;
        }

        /// <summary>
        /// Checks that a control list covers the fixed set of 15 mandatory step GUIDs. The
        /// catalogue items outside this set are the checklist, email, Alipay, WeChat, POS, EDC
        /// poster, Bluetooth pairing and VOC steps.
        /// </summary>
        public bool ValidateControl(List<CloseJobMenuItemView> src)
        {
            // Each GUID here matches one catalogue item's CloseJobProcessStepId in InitControl,
            // written out again rather than read from the fields.
            List<Guid> guids = new List<Guid>();
            guids.Add(Guid.Parse("D5684154-2AB3-468C-B60C-0D9179E71D89"));
            guids.Add(Guid.Parse("F966D1F4-4A79-4965-95E5-2816C5A1B212"));
            guids.Add(Guid.Parse("0325939F-CFDE-46F1-BE64-34BFFEF1AE28"));
            guids.Add(Guid.Parse("8D47EB26-265F-4460-B910-3BB9811CCF9C"));
            guids.Add(Guid.Parse("E6E2E2EF-ABA4-47FB-B699-50D65608E7AA"));
            guids.Add(Guid.Parse("62A4211C-85EE-4123-88D3-5A168B894428"));
            guids.Add(Guid.Parse("B041FF1B-9879-438E-9597-64C8151874AC"));
            guids.Add(Guid.Parse("47D900CF-642C-4779-8373-654D89DC7E0D"));
            guids.Add(Guid.Parse("22B46FF1-7C51-453E-989D-94335D169007"));
            guids.Add(Guid.Parse("5661F8A7-8E28-48F6-86F9-AD50FCDCC03E"));
            guids.Add(Guid.Parse("DCCC630D-5666-42F4-98D9-D1E69ABB6DE6"));
            guids.Add(Guid.Parse("69123473-7942-41A6-8E18-D736FBCB8653"));
            guids.Add(Guid.Parse("73DCDAF8-F349-466E-837E-E0E6B0DC9084"));
            guids.Add(Guid.Parse("ECCA2285-13A1-414E-8659-EC48CBDA128D"));
            guids.Add(Guid.Parse("6098B4FE-235B-4851-9B27-FB5B32AF4C8E"));

            // Only the step ids matter; the text and state of the controls are ignored.
            List<Guid> diffSrc = src.Select(x => x.CloseJobProcessStepId).ToList();
            // Except yields the distinct required GUIDs that are absent from src. For example, a
            // src without the odometer item leaves just 69123473-7942-41A6-8E18-D736FBCB8653 in
            // res.
            IEnumerable<Guid> res = guids.Except(diffSrc);
            if (res.Any())
            {
                StringBuilder str = new StringBuilder();
                foreach (Guid item in res)
                {
                    str.AppendLine("CloseJobProcessStepId "+item.ToString()+" not implement.");
                }
                // Throws one exception whose message has a line for every missing GUID, instead of
                // failing on the first one.
                throw new Exception(str.ToString());
            }
            // The method only ever returns true; a missing step is reported through the exception.
            return true;
        }
        #endregion

        #region step
       /// <summary>
       /// Returns the step list for one request, or an empty list when the service answers with any
       /// status other than OK.
       /// </summary>
       public async Task<List<CloseJobProcessStepModel>> GetStepList(Guid reqId)
        {
            
            // The using block disposes the indicator on every path, including the early returns
            // inside it.
            using (WorkingIndicator indicator = new WorkingIndicator())
            {
                indicator.Show("กำลังอ่านขั้นตอนการปิดงาน");
                CloseJobService srv = new CloseJobService();
                // The call is authenticated with App.Token, and the payload is typed as a list of
                // CloseJobProcessStepModel.
                ResponseServiceViewModel result =  await srv.ReadCloseJobProcessStepModel<List<CloseJobProcessStepModel>>(App.Token, reqId);
                if(result.Code == System.Net.HttpStatusCode.OK)
                {
                    // The as cast gives null when Data is not that list type. SetStep treats null
                    // the same as an empty list.
                    return result.Data as List<CloseJobProcessStepModel>;
                }
                else
                {
                    // The service message is shown on the indicator before the empty list is
                    // returned, so SetStep then shows its own alert as well.
                    indicator.SetError(result.Message, TextAlignment.Center);
                    return new List<CloseJobProcessStepModel>();
                }
             }
        }
        /// <summary>
        /// Fills the page container with a header and one menu item per server step, and pops the
        /// page when no steps are available.
        /// </summary>
        public async void SetStep(Guid reqId)
        {
            var stepList = await GetStepList(reqId);
            // A null list, from the cast in GetStepList, leads to the same alert and pop as an
            // empty one.
            if (stepList != null)
            {
                if(stepList.Count == 0)
                {
                    await DisplayAlert("แจ้งเตือน", "อ่านขั้นตอนปิดงานผิดพลาด กรุณาลองใหม่อีกครั้ง", "Ok");
                    // The page leaves itself once the user dismisses the alert, because nothing
                    // can be shown without steps.
                    await DoPopAsync();
                }
                else
                {
                    
                    // Ranking sets the display order. Steps with equal Ranking keep the service's
                    // order, because OrderBy is stable.
                    List <CloseJobProcessStepModel> listControl = stepList.OrderBy(x => x.Ranking).ToList();

                    #region Header
                    // The header uses the profile name of the lowest-ranked step. Indexing element
                    // 0 is safe here because the list is known to be non-empty.
                    var profileName = listControl[0].ProfileName; //Note:for display profile name on header
                    Label label = new Label { Text = profileName, FontSize = 14, FontAttributes = FontAttributes.Bold };
                    label.HorizontalOptions = LayoutOptions.CenterAndExpand;
                    label.HorizontalTextAlignment = TextAlignment.Center;
                    Label headerCheckoutStep = label;
                    container.Children.Add(headerCheckoutStep);
                    #endregion
                    // The display counter starts at 1 and is only incremented when a step is
                    // actually shown. For ranks 1, 2 and 3, where rank 2 is a non-attachment step
                    // with no catalogue match, the visible labels are "1." and "2.".
                    int i = 1;
                    foreach (var item in listControl)
                    {
                        // The lookup happens for every step but is only used on the non-attachment
                        // branch. Attachment steps never reuse a catalogue control.
                        var ui = CloseJobControls.FirstOrDefault(x => x.CloseJobProcessStepId == item.CloseJobProcessStepId);
                        // Attachment steps come entirely from server data, so a new upload step
                        // needs no catalogue entry or client change.
                        if(item.IsAttachment)
                        {
                            // Tabs, newlines and carriage returns are removed from StepName
                            // without being replaced by spaces; for example "Site\r\nPhoto"
                            // becomes "SitePhoto". TaskStatus starts as the server's IsReady.
                            var upload = new CloseJobMenuItemView {
                                CloseJobProcessStepId = item.CloseJobProcessStepId,
                                Text = $@"{(i++).ToString()}. {Regex.Replace(item.StepName, @"\t|\n|\r", "")}",
                                Description = item.Description,
                                IsRequire = item.IsRequire,
                                TaskStatus = item.IsReady
                            };
                            // Each foreach iteration gets its own item variable and upload
                            // variable, so every handler opens the page for its own step.
                            upload.OnClick += (s, e) =>
                            {
                                // The upload page is configured from the server step. Capture and
                                // browse are enabled separately, and the page shows the job's TID
                                // and MID. Unlike catalogue items, this handler does not raise
                                // OnCheckout.
                                var upView = new Views.Attachments.UploadAttachment(_jobView.OutboundRequestId, item.IsRequire == true, item.CloseJobProcessStepId)
                                {
                                    Title = item.StepName,
                                    CanCapture = item.IsCapture,
                                    CanBrowse = item.IsBrowse,
                                    Description = string.Concat("TID : ", this._jobView.TerminalId, ", MID : ", this._jobView.MerchantId)
                                };
                                // After a successful save, the step is marked done on this page
                                // before the upload page is removed.
                                upView.OnSaved += async delegate (object sender, EventArgs args)
                                {
                                    upload.TaskStatus = true;
                                    // At this point the upload page is on top of the stack, so
                                    // DoPopAsync removes it and calls OnAppearing on this page.
                                    await this.DoPopAsync();
                                };
                                Navigation.PushAsync(upView);
                            };
                            container.Children.Add(upload);
                        }
                        else
                        {
                            // A non-attachment step with no matching catalogue GUID is skipped
                            // silently and uses no number.
                            if (ui != null)
                            {
                                // The server's step name replaces the catalogue text. The same
                                // strip-and-number format is used as for attachment steps.
                                ui.Text = $@"{(i++).ToString()}. {Regex.Replace(item.StepName, @"\t|\n|\r", "")}";
                                
                                ui.Description = item.Description;
                                ui.IsRequire = item.IsRequire;
                                ui.TaskStatus = item.IsReady;
                                // Only steps returned by the server are added, so catalogue items
                                // the server does not return are never shown.
                                container.Children.Add(ui);
                            }
                        }
                    }
                    // OnAppearing is called directly once all rows are in place.
                    OnAppearing();
                }
            }
            else
            {
                // Same alert and pop as the empty-list case above.
                await DisplayAlert("แจ้งเตือน", "อ่านขั้นตอนปิดงานผิดพลาด กรุณาลองใหม่อีกครั้ง", "Ok");
                await DoPopAsync();
            }
                
        }
        #endregion
          
       
    }       
}

/*
 * Wires up the close-job checklist screen for one job. Each menu item view on the page gets a tap
 * handler that builds a capture or confirm control, wraps it in a CloseJobMenuView with a save
 * toolbar item, and pushes it. When a control raises OnSave, the matching handler passes the
 * event's SignaturePath and Path to FileUtils.SaveAsync and then pops the top page. Progress is
 * shown through each item's TaskStatus: it is set to true after an upload or save, or when an
 * attachment file exists, and cleared to null otherwise. The constructor only stores the job and
 * the read-only flag, so the menu-wiring methods must be called afterwards, and each call adds
 * another handler to the same items.
 */
namespace DALTAVO.View.CloseJob
{
    using DALTAVO.Common.Support;
    using DALTAVO.Common.Utils;
    using DALTAVO.Control;
    using DALTAVO.Helpers;
    using DALTAVO.Models;
    using DALTAVO.Models.ClosedJob;
    using DALTAVO.Model.CloseJob;
    using DALTAVO.Models.CloseJob;
    using DALTAVO.Models.CommandDelegate;
    using DALTAVO.Models.Jobs;
    using DALTAVO.Properties;
    using DALTAVO.ViewModels;
    using DALTAVO.View.CloseJob.Control;
    using DALTAVO.View.Common;
    using DALTAVO.View.CloseJob.ProcessStep;
    using DALTAVO.Views;
    using DALTAVO.Views.Attachments;
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net.Http;
    using System.Threading.Tasks;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using DALTAVO.Services.Media;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CloseJobIndex : ContentPage
    {
        /// <summary>
        /// Pops the top page off this page's navigation stack and returns it to the caller, so
        /// callers can await the transition before pushing something else.
        /// </summary>
        public async Task<Page> DoPopAsync()
        {
            return await base.Navigation.PopAsync();
        }

        /// <summary>
        /// Pushes a page onto this page's navigation stack and completes when the push finishes.
        /// The signature flow awaits it after a pop, so the two transitions run one after the
        /// other.
        /// </summary>
        public async Task DoPushAsync(Page page)
        {
            await base.Navigation.PushAsync(page);
        }

        /// <summary>
        /// Marks the page-level main menu item as complete when the given item is required. The
        /// IsRequire value is nullable, and a null value counts as not required. The method only
        /// ever sets the status to true and never clears it, so one finished required item keeps
        /// the main item marked even if others are still open.
        /// </summary>
        private void HandleCompleteTask(CloseJobMenuItemView item)
        {
            try
            {
                if (item.IsRequire.GetValueOrDefault())
                {
                    this.mainMenuItem.TaskStatus = true;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Handles the preview button of a card. A sender that is not a CloseJobMenuItemView does
        /// nothing. Otherwise a JobCard carrying only this job's OutboundRequestId is passed to
        /// PreviewWorksheet, together with the card's file path and attached request id.
        /// </summary>
        private async void item_OnPreviewButtonClick(object sender, EventArgs args)
        {
            CloseJobMenuItemView jobCard = sender as CloseJobMenuItemView;

            if (jobCard != null)
            {
                bool ret = await ViewModels.JobActivity.PreviewWorksheet(new JobCard() { OutboundRequestId = this._jobView.OutboundRequestId }, jobCard.FilePath, jobCard.AttachedRequestId);
            }
            jobCard = null;
        }


        /// <summary>
        /// Attaches a tap handler that opens the attachment upload page for reqId. Each call adds
        /// one more handler, so calling it twice for the same card pushes two pages per tap.
        /// </summary>
        private void MakeCompleteProcess(CloseJobMenuItemView jobCard, Guid reqId)
        {
            jobCard.OnItemClick += delegate (object sender, EventArgs args)
            {
                AttachedImageActivity page = new AttachedImageActivity(Settings.Default.ATTACH_OUTBOUND_REQUEST)
                {
                    Title = jobCard.Title,
                    ItemId = reqId
                };
                // A finished upload marks the page-level main item, not the tapped card. This is
                // the one difference from CloseJobIndex_ShowMachineImage.
                page.OnUploadComplate = delegate ()
                {
                    this.mainMenuItem.TaskStatus = true;
                };
                // The card is marked done as soon as it is tapped, before any upload has happened.
                jobCard.TaskStatus = true;
                base.Navigation.PushAsync(page);
            };
        }

        /// <summary>
        /// Decides whether a card is done by checking for its image on disk. The path is the
        /// attachment folder, then a slash, then the AttachedRequestId in "N" format (32 hex digits
        /// with no hyphens), then ".jpg". For example, a Guid 1a2b…-… becomes
        /// AttachmentFolder/1a2b….jpg.
        /// </summary>
        public void RefreshMenus(CloseJobMenuItemView jobCard)
        {
            try
            {
                string fullname = DALTAVO.Common.DefaultValues.FileSystem.AttachmentFolder + "/" + jobCard.AttachedRequestId.ToString("N") + ".jpg";
                // A file that exists marks the card done and may also mark the main item through
                // HandleCompleteTask. The early return keeps the null assignment below from
                // undoing this.
                if (System.IO.File.Exists(fullname))
                {
                    jobCard.TaskStatus = true;
                    this.HandleCompleteTask(jobCard);
                    return;
                }
                // Null, not false, is the "not yet done" state used here.
                jobCard.TaskStatus = null;
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Builds the page for one job. InitializeComponent runs first so the named menu item
        /// fields from the XAML exist. The job and read-only flag are kept for every page opened
        /// from here. No tap handlers are attached at this point.
        /// </summary>
        public CloseJobIndex(JobView jobView, bool isReadonly)
        {
            this.InitializeComponent();
            this._jobView = jobView;
            this._isReadonly = isReadonly;
            base.Title = jobView.Title;
        }

        /// <summary>
        /// Works the same way as MakeCompleteProcess, except that a finished upload marks the card
        /// itself rather than the main item. Nothing is awaited, so the method returns as soon as
        /// the handler is attached.
        /// </summary>
        private async void CloseJobIndex_ShowMachineImage(CloseJobMenuItemView jobCard, Guid reqId)
        {
            jobCard.OnItemClick += delegate (object sender, EventArgs args)
            {
                AttachedImageActivity page = new AttachedImageActivity(Settings.Default.ATTACH_OUTBOUND_REQUEST)
                {
                    Title = jobCard.Title,
                    ItemId = reqId
                };
                page.OnUploadComplate = delegate ()
                {
                    jobCard.TaskStatus = true;
                };
                jobCard.TaskStatus = true;
                base.Navigation.PushAsync(page);
            };
        }

        /// <summary>
        /// Attaches the tap handlers for the basic required checklist items. Each tap creates a
        /// fresh control bound to _jobView, so no state carries over between visits. The control's
        /// OnSave goes to the matching save handler below. The control is shown inside a
        /// CloseJobMenuView whose only toolbar item calls the control's Save. Most of these pushes
        /// are not awaited.
        /// </summary>
        private async void BasicsRequireMenus()
        {
            this.menuCaptureIdCard.OnItemClick += delegate (object s, EventArgs e)
            {
                CaptureIdCardControl captureIdCard = new CaptureIdCardControl(this._jobView);                
                // Subscribing before the push means the save handler is in place before the user
                // can press the toolbar button.
                captureIdCard.OnSave += this.captureIdCardOnSave;
                CloseJobMenuView closeJobMenuView = new CloseJobMenuView
                {
                    Title = this.menuCaptureIdCard.Text,
                    ToolbarItems = 
                    {
                        new ToolbarItem("บันทึก", null, delegate
                        {
                            // The toolbar item captures this tap's control instance, so a save
                            // always targets the control that is currently shown.
                            captureIdCard.Save();
                        })
                    },
                    Content = captureIdCard
                };
                base.Navigation.PushAsync(closeJobMenuView);
            };
            this.menuCaptureEDC.OnItemClick += delegate (object s, EventArgs e)
             {
                 CaptureEDCControl capture = new CaptureEDCControl(this._jobView);
                 capture.OnSave += this.captureEdcOnSave;
                 CloseJobMenuView closeJobMenuView = new CloseJobMenuView
                 {
                     Title = this.menuCaptureEDC.Text,
                     ToolbarItems = 
                    {
                        new ToolbarItem("บันทึก", null, delegate
                        {
                            capture.Save();
                        })
                    },
                     Content = capture
                 };
                 base.Navigation.PushAsync(closeJobMenuView);
             };
            this.menuCaptureBluetoothPairing.OnItemClick += delegate (object s, EventArgs e)
             {
                 CaptureBluetoothPairingControl capture = new CaptureBluetoothPairingControl(this._jobView);
                 capture.OnSave += this.CaptureBluetoothPairingControl_OnSave;
                 CloseJobMenuView closeJobMenuView = new CloseJobMenuView
                 {
                     Title = this.menuCaptureBluetoothPairing.Text,
                     ToolbarItems = 
                    {
                        new ToolbarItem("บันทึก", null, delegate
                        {
                            capture.Save();
                        })
                    },
                     Content = capture
                 };
                 base.Navigation.PushAsync(closeJobMenuView);
             };

            // The confirm-info, installation-site, merchant-email and map-location items follow
            // the same capture-and-wrap pattern as the capture items above. Only the control type
            // and its save handler differ.
            this.menuConfirmInfo.OnItemClick += delegate (object s, EventArgs e)
             {
                 ConfirmInfoControl control = new ConfirmInfoControl(this._jobView);
                 control.OnSave += InfoControl_OnSave;
                 CloseJobMenuView closeJobMenuView = new CloseJobMenuView
                 {
                     Title = this.menuConfirmInfo.Text,
                     ToolbarItems = 
                    {
                        new ToolbarItem("บันทึก", null, delegate
                        {
                            control.Save();
                        })
                    },
                     Content = control
                 };
                 base.Navigation.PushAsync(closeJobMenuView);
             };
            this.menuConfirmInstallationSite.OnItemClick += delegate (object s, EventArgs e)
             {
                 ConfirmInstallationSiteControl control = new ConfirmInstallationSiteControl(this._jobView);
                 control.OnSave += this.InstallationSiteControl_OnSave;
                 CloseJobMenuView closeJobMenuView = new CloseJobMenuView
                 {
                     Title = this.menuConfirmInstallationSite.Text,
                     ToolbarItems = 
                    {
                        new ToolbarItem("บันทึก", null, delegate
                        {
                            control.Save();
                        })
                    },
                     Content = control
                 };
                 base.Navigation.PushAsync(closeJobMenuView);
             };
            this.menuConfirmMerchantEmail.OnItemClick += delegate (object s, EventArgs e)
             {
                 ConfirmMerchantEmailControl control = new ConfirmMerchantEmailControl(this._jobView);
                 control.OnSave += this.EmailControl_OnSave;
                 CloseJobMenuView closeJobMenuView = new CloseJobMenuView
                 {
                     Title = this.menuConfirmMerchantEmail.Text,
                     ToolbarItems = 
                    {
                        new ToolbarItem("บันทึก", null, delegate
                        {
                            control.Save();
                        })
                    },
                     Content = control
                 };
                 base.Navigation.PushAsync(closeJobMenuView);
             };
            this.menuRecordMerchantMapLocation.OnItemClick += delegate (object s, EventArgs e)
             {
                 RecordMerchantLocationControl control = new RecordMerchantLocationControl(this._jobView);
                 control.OnSave += this.Control_OnSave;
                 CloseJobMenuView closeJobMenuView = new CloseJobMenuView
                 {
                     Title = this.menuRecordMerchantMapLocation.Text,
                     ToolbarItems = 
                    {
                        new ToolbarItem("บันทึก", null, delegate
                        {
                            control.Save();
                        })
                    },
                     Content = control
                 };
                 base.Navigation.PushAsync(closeJobMenuView);
             };

            // Opens the consumptions page with an empty OnSaved callback, so saving there changes
            // nothing on this page.
            this.menuCheckJobStatus.OnItemClick += delegate (object s, EventArgs e)
               {
                   CloseJobConsumptions page = new CloseJobConsumptions(this._jobView);
                   page.OnSaved = delegate ()
                   {
                   };
                   base.Navigation.PushAsync(page);
               };
            // Opens the consumable item page with no callback attached, so nothing here reacts
            // when it closes.
            this.itemAddConsume.OnItemClick += delegate (object s, EventArgs e)
             {
                 ConsumableItemPage page2 = new ConsumableItemPage(this._jobView);
                 base.Navigation.PushAsync(page2);
             };

            // The init-string page is pushed directly rather than wrapped in a CloseJobMenuView.
            // Its own OnSave event is routed back to its Save method.
            this.menuMerchantInitString.OnItemClick += delegate (object s, EventArgs e)
              {
                  DALTAVO.View.CloseJob.ProcessStep.WriteOperationResult closeJobMenuView = new DALTAVO.View.CloseJob.ProcessStep.WriteOperationResult(this._jobView);
                  closeJobMenuView.OnSave += delegate (object s1, EventArgs e1)
                  {
                      closeJobMenuView.Save();
                  };
                  base.Navigation.PushAsync(closeJobMenuView);
              };

            // The top page is popped before the signature page is pushed. The signature page
            // therefore replaces whatever is currently on top of the stack instead of stacking
            // above it. RequireJobMenus attaches the same flow again, so calling both methods
            // gives this item two handlers.
            this.menuCustomerSignature.OnItemClick += async delegate (object s, EventArgs e)
            {
                await this.DoPopAsync();
                MerchantSignPage merchantSignPage = new MerchantSignPage(this._jobView)
                {
                    Title = this.menuCustomerSignature.Text
                };
                merchantSignPage.OnSave += this.merchantSignPageOnSave;
                await this.DoPushAsync(merchantSignPage);
            };
        }



        /// <summary>
        /// The save handlers from here to CapturePOSControlOnSave share one pattern. Each passes
        /// the event's SignaturePath and Path to FileUtils.SaveAsync, then pops. The pop waits for
        /// the save, so the wrapper page stays open until the file operation finishes.
        /// </summary>
        private async void captureIdCardOnSave(object sender, MediaFileArgs e)
        {
            await DALTAVO.Common.Utils.FileUtils.SaveAsync(e.SignaturePath, e.Path);

            await DoPopAsync();
        }

        private async void captureEdcOnSave(object sender, MediaFileArgs e)
        {
            await DALTAVO.Common.Utils.FileUtils.SaveAsync(e.SignaturePath, e.Path);

            await DoPopAsync();
        }

        private async void CaptureBluetoothPairingControl_OnSave(object sender, MediaFileArgs e)
        {
            await FileUtils.SaveAsync(e.SignaturePath, e.Path);

            await DoPopAsync();
        }

        private async void InfoControl_OnSave(object sender, MediaFileArgs e)
        {
            await FileUtils.SaveAsync(e.SignaturePath, e.Path);

            await DoPopAsync();
        }

        private async void InstallationSiteControl_OnSave(object sender, MediaFileArgs e)
        {
            await FileUtils.SaveAsync(e.SignaturePath, e.Path);

            await DoPopAsync();
        }

        private async void EmailControl_OnSave(object sender, MediaFileArgs e)
        {
            await FileUtils.SaveAsync(e.SignaturePath, e.Path);

            await DoPopAsync();
        }

        private async void Control_OnSave(object sender, MediaFileArgs e)
        {            
            await FileUtils.SaveAsync(e.SignaturePath, e.Path);

            await DoPopAsync();
        }

        /// <summary>
        /// Attaches the tap handlers for the optional capture items. They use the same
        /// wrap-and-save pattern as BasicsRequireMenus. The checklist, merchant-label and
        /// paper-worksheet controls are built without the job, and some handlers await the push
        /// while others do not.
        /// </summary>
        private void AbsenceMenus()
        {
            // The odometer page is pushed directly, and its OnSave is routed back to its own Save,
            // as with the init-string page.
            this.menuMachineOdometer.OnItemClick += delegate (object s, EventArgs e)
               {
                   OdometerPage control = new OdometerPage(this._jobView);
                   control.OnSave += delegate (object s1, EventArgs e1)
                   {
                       control.Save();
                   };
                   base.Navigation.PushAsync(control);
               };
            this.menuCaptureInstallationSite.OnItemClick += delegate (object s, EventArgs e)
                {
                    CaptureInstallationSiteControl captureIdCard = new CaptureInstallationSiteControl(this._jobView);
                    // This control's saves go to captureideCardOnSave, which is separate from the
                    // ID-card handler used in BasicsRequireMenus.
                    captureIdCard.OnSave += this.captureideCardOnSave;
                    CloseJobMenuView closeJobMenuView = new CloseJobMenuView
                    {
                        Title = this.menuCaptureInstallationSite.Text,
                        ToolbarItems = 
                    {
                        new ToolbarItem("บันทึก", null, delegate
                        {
                            captureIdCard.Save();
                        })
                    },
                        Content = captureIdCard
                    };
                    base.Navigation.PushAsync(closeJobMenuView);
                };

            this.menuCaptureSlip.OnItemClick += async delegate (object s, EventArgs e)
               {
                   CaptureSlipControl captureSlip = new CaptureSlipControl(this._jobView);
                   captureSlip.OnSave += this.captureSlipOnSave;
                   CloseJobMenuView closeJobMenuView = new CloseJobMenuView
                   {
                       Title = this.menuCaptureSlip.Text,
                       ToolbarItems = 
                    {
                        new ToolbarItem("บันทึก", null, delegate
                        {
                            captureSlip.Save();
                        })
                    },
                       Content = captureSlip
                   };
                   await base.Navigation.PushAsync(closeJobMenuView);
               };
            this.menuCaptureCheckList.OnItemClick += async delegate (object s, EventArgs e)
              {
                  CaptureCheckList captureCheckList = new CaptureCheckList();
                  captureCheckList.OnSave += this.captureCheckListOnSave;
                  CloseJobMenuView closeJobMenuView = new CloseJobMenuView
                  {
                      Title = this.menuCaptureCheckList.Text,
                      ToolbarItems = 
                    {
                        new ToolbarItem("บันทึก", null, delegate
                        {
                            captureCheckList.Save();
                        })
                    },
                      Content = captureCheckList
                  };
                  await base.Navigation.PushAsync(closeJobMenuView);
              };

            this.menuCaptureMerchantLabel.OnItemClick += async delegate (object s, EventArgs e)
              {
                  CaptureMerchantLabelControl captureIdCard = new CaptureMerchantLabelControl();
                  captureIdCard.OnSave += this.captureMerchantLabelOnSave;
                  CloseJobMenuView closeJobMenuView = new CloseJobMenuView
                  {
                      Title = this.menuCaptureMerchantLabel.Text,
                      ToolbarItems = 
                    {
                        new ToolbarItem("บันทึก", null, delegate
                        {
                            captureIdCard.Save();
                        })
                    },
                      Content = captureIdCard
                  };
                  await base.Navigation.PushAsync(closeJobMenuView);
              };

            this.menuCaptureWorksheet.OnItemClick += async delegate (object s, EventArgs e)
              {
                  CapturePaperWorksheet captureWorksheet = new CapturePaperWorksheet();
                  captureWorksheet.OnSave += this.capturePaperWorksheetOnSave;
                  CloseJobMenuView closeJobMenuView = new CloseJobMenuView
                  {
                      Title = this.menuCaptureWorksheet.Text,
                      ToolbarItems = 
                    {
                        new ToolbarItem("บันทึก", null, delegate
                        {
                            captureWorksheet.Save();
                        })
                    },
                      Content = captureWorksheet
                  };
                  await base.Navigation.PushAsync(closeJobMenuView);
              };

            this.menuCaptureAlipaySticker.OnItemClick += delegate (object s, EventArgs e)
              {
                  CaptureAlipayStickerControl capture = new CaptureAlipayStickerControl(this._jobView);
                  capture.OnSave += this.captureAlipayOnSave;
                  CloseJobMenuView closeJobMenuView = new CloseJobMenuView
                  {
                      Title = this.menuCaptureAlipaySticker.Text,
                      ToolbarItems = 
                    {
                        new ToolbarItem("บันทึก", null, delegate
                        {
                            capture.Save();
                        })
                    },
                      Content = capture
                  };
                  base.Navigation.PushAsync(closeJobMenuView);
              };

            this.menuCaptureWeChatSticker.OnItemClick += delegate (object s, EventArgs e)
              {
                  CaptureWeChatStickerControl capture = new CaptureWeChatStickerControl(this._jobView);
                  capture.OnSave += this.CaptureWeChatStickerControlOnSave;
                  CloseJobMenuView closeJobMenuView = new CloseJobMenuView
                  {
                      Title = this.menuCaptureWeChatSticker.Text,
                      ToolbarItems = 
                    {
                        new ToolbarItem("บันทึก", null, delegate
                        {
                            capture.Save();
                        })
                    },
                      Content = capture
                  };
                  base.Navigation.PushAsync(closeJobMenuView);
              };

            this.menuCapturePOS.OnItemClick += delegate (object s, EventArgs e)
              {
                  CapturePOSControl capture = new CapturePOSControl(this._jobView);
                  capture.OnSave += this.CapturePOSControlOnSave;
                  CloseJobMenuView closeJobMenuView = new CloseJobMenuView
                  {
                      Title = this.menuCapturePOS.Text,
                      ToolbarItems = 
                    {
                        new ToolbarItem("บันทึก", null, delegate
                        {
                            capture.Save();
                        })
                    },
                      Content = capture
                  };
                  base.Navigation.PushAsync(closeJobMenuView);
              };
        }

        private async void captureideCardOnSave(object sender, MediaFileArgs e)
        {
            await FileUtils.SaveAsync(e.SignaturePath, e.Path);

            await DoPopAsync();
        }

        private async void captureSlipOnSave(object sender, MediaFileArgs e)
        {
            await FileUtils.SaveAsync(e.SignaturePath, e.Path);

            await DoPopAsync();
        }

        private async void captureCheckListOnSave(object sender, MediaFileArgs e)
        {
            await FileUtils.SaveAsync(e.SignaturePath, e.Path);

            await DoPopAsync();
        }

        private async void captureMerchantLabelOnSave(object sender, MediaFileArgs e)
        {
            await FileUtils.SaveAsync(e.SignaturePath, e.Path);

            await DoPopAsync();
        }

        private async void capturePaperWorksheetOnSave(object sender, MediaFileArgs e)
        {
            await FileUtils.SaveAsync(e.SignaturePath, e.Path);

            await DoPopAsync();
        }

        private async void captureAlipayOnSave(object sender, MediaFileArgs e)
        {
            await FileUtils.SaveAsync(e.SignaturePath, e.Path);

            await DoPopAsync();
        }
        private async void CaptureWeChatStickerControlOnSave(object sender, MediaFileArgs e)
        {
            await FileUtils.SaveAsync(e.SignaturePath, e.Path);

            await DoPopAsync();
        }
        private async void CapturePOSControlOnSave(object sender, MediaFileArgs e)
        {
            await FileUtils.SaveAsync(e.SignaturePath, e.Path);

            await DoPopAsync();
        }

        /// <summary>
        /// Saves the merchant signature and then updates the signature item. SaveMerchantSign
        /// returns a nullable bool. Null leaves the item and page untouched, while true or false
        /// becomes the item's TaskStatus.
        /// </summary>
        private async void merchantSignPageOnSave(object sender, CustomerSignArgs e)
        {

            bool? ret = await this.SaveMerchantSign(e.SignatureBase64Image, e.SignatureName,
                null,
                e.MerchantUnsitifyReason, e.SaveOpertionTaskArgs
            );

            if (ret.HasValue)
            {
                
                this.menuCustomerSignature.TaskStatus = ret;
                // Re-runs this page's OnAppearing after the status is set, so any refresh it does
                // sees the new signature state.
                this.OnAppearing();

                // Only a successful save, true, opens the worksheet preview. The preview is built
                // from a JobCard that carries only this job's OutboundRequestId.
                if (ret.Value)
                {
                    bool c = await DALTAVO.ViewModels.JobActivity.PreviewWorksheet(new DALTAVO.Models.JobCard() { OutboundRequestId = this._jobView.OutboundRequestId });
                }
            }
        }

        /// <summary>
        /// Attaches handlers for the required job items and skips any item field that is null. The
        /// init-string item reacts to its preview button here, not to a tap on the item.
        /// </summary>
        private void RequireJobMenus()
        {
            if (this.menuMerchantInitString != null)
            {

                this.menuMerchantInitString.OnPreviewButtonClick += async delegate (object s, EventArgs e)
                {
                    DALTAVO.View.CloseJob.ProcessStep.WriteOperationResult closeJobMenuView = new DALTAVO.View.CloseJob.ProcessStep.WriteOperationResult(_jobView);
                    closeJobMenuView.OnSave += delegate (object s1, EventArgs e1)
                    {
                        closeJobMenuView.Save();
                    };

                    await base.Navigation.PushAsync(closeJobMenuView);
                };
            }
            if (this.menuCustomerSignature != null)
            {
                this.menuCustomerSignature.OnItemClick += async delegate (object s, EventArgs e)
                {
                    await this.DoPopAsync();
                    MerchantSignPage merchantSignPage = new MerchantSignPage(this._jobView)
                    {
                        Title = this.menuCustomerSignature.Text
                    };
                    merchantSignPage.OnSave += this.merchantSignPageOnSave;
                    await this.DoPushAsync(merchantSignPage);
                };
            }
        }

        /// <summary>
        /// Links the configured upload steps to menu items by CloseJobProcessStepId. For example,
        /// steps A and B with items whose ids are A, A and B give the first two items an upload
        /// page for step A and the third an upload page for step B. Items that match no step get no
        /// handler. A step id that appears twice attaches two handlers to each matching item.
        /// </summary>
        private void UploadProcessStepMenus(Guid reqId, IEnumerable<CloseJobProcessStepModel> processSteps, IEnumerable<CloseJobMenuItemView> menuItems)
        {
            foreach (CloseJobProcessStepModel item in processSteps)
            {
                foreach (CloseJobMenuItemView upload in menuItems.Where(x => x.CloseJobProcessStepId == item.CloseJobProcessStepId))
                {
                    upload.OnItemClick += async delegate (object sender, EventArgs args)
                    {
                        // Each tap builds a new upload page for reqId from the step's settings. A
                        // null IsRequire is passed as false. The description shows the job's
                        // terminal and merchant ids, for example "TID : T1, MID : M1".
                        UploadAttachment page = new UploadAttachment(reqId, item.IsRequire.GetValueOrDefault(), item.CloseJobProcessStepId)
                        {
                            Title = item.StepName,
                            CanCapture = item.IsCapture,
                            CanBrowse = item.IsBrowse,
                            Description = string.Concat("TID : ", this._jobView.TerminalId, ", MID : ", this._jobView.MerchantId)
                        };
                        // The item is marked done only after the upload page reports a save, and
                        // the pop then returns from that page. The foreach variables are fresh on
                        // each iteration, so every handler sees its own step and item.
                        page.OnSaved += async delegate (object s, EventArgs e)
                        {
                            upload.TaskStatus = true;
                            await this.DoPopAsync();
                        };
                        await base.Navigation.PushAsync(page);
                    };
                }
            }
        }

        /// <summary>
        /// The job shown by this page. It is set only in the constructor, and every child page and
        /// file path built here reads its ids.
        /// </summary>
        private readonly JobView _jobView;

        /// <summary>
        /// Set once in the constructor and exposed through IsReadonly. None of the handlers in this
        /// file check it.
        /// </summary>
        private readonly bool _isReadonly;

        public bool IsReadonly
        {
            get
            {
                return this._isReadonly;
            }
        }


    }
}

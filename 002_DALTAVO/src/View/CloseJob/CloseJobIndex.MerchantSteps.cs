/*
 * Handlers for the merchant steps of the close-job page. Each one builds a child page or control,
 * wires its save, select or sign events back to handlers that update the matching step's
 * TaskStatus, and then pushes it onto the navigation stack. All of them share this._jobView: it is
 * passed into each child page, and writeResolve_merchant fills it from the service first when
 * needed. Events are always wired before PushAsync, so nothing the child raises is missed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALTAVO.CommonLibrary.Extensions;
using DALTAVO.Model.CloseJob;
using DALTAVO.Services;
using DALTAVO.View.CloseJob.Control;
using DALTAVO.View.CloseJob.ProcessStep;
using DALTAVO.ViewModel;
using DALTAVO.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALTAVO.View.CloseJob
{
    public partial class CloseJobIndex : ContentPage
    {
        private async void recordMerchant_Location(object sender, System.EventArgs e)
        {
            // Wraps the location control in a generic menu page. The toolbar save button calls
            // control.Save, and the control's OnSave event is routed to OnConfirmLocation.
            var control = new RecordMerchantLocationControl(this._jobView.OutboundRequestId) { };
            control.OnSave += OnConfirmLocation;
            var saveMerchantLocationItem = new ToolbarItem
            {
                Text = "บันทึก"
            };
            saveMerchantLocationItem.Clicked += (s, e_) =>
            {
                control.Save();
            };
            // The title comes from the tapped menu item, so sender must be a CloseJobMenuItemView;
            // any other sender makes the cast null and reading Text throws.
            var recordMerchantLocationPage = new CloseJobMenuView() { Title = (sender as CloseJobMenuItemView).Text };
            recordMerchantLocationPage.ToolbarItems.Add(saveMerchantLocationItem);
            recordMerchantLocationPage.Content = control;
            await Navigation.PushAsync(recordMerchantLocationPage);
        }
        private async void recordMerchant_Item(object sender, System.EventArgs e)
        {
            var merchantItemPage = new ItemsOld(this._jobView) { Title = menuMerchantItem.Text };
            // The page is popped only on success, but the step status is set either way, so a
            // failed save shows as false rather than staying unset.
            merchantItemPage.OnSave += async (xender, xe) =>
            {
                if (xe.IsSuccess)
                {
                    await this.DoPopAsync();
                }
                this.menuMerchantItem.TaskStatus = xe.IsSuccess;

                // ToList takes a snapshot of the container's children, so the loop walks a fixed
                // list even while it awaits inside.
                var children = container.Children.ToList();

                foreach (var child in children)
                {
                    // This is an exact type match, so subclasses of CloseJobMenuItemView are
                    // skipped.
                    if (child.GetType() == typeof(CloseJobMenuItemView))
                    {
                        var temp = child as CloseJobMenuItemView;
                        if (temp.CloseJobProcessStepId == menuReturnItem.CloseJobProcessStepId)
                        {
                            // Null is a third state, neither done nor failed. Saving merchant
                            // items clears the return-item step here, and the return items are
                            // then reset on the server for this outbound request.
                            temp.TaskStatus = null;

                            var resetReturnItem = await new CloseJobService().ResetReturnItem(App.Token, this._jobView.OutboundRequestId);
                        }
                    }
                }
            };
            await Navigation.PushAsync(merchantItemPage);
        }
        private async void writeResolve_merchant(object sender, System.EventArgs e)
        {
            // Operation details are read from the service only while no onsite reason is set (null
            // or Guid.Empty). Values already loaded or edited are not overwritten when the page is
            // reopened, and a failed request opens the page with _jobView unchanged.
            if (this._jobView.OnsiteReasonId == null || this._jobView.OnsiteReasonId == System.Guid.Empty)
            {
                var operationInfo = await new CloseJobService().ReadOperationResult<OperationDetailModel>(App.Token, this._jobView.OutboundRequestId);
                if (operationInfo.IsSuccessStatusCode)
                {
                    var result = await operationInfo.Parse<OperationDetailModel>();
                    this._jobView.OnsiteReasonId = result.OnsiteReasonId;
                    this._jobView.IncompleteGroupId = result.InCompleteGroupId;
                    this._jobView.OverDueReasonId = result.OverSLAReasonId;
                    if (result.OffOnsiteReason != null)
                    {
                        // The list is replaced, not appended to, and only when the result carries
                        // onsite reasons; otherwise the earlier list is kept.
                        this._jobView.OnsiteAdditionalField = new List<AdditionalFieldModel>();
                        foreach (var item in result.OffOnsiteReason)
                        {
                            // Each field is copied into a new AdditionalFieldModel, with UserData
                            // included so earlier input is shown again.
                            var temp = new AdditionalFieldModel()
                            {
                                AdditionalRequireFieldConfigId = item.AdditionalRequireFieldConfigId,
                                DataType = item.DataType,
                                FieldLength = item.FieldLength,
                                FieldName = item.FieldName,
                                LabelName = item.LabelName,
                                UserData = item.UserData
                            };

                            this._jobView.OnsiteAdditionalField.Add(temp);
                        }
                    }
                    if (result.OverSlaReason != null)
                    {
                        // Same rule as the onsite list: overdue fields are rebuilt only when the
                        // result has them.
                        this._jobView.OverdueAdditionalField = new List<AdditionalFieldModel>();
                        foreach (var item in result.OverSlaReason)
                        {
                            var temp = new AdditionalFieldModel()
                            {
                                AdditionalRequireFieldConfigId = item.AdditionalRequireFieldConfigId,
                                DataType = item.DataType,
                                FieldLength = item.FieldLength,
                                FieldName = item.FieldName,
                                LabelName = item.LabelName,
                                UserData = item.UserData
                            };
                            this._jobView.OverdueAdditionalField.Add(temp);
                        }
                    }
                    if (result.Communication != null)
                    {
                        this._jobView.Communication = result.Communication;
                    }

                }
            }

            // The page edits the same _jobView that was just filled. Its OnSave goes to
            // OnPressWriteOperationResult.
            var operationMenu = new WriteOperationResult(this._jobView) { Title = this.menuRecordSolution.Text };

            var saveWriteResolveItem = new ToolbarItem
            {
                Text = "บันทึก"
            };
            saveWriteResolveItem.Clicked += (s, e_) => operationMenu.Save();
            operationMenu.ToolbarItems.Add(saveWriteResolveItem);
            operationMenu.OnSave += OnPressWriteOperationResult;
            await Navigation.PushAsync(operationMenu);
        }
        private async void recordOdometer(object sender, System.EventArgs e)
        {
            // The stored start and end readings are passed in so the page opens with the current
            // values. Cancel pops the page, and save goes to OnPressOdometer.
            var control = new OdometerPage(this._jobView.OdometerStart, this._jobView.OdometerEnd) { Title = this.writeOdometer.Text };
            control.OnCancel += (s, e_) =>
            {
                Navigation.PopAsync();
            };
            control.OnSave += OnPressOdometer;
            var saveOdometerItem = new ToolbarItem
            {
                Text = "บันทึก"
            };
            saveOdometerItem.Clicked += (s, e_) =>
            {
                control.Save();
            };
            control.ToolbarItems.Add(saveOdometerItem);
            await Navigation.PushAsync(control);
        }

        private async void showVOC(object sender, System.EventArgs e)
        {
            var control = new ShowVOC(this._jobView, this._bank) { Title = this.stepVoc.Text };
            control.OnSelected += (s, e_) =>
            {
                // A selection of 0 marks the survey (VOC) step as not done; any other value marks it
                // done.
                this.stepVoc.TaskStatus = e_ == 0 ? false : true;
            };
            // Signing inside the VOC page sets the VOC step status to true.
            control.OnSign += (s, e_) =>
            {
                this.stepVoc.TaskStatus = true;
            };
            var cancelItem = new ToolbarItem
            {
                Text = "Cancel"
            };
            // Cancel only sets the page's IsCancel flag; this handler does not pop the page.
            cancelItem.Clicked += (s, e_) =>
            {
                control.IsCancel = true;
            };
            control.ToolbarItems.Add(cancelItem);
            await Navigation.PushAsync(control);
        }

        private async void lookCustomerSignature(object sender, System.EventArgs e)
        {
            var signaturePage = new MerchantSignPage(this._jobView) { Title = this.menuCustomerSignature.Text };
            // SaveMerchantSign returns a nullable bool. Null leaves the signature step untouched,
            // while true or false becomes its status.
            signaturePage.OnSave += async (s, s_e) =>
            {
                var saveResult = await this.SaveMerchantSign(s_e.SignatureBase64Image, s_e.SignatureName, null, s_e.MerchantUnsitifyReason, s_e.SaveOpertionTaskArgs);

                if (saveResult.HasValue)
                {
                    this.menuCustomerSignature.TaskStatus = saveResult.Value;
                    // OnAppearing is called directly to rerun the page's appearing logic and
                    // refresh it after the save.
                    OnAppearing();

                    if (saveResult.Value)
                    {
                        // The worksheet preview opens only after a successful save, and only the
                        // outbound request id is set on the JobCard.
                        await JobActivity.PreviewWorksheet(new Models.JobCard
                        {
                            OutboundRequestId = this._jobView.OutboundRequestId
                        });
                    }
                }
            };

            await Navigation.PushAsync(signaturePage);
        }
    }
}

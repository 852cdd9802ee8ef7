/*
 * Event handlers for the close-job page's step screens. Each one reacts to a step's event, saves
 * the data (except the email step), sets the matching menu item's TaskStatus and usually leaves
 * the screen with DoPopAsync. The odometer and operation-result handlers call CloseJobService
 * under a WorkingIndicator and parse a MobileResultModel. They mark the step done only when both
 * the HTTP status and Result report success. Both read the shared _jobView field, and the
 * operation-result handler first replaces it.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DALTAVO.Model;
using DALTAVO.View.CloseJob.Control;
using DALTAVO.CommonLibrary;
using DALTAVO.Helper.UI;
using DALTAVO.Services;
using Acr.UserDialogs;
using DALTAVO.CommonLibrary.Network;
using DALTAVO.Services.Media;
using DALTAVO.View.CloseJob.ProcessStep;


namespace DALTAVO.View.CloseJob
{
    public partial class CloseJobIndex : ContentPage
    {


        private async void OnConfirmEmail(object sender, ComfirmationEventArgs e)
        {
            // The email step is marked done whatever the event carries, since e is never read.
            menuConfirmEmail.TaskStatus = true;
            await DoPopAsync();
        }

        private async void OnConfirmWorksheetPaper(object sender, ComfirmationEventArgs e)
        {
            // Saving happens only on confirmation; a declined confirmation still leaves the
            // screen, with the menu status unchanged.
            if (e.IsConfirm == true)
            {
                var result = await SaveConfirmWorksheetPaper();
                menuConfirmPaperWorksheet.TaskStatus = result;
                await DoPopAsync();
            }
            else
            {
                await DoPopAsync();
            }
        }

        private async void OnConfirmLocation(object sender, LocationEventArgs e)
        {
            var result = await SaveMerchantLocation(e.Latitude, e.Longitude);
            // A null result leaves the menu status as it was, and only a non-null value overwrites
            // it.
            if (result != null)
            {
                menuRecordLocation.TaskStatus = (bool)result;
            }
            // Instead of popping, this reruns the page's appearing logic so the page refreshes in
            // place.
            OnAppearing();
        }

        private async void OnPressOdometer(object sender, OdometerEventArgs e)
        {
            using (var service = new DALTAVO.Services.CloseJobService())
            {
                // A missing reading is sent as 0; for example, Before = null and After = 1250
                // sends start 0 and end 1250.
                int start = 0;
                int end = 0;
                if (e.Before.HasValue)
                {
                    start = (int)e.Before;
                }

                if (e.After.HasValue)
                {
                    end = (int)e.After;
                }

                using (var indicator = new WorkingIndicator())
                {
                    indicator.Show("กำลังบันทึกหมายเลขไมล์");
                    var result = await service.WriteOdometer(
                      App.Token
                      , _jobView.OutboundRequestId
                      , start
                      , end);
                    // Failure at either level shows the error and stays on this screen, so the
                    // step is not marked and _jobView keeps its old readings.
                    if (result.IsSuccessStatusCode)
                    {
                        var r = await result.Parse<MobileResultModel>();
                        if (r.Result)
                        {
                            indicator.SetMessage(r.Message);
                            this.writeOdometer.TaskStatus = true;
                            // The readings are copied into _jobView only after the server accepts
                            // them.
                            _jobView.OdometerStart = start;
                            _jobView.OdometerEnd = end;
                            await DoPopAsync();
                        }
                        else
                        {
                            indicator.SetError(r.Message, TextAlignment.Center);
                        }
                    }
                    else
                    {
                        indicator.SetError(result.Message, TextAlignment.Center);
                    }
                }
            }
        }

        private async void OnPressWriteOperationResult(object sender, SaveJobEventArgs e)
        {
            // The edited item replaces the shared _jobView before the request is sent, so it is
            // kept even if the save fails.
            _jobView = e.Item;
            using (var indicator = new WorkingIndicator())
            {
                indicator.Show("กำลังบันทึกผลการดำเนินงาน");
                // The casts require OnsiteReasonId and IsComplete to have values; a null in either
                // throws InvalidOperationException before any request is sent.
                var result = await new DALTAVO.Services.CloseJobService().WriteOperationResult(
                    App.Token
                    , _jobView.OutboundRequestId
                    , (Guid)_jobView.OnsiteReasonId
                    , _jobView.OverDueReasonId
                    , _jobView.IncompleteGroupId
                    , (bool)_jobView.IsComplete
                    , _jobView.OnsiteAdditionalField
                    , _jobView.OverdueAdditionalField
                    , _jobView.Communication
                    , _jobView.OperationTaskItemList);
                if (result.IsSuccessStatusCode)
                {
                    var r = await result.Parse<MobileResultModel>();
                    if (r.Result)
                    {
                        indicator.SetMessage(r.Message);
                        // Only a successful save marks the solution step done and closes the
                        // screen.
                        this.menuRecordSolution.TaskStatus = true;
                        await DoPopAsync();
                    }
                    else
                    {
                        indicator.SetError(r.Message, TextAlignment.Center);
                    }
                }
                else
                {
                    indicator.SetError(result.Message, TextAlignment.Center);
                }
            }

        }
    }
}

/*
 * Shows the items of the technician's latest return document as a draft and lets the technician
 * confirm it. Construction starts a load through LoadItemsCommand, which fetches the latest
 * document from EquipmentReturnService, keeps it in _equipmentReturnDoc and fills Items with its
 * details. ConfirmDocCommand relies on that kept document. After a yes/no prompt it confirms the
 * document on the service and then reloads, so the list and the title count reflect what the
 * service returns afterwards.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using DALTAVO.Helper.UI;
using DALTAVO.Models.EquipmentReturn;
using DALTAVO.Services;
using Xamarin.Forms;

namespace DALTAVO.ViewModels.TechnicianReturn
{
    public class DraftReturnDocViewModel : BaseViewModel
    {
        public ObservableCollection<EquipmentReturnModel> Items { get; set; }
        public Command LoadItemsCommand { get; set; }
        public Command ConfirmDocCommand { get; set; }

        /// <summary>
        /// Set only by a load that finds a document. Confirming refuses to go ahead while this is
        /// null.
        /// </summary>
        private EquipmentReturnDocModel _equipmentReturnDoc = null;
        public DraftReturnDocViewModel()
        {
            // The title carries the item count in parentheses and stays at zero until the first
            // load finishes.
            Title = $"แบบร่างใบคืนของ(0)";
            Items = new ObservableCollection<EquipmentReturnModel>();
            LoadItemsCommand = new Command(async() => await ExecuteLoadItemsCommand());
            ConfirmDocCommand = new Command(async () => await ExecuteConfirmDocCommand());
            // The load is not awaited, so the constructor returns before Items is filled.
            LoadItemsCommand.Execute(null);
        }

        public async Task ExecuteLoadItemsCommand()
        {
            try
            {
                // Clearing first means a failed fetch leaves the list empty instead of showing old
                // rows.
                Items.Clear();
                IsBusy = true;
                var returnService = new EquipmentReturnService();
                var draftReturnDoc = await returnService.GetLatestReturnDoc();
                if (draftReturnDoc != null)
                {
                    _equipmentReturnDoc = draftReturnDoc;

                    var items = await returnService.GetTechnicianReturnDocDetails(draftReturnDoc.MaterialReturnDocId);
                    foreach (var i in items)
                    {
                        Items.Add(i);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageService.Show(ex.Message);
            }
            finally
            {
                IsBusy = false;
                // Runs on success and failure alike. For example, three loaded details give a
                // title ending in (3), and a fetch that throws gives (0).
                Title = $"แบบร่างใบคืนของ({Items.Count})";
            }
        }

        async Task ExecuteConfirmDocCommand()
        {
            try
            {
                if (_equipmentReturnDoc != null)
                {
                    // DisplayAlert returns true for the first button, so only the confirm choice
                    // continues.
                    var result = await Application.Current.MainPage.DisplayAlert("ยืนยันแบบร่างหรือไม่", "เมื่อยืนยันแบบร่างการคืนสินค้าแล้ว จะไม่สามารถแก้ไขรายการในร่างใบคืนใบนี้ได้อีก\n\n\"ยืนยัน\" เพื่อดำเนินต่อไป \n\"ยกเลิก\" เพื่อแก้ไขรายการก่อน","ยืนยัน","ยกเลิก");
                    if (result)
                    {
                        using (var indicator = new WorkingIndicator())
                        {
                            indicator.Show("กำลังยืนยันใบคืนของ");
                            IsBusy = true;
                            try
                            {
                                var returnService = new EquipmentReturnService();
                                await returnService.TechnicianConfirmReturnDoc(_equipmentReturnDoc.MaterialReturnDocId);
                                indicator.SetMessage("ยืนยันใบคืนของสำเร็จ");
                                // Reloads after confirming so that Items and the title show the
                                // service's state after confirmation.
                                await ExecuteLoadItemsCommand();
                            }
                            catch (Exception ex)
                            {
                                // Errors from the service are shown on the indicator. The outer
                                // catch handles failures outside this block, such as from the
                                // prompt.
                                indicator.SetError(ex.Message,TextAlignment.Center);
                            }
                        }
                    }
                    
                }
                else
                {
                    MessageService.Show("ไม่พบแบบร่างใบคืนของ");
                }
            }
            catch (Exception ex)
            {
                MessageService.Show(ex.Message);
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}

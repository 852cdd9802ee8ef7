/*
 * Two Xamarin.Forms view models load technician equipment-return data from EquipmentReturnService
 * into observable Items collections that the UI binds to. Each constructor starts its load command
 * without awaiting it, so Items fill in after construction finishes. The documents view model also
 * keeps a full copy of the loaded documents for local filtering, and runs server searches through
 * SearchCommand. The waiting view model sends the items marked IsReturn into a newly created
 * return document and then reloads. Errors during loading go to MessageService, while errors
 * during create and search go to a WorkingIndicator.
 */
using DALTAVO.Helper.UI;
using DALTAVO.Models.EquipmentReturn;
using DALTAVO.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DALTAVO.ViewModels.TechnicianReturn
{
    public class TechnicianReturnDocsViewModel : BaseViewModel
    {
        public string SearchParameter { get; set; }
        /// <summary>
        /// Holds every document from the last load, so Search can filter without calling the
        /// service again; ExecuteSearchCommand replaces only Items and leaves this list alone.
        /// </summary>
        ObservableCollection<EquipmentReturnDocModel> Persistance { get; set; }
        public ObservableCollection<EquipmentReturnDocModel> Items { get; set; }
        public Command LoadItemsCommand { get; set; }
        public Command CreateDocCommand { get; set; }
        public Command SearchCommand { get; set; }
        public TechnicianReturnDocsViewModel()
        {
            Title = $"ใบคืนของ(0)";

            Persistance = new ObservableCollection<EquipmentReturnDocModel>();
            Items = new ObservableCollection<EquipmentReturnDocModel>();

            LoadItemsCommand = new Command(async () => await ExecuteLoadItemsCommand());
            CreateDocCommand = new Command(async () => await ExecuteCreateDocCommand());
            // SearchParameter is read when the command runs, not when it is built. A null value
            // makes ExecuteSearchCommand return early and leave Items as they were.
            SearchCommand = new Command(async () => await ExecuteSearchCommand(SearchParameter));
            // Execute does not wait for the async lambda, so Items are still empty when the
            // constructor returns.
            LoadItemsCommand.Execute(null);
        }

        /// <summary>
        /// Clears both lists before the service call, so a failed request leaves them empty rather
        /// than holding stale documents.
        /// </summary>
        public async Task ExecuteLoadItemsCommand()
        {
            try
            {
                Persistance.Clear();
                Items.Clear();

                IsBusy = true;

                var returnService = new EquipmentReturnService();
                var returnDocs = await returnService.GetTechnicianReturnDocs();

                foreach (var item in returnDocs)
                {
                    Persistance.Add(item);
                    Items.Add(item);
                }
            }
            catch (Exception ex)
            {
                MessageService.Show(ex.Message);
            }
            finally
            {
                IsBusy = false;
                // Runs in finally, so the count in the title matches Items even after an error: 0
                // if the request failed before any document was added.
                Title = $"ใบคืนของ({Items.Count})";
            }
        }

        /// <summary>
        /// Creates a document, then awaits a full reload so the new document appears in Items; the
        /// reload sets and clears IsBusy itself before the finally here clears it again.
        /// </summary>
        async Task ExecuteCreateDocCommand()
        {

            using (var indicator = new WorkingIndicator())
            {
                indicator.Show("กำลังสร้างใบคืนของ");

                try
                {
                    IsBusy = true;
                    var returnService = new EquipmentReturnService();
                    var doc = await returnService.CreateTechnicianReturnDoc();

                    indicator.SetMessage("สร้างใบคืนของ หมายเลข " + doc.MaterialReturnDocNo + " สำเร็จ");

                    // An exception from the reload is also caught below and shown on the
                    // indicator, even though the document was already created.
                    await ExecuteLoadItemsCommand();
                }
                catch (Exception ex)
                {
                    indicator.SetError(ex.Message);
                }
                finally
                {
                    IsBusy = false;
                }
            }
        }

        /// <summary>
        /// Filters Persistance in memory with a case-insensitive substring match on
        /// MaterialReturnDocNo. For example, "ab" matches "RT-AB01". A null or empty search returns
        /// early, so Items keep their current contents instead of resetting to the full list.
        /// </summary>
        public void Search(string search)
        {
           
            if (string.IsNullOrEmpty(search))
            {
                return;
            }
            List<EquipmentReturnDocModel> results = Persistance.Where(x => x.MaterialReturnDocNo.ToLower().Contains(search.ToLower())).ToList();

            Items.Clear();
            foreach (var result in results)
            {
                Items.Add(result);
            }

        }

        /// <summary>
        /// Asks the service for matches to param.ToString() and replaces Items with the results.
        /// Persistance is not touched, so a later load or local Search still works on the full
        /// list.
        /// </summary>
        public async Task ExecuteSearchCommand(object param)
        {
            if (param == null)
            {
                return;
            }
            using (var indicator = new WorkingIndicator())
            {
                indicator.Show("กำลังค้นหา...");

                try
                {
                    // Items are cleared before the request, so if the search throws, the list
                    // stays empty until the next load.
                    Items.Clear();

                    IsBusy = true;

                    var returnService = new EquipmentReturnService();
                    var returnDocs = await returnService.SearchReturnDoc(param.ToString());

                    foreach (var item in returnDocs)
                    {
                        Items.Add(item);
                    }
                }
                catch (Exception ex)
                {
                    indicator.SetError(ex.Message);
                }
                finally
                {
                    IsBusy = false;
                }
            }
        }

    }

    /// <summary>
    /// Lists equipment still held by the technician; the user marks entries through IsReturn and
    /// then runs CreateDocCommand.
    /// </summary>
    public class TechnicianWaitingReturnViewModel : BaseViewModel
    {
        public ObservableCollection<EquipmentReturnModel> Items { get; set; }
        public Command LoadItemsCommand { get; set; }
        public Command CreateDocCommand { get; set; }
        public TechnicianWaitingReturnViewModel()
        {
            Title = $"ของติดมือช่าง(0)";

            Items = new ObservableCollection<EquipmentReturnModel>();

            LoadItemsCommand = new Command(async () => await ExecuteLoadItemsCommand());

            CreateDocCommand = new Command(async () => await ExecuteCreateDocCommand());
            LoadItemsCommand.Execute(null);
        }

        public async Task ExecuteLoadItemsCommand()
        {
            try
            {
                Items.Clear();

                IsBusy = true;

                var returnService = new EquipmentReturnService();
                var waitingItems = await returnService.GetTechnicianReturn();

                foreach (var item in waitingItems)
                {
                    Items.Add(item);
                }
            }
            catch (Exception ex)
            {
                MessageService.Show(ex.Message);
            }
            finally
            {
                IsBusy = false;
                Title = $"ของติดมือช่าง({Items.Count})";
            }
        }

        /// <summary>
        /// Only items with IsReturn set are sent. With none selected, no service call is made and a
        /// message asks the user to pick items.
        /// </summary>
        async Task ExecuteCreateDocCommand()
        {
            var amount = Items.Where(x => x.IsReturn).Count();

            if (amount > 0)
            {
                using (var indicator = new WorkingIndicator())
                {
                    indicator.Show("กำลังเพิ่มรายการในแบบร่างใบคืนของ");

                    try
                    {
                        var returnService = new EquipmentReturnService();
                        var doc = await returnService.CreateTechnicianReturnDoc();

                        // A null document skips CreateReturnDocItems, so no items are attached,
                        // and shows an error instead.
                        if (doc != null)
                        {
                            // The selection is read from Items a second time here, after the
                            // await, so it reflects whatever is marked at this point.
                            await returnService.CreateReturnDocItems(doc.MaterialReturnDocId, Items.Where(x => x.IsReturn).ToList());

                            indicator.SetMessage("เพิ่มรายการในแบบร่างใบคืนของสำเร็จ");

                            // The reload rebuilds Items from the service, which drops the IsReturn
                            // marks the user set.
                            await ExecuteLoadItemsCommand();
                        }
                        else
                            indicator.SetError("สร้างแบบร่างใบคืนของผิดพลาด กรุณาลองใหม่อีกครั้ง");

                    }
                    catch (Exception ex)
                    {
                        indicator.SetError(ex.Message);
                    }
                }
            }
            else
            {
                MessageService.Show("กรุณาเลือกรายการ เพื่อสร้างใบคืนของ");

            }
        }
    }





}

/*
 * Loads a job's existing equipment into an observable list for display. RetriveDataCommand takes a
 * job id, shows a working indicator and asks CloseJobService.ReadOldItem for the items using
 * App.Token. On an OK status it parses the body into ReceiveJobItemViewModel objects and copies
 * each one into Items as an EquipmentViewModel. Any other status shows an error on the indicator.
 * Remark is the only property here that raises PropertyChanged.
 */
using DALTAVO.CommonLibrary.Network;
using DALTAVO.Helper.UI;
using DALTAVO.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using Xamarin.Forms;

namespace DALTAVO.ViewModel.Equipment
{
    public class MerchantEquipmentViewModel: INotifyPropertyChanged
    {
        private string _remark;
        public bool IsBusy { get; set; }
        /// <summary>
        /// Items is only appended to and never cleared, so each successful load adds its rows after
        /// whatever is already there.
        /// </summary>
        public ObservableCollection<EquipmentViewModel> Items = new ObservableCollection<EquipmentViewModel>();
        public string Remark { get { return _remark; } set { _remark = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("Remark")); } } }
        public void ListViewItemTapped(object sender, EventArgs args)
        {
        }
        /// <summary>
        /// Each read of this property creates a new Command around the same lambda.
        /// </summary>
        public ICommand RetriveDataCommand
        {
            get
            {
                return new Command(
                    execute: async (e) =>
                    {
                        // A parameter that is not a Guid is ignored: nothing is loaded and no
                        // message is shown.
                        if (e is Guid)
                        {
                            Guid jobId = (Guid)e;
                            // The using blocks dispose the indicator and the service once the
                            // awaited call and the copy finish, including when an exception leaves
                            // the block.
                            using (WorkingIndicator indicator = new WorkingIndicator())
                            {
                                using (CloseJobService service = new CloseJobService())
                                {
                                    indicator.Show("กำลังอ่านข้อมูลอุปกรณ์ที่มีอยู่เดิม กระบวนการนี้อาจะใช้เวลานาน");
                                    HttpClientResult result = await service.ReadOldItem(App.Token, jobId);
                                    if (result.StatusCode == System.Net.HttpStatusCode.OK)
                                    {
                                        // The body is parsed only for status OK, so a non-OK
                                        // response never reaches the item loop.
                                        List<ReceiveJobItemViewModel> list = await result.Parse<List<ReceiveJobItemViewModel>>();
                                        foreach (ReceiveJobItemViewModel item in list)
                                        {
                                            // Only these six fields are copied. Quantities, the
                                            // SIM number and the flags keep their defaults.
                                            Items.Add(new EquipmentViewModel()
                                            {
                                                StockItemId = item.StockItemId,
                                                StockItemCategoryId = item.StockItemCategoryId,
                                                StockItemCategoryName = item.StockItemCategoryName,
                                                PartNo = item.PartNo,
                                                ModelName = item.ModelName,
                                                SerialNo = item.SerialNo,
                                            });

                                        }
                                    }
                                    else
                                    {
                                        // The error text goes to the indicator and Items is left
                                        // as it was.
                                        indicator.SetError("อ่านข้อมูลอุปกรณ์ที่มีอยู่เดิมผิดพลาด กรุณาลองใหม่อีกครั้ง", TextAlignment.Center);
                                    }
                                }
                            }
                        }
                    });
            }
        }
        public ICommand ReceiveItemCommand
        {
            get
            {
                return new Command(
                    execute: (e) =>
                    {
                    });
            }
        }

        public ICommand NewItemCommand
        {
            get
            {
                return new Command(
                    execute: (e) =>
                    {
                    });
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
    }
}

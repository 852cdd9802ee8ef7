/*
 * Page that records an installation at a merchant for a given inventory item. The save handler
 * requires a merchant name and asks for confirmation. It then sends one transaction built from the
 * inventory's product and owner plus one merchant detail. On success it raises OnSaveChanged
 * before popping back.
 */
using System;
using System.Collections.Generic;
using DALTAVO.Helper.UI;
using DALTAVO.Services.Apps;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALTAVO.Views.Apps
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InstallationPage : ContentPage
    {
        /// <summary>
        /// Set only by the inventory constructor; the save handler reads its ProductId and OwnerId.
        /// </summary>
        private InventoryViewModel _inventory;

        /// <summary>
        /// Starts with an empty delegate so invoking it works with no subscribers.
        /// </summary>
        public event EventHandler OnSaveChanged = delegate { };

        public InstallationPage()
        {
            InitializeComponent();
        }

        public InstallationPage(InventoryViewModel inventory) 
        {
            InitializeComponent();
            _inventory = inventory;
        }

        private async void ToolbarItemSave_Clicked(object sender, EventArgs e)
        {
            var details = new List<InventoryTransactionDetailModel>();
            var name = MerchantName.Text;
            var cname = MerchantContactName.Text;
            var cphone = MerchantContactPhone.Text;

            if(string.IsNullOrEmpty(name))
            {
                await DisplayAlert("โปรดป้อนชื่อร้านค้า", null, "Ok");
                return;
            }

            // Contact name and phone may be empty; only the merchant name is checked.
            details.Add(new InventoryTransactionDetailModel
            {
                MerchantName = name,
                MerchantContactName = cname,
                MerchantContactPhone = cphone
            });

            // True when the user picks Ok; cancel ends the handler without saving.
            var result = await DisplayAlert("ยืนยันบันทึกข้อมูลหรือไม่", null, "Ok", "cancel");
            if (result)
            {
                using (var loader = new WorkingIndicator())
                {
                    loader.Show("กำลังบันทึกผล");

                    var service = new MelvoraAppService();
                    var response = await service.SaveMelvoraInstallation(new InventoryTransactionModel
                    {
                        ProductId = _inventory.ProductId,
                        OwnerId = _inventory.OwnerId,
                        Details = details
                    });

                    if (response.Result)
                    {
                        // Raised only on success, before the pop, passing the click's EventArgs to
                        // listeners.
                        OnSaveChanged?.Invoke(this, e);
                        loader.SetMessage(response.Message);
                        await Navigation.PopAsync();
                    }
                    else
                    {
                        loader.SetError("ทำรายการไม่สำเร็จ กรุณาลองอีกครั้ง");
                    }
                }
            }
        }
    }
}

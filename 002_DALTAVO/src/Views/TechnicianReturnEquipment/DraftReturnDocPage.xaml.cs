/*
 * Code-behind for a page listing draft return document items. Each time the page appears it
 * reloads items through its DraftReturnDocViewModel. A context-menu delete asks for confirmation,
 * deletes the item through EquipmentReturnService, and then reloads the list.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALTAVO.Views.TechnicianReturnEquipment
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DraftReturnDocPage : ContentPage
    {
        public DraftReturnDocPage()
        {
            InitializeComponent();
            // Subscribing to Appearing makes the list refresh every time the page is shown, not
            // just the first time.
            Appearing += DraftReturnDocPage_Appearing;
        }

        private async void DraftReturnDocPage_Appearing(object sender, EventArgs e)
        {
            // The BindingContext must already be a DraftReturnDocViewModel, or the cast gives null
            // and the call throws.
            await (this.BindingContext as ViewModels.TechnicianReturn.DraftReturnDocViewModel).ExecuteLoadItemsCommand();
        }

        void ListView_ItemTapped(object sender, Xamarin.Forms.ItemTappedEventArgs e)
        {
        }

        private async void DeleteItem_Clicked(object sender, EventArgs e)
        {
            var selectedMenuItem = sender as MenuItem;
            // The tapped menu item carries the row's model as its binding context.
            var item = (selectedMenuItem.BindingContext as Models.EquipmentReturn.EquipmentReturnModel);
         
            // A null SerialNo shows as "-". The alert returns true only for the first button.
            if (await DisplayAlert($"ยืนยันลบ {item.ModelName}","Job No : \t "+item.JobId+"\nPart No :\t "+item.PartNo+ "\nSerial No :\t " + (item.SerialNo??"-")+"\n\nรายการที่ลบจะกลับไปเป็นรายการรอคืน","ตกลง","ยกเลิก"))
            {
                using (Helper.UI.WorkingIndicator indicator = new Helper.UI.WorkingIndicator())
                {
                    var service = new Services.EquipmentReturnService();
                    try
                    {
                        indicator.Show("กำลังลบรายการ");
                        // Both ids must be set, since .Value throws otherwise.
                        await service.DeleteReturnDocItems(item.MaterialReturnDocDetailId.Value,item.RawMaterialReturnId.Value);
                        await (this.BindingContext as ViewModels.TechnicianReturn.DraftReturnDocViewModel).ExecuteLoadItemsCommand();
                    }
                    catch (Exception ex)
                    {
                        // On failure the error shows in the indicator and the list is not
                        // reloaded.
                        indicator.SetError(ex.Message, TextAlignment.Center);
                        return;
                    }
                }
            }
        }

    }
}

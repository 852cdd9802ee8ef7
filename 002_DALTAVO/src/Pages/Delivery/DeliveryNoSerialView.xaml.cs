/*
 * Shows one received item held in an action wrapper and lets the user edit or delete it. Edit
 * opens an edit page and briefly listens for "EditNoSerial". The reply replaces the wrapped item,
 * marks the action "Edit", sends the wrapper as "ActionReceiveJobItem" and pops this page. Delete
 * asks for confirmation, marks "Delete" and sends the same message.
 */
using DALTAVO.ViewModel;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALTAVO.Pages.Delivery
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DeliveryNoSerialView : ContentPage
	{
        ActionReceiveJobItemViewModel _item;

        public DeliveryNoSerialView (ActionReceiveJobItemViewModel item)
		{
			InitializeComponent ();
            _item = item;

            tblName.Title = _item.Item.StockItemCategoryName;
		}

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Returning here from the edit page without a saved result ends the pending edit.
            MessagingCenter.Unsubscribe<ReceiveJobItemViewModel>(this, "EditNoSerial");

            // Set here rather than in the constructor so the labels show the current values each
            // time the page appears.
            lblModelName.Text = _item.Item.ModelName;
            lblPartNo.Text = _item.Item.PartNo;
            lblQty.Text = _item.Item.Qty.ToString();
            lblQtyReceived.Text = _item.Item.QtyReceived.ToString();


        }

        public async Task<Page> DoPopAsync()
        {
            try
            {
                return await Navigation.PopAsync();
            }
            catch
            {
                return null;
            }
        }



        void btnEdit_Clicked(object sender, EventArgs e)
        {
            // The subscription is added on each Edit click and removed again inside the handler,
            // so one reply is handled once.
            MessagingCenter.Subscribe<ReceiveJobItemViewModel>(this, "EditNoSerial", async (s) =>
            {

                MessagingCenter.Unsubscribe<ReceiveJobItemViewModel>(this, "EditNoSerial");


                // after return replace Model to this 
                _item.Action = "Edit";
                // The wrapper's item is swapped before sending, so receivers get the edited model.
                _item.Item = s;

                // SEND TACK
                MessagingCenter.Send(_item, "ActionReceiveJobItem");

                await DoPopAsync();

            });

            var page = new DeliveryNoSerialEdit(_item.Item)
            {
                Title = "แก้ไข " + _item.Item.StockItemCategoryName
            };

            this.Navigation.PushAsync(page);


        }

        async void btnDelete_Clicked(object sender, EventArgs e)
        {
            var result = await DisplayAlert("คำเตือน!!", "คุณต้องการลบรายการนี้ใช่หรือไม่", "ตกลง", "ยกเลิก");

            if (result)
            {

                // go to delete
                _item.Action = "Delete";

                // Uses the same message name as Edit, so receivers tell the two apart by Action.
                MessagingCenter.Send(_item, "ActionReceiveJobItem");


                await DoPopAsync();
            }
           

        }

    }
}

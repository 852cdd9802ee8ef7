/*
 * Lets the user enter a received quantity for one job item and checks that it is a whole number of
 * zero or more. The constructor fills the labels, entry and table title from the view model it is
 * given. On save, the value is written back into that same model, which is broadcast under
 * "ReceiveItem" through MessagingCenter before the page pops.
 */
using Acr.UserDialogs;
using DALTAVO.Model;
using DALTAVO.ViewModel;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALTAVO.Pages.Delivery
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DeliveryInputQty : ContentPage
	{
        /// <summary>
        /// Shared with whoever opened this page; MessagingCenter.Send needs a reference type, so
        /// receivers get this same instance.
        /// </summary>
        private ReceiveJobItemViewModel _model;
        public DeliveryInputQty (ReceiveJobItemViewModel model)
		{
			InitializeComponent ();
            _model = model;

            receivedQty.Text = _model.QtyReceived.ToString();
            lblModelName.Text = _model.ModelName;
            lblPartNo.Text = _model.PartNo;

            tblName.Title = _model.ModelName;

        }

        /// <summary>
        /// Any navigation exception is swallowed and null is returned.
        /// </summary>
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


        async void btnSave_Clicked(object sender, EventArgs e)
        {

            int receiv = 0;

            if(String.IsNullOrEmpty(receivedQty.Text))
            {
                await DisplayAlert("คำเตือน!!", "กรุณากรอกจำนวนที่รับ", "ยกเลิก");
                return;
            }

            // Text such as "12a" fails here and gets the same alert as an empty entry.
            if (!int.TryParse(receivedQty.Text, out receiv))
            {
                await DisplayAlert("คำเตือน!!", "กรุณากรอกจำนวนที่รับ", "ยกเลิก");
                return;
            }

            // Zero passes ("0" is accepted), while "-3" stops here.
            if (receiv < 0 )
            {
                await DisplayAlert("คำเตือน!!", "กรุณากรอกจำนวนมากกว่า -1", "ยกเลิก");
                return;
            }


            // Set only after every check passes, so a rejected entry leaves the model unchanged.
            _model.QtyReceived = receiv;

            // ส่งข้อมูลไปหน้า หน้าคำนวน
            MessagingCenter.Send(_model, "ReceiveItem");

            // กลับหน้าจอหลัก หรือ ออกเลย  
            await DoPopAsync();



           
        }
    }
}

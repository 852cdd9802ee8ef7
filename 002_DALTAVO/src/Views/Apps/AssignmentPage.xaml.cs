/*
 * Page for assigning a chosen product quantity to a chosen technician. On construction it loads
 * products from MelvoraAppService into Products and binds them to the picker. The technician comes
 * from an OfficerSelector page pushed by tapping or focusing the name field, which reports back
 * through Page_OnSelected. Saving checks product, quantity and technician in turn, sends one
 * InventoryTransactionModel, and pops the page only when the service reports success.
 */
using System;
using System.Collections.ObjectModel;
using DALTAVO.Helper.UI;
using DALTAVO.Models;
using DALTAVO.Services;
using DALTAVO.Services.Apps;
using Plugin.Media.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALTAVO.Views.Apps
{
    // Learn more about making custom code visible in the Xamarin.Forms previewer
    // by visiting https://aka.ms/xamarinforms-previewer
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssignmentPage : ContentPage
    {
        public ObservableCollection<ProductModel> Products { get; private set; }
        private OfficerModel _technician;
        /// <summary>
        /// Raises the page's property change on set so bindings to Technician refresh.
        /// </summary>
        public OfficerModel Technician
        {
            get { return _technician; }
            set
            {
                _technician = value;
                OnPropertyChanged(nameof(Technician));
            }
        }

        public AssignmentPage()
        {
            InitializeComponent();
            Products = new ObservableCollection<ProductModel>();
            GetProducts();
        }

        /// <summary>
        /// Clears and refills the same collection, then assigns it to the picker after filling; the
        /// constructor starts this without awaiting, so the picker fills once the service call
        /// returns.
        /// </summary>
        public async void GetProducts()
        {
            Products.Clear();
            using (var loader = new WorkingIndicator())
            {
                loader.Show("กำลังอ่านข้อมูล");
                var service = new MelvoraAppService();
                var pro = await service.GetProducts();
                foreach (var p in pro)
                {
                    Products.Add(p);
                }

                EqmPicker.ItemsSource = Products;
            }
        }

        private async void SaveToolbarItem_Clicked(object sender, EventArgs e)
        {
            if(EqmPicker.SelectedItem == null)
            {
                await DisplayAlert("กรุณาระบุอุปกรณ์", null, "Ok");
                return;
            }

            // Trim applies only to the zero check: " 0 " is rejected here, and empty text fails
            // the IsNullOrEmpty test.
            if(string.IsNullOrEmpty(Qty.Text) || Qty.Text?.Trim() == "0")
            {
                await DisplayAlert("กรุณาระบุจำนวน", null, "Ok");
                return;
            }

            if(Technician == null)
            {
                await DisplayAlert("กรุณาระบุชื่อช่าง", null, "Ok");
                return;
            }

            var product = EqmPicker.SelectedItem as ProductModel;
            // Text that is not a whole number in int range is rejected with the quantity prompt.
            if (!int.TryParse(Qty.Text, out var qty))
            {
                await DisplayAlert("กรุณาระบุจำนวน", null, "Ok");
                return;
            }
            var tech = Technician;
            using (var loader = new WorkingIndicator())
            {
                loader.Show("กำลังบันทึกผล");

                var service = new MelvoraAppService();
                var response = await service.SaveMelvoraAssignment(new InventoryTransactionModel 
                { 
                    ProductId = product.ProductId,
                    OwnerId = tech.ContactId,
                    Qty = qty
                });

                // On success the service message is shown and the page pops; on failure the error
                // is shown and the page stays so the user can retry.
                if (response.Result)
                {
                    loader.SetMessage(response.Message);
                    await Navigation.PopAsync();
                }
                else
                {
                    loader.SetError("ทำรายการไม่สำเร็จ กรุณาลองอีกครั้ง");
                }
            }

            
        }

        /// <summary>
        /// Each tap pushes a new selector and subscribes Page_OnSelected to it; Entry_Focused does
        /// the same.
        /// </summary>
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            var page = new Officer.OfficerSelector();
            page.OnSelected += Page_OnSelected;
            Navigation.PushAsync(page);
        }

        private void Page_OnSelected(object sender, OfficerModel e)
        {
            // A null selection leaves the selector open; a non-null one is stored, its name is
            // copied into TechName, and the selector is popped.
            if (e != null)
            {
                Technician = e;
                TechName.Text = Technician.Name;
                Navigation.PopAsync();
            }
        }

        private void Entry_Focused(object sender, FocusEventArgs e)
        {
            var page = new Officer.OfficerSelector();
            page.OnSelected += Page_OnSelected;
            Navigation.PushAsync(page);
        }


    }
}

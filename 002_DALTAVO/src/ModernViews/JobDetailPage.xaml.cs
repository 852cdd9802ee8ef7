/*
 * Shows a job's details with a map, bound to a view model built from the given job card. The
 * constructor sets the step list template, subscribes to the view model's location, call and close
 * events, binds the view model, and then centres the map. The location handler keeps a single pin
 * on the job's coordinates. The call and close handlers show an alert.
 */
using DALTAVO.ViewModels.CloseJob;
using System;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;

namespace DALTAVO.ModernViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class JobDetailPage : ContentPage
    {
        public JobDetailPage(Models.JobCard item)
        {
            InitializeComponent();
            stepList.ItemTemplate = CreateCloseJobStepTemplate();
            var vm = new DALTAVO.ViewModels.CloseJob.JobDetailViewModel(item);
            
            vm.LocationChange += Vm_LocationChange;
            vm.OnClick2Call += Vm_OnClick2CallAsync;
            vm.OnClick2Close += Vm_OnClick2Close;
            
            // This must come before SetDefaultMap, which reads the view model back from
            // BindingContext.
            BindingContext = vm;
            
            SetDefaultMap();
        }

        private async void Vm_OnClick2Close(object sender, EventArgs e)
        {
            await DisplayAlert(null, "close", "Ok");
        }

        private async void Vm_OnClick2CallAsync(object sender, EventArgs e)
        {   
            await DisplayAlert(null, "call", "Ok");
        }
       

        /// <summary>
        /// Location is changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Vm_LocationChange(object sender, EventArgs e)
        {
            var vm = sender as DALTAVO.ViewModels.CloseJob.JobDetailViewModel;
            // A zero latitude or longitude counts as no location, so the map is left as it was.
            // For example, (0, 151.2) is skipped.
            if (vm != null && vm.Latitude != 0 && vm.Longitude != 0)
            {               
                var sb = new StringBuilder();
                // The pin's address text uses five decimal places, so 51.5 and -0.12 become
                // "51.50000,-0.12000".
                sb.Append(vm.Latitude.ToString("0.00000"));
                sb.Append(",");
                sb.Append(vm.Longitude.ToString("0.00000"));
                var latLong = sb.ToString();

                var pin = new Pin
                {
                    Label = vm.Item.MerchantName,
                    Position = new Position((double)vm.Latitude, (double)vm.Longitude),
                    Type = PinType.SearchResult,
                    Address = latLong,
                };
                // Clearing first means repeated location changes leave only the newest pin.
                MyMap.Pins.Clear();
                MyMap.Pins.Add(pin);
                MyMap.MoveToRegion(MapSpan.FromCenterAndRadius(new Position((double)vm.Latitude, (double)vm.Longitude), Distance.FromMeters(200.0)));
            }
        }
        /// <summary>
        /// Sets the default Map view with the generic location
        /// </summary>
        /// <returns>The default map.</returns>
        void SetDefaultMap()
        {
            // The map is centred on the coordinates the view model holds at construction, even if
            // they are zero. Scrolling and zooming stay enabled.
            var vm = this.BindingContext as DALTAVO.ViewModels.CloseJob.JobDetailViewModel;
            // My Map
            MyMap.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(vm.Latitude, vm.Longitude), Distance.FromMeters(200.0)));
            //Init the MAP scroll & zoom
            MyMap.HasScrollEnabled = true;
            MyMap.HasZoomEnabled = true;
        }
    }
}

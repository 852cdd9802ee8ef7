/*
 * Shows one outbound request's job details with a map. The constructor builds the view model from
 * the request id and binds it to the page. When the view model raises LocationChange, the page
 * pins the merchant's coordinates and recenters the map on them; until then, SetMap holds the map
 * at a fixed start region.
 */
using DALTAVO.ViewModel.CloseJob;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;

namespace DALTAVO.View.CloseJob
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class JobDetailPage : ContentPage
    {
        private CloseJobInformationViewModel viewModel;

        public JobDetailPage(Guid outboundRequestId)
        {
            InitializeComponent();

            viewModel = new CloseJobInformationViewModel(outboundRequestId);
            viewModel.LocationChange += ViewModel_LocationChange;
            viewModel.ToolbarText = "ติดต่อร้านค้า";
            BindingContext = viewModel;
            SetMap();
        }

        private void ViewModel_LocationChange(object sender, EventArgs e)
        {
            // The pattern variable hides the field, so the handler reads from whichever view model
            // raised the event.
            if (sender is CloseJobInformationViewModel viewModel)
            {
                // If either coordinate is missing, the event is ignored and the map keeps its
                // current region.
                if (viewModel.Latitude != null && viewModel.Longitude != null)
                {
                    System.Text.StringBuilder address = new System.Text.StringBuilder();
                    // For example, latitude 13.7503141 and longitude 100.558108 give the pin
                    // address "13.75031,100.55811".
                    address.Append(viewModel.Latitude == null ? null : viewModel.Latitude.Value.ToString("0.00000"));
                    address.Append(",");
                    address.Append(viewModel.Longitude == null ? null : viewModel.Longitude.Value.ToString("0.00000"));
                    string getLocationString = address.ToString();
            
                    // Add a push pin
                    Pin locationMap = new Pin
                    {
                        Label = viewModel.MerchantName,
                        Position = new Position((double)viewModel.Latitude.Value, (double)viewModel.Longitude.Value),
                        Type = PinType.Place,
                        Address = getLocationString
                    };
                    // Pins are added and never cleared, so each event with coordinates adds
                    // another pin.
                    MyMap.Pins.Add(locationMap);


                    // The 200 m radius matches the start region, so the zoom level stays the same.
                    MyMap.MoveToRegion(MapSpan.FromCenterAndRadius(new Position((double)viewModel.Latitude.Value, (double)viewModel.Longitude.Value), Distance.FromMeters(200)));
                }
            }
        }

        void SetMap()
        {
            //Bangkok Location
            MyMap.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(13.750314, 100.558108), Distance.FromMeters(200)));
            //Allow scroll and zoom
            MyMap.HasScrollEnabled = true;
            MyMap.HasZoomEnabled = true;
        }
    }
}

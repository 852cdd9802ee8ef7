/*
 * Lets a user pick a merchant's position by panning a map: the center of the visible region is
 * shown live in a label and, on Save, raised through OnSave and returned. On construction the
 * control centers the map on the location stored on the server for the given outbound request. If
 * no stored location is found, it uses the device's current location instead.
 */
using DALTAVO;
using DALTAVO.CommonLibrary.Network;
using DALTAVO.Model.CloseJob;
using DALTAVO.Model.Location;
using DALTAVO.Services;
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;

namespace DALTAVO.View.CloseJob.Control
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RecordMerchantLocationControl : ContentView
    {
        /// <summary>
        /// The outbound request whose stored merchant location is loaded; it is set once, in the
        /// constructor.
        /// </summary>
        Guid _outboundRequestId { get; set; }

        public event EventHandler<LocationEventArgs> OnSave;

        protected virtual void EventSave(LocationEventArgs e)
        {
            OnSave?.Invoke(this, e);
        }

        public Position Save()
        {
            // The chosen position is whatever point sits at the center of the visible map region,
            // not a pin.
            var center = merchantMap.VisibleRegion.Center;

            // Subscribers get the same coordinates that the method returns.
            EventSave(new LocationEventArgs
            {
                Latitude = center.Latitude,
                Longitude = center.Longitude
            });

            return center;
        }

        public RecordMerchantLocationControl(Guid outboudndRequestId)
        {
            InitializeComponent();

            _outboundRequestId = outboudndRequestId;

            // This is subscribed before SetCurrentLocation, so the label also updates when the map
            // moves to the loaded location.
            this.merchantMap.PropertyChanged += new PropertyChangedEventHandler(MerchantMap_PropertyChanged);

            // This is an async void call, so the constructor returns before the location has
            // loaded.
            this.SetCurrentLocation();
        }

        private void MerchantMap_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only changes to the visible region refresh the label; for example, a center of 1.5,
            // 2.5 shows "1.5,2.5".
            if (e.PropertyName == "VisibleRegion")
            {

                Position p = this.merchantMap.VisibleRegion.Center;

                this.current.Text = string.Format("{0},{1}", p.Latitude, p.Longitude);
            }
        }

        async Task<LocationModel> ServerLocation(Guid outboudndRequestId)
        {
            LocationModel locationModel = null;
            CloseJobService closeJobService = new CloseJobService();

            HttpClientResult res = await closeJobService.ReadMerchantLocation(App.Token, outboudndRequestId);

            // Any response other than 200 leaves the result null, which makes the caller fall back
            // to the device location.
            if (res.IsSuccessStatusCode && (int)res.StatusCode == 200)
            {
                var model = await res.Parse<CloseJobMobileModel>();

                // Both coordinates must be present; if either is missing, there is no stored
                // location.
                if (model.Ladtitude != null && model.Longitude != null)
                {
                    locationModel = new LocationModel();
                    locationModel.Latitude = (double)model.Ladtitude;
                    locationModel.Longitude = (double)model.Longitude;
                }
            }

            return locationModel;
        }

        public async void SetCurrentLocation()
        {
            LocationModel currentLocation = null;

            var location = await this.ServerLocation(this._outboundRequestId);

            if (location == null)
            {
                currentLocation = await this.GetCurrentLocation();
            }
            else
            {
                currentLocation = location;
            }

            // If neither source gives a location, the map stays where it is.
            if (currentLocation != null)
            {
                // Zooms to a 200 metre radius around the point.
                this.merchantMap.MoveToRegion(
                               MapSpan.FromCenterAndRadius(
                               new Position(currentLocation.Latitude, currentLocation.Longitude), Distance.FromMeters(200)));
            }
        }

        public async Task<LocationModel> GetCurrentLocation()
        {
            //get Location Provider
            LocationService locationService = new LocationService();
            // The provider is found first and then passed to GetLocation.
            string provider = await locationService.GetLocationProvider();
            //call GetLocation function by passing location provider
            var location = await locationService.GetLocation(provider);

            return location;
        }
    }

    public class LocationEventArgs : EventArgs
    {
        public double? Latitude { get; set; }

        public double? Longitude { get; set; }
    }
}

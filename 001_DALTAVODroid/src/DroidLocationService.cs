/*
 * Gets a single device location from Android's LocationManager and exposes it as a Task.
 * GetLocationProvider picks a provider name. GetLocation then starts updates for that provider and
 * returns a task that completes with the first LocationModel sent as the "Location" message, which
 * OnLocationChanged sends for each fix. A 10-second timeout can send the last known location, or
 * an empty model, instead. The manager field and the pending TaskCompletionSource are shared
 * across calls, and Stop releases the manager once a result arrives.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Locations;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Content;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using DALTAVO.Interface;
using DALTAVO.Model.Location;
using Xamarin.Forms;
using Java.Lang;
using System.Threading;
using Plugin.CurrentActivity;
using System.Threading.Tasks;
using System.Linq;
using Splat;

namespace DALTAVO.Droid
{
    public class DroidLocationService : Java.Lang.Object, ILocationService, ILocationListener
    {
        private Location _currentLocation;
        private LocationManager _locationManager;
        private const int RequestLocationId = 0;
        private TaskCompletionSource<LocationModel> tcs;
        readonly string[] PermissionsLocation =
        {
           Manifest.Permission.AccessCoarseLocation,
           Manifest.Permission.AccessFineLocation
        };

        /// <summary>
        /// Below API 23 no runtime permission is checked; from API 23 only coarse location is
        /// checked. The manager is created lazily and then reused. Without permission it requests
        /// both coarse and fine location with request code 0 and returns false at once, so the
        /// current call gets no location.
        /// </summary>
        bool InitializeLocationManager()
        {
            if ((int)Build.VERSION.SdkInt < 23)
            {
                if (_locationManager == null)
                {
                    _locationManager = Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity.GetSystemService(Context.LocationService) as LocationManager;
                }
                return true;
            }

            if (ContextCompat.CheckSelfPermission(Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity, Manifest.Permission.AccessCoarseLocation) == Permission.Granted)
            {
                if (_locationManager == null)
                {
                    _locationManager = Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity.GetSystemService(Context.LocationService) as LocationManager;
                }
                return true;
            }

            ActivityCompat.RequestPermissions(Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity, PermissionsLocation, RequestLocationId);

            return false;
        }

        /// <summary>
        /// Removes any earlier registration of this listener before requesting updates with zero
        /// minimum time and distance, so every reported fix reaches OnLocationChanged.
        /// </summary>
        void Start(string provider)
        {
            _locationManager.RemoveUpdates(this);
            _locationManager.RequestLocationUpdates(provider, 0, 0, this);
        }

        /// <summary>
        /// Clearing the field makes the next InitializeLocationManager call create a fresh manager.
        /// </summary>
        void Stop()
        {
            _locationManager.RemoveUpdates(this);
            _locationManager.Dispose();
            _locationManager = null;
        }

        public Task<LocationModel> GetLocation(string provider)
        {

            // A missing permission or an empty provider yields an already completed task holding
            // an empty LocationModel.
            if (InitializeLocationManager() && !string.IsNullOrEmpty(provider))
            {
                Start(provider);

                tcs = new TaskCompletionSource<LocationModel>();
                // The first published LocationModel completes the task, removes the subscription
                // and stops updates. TrySetResult returns false instead of throwing if a second
                // message slips in first.
                MessagingCenter.Subscribe<LocationModel>(this, "Location", (s) =>
                {
                    tcs.TrySetResult(s);
                    MessagingCenter.Unsubscribe<LocationModel>(this, "Location");
                    Stop();
                });

                var aSource = new CancellationTokenSource();
                aSource.CancelAfter(10000);     // could be any amount of time between 1ms and 999999999ms (too large of numbers will overflow)
                // Keeps this request's source so the timeout acts only if the manager still exists
                // and tcs has not been replaced by a newer call. Example: a fix after 3 seconds
                // triggers Stop, which nulls the manager, so the 10-second callback does nothing.
                var request = tcs;
                aSource.Token.Register(() => Device.BeginInvokeOnMainThread(() => {
                    if (_locationManager != null && tcs == request && !request.Task.IsCompleted)
                    {
                        // Falls back to the provider's last known location. When there is none, an
                        // empty model is sent so the task still completes.
                        _currentLocation = _locationManager.GetLastKnownLocation(provider);
                        if (_currentLocation == null)
                        {
                            MessagingCenter.Send<LocationModel>(new LocationModel(), "Location");
                        }
                        else
                        {
                            MessagingCenter.Send<LocationModel>(new LocationModel { Latitude = _currentLocation.Latitude, Longitude = _currentLocation.Longitude }, "Location");
                        }
                    }
                }));
                return tcs.Task;
            }
            else
            {
                tcs = new TaskCompletionSource<LocationModel>();
                tcs.SetResult(new LocationModel());
                return tcs.Task;
            }
        }

        #region Interface
        public void OnLocationChanged(Location location)
        {
            _currentLocation = location;
            MessagingCenter.Send<LocationModel>(new LocationModel { Latitude = _currentLocation.Latitude, Longitude = _currentLocation.Longitude }, "Location");
        }

        public void OnProviderDisabled(string provider)
        {
            System.Console.WriteLine("OnProviderDisabled");
        }

        public void OnProviderEnabled(string provider)
        {
            System.Console.WriteLine("OnProviderEnabled");
        }

        public void OnStatusChanged(string provider, [GeneratedEnum] Availability status, Bundle extras)
        {
            System.Console.WriteLine("OnStatusChanged");
        }
        #endregion

        public Task<string> GetAdress()
        {
            throw new NotImplementedException();
        }


        /// <summary>
        /// Prefers "network" whenever it is among the enabled providers matching criteria with no
        /// accuracy or power requirement; otherwise it asks for the best enabled provider. Without
        /// permission it returns an empty string, which GetLocation answers with an empty model.
        /// </summary>
        public Task<string> GetLocationProvider()
        {
            var tcs = new TaskCompletionSource<string>();
            if (InitializeLocationManager())
            {
                var criteriaForLocationService = new Criteria
                {
                    Accuracy = Accuracy.NoRequirement,
                    PowerRequirement = Power.NoRequirement
                };
                IList<string> acceptableLocationProviders = _locationManager.GetProviders(criteriaForLocationService, true).ToList();
                string provider = string.Empty;
                if (acceptableLocationProviders.Contains("network"))
                {
                    provider = "network";
                }
                else {
                    provider = _locationManager.GetBestProvider(criteriaForLocationService, true);
                }
                tcs.SetResult(provider);
            }
            else {
                tcs.SetResult("");
            }
            return tcs.Task;
        }
    }
}

// Stand-in for Android.Locations (Mono.Android): the device's position is the one set on the
// device console (`gps LAT LON`); it is reported to the listeners and kept as the last known one.
using System.Collections.Generic;
using Android.Host;
using Android.OS;

namespace Android.Locations
{
    public enum Availability { OutOfService = 0, TemporarilyUnavailable = 1, Available = 2 }

    public enum Accuracy { NoRequirement = 0, Fine = 1, Coarse = 2 }

    public enum Power { NoRequirement = 0, Low = 1, Medium = 2, High = 3 }

    public class Criteria : Java.Lang.Object
    {
        public Accuracy Accuracy { get; set; }
        public Power PowerRequirement { get; set; }
    }

    public class Location : Java.Lang.Object
    {
        public Location(string provider) { Provider = provider; }

        public string Provider { get; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public interface ILocationListener
    {
        void OnLocationChanged(Location location);
        void OnProviderDisabled(string provider);
        void OnProviderEnabled(string provider);
        void OnStatusChanged(string provider, Availability status, Bundle extras);
    }

    public class LocationManager : Java.Lang.Object
    {
        /// <summary>The device's own state, shared by every LocationManager the app gets.</summary>
        internal static class Device
        {
            internal static readonly List<(string Provider, ILocationListener Listener)> Listeners = new List<(string, ILocationListener)>();
            internal static Location Last;

            internal static void Clear()
            {
                Listeners.Clear();
                Last = null;
            }
        }

        /// <summary>A new fix: every listener hears of it on the main thread, and it becomes the last known location.</summary>
        public static void SetPosition(double latitude, double longitude)
        {
            Device.Last = new Location("network") { Latitude = latitude, Longitude = longitude };
            foreach (var (provider, listener) in Device.Listeners.ToArray())
                Deliver(listener, provider);
        }

        static void Deliver(ILocationListener listener, string provider)
        {
            var fix = new Location(provider) { Latitude = Device.Last.Latitude, Longitude = Device.Last.Longitude };
            AndroidHost.MainLoop.Post(_ => listener.OnLocationChanged(fix), null);
        }

        public IList<string> GetProviders(Criteria criteria, bool enabledOnly) => new List<string> { "gps", "network" };

        public string GetBestProvider(Criteria criteria, bool enabledOnly) => "gps";

        /// <summary>A listener added while the device has a position gets a fix at once.</summary>
        public void RequestLocationUpdates(string provider, long minTime, float minDistance, ILocationListener listener)
        {
            Device.Listeners.Add((provider, listener));
            if (Device.Last != null)
                Deliver(listener, provider);
        }

        public void RemoveUpdates(ILocationListener listener) => Device.Listeners.RemoveAll(l => l.Listener == listener);

        public Location GetLastKnownLocation(string provider) =>
            Device.Last == null ? null : new Location(provider) { Latitude = Device.Last.Latitude, Longitude = Device.Last.Longitude };
    }
}

/*
 * Forwards address lookup, location reads and provider lookup to the ILocationService registered
 * with DependencyService. It looks the service up again on every call and returns its results
 * unchanged.
 */
using System;
using System.Threading.Tasks;
using DALTAVO.Interface;
using DALTAVO.Model.Location;
using DALTAVO.ViewModel;
using Xamarin.Forms;

namespace DALTAVO.Services
{
    public class LocationService : ILocationService
    {
        public async Task<string> GetAdress()
        {
            var locationService = DependencyService.Get<ILocationService>();
            return await locationService.GetAdress();
        }

        /// <summary>
        /// Passes the provider string through unchanged; the values it accepts are set by the
        /// registered implementation.
        /// </summary>
        public async Task<LocationModel> GetLocation(string provider)
        {
            var locationService = DependencyService.Get<ILocationService>();
            return await locationService.GetLocation(provider);
        }

        public async Task<string> GetLocationProvider()
        {
            var locationService = DependencyService.Get<ILocationService>();
            return await locationService.GetLocationProvider();
        }
    }
}

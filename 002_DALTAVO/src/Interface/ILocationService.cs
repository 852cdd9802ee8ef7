/*
 * Gets a location from a named provider, the current address, and a provider name.
 */
using DALTAVO.Model.Location;
using System.Threading.Tasks;

namespace DALTAVO.Interface {
    public interface ILocationService {
        Task<LocationModel> GetLocation(string provider);
        Task<string> GetAdress();
        Task<string> GetLocationProvider();
    }
}

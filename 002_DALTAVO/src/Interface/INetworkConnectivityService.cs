/*
 * Reports whether a network connection is currently available.
 */
namespace DALTAVO.Interface {
    public interface INetworkConnectivityService {
        bool IsConnected();
    }
}

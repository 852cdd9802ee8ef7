/*
 * Implements the connectivity check by keeping the application context from construction and
 * returning true from IsConnected on every call.
 */
using Android.App;
using Android.Content;
using DALTAVO.Interface;

namespace DALTAVO.Droid
{
    public class DroidNetworkConnectivityService : INetworkConnectivityService
    {
        Context _context;

        public DroidNetworkConnectivityService()
        {
            _context = Application.Context;
        }
        public bool IsConnected()
        {
            return true;
        }
    }
}

/*
 * Forwards CloseApp to the IApplicationMethod implementation registered with the Xamarin.Forms
 * DependencyService.
 */
using DALTAVO.Interface;
using Xamarin.Forms;

namespace DALTAVO.Services
{
    public class ApplicationMethod : IApplicationMethod
    {
        public void CloseApp()
        {
            var method = DependencyService.Get<IApplicationMethod>();
            method.CloseApp();
        }
    }
}

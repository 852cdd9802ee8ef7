/*
 * Holds no state or behavior; its constructor is empty.
 */
using DALTAVO.ViewModel;
using Xamarin.Forms;

namespace DALTAVO.Services
{
    public class MockService
    {
        public MockService()
        {
        }
    }
}

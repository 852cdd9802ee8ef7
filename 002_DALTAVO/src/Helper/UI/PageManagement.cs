/*
 * Declares a ContentPage subclass with an empty constructor and no members of its own.
 */
using Xamarin.Forms;

namespace DALTAVO.Helper.UI
{
    public class PageManagement : ContentPage
    {
        public PageManagement()
        {
        }
    }
}

/*
 * Pops the top page off the main page's navigation stack, without animation by default, and
 * returns that page.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DALTAVO.Extensions
{
    public class NavigationExt
    {
        public static async Task<Page> PopAsync(bool animate = false)
        {
            try
            {
                var page = Application.Current.MainPage;
                return await page.Navigation.PopAsync(animate);
            }
            catch
            {


                // Any failure, such as having no page to pop, returns null instead of throwing.
                return null;
            }



        }
    }
}

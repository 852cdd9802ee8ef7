/*
 * Declares a Label subclass with no behavior of its own.
 */
using Xamarin.Forms;

namespace DALTAVO.Extensions
{
    public class HyperLinkLabel : Label
    {
        public HyperLinkLabel()
        {
        }
    }
}

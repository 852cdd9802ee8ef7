/*
 * An empty class; it declares no members of its own.
 */
using Newtonsoft.Json;

namespace DALTAVO.Model
{
    using Xamarin.Forms;

    public class ErrorLoginModel
    {
    }
}

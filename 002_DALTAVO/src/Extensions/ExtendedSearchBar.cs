/*
 * Adds a bindable Keyboard property to the Xamarin.Forms SearchBar, defaulting to
 * Keyboard.Default, so a page can choose the keyboard for the search field.
 */
using Xamarin.Forms;

namespace DALTAVO.Extensions
{
    public class ExtendedSearchBar : SearchBar
    {
        public Keyboard Keyboard
        {
            get => (Keyboard)GetValue(KeyboardTypeProperty);
            set => SetValue(KeyboardTypeProperty, value);
        }


        /// <summary>
        /// The property is registered under the name "Keyboard" while the field is
        /// KeyboardTypeProperty, and bindings and styles resolve it by that name string.
        /// </summary>
        public static readonly BindableProperty KeyboardTypeProperty = BindableProperty.Create(
                                                                        propertyName: "Keyboard",
                                                                        returnType: typeof(Keyboard),
                                                                        declaringType: typeof(ExtendedSearchBar),
                                                                        defaultValue: Keyboard.Default);
    }
}

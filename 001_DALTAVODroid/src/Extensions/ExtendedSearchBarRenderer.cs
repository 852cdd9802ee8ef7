/*
 * Registers an Android renderer for ExtendedSearchBar that switches the native search field to
 * number-class input when the element's Keyboard is Numeric. All other search bars keep the
 * default input type.
 */
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using DALTAVO.Extensions;
using DALTAVO.Droid.Extensions;
using Android.Content;
using Android.Views.InputMethods;
using Xamarin.Forms.Internals;

[assembly: ExportRenderer(typeof(ExtendedSearchBar), typeof(ExtendedSearchBarRenderer))]
namespace DALTAVO.Droid.Extensions
{
    public class ExtendedSearchBarRenderer : SearchBarRenderer
    {
        public ExtendedSearchBarRenderer(Context context) : base(context)
        {
            this.AutoPackage = false;
        }

        protected override void OnElementChanged(ElementChangedEventArgs<SearchBar> e)
        {
            base.OnElementChanged(e);
            var element = e.NewElement as ExtendedSearchBar;
            
            // Both the new element and the native control must exist. When the renderer detaches,
            // e.NewElement is null and nothing changes.
            if(element != null && Control != null && element.Keyboard == Keyboard.Numeric)
            {
                Control.SetInputType(Android.Text.InputTypes.ClassNumber);
            }
        }
    }
}

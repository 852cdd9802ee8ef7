/*
 * Replaces the renderer for every Xamarin.Forms Label on Android. Its native TextView then turns
 * web addresses, e-mail addresses, phone numbers and map addresses in the text into tappable
 * links.
 */
using Android.Content;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using DALTAVO.Droid.Extensions;

[assembly: ExportRenderer(typeof(Label), typeof(HyperLinkLabelRenderer))]
namespace DALTAVO.Droid.Extensions
{
    public class HyperLinkLabelRenderer : LabelRenderer
    {
        public HyperLinkLabelRenderer(Context context)
            : base(context)
        {
            AutoPackage = false;
        }

        protected override Android.Widget.TextView CreateNativeControl()
        {
            var textView = base.CreateNativeControl();
            textView.AutoLinkMask = Android.Text.Util.MatchOptions.All;
            return textView;
        }
    }
}

/*
 * A Xamarin.Forms Editor with two extra bindable properties, a pattern string and an optional
 * match position, that XAML bindings can set and read; the editor applies neither to its text.
 */
using Xamarin.Forms;

namespace DALTAVO.Helper
{
    public class BarcodeEntryEditor : Editor
    {
        /// <summary>
        /// Defaults to null and binds two-way unless a binding chooses another mode.
        /// </summary>
        public static readonly BindableProperty RegexPatternProperty = BindableProperty.Create("RegexPattern", typeof(string), typeof(BarcodeEntryEditor), null, BindingMode.TwoWay);

        public static readonly BindableProperty RegexMatchPositionProperty = BindableProperty.Create("RegexMatchPosition", typeof(int?), typeof(BarcodeEntryEditor), null, BindingMode.TwoWay);

        public string RegexPattern
        {
            get { return (string)GetValue(RegexPatternProperty); }
            set { SetValue(RegexPatternProperty, value); }
        }

        public int? RegexMatchPosition
        {
            get { return (int?)GetValue(RegexMatchPositionProperty); }
            set { SetValue(RegexMatchPositionProperty, value); }
        }
    }
}

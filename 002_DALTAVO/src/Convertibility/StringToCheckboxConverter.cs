using System;
using System.Globalization;
using Xamarin.Forms;

namespace DALTAVO.Convertibility
{
    public class StringToCheckboxConverter : IValueConverter
    {
        /// <summary>
        /// Any non-blank text is a ticked box; blank or no text an empty box.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ImageSource.FromFile(string.IsNullOrWhiteSpace(value as string) ? "check_null.png" : "check_true.png");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

using System;
using System.Globalization;
using Xamarin.Forms;

namespace DALTAVO.Convertibility
{
    public class BooleanToCkeckboxConverter : IValueConverter
    {
        /// <summary>
        /// true is a ticked box, false a crossed one, and no value an empty box.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool b)
                return ImageSource.FromFile(b ? "check_true.png" : "check_false.png");
            return ImageSource.FromFile("check_null.png");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

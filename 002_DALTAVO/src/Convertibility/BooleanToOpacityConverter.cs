using System;
using System.Globalization;
using Xamarin.Forms;

namespace DALTAVO.Convertibility
{
    public class BooleanToOpacityConverter : IValueConverter
    {
        /// <summary>
        /// A true flag is fully opaque; false or no value fades the item.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool b && b ? 1.0 : 0.5;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

using System;
using System.Globalization;
using Xamarin.Forms;

namespace DALTAVO.Converters
{
    public class BooleanToColorConverter : IValueConverter
    {
        /// <summary>
        /// A true flag highlights the row; false or no value leaves it white.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool b && b ? Color.LightGreen : Color.White;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

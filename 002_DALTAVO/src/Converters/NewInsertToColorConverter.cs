/*
 * Colours text by a bool flag: true gives DodgerBlue, and false or null gives black.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace DALTAVO.Converters {
    public class NewInsertToColorConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            var color = Color.Black;
            if (value == null) {
                return color;
            }
            // Any non-null value must be a bool or this cast throws.
            var valBool = (bool)value;
            if (valBool == true) {
                color = Color.DodgerBlue;
            }
            return color;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotImplementedException();
        }
    }
}

/*
 * Negates a bool in both directions.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace DALTAVO.Converters {
    public class InverseBooleanConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            // The value is inverted only when the target type is bool, so true gives false. For
            // any other target type the result is false whatever the input.
            if (targetType == typeof(bool))
                return !(bool)value;
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            if (targetType == typeof(bool))
                return !(bool)value;
            return false;
        }
    }
}

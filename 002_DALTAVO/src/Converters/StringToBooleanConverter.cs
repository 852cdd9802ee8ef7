/*
 * True when a value is present: null gives false, and any non-string object, such as a Guid or 0,
 * gives true.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace DALTAVO.Converters {
    public class StringToBooleanConverter : IValueConverter {

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            if (value != null) {
                if (value is string) {
                    // Hyphens are removed first, so "-" or " - " count as empty and give false,
                    // while "A-1" gives true.
                    return !string.IsNullOrWhiteSpace(value.ToString().Replace("-", ""));
                }
                return true;
            }
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotImplementedException();
        }
    }
}

/*
 * Returns true only when the value's text is SIM in any letter case, so "sim" and "Sim" give true
 * while "SIM card" gives false; a null value throws.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace DALTAVO.Converters {
    public class SimStringToBooleanConverter : IValueConverter {

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            return value.ToString().ToUpper() == "SIM";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotImplementedException();
        }
    }
}

using System;
using System.Linq;
using System.Globalization;
using Xamarin.Forms;

namespace DALTAVO.Convertibility
{
    public class DataSourceConverter : IValueConverter
    {
        /// <summary>
        /// Splits a comma-separated data source into its trimmed entries; other values pass through.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is string s)
                return s.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).ToList();
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

/*
 * Masks a bound text so that only its last four characters show, for display only.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace DALTAVO.Convertibility
{
    public class MaskTextConverter : IValueConverter
    {
        /// <summary>
        /// Hides all but the last four characters with asterisks.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var text = value as string;
            // A value that is not a string becomes null through the as cast. Null, empty text and
            // text of four characters or fewer are returned unchanged.
            if (string.IsNullOrEmpty(text) || text.Length <= 4)
                return text;
            // Example: "1234567890" has 10 characters, so it becomes 6 asterisks plus "7890",
            // giving "******7890".
            return new string('*', text.Length - 4) + text.Substring(text.Length - 4);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

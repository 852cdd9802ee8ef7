/*
 * Returns true only when the value is a string found in a one-item status list. Other strings,
 * non-string values and null all give false.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Xamarin.Forms;

namespace DALTAVO.Convertibility
{
    public class JobStatusVisibilityConverter : IValueConverter
    {
        #region IValueConverter implementation

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The list is rebuilt on each call. Adding a status here makes the converter return
            // true for it as well, and matching is exact and case-sensitive.
            List<string> lists = new List<string>() {
                "งานปิด-มีปัญหา"
            };

            if (value is string status)
            {
                if (lists.Contains(status))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}

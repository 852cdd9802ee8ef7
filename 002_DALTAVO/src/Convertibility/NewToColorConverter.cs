/*
 * Gives DodgerBlue when the bound value is the boolean true, and black for false, null or any
 * other type.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace DALTAVO.Convertibility
{
    public class NewToColorConverter:IValueConverter
    {
        #region IValueConverter implementation

        /// <summary>
        /// A boxed bool is required, so the string "true" does not count, because the is-check
        /// tests the runtime type.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {

			Color color = Color.Black;


			// A null or non-bool value leaves the color black.
			if (value is bool && (bool)value)
			{
                color = Color.DodgerBlue;

			}

			return color;
        }
        #endregion

        #region IValueConverter implementation
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion


    }
}

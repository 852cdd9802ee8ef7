/*
 * Turns a bound string into an image file source with the same rules as the bank-name converter in
 * DALTAVO.Converters: null keeps Help.png, TRUE gives TRUECROP.png, and other text is upper-cased,
 * stripped of spaces and underscores, and given a .png ending.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace DALTAVO.Convertibility
{
    public class BankLogoConverter : IValueConverter
    {
        #region IValueConverter implementation

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            ImageSource r = ImageSource.FromFile("Help.png");
            if (value != null)
            {
				 string m = (value as string).ToUpper();



				// The TRUE check runs before stripping, so "T RUE" is not caught here and becomes
				// "TRUE.png" instead of TRUECROP.png.
				if (m == "TRUE")
                {
                    r = ImageSource.FromFile("TRUECROP.png");
                }
                else {

                    m = m.Replace(" ", "").Replace("_", "");


					r = ImageSource.FromFile(m + ".png");

                }

            }


            return r;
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

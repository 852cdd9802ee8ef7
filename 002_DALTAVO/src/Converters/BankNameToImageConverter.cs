/*
 * Maps a bound string to an image file for a Xamarin.Forms binding. Null gives Help.png, the text
 * TRUE in any letter case gives TRUECROP.png, and any other text names its own PNG file.
 * Conversion runs one way only.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace DALTAVO.Converters
{
    public class BankNameToImageConverter : IValueConverter
    {
        #region IValueConverter implementation

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            ImageSource r = ImageSource.FromFile("Help.png");

            if (value != null)
            {
                string m = (value as string).ToUpper();



                if (m == "TRUE")
                {
                    r = ImageSource.FromFile("TRUECROP.png");
                }
                else
                {

                    // Spaces and underscores are removed after upper-casing, so "Bank_of X"
                    // becomes "BANK_OF X" and then loads "BANKOFX.png".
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

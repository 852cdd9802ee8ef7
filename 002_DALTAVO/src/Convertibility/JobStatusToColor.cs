/*
 * Colors a status string: three exact status strings map to forest green, red and a custom RGB
 * color, and anything else, null included, stays black.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace DALTAVO.Convertibility {
    public class JobStatusToColor:IValueConverter
    {
        #region IValueConverter implementation
        public object Convert (object value, Type targetType, object parameter, CultureInfo culture)
        {


            // A null value stays black.
            var status = value?.ToString();
            Color color = Color.Black;


            // The nested ifs work as a chain where the first match wins. The same three strings
            // appear in StatusToColorConverter, which gives the third one Color.Yellow instead of
            // this RGB value.
            if (status == "รับสมบูรณ์")
            {

                color = Color.ForestGreen;
            }
            else
            {
                if (status == "รับไม่สำเร็จ")
                {
                    color = Color.Red;

                }
                else
                { if (status == "รับสินค้าขาด")
                    {
						color = Color.FromRgb(255, 179, 0);

                    }
                }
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

/*
 * Maps six exact status strings to colors with a switch and falls back to black for null and for
 * any other text.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace DALTAVO.Convertibility {
    public class StatusToColorConverter:IValueConverter
    {
        #region IValueConverter implementation
        public object Convert (object value, Type targetType, object parameter, CultureInfo culture)
        {


            // A null value stays black.
            var status = value?.ToString();
			Color color = Color.Black;
			// A null status matches no case label and falls through with the color still black.
			switch (status)
			{

				case "รอ":
					color = Color.FromRgb(219, 6, 6);
					break;

				// This label has two spaces between Packaging and the next word, so text with a
				// single space there matches nothing and stays black.
				case "รับ Packaging  แล้ว":
					color = Color.Green;
					break;
				case "กำลังตรวจสอบ":
					color = Color.FromRgb(255, 179, 0);
					break;
				case "รับสมบูรณ์":
					color = Color.ForestGreen;
					break;
				case "รับไม่สำเร็จ":
					color = Color.Red;
					break;
				case "รับสินค้าขาด":
					color = Color.Yellow;
					break;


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

/*
 * Colours an urgency status string. Matching ignores letter case because the text is upper-cased
 * before the switch.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace DALTAVO.Converters {
    public class UrgencyStatusToColorConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            // A null or non-string value gives white, while an unrecognised string gives black, so
            // the two cases look different.
            if (value is string status) {

                // "on plan" and "On Plan" both become ON PLAN and get #4CAF50. Spacing must match
                // exactly, so "ONPLAN" falls to the default.
                var s = status.ToUpper();
                switch (s) {
                    //จับเวลา
                    case "HOLD":
                        return Color.FromHex("#9C27B0");
                    //ตามแผน
                    case "ON PLAN":
                        return Color.FromHex("#4CAF50");
                    //เสร็จวันนี้
                    case "TODAY COMMIT":
                        return Color.FromHex("#FFC107");
                    //งานค้าง
                    case "OVERDUE":
                        return Color.FromHex("#F44336");
                    //ปิดแล้ว
                    case "CLOSED":
                        return Color.FromHex("#9E9E9E");
                    default:
                        return Color.Black;
                }
            }
            return Color.White;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotImplementedException();
        }
    }
}

/*
 * Maps a withdrawal status string to one of three withdraw icons, or to no image.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace DALTAVO.Converters {
    public class WithdrawStatusToImageConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            if (value is string xx) {
                // Matching is exact and case-sensitive: "Withdraw" gets withdraw_edc.png, but
                // "withdraw" or " Withdraw" gets null. Any non-string value also gets null.
                switch (xx) {
                    //ไม่ได้เบิก
                    case ("None"):
                        return ImageSource.FromResource("DALTAVO.Assets.JobStatus.withdraw_edc_light.png");
                    //เบิก
                    case ("Withdraw"):
                        return ImageSource.FromResource("DALTAVO.Assets.JobStatus.withdraw_edc.png");
                    //เบิก อื่นๆ (ฮาร์ดดิส หรือ เม้าส์)
                    case ("Withdraw-Other"):
                        return ImageSource.FromResource("DALTAVO.Assets.JobStatus.withdraw_edc_other.png");
                    default:
                        return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Binding back throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotImplementedException();
        }
    }
}

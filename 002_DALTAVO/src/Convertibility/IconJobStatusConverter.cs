/*
 * Picks a job-status icon, loaded from images embedded in the assembly, for a bound status value.
 * Null shows the wait-for-assign icon, and five listed status strings each map to their own icon.
 * The hold status and any unknown text return null, so no image source is set.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace DALTAVO.Convertibility
{
    public class IconJobStatusConverter : IValueConverter
    {
        #region IValueConverter implementation

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // FromResource looks up an embedded resource by its full manifest name, so these names
            // must match the resource path inside the assembly exactly.
            if(value == null)return ImageSource.FromResource("DALTAVO.Assets.JobStatus.wait_for_assign.png");

            // Any value type is accepted through ToString, and the match is exact, including
            // letter case and spacing.
            switch(value.ToString())
            {
                case "พักไม่มีกำหนด (Hold)":
                    return null;
                case "รับงานแล้ว":
                return ImageSource.FromResource("DALTAVO.Assets.JobStatus.assign.png");
                case "ติดต่อร้านค้าแล้ว":
                    return ImageSource.FromResource("DALTAVO.Assets.JobStatus.called.png");
                case "อยู่ที่ร้านค้า":
                    return ImageSource.FromResource("DALTAVO.Assets.JobStatus.processing.png");
                case "งานปิดแล้ว-รอส่งข้อมูล":
                return ImageSource.FromResource("DALTAVO.Assets.JobStatus.done_with_problem.png");
                case "ปิดงานเรียบร้อย":
                return ImageSource.FromResource("DALTAVO.Assets.JobStatus.done.png");
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}

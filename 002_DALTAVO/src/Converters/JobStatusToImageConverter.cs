/*
 * Maps a job status id to its status icon by comparing the id's lower-case text with fixed GUID
 * strings grouped by icon. Null gives an empty string. Unknown ids, and the first group of four,
 * give no image.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace DALTAVO.Converters {
    public class JobStatusToImageConverter : IValueConverter {

        /// <summary>
        /// แสดงไอคอนสถานะของงาน
        /// </summary>
        /// <param name="value">ThStatusId</param>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            if (value == null) {
                return "";
            }
            // Lower-casing lets a Guid value or an upper-case id string match the lower-case keys.
            var s = value.ToString().ToLower();
            // The first four ids return null like the default. Of the rest, four map to
            // wait_for_assign, one to assign, one to called, two to processing, two to
            // done_with_problem and eleven to done.
            switch (s) {
                //รอเข้าคิว
                case "661554ae-b0fa-4aee-99d8-428f997d2155":
                case "eef4c5dc-d9fd-4c88-81d9-5bc854547896":
                case "cf705a54-062d-47b4-8ed1-7a9150f56d9b":
                case "6ce04ea2-5b70-4e31-8dab-a5649aef3731":
                    return null;
                //รอมอบหมาย
                case "c13037f4-875d-4b7e-a40f-c23015bb8d76":
                case "a4b81cef-a173-4418-9e9c-9e161c080316":
                case "aead61d4-7bbd-4788-bd2b-8a3d121ff10b":
                case "64c70a49-a4e0-41cd-9de6-f4f5e3a9ac61":
                    return ImageSource.FromResource($"DALTAVO.Assets.JobStatus.wait_for_assign.png");
                //มอบหมายแล้ว
                case "4a88f936-e9dd-41b0-b95c-39b46b6c60a9":
                    return ImageSource.FromResource($"DALTAVO.Assets.JobStatus.assign.png");
                //กำลังเรียกอะไหล่
                case "96238d3a-9733-4829-96e6-8543b47fa62b":
                    return ImageSource.FromResource("DALTAVO.Assets.JobStatus.called.png");
                //กำลังดำเนินการ
                case "a8da6007-d9f8-4cc3-a5d5-c735ae86842c":
                case "eac8099e-257b-472a-8010-60d2da04517a":
                    return ImageSource.FromResource("DALTAVO.Assets.JobStatus.processing.png");
                //เสร็จสิ้นแบบมีปัญหา หรือ ค้างงาน
                case "faba3c48-99df-4464-bc8a-3ed47ab11022":
                case "8d4de782-4991-41c5-8c1c-fefc7db442a1":
                    return ImageSource.FromResource("DALTAVO.Assets.JobStatus.done_with_problem.png");
                //ปิดงาน เสร็จสิ้นสมบรูณ์
                case "d8017e03-8d6c-4f53-a735-aff661cc778a":
                // A new key added to this list must be written in lower case, because an
                // upper-case key can never equal the lowered input.
                case "8a7b3162-4996-4916-9752-62267f8a8c3e":
                case "a0fddfd1-520c-49c9-bc67-06e8199c85bd":
                case "c9665c20-e73e-4fa4-9d48-282f8911342a":
                case "4bcc4d3a-a7f6-482d-a17c-48113d17dbc1":
                case "7e188899-7161-46c3-a05e-f9c765d6333d":
                case "11a3979c-8a59-4821-be2b-1be90c4d91eb":
                case "b3716532-74ab-4b8d-a088-ec1cb5e076c3":
                case "1ee6877c-ccc5-4cbb-9e97-47953fb289a5":
                case "1399b0e6-96fe-42e2-893d-a5f8d9facb36":
                case "a83fa928-ff84-4318-8023-783bb53a015f":
                    return ImageSource.FromResource("DALTAVO.Assets.JobStatus.done.png");
                // An unmatched id gets null rather than a placeholder image.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Works one way only.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotImplementedException();
        }
    }
}

/*
 * Drives the assigned-jobs tile for a seeded technician: listing, searching and reloading jobs,
 * the job detail with map and step checklist, merchant contact and cancellation, check-in and
 * check-out, the worksheet QR, and the close-job step list. Every script logs in, sets a GPS fix
 * and opens the tile through Then, then uses action-sheet choices by number. Tests check the
 * printed output and the backend Job records, which the same Job object shows after later runs.
 * Some runs pass an action tied to a script line to change server state or hook into a view model
 * mid-run.
 */
using System;
using System.IO;
using System.Linq;
using Android.Host;
using DALTAVO.Server;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace DALTAVO.Tests
{
    // The assigned-jobs tile of a seeded technician.
    public class PersonalJobTests
    {
        /// <summary>
        /// The GPS fix is what later shows up in a call log note and in the check-in latitude.
        /// </summary>
        static readonly string[] LogIn = { "type txtUser tech1", "type txtPass tech1234", "tap Login", "gps 13.7367 100.5608", "tap งานที่ได้รับมอบหมาย" };

        static string[] Then(params string[] lines) => LogIn.Concat(lines).ToArray();

        static Job Job(Backend server, string jobNo) => server.State.Jobs.Single(j => j.JobNo == jobNo);

        [Fact]
        public void MyJobsAreListedCountedSearchedAndReloaded()
        {
            using (var server = new Backend())
            using (var phone = new Phone())
            {
                // Three searches: a terminal id prefix matching both jobs, one matching none, and
                // an exact job number.
                var output = phone.Run(Then("type \"Job No / Terminal Id\" 1111000", "type \"Job No / Terminal Id\" 2222", "type \"Job No / Terminal Id\" JB2612-0002"));
                Assert.Contains("=== งานที่ได้รับมอบหมาย(2) ===\ntabs: 1.*งานที่ได้รับมอบหมาย(2)*  2.งานพิเศษ(1)", output.Replace("\r", ""));
                // Splitting on the list header gives the screen before any search first, so
                // indexes 1 to 3 are the three search results; the count in the header stays at 2
                // while searching.
                var screens = output.Replace("\r", "").Split("=== งานที่ได้รับมอบหมาย(2) ===").Skip(1).ToArray();
                Assert.Contains("2. JB2612-0002", screens[1]);
                Assert.Contains("(empty list)", screens[2]);
                Assert.Contains("1. JB2612-0002", screens[3]);
                Assert.DoesNotContain("JB2612-0001", screens[3]);

                // A job added on the server only shows after "refresh", which raises the count to
                // 3; tab 2 then shows the special-jobs list.
                server.State.Jobs.Add(new Job { OutboundRequestId = Guid.NewGuid(), JobNo = "JB2612-0099", Technician = "tech1", TID = "99990099", MerchantName = "ร้านใหม่" });
                var reloaded = phone.Run(Then("refresh", "tab 2"));
                Assert.Contains("=== งานที่ได้รับมอบหมาย(3) ===", reloaded);
                Assert.Contains("JB2612-0099 ร้านใหม่", reloaded);
                Assert.Contains("1. JB2612-0003 ร้านหนังสือริมน้ำ", Phone.LastScreen(reloaded));
            }
        }

        [Fact]
        public void TheDetailShowsTheMerchantOnTheMapAndTheStepChecklist()
        {
            using (var server = new Backend())
            using (var phone = new Phone())
            {
                // "pick 2" selects the second job and "1" takes the first action-sheet option, its
                // detail.
                var output = phone.Run(Then("pick 2", "1"));
                Assert.StartsWith("=== JB2612-0002 ===\ntoolbar: [กรอกข้อมูลปิดงาน]", Phone.LastScreen(output).Replace("\r", ""));
                Assert.Contains("1. ลูกค้าลงลายมือชื่อ", output);
                // The map centres on the merchant's coordinates with a 200 m span and pins the
                // merchant there.
                Assert.Contains("map at 13.7506, 100.5413 (200 m)\npin ร้านข้าวมันไก่ประตูน้ำ: 13.7506, 100.5413\n", Phone.LastScreen(output).Replace("\r", ""));

                var page = (ModernViews.JobDetailPage)((NavigationPage)Screen.Application.MainPage).CurrentPage;
                var steps = ((ViewModels.CloseJob.JobDetailViewModel)page.BindingContext).CloseJobSteps;
                // Of all the close-job steps, only one is ready for this job.
                Assert.Equal(new[] { "บันทึกผลการดำเนินงาน" }, steps.Where(s => s.IsReady == true).Select(s => s.StepName));

                // The job is removed when option "1" is chosen, so loading its detail gets a 404
                // from the server.
                var gone = phone.Run("1", () => server.State.Jobs.RemoveAll(j => j.JobNo == "JB2612-0002"), Then("pick 2", "1"));
                Assert.Contains("[toast] Code 404:", gone);
            }
        }

        [Fact]
        public void ContactingTheMerchantRecordsTheCallOnceTheRequiredFieldIsFilled()
        {
            using (var server = new Backend())
            using (var phone = new Phone())
            {
                var loads = 0;
                // The handler is attached when the reason is tapped; the script backs out of the
                // picker once, then picks the reason, saves without the required contact name,
                // fills it and saves again.
                var output = phone.Run("tap นัดหมาย", () => ((ViewModels.CloseJob.ContactMerchantViewModel)((NavigationPage)Screen.Application.MainPage).CurrentPage.BindingContext).AdditionalFieldChange += (s, e) => loads++,
                    Then("pick 1", "2", "back", "pick 1", "2", "tap แตะเพื่อเลือก", "back", "tap แตะเพื่อเลือก", "tap นัดหมาย", "tap บันทึก", "type ContactName คุณเอ", "tap บันทึก", "tap OK", "pick 1"));

                // Going back from the contact page returns to the job list, never to home.
                Assert.DoesNotContain("=== HOME ===", output.Substring(output.IndexOf("=== JB2612-0001 ร้านกาแฟดอยช้าง ===")));
                Assert.Contains("[alert] แจ้งเตือน: ชื่อผู้ติดต่อ [ตกลง]", output);
                // After the handler is attached, the extra fields load exactly once.
                Assert.Equal(1, loads);
                Assert.Contains("บันทึกผลการโทรสำเร็จ", output);
                // Once the call is recorded, the job's action sheet offers cancelling the contact
                // and check-in.
                Assert.Contains("  2. ยกเลิกการติดต่อร้านค้า\n  3. บันทึกเวลาเริ่มงาน", output.Replace("\r", ""));
                var job = Job(server, "JB2612-0001");
                Assert.True(job.IsCall);
                Assert.True(job.IsCallComplete);
                var log = Assert.Single(job.CallLogs);
                Assert.Equal("นัดหมายสำเร็จ", log.CallReason);
                // The note begins with the field label and its value, followed by the GPS fix.
                Assert.StartsWith("ชื่อผู้ติดต่อ: คุณเอ (13.7367, 100.5608)", log.Note);
            }
        }

        [Fact]
        public void CancellingTheContactNeedsARemarkAndReturnsTheJobToUncalled()
        {
            using (var server = new Backend(s => { var j = s.Jobs[0]; j.IsCall = true; j.IsCallComplete = true; }))
            using (var phone = new Phone())
            {
                // Confirming the cancel without a remark leaves the job marked as called.
                phone.Run(Then("pick 1", "2", "tap ตกลง"));
                Assert.True(Job(server, "JB2612-0001").IsCall);

                var output = phone.Run(Then("pick 1", "2", "type #1 ร้านปิดกิจการ", "tap ตกลง", "pick 1"));
                var job = Job(server, "JB2612-0001");
                Assert.False(job.IsCall);
                Assert.Equal("ร้านปิดกิจการ", job.CallLogs.Single().Note);
                // Only the last action sheet is checked, and it offers contacting the merchant
                // again.
                Assert.Contains("  2. ติดต่อร้านค้า\n", output.Replace("\r", "").Substring(output.Replace("\r", "").LastIndexOf("[action sheet]")));
            }
        }

        [Fact]
        public void CheckInAndOutNeedTheJobsTerminalIdAndCanBeUndone()
        {
            using (var server = new Backend(s => { var j = s.Jobs[0]; j.IsCall = true; j.IsCallComplete = true; }))
            using (var phone = new Phone())
            {
                // A terminal id not matching the job's is refused; the matching one checks in at
                // the GPS latitude.
                var output = phone.Run(Then("pick 1", "3", "type \"Terminal Id\" 99999999", "tap ยืนยัน", "type \"Terminal Id\" 11110001", "tap ยืนยัน"));
                Assert.Contains("ข้อมูลไม่ถูกต้อง กรุณาตรวจสอบอีกครั้ง", output);
                var job = Job(server, "JB2612-0001");
                Assert.True(job.IsCheckIn);
                Assert.Equal(13.7367, job.CheckInLatitude);

                // Option 2 undoes the check-in; check-in and check-out are then done by scanning,
                // with the next line as the scanned text.
                output = phone.Run(Then("pick 1", "2", "pick 1", "3", "tap finance2.png", "11110001", "tap ยืนยัน", "pick 1", "4", "tap finance2.png", "11110001", "tap ยืนยัน"));
                Assert.Contains("[scan a barcode: its text]", output);
                Assert.True(job.IsCheckIn);
                Assert.True(job.IsCheckOut);

                // With the job checked out, option 3 undoes the check-out, leaving it checked in.
                output = phone.Run(Then("pick 1", "3", "pick 1"));
                Assert.False(job.IsCheckOut);
                Assert.Contains("  2. ยกเลิกบันทึกเวลาเริ่มงาน\n  3. กรอกข้อมูลปิดงาน\n  4. บันทึกเวลาเสร็จงาน", output.Replace("\r", "").Substring(output.Replace("\r", "").LastIndexOf("[action sheet]")));
            }
        }

        [Fact]
        public void TheWorksheetLinkShowsItsQrWhichCanBeOpenedSharedAndSaved()
        {
            using (var server = new Backend())
            using (var phone = new Phone())
            {
                // Option 5 shows the worksheet link as a QR image; the script saves it, opens the
                // link and shares it with the job number and merchant name.
                var output = phone.Run(Then("pick 2", "5", "tap image", "บันทึกรูปภาพ", "tap Open In", "tap Share"));
                Assert.Contains("https://som.example/F/WS/WS7F3A9C (tap)", output);
                Assert.Contains("[open] https://som.example/F/WS/WS7F3A9C", output);
                Assert.Contains("[share] JB2612-0002 - ร้านข้าวมันไก่ประตูน้ำ  https://som.example/F/WS/WS7F3A9C", output);
                var saved = File.ReadAllBytes(Path.Combine(AndroidHost.PersonalFolder, "sdcard", "Pictures", "Mirivio Customer QR", "JB2612-0002.jpeg"));
                // The saved file is decoded back to a QR code to prove the image holds the link,
                // not just that a file was written.
                var decoded = new ZXing.BarcodeReaderGeneric().Decode(new ZXing.RGBLuminanceSource(Pixels(saved, out var w, out var h), w, h));
                Assert.Equal("https://som.example/F/WS/WS7F3A9C", decoded.Text);
            }
        }

        /// <summary>
        /// Decodes an image with SkiaSharp and flattens it to three bytes per pixel (red, green,
        /// blue), the layout RGBLuminanceSource reads by default.
        /// </summary>
        static byte[] Pixels(byte[] png, out int width, out int height)
        {
            using (var bitmap = SkiaSharp.SKBitmap.Decode(png))
            {
                width = bitmap.Width;
                height = bitmap.Height;
                return bitmap.Pixels.SelectMany(p => new[] { p.Red, p.Green, p.Blue }).ToArray();
            }
        }

        [Fact]
        public void FillingInTheCloseJobOpensTheJobsStepList()
        {
            using (var server = new Backend())
            using (var phone = new Phone())
            {
                // Option 3 opens the close-job step list, titled with job number and merchant
                // name, with the steps as numbered tiles.
                var screen = Phone.LastScreen(phone.Run(Then("pick 2", "3")));
                Assert.StartsWith("=== JB2612-0002-ร้านข้าวมันไก่ประตูน้ำ ===", screen);
                Assert.Contains("[4. บันทึกผลการดำเนินงาน] (tile)", screen);
                Assert.Contains("[11. ลูกค้าลงลายมือชื่อ] (tile)", screen);
            }
        }
    }
}

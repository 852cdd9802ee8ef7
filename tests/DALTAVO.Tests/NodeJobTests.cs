/*
 * Covers node-level flows for leader, technician and sysadmin logins, each test on its own
 * Backend. As puts the login lines before a script, and Job reads a job back from server state.
 * Some tests run two sessions against one backend, a second Phone or a second Run, so changes from
 * the first login are visible to the next.
 */
using System;
using System.IO;
using System.Linq;
using DALTAVO.Server;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace DALTAVO.Tests
{
    // Node jobs and take-back, the map, search, closed history, bulk uploads.
    public class NodeJobTests
    {
        static string[] As(string user, string password, params string[] lines) =>
            new[] { $"type txtUser {user}", $"type txtPass {password}", "tap Login" }.Concat(lines).ToArray();

        static Job Job(Backend server, string jobNo) => server.State.Jobs.Single(j => j.JobNo == jobNo);

        static string Photo()
        {
            var path = Path.Combine(Path.GetTempPath(), "daltavo-photo.png");
            using (var bitmap = new SkiaSharp.SKBitmap(8, 8))
            using (var data = bitmap.Encode(SkiaSharp.SKEncodedImageFormat.Png, 100))
                File.WriteAllBytes(path, data.ToArray());
            return path;
        }

        [Fact]
        public void TheLeaderAssignsANodeJobWhichThenShowsInTheHistoryAndTheTechniciansList()
        {
            using (var server = new Backend())
            {
                string output;
                using (var phone = new Phone())
                    output = phone.Run(As("leader1", "leader1234", "tap งานของโหนด", "type searchBar 0102", "type searchBar ",
                        "pick 1", "1", "1", "ตกลง", "tap OK", "tab 2"));
                Assert.Contains("=== งานของโหนด (2) ===", output);
                // Searching from the point the filter was typed shows 0102 as the first row.
                Assert.Contains("1. #JB2612-0102", output.Substring(output.IndexOf("searchBar \"Job No. / Terminal ID\": 0102")));
                Assert.Contains("ยืนยันมอบหมาย JB2612-0101-ร้านขนมไทยบางลำพู ให้ สมชาย ช่างดี", output);
                Assert.Contains("#JB2612-0101-ร้านขนมไทยบางลำพู", Phone.LastScreen(output));
                Assert.StartsWith("=== ประวัติการมอบหมาย (4) ===", Phone.LastScreen(output));
                var nodeList = output.Substring(output.LastIndexOf("=== งานของโหนด"));
                // The last node list printed before the history no longer holds JB2612-0101.
                Assert.DoesNotContain("#JB2612-0101", nodeList.Substring(0, nodeList.IndexOf("=== ประวัติการมอบหมาย")));
                Assert.Equal("tech1", Job(server, "JB2612-0101").Technician);

                // A separate Phone with a fresh folder logs in as tech1 and sees the job in that
                // technician's list.
                using (var phone = new Phone())
                    Assert.Contains("JB2612-0101 ร้านขนมไทยบางลำพู", phone.Run(As("tech1", "tech1234", "tap งานที่ได้รับมอบหมาย")));
            }
        }

        [Fact]
        public void AJobsDetailMapPinsTheMerchant()
        {
            using (var server = new Backend())
            using (var phone = new Phone())
            {
                var output = phone.Run(As("leader1", "leader1234", "tap งานของโหนด", "pick 2", "2"));
                // "\r" is stripped so the "\n" in the expected text matches whatever line endings
                // the console writes.
                Assert.Contains("map at 13.6904, 100.6065 (200 m)\npin ", Phone.LastScreen(output).Replace("\r", ""));
                Assert.Contains(": 13.6904, 100.6065\n", Phone.LastScreen(output).Replace("\r", ""));
            }
        }

        [Fact]
        public void TheLeaderTakesAJobBackAndReassignsIt()
        {
            using (var server = new Backend())
            using (var phone = new Phone())
            {
                // The first run takes the job back and clears its technician.
                var output = phone.Run(As("leader1", "leader1234", "tap ดึงงานคืน", "type searchBar 11110001", "enter searchBar", "pick 1", "1", "ตกลง", "tap OK"));
                Assert.Null(Job(server, "JB2612-0001").Technician);

                // The same phone runs again, and answering "2", "2" reassigns the job to tech2.
                output = phone.Run(As("leader1", "leader1234", "tap ดึงงานคืน", "type searchBar 11110001", "enter searchBar", "pick 1", "2", "2", "ตกลง", "tap OK"));
                Assert.Equal("tech2", Job(server, "JB2612-0001").Technician);
            }
        }

        [Fact]
        public void SearchFindsAnyJobAndATechnicianTakesAnUnassignedOne()
        {
            using (var server = new Backend())
            using (var phone = new Phone())
            {
                var output = phone.Run(As("tech1", "tech1234", "tap ค้นหา", "type searchBar XYZ", "enter searchBar", "tap OK",
                    "type searchBar 0102", "enter searchBar", "pick 1", "1", "ตกลง", "tap OK"));
                // "XYZ" matches nothing. 0102 is then found and taken by tech1.
                Assert.Contains("ไม่พบงานที่ค้นหา", output);
                // tech1 is not offered the close option; the next test shows the sysadmin is.
                Assert.DoesNotContain("ปิดงาน\n", output.Replace("\r", ""));
                Assert.Equal("tech1", Job(server, "JB2612-0102").Technician);
            }
        }

        [Fact]
        public void OnlyASysadminMayCloseAnyJobFromTheSearch()
        {
            using (var server = new Backend())
            using (var phone = new Phone())
            {
                // dev1 opens JB2612-0002 from search, closes it through the normal close-job page
                // and records the odometer.
                var output = phone.Run(As("dev1", "dev1234", "tap ค้นหา", "type searchBar JB2612-0002", "enter searchBar", "pick 1", "ปิดงาน",
                    "tap บันทึกเลขไมล์", "type txtBefore 1000", "type txtAfter 1050", "tap บันทึก", "tap OK"));
                // The last screen is the job's close page again, with its tiles.
                Assert.StartsWith("=== JB2612-0002", Phone.LastScreen(output));
                Assert.Contains("[4. บันทึกผลการดำเนินงาน] (tile)", Phone.LastScreen(output));
                Assert.Equal(1050, Job(server, "JB2612-0002").OdometerEnd);
            }
        }

        [Fact]
        public void AClosedJobGetsItsWorksheetPhotoAndShowsItsQr()
        {
            using (var server = new Backend())
            using (var phone = new Phone())
            {
                var output = phone.Run(As("tech1", "tech1234", "tap ประวัติการปิดงาน", "type searchBar 2611", "pick 1", "Upload Worksheet",
                    "tap บันทึก", "tap Browse", Photo(), "tap บันทึก", "tap OK", "pick 1", "แสดงลิงค์ข้อมูล Worksheet"));
                Assert.Contains("#JB2611-0050-ร้านอาหารตามสั่งลาดพร้าว", output);
                var file = Assert.Single(Job(server, "JB2611-0050").Files);
                // The upload is filed under the worksheet step's id.
                Assert.Equal(Guid.Parse("62A4211C-85EE-4123-88D3-5A168B894428"), file.StepId);
                Assert.Contains("WS11A050", output);
            }
        }

        [Fact]
        public void WorksheetsAndSlipsAreUploadedAgainForSeveralJobs()
        {
            using (var server = new Backend())
            using (var phone = new Phone())
            {
                var photo = Photo();
                var output = phone.Run(As("leader1", "leader1234", "tap Worksheet Upload", "type searchBar 2611", "enter searchBar", "pick 1", photo, "tap ยืนยัน", "tap Upload", "tap OK",
                    "back", "tap Slip Upload", "type searchBar 2611", "enter searchBar", "pick 1", photo, "tap ยืนยัน", "tap Upload", "tap OK"));
                Assert.Contains("1. JB2611-0050-ร้านอาหารตามสั่งลาดพร้าว | อัพโหลดเสร็จสมบูรณ์", output);
                Assert.StartsWith("=== Slip Upload", Phone.LastScreen(output));
                Assert.Contains("อัพโหลดเสร็จสมบูรณ์", Phone.LastScreen(output));
                // The worksheet upload comes first and keeps the worksheet step id. The slip
                // upload follows with Guid.Empty.
                Assert.Equal(new[] { Guid.Parse("62A4211C-85EE-4123-88D3-5A168B894428"), Guid.Empty }, Job(server, "JB2611-0050").Files.Select(f => f.StepId));
            }
        }
    }
}

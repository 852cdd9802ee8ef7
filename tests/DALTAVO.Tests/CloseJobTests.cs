using System;
using System.Linq;
using DALTAVO.Server;
using Xunit;

namespace DALTAVO.Tests
{
    // C5 odometer, C12 check-out and C13 submit on the close-job screen.
    public class CloseJobTests
    {
        static readonly string[] OpenCloseJob =
        {
            "type txtUser tech1", "type txtPass tech1234", "tap Login", "tap งานที่ได้รับมอบหมาย", "pick 2", "3",
        };

        [Fact]
        public void TheOdometerIsRecordedOnlyWhenTheEndIsNotBelowTheStart()
        {
            using (var server = new Backend())
            using (var phone = new Phone())
            {
                var output = phone.Run(OpenCloseJob.Concat(new[] { "tap บันทึกเลขไมล์", "type txtBefore 1000", "type txtAfter 900", "tap บันทึก",
                    "type txtAfter 1050", "tap บันทึก", "tap OK" }).ToArray());
                var job = server.State.Jobs.Single(j => j.JobNo == "JB2612-0002");
                Assert.Contains("[alert] แจ้งเตือน: เลขไมล์สุดท้ายน้อยกว่าเลขไมล์เริ่มต้น [ตกลง]", output);
                Assert.Contains("บันทึกเลขไมล์สำเร็จ", output);
                Assert.Equal(1050, job.OdometerEnd);
                Assert.Contains(Guid.Parse("69123473-7942-41A6-8E18-D736FBCB8653"), job.ReadySteps);
            }
        }

        [Fact]
        public void OnceItsStepsAreDoneTheJobIsCheckedOutAndSubmittedForClosing()
        {
            var odometer = Guid.Parse("69123473-7942-41A6-8E18-D736FBCB8653");
            using (var server = new Backend(s =>
            {
                s.Jobs.Single(j => j.JobNo == "JB2612-0002").Profile = new System.Collections.Generic.List<Guid> { odometer };
                s.Steps.Single(st => st.CloseJobProcessStepId == odometer).IsRequire = true;
            }))
            using (var phone = new Phone())
            {
                var output = phone.Run(OpenCloseJob.Concat(new[] { "tap ส่งข้อมูลเพื่อปิดงาน", "tap บันทึกเลขไมล์", "type txtBefore 1000", "type txtAfter 1050", "tap บันทึก", "tap OK",
                    "tap บันทึกเวลาเสร็จงาน", "type txtTerminalId 11110002", "tap ยืนยัน", "tap OK", "tap ส่งข้อมูลเพื่อปิดงาน", "tap OK", "refresh", "back", "tap ประวัติการปิดงาน" }).ToArray());
                var job = server.State.Jobs.Single(j => j.JobNo == "JB2612-0002");
                Assert.True(job.IsCheckOut);
                Assert.True(job.Closed);
                Assert.Contains("=== งานที่ได้รับมอบหมาย(1) ===", output);
                Assert.Contains("#JB2612-0002-ร้านข้าวมันไก่ประตูน้ำ", output.Substring(output.LastIndexOf("=== ")));
            }
        }
    }
}

/*
 * Drives the close-job screen end to end. Each test starts a Backend on seeded state, sometimes
 * changed by a callback before the stub server starts. A fresh Phone then runs a script of console
 * commands and returns everything the console printed. Tests assert on that text and on the
 * server's State, read inside the same using block so it reflects every save the phone made.
 * ReadySteps is checked to see which close-job step ids the server marked done after each save.
 * Cutting the output at the last "=== " limits a check to the final page printed.
 */
using System;
using System.Linq;
using DALTAVO.Server;
using Xunit;

namespace DALTAVO.Tests
{
    // The close-job screen: steps ticked from the server, equipment used, equipment at the merchant, equipment taken back, operation result, odometer, information, location, signature, photo, paper worksheet, survey, check-out, submit.
    public class CloseJobTests
    {
        /// <summary>
        /// Common script prefix: log in as tech1, open the assigned-job list, pick its second
        /// entry, and answer the next prompt with "3". Every test using it reads back JB2612-0002,
        /// so with the seed this is the job the path reaches.
        /// </summary>
        static readonly string[] OpenCloseJob =
        {
            "type txtUser tech1", "type txtPass tech1234", "tap Login", "tap งานที่ได้รับมอบหมาย", "pick 2", "3",
        };

        /// <summary>A small PNG in the temp folder, for the photo pickers.</summary>
        static string Photo(string name)
        {
            // The file goes in the shared temp folder under the caller's name, so a second call
            // with the same name overwrites the earlier file.
            var photo = System.IO.Path.Combine(System.IO.Path.GetTempPath(), name);
            // An 8×8 bitmap encoded as PNG. The customer-photo test later compares these exact
            // bytes with the Signature the server stored.
            using (var bitmap = new SkiaSharp.SKBitmap(8, 8))
            using (var data = bitmap.Encode(SkiaSharp.SKEncodedImageFormat.Png, 100))
                System.IO.File.WriteAllBytes(photo, data.ToArray());
            return photo;
        }

        [Fact]
        public void TheStepsTheServerHasReadyAreTickedSoCheckOutIsOffered()
        {
            // Before the server starts, every step whose IsRequire is true is added to the job's
            // ReadySteps. A null IsRequire counts as not required. The phone therefore opens the
            // job with those steps already ticked.
            using (var server = new Backend(s => s.Jobs.Single(j => j.JobNo == "JB2612-0002").ReadySteps
                .AddRange(s.Steps.Where(st => st.IsRequire == true).Select(st => st.CloseJobProcessStepId))))
            using (var phone = new Phone())
            {
                var output = phone.Run(OpenCloseJob);
                var screen = output.Substring(output.LastIndexOf("=== "));
                Assert.Contains("[บันทึกเวลาเสร็จงาน]", screen);
                // Tile 4 ticked means its step is among the required ids added above. Tile 6
                // unticked means its step is not required in the seed.
                Assert.Contains("[4. บันทึกผลการดำเนินงาน] (tile) check_true.png", screen);
                Assert.Contains("[6. บันทึกเลขไมล์] (tile) check_false.png", screen);
                // Check-out is offered, but the submit button is not shown yet.
                Assert.DoesNotContain("[ส่งข้อมูลเพื่อปิดงาน]", screen);
            }
        }

        [Fact]
        public void TheOdometerIsRecordedOnlyWhenTheEndIsNotBelowTheStart()
        {
            using (var server = new Backend())
            using (var phone = new Phone())
            {
                // The first save, 900 after 1000, is refused. The script then retypes only
                // txtAfter, so txtBefore keeps 1000. The second save, 1050 ≥ 1000, succeeds and
                // "tap OK" dismisses its message.
                var output = phone.Run(OpenCloseJob.Concat(new[] { "tap บันทึกเลขไมล์", "type txtBefore 1000", "type txtAfter 900", "tap บันทึก",
                    "type txtAfter 1050", "tap บันทึก", "tap OK" }).ToArray());
                var job = server.State.Jobs.Single(j => j.JobNo == "JB2612-0002");
                Assert.Contains("[alert] แจ้งเตือน: เลขไมล์สุดท้ายน้อยกว่าเลขไมล์เริ่มต้น [ตกลง]", output);
                Assert.Contains("บันทึกเลขไมล์สำเร็จ", output);
                // 1050 proves that only the second save reached the server. The Guid is the step
                // marked ready by an odometer save, the same id a later test names odometer.
                Assert.Equal(1050, job.OdometerEnd);
                Assert.Contains(Guid.Parse("69123473-7942-41A6-8E18-D736FBCB8653"), job.ReadySteps);
            }
        }

        [Fact]
        public void LocationPhotoWorksheetSurveyAndInformationStepsAreRecorded()
        {
            var photo = Photo("daltavo-site.png");
            using (var server = new Backend())
            using (var phone = new Phone())
            {
                // "gps" sets the device position before the location step. The photo step first
                // saves with no image, then browses to a missing path (the pick is cancelled),
                // then to the real file. At the end the device moves and the location page is
                // reopened.
                var output = phone.Run(OpenCloseJob.Concat(new[] { "gps 13.75 100.55", "tap ตำแหน่งที่ตั้ง", "tap บันทึก", "tap OK",
                    "tap ถ่ายภาพจุดติดตั้ง", "tap บันทึก", "tap OK", "tap Browse", photo + ".missing", "tap Browse", photo, "tap บันทึก",
                    "tap เขียน Worksheet", "tap เขียนและให้", "tap OK",
                    "tap แบบสำรวจ", "tap ต้องการ", "back",
                    "tap ทวนข้อมูล", "tap ข้อมูลถูกต้อง", "Ok", "tap OK", "gps 14.01 101.02", "tap ตำแหน่งที่ตั้ง" }).ToArray());
                var job = server.State.Jobs.Single(j => j.JobNo == "JB2612-0002");
                Assert.Equal(13.75, job.MerchantLatitude);
                // The last screen still shows the first position, so the page shows the recorded
                // location rather than the device's new position.
                Assert.Contains("13.75,100.55", Phone.LastScreen(output));
                Assert.Contains("ไม่สามารถบันทึกรูปภาพได้", output);
                Assert.Contains($"[no such file: {photo}.missing; the pick is cancelled]", output);
                // Single proves that only the real file was uploaded, despite two Browse attempts
                // and one empty save.
                Assert.Equal(Guid.Parse("0325939F-CFDE-46F1-BE64-34BFFEF1AE28"), Assert.Single(job.Files).StepId);
                Assert.Contains("กรุณาแสกนคิวอาร์โค้ดด้านล่างนี้", output);
                // The review step was confirmed as correct, so no information change is stored.
                Assert.Null(job.InformationChange);
                // Subset only requires these four ids to be present; other ready steps may also
                // appear.
                Assert.Subset(job.ReadySteps.ToHashSet(), new[] { "22B46FF1-7C51-453E-989D-94335D169007", "0325939F-CFDE-46F1-BE64-34BFFEF1AE28",
                    "E6E2E2EF-ABA4-47FB-B699-50D65608E7AA", "F966D1F4-4A79-4965-95E5-2816C5A1B212" }.Select(Guid.Parse).ToHashSet());
            }
        }

        [Fact]
        public void TheEquipmentAtTheMerchantIsRetrievedAndRecorded()
        {
            using (var server = new Backend())
            using (var phone = new Phone())
            {
                // Opens the merchant's existing equipment, retrieves it, confirms, saves and
                // acknowledges.
                var output = phone.Run(OpenCloseJob.Concat(new[] { "tap ติดตั้งอยู่เดิม", "tap ดึงอุปกรณ์เดิม", "tap OK", "tap บันทึก", "ตกลง", "tap OK" }).ToArray());
                var job = server.State.Jobs.Single(j => j.JobNo == "JB2612-0002");
                // OLDVX0002 is the serial the seed places at this merchant; the next test is
                // refused for a serial not there.
                Assert.Equal("OLDVX0002", Assert.Single(job.OldItems).SerialNo);
                Assert.Contains(Guid.Parse("ECCA2285-13A1-414E-8659-EC48CBDA128D"), job.ReadySteps);
            }
        }

        [Fact]
        public void TheMerchantsOwnDeviceIsAddedBySerialAndANodeDeviceIsRefused()
        {
            using (var server = new Backend())
            using (var phone = new Phone())
            {
                // "type #1" types into the first entry field. The first serial, A920SN0002, is
                // refused and the second, OLDVX0002, is accepted before the save.
                var output = phone.Run(OpenCloseJob.Concat(new[] { "tap ติดตั้งอยู่เดิม", "tap + เพิ่มอุปกรณ์ที่อยู่ที่ร้านค้า", "tap แตะเพื่อเลือกประเภท", "tap EDC",
                    "tap แตะเพื่อเลือก Model", "type #1 A920SN0002", "tap image", "tap Confirm", "type #1 OLDVX0002", "tap image", "tap Confirm", "tap บันทึก", "ตกลง", "tap OK" }).ToArray());
                // The model picker stays disabled until a type has been chosen.
                Assert.Contains("[disabled: แตะเพื่อเลือก Model]", output);
                Assert.Contains("[alert] ไม่สามารถเพิ่มอุปกรณ์ได้: A920 S/N A920SN0002 ไม่ได้อยู่ที่ร้านค้า ()", output);
                var job = server.State.Jobs.Single(j => j.JobNo == "JB2612-0002");
                // Still a single item, so the refused serial was not stored.
                Assert.Equal("OLDVX0002", Assert.Single(job.OldItems).SerialNo);
            }
        }

        [Fact]
        public void EquipmentUsedIsAddedOnlyWithASerialTheTechnicianHolds()
        {
            // Jobs[0] is taken to be JB2612-0001, the job read back below, so this test depends on
            // seed order. Marking it called, call-complete and checked in lets its close steps
            // open.
            using (var server = new Backend(st => { var j = st.Jobs[0]; j.IsCall = true; j.IsCallComplete = true; j.IsCheckIn = true; }))
            using (var phone = new Phone())
            {
                // OLDVX0002 is refused because tech1 does not hold it. A920SN0002 is accepted and
                // saved. The used-equipment page is reopened and saved again, then the signature
                // page is opened to show the summary.
                var output = phone.Run("type txtUser tech1", "type txtPass tech1234", "tap Login", "tap งานที่ได้รับมอบหมาย", "pick 1", "3", "tap อุปกรณ์ที่ใช้", "tap + เพิ่มอุปกรณ์ที่ใช้", "tap แตะเพื่อเลือกประเภท", "tap EDC", "type #1 OLDVX0002", "tap image", "tap Confirm", "tap OK",
                    "tap + เพิ่มอุปกรณ์ที่ใช้", "tap แตะเพื่อเลือกประเภท", "tap EDC", "type #1 A920SN0002", "tap image", "tap Confirm", "tap บันทึก", "ตกลง", "tap OK", "tap อุปกรณ์ที่ใช้", "tap บันทึก", "ตกลง", "tap OK", "tap ลูกค้าลงลายมือชื่อ");
                Assert.Contains("หมายเลข OLDVX0002 ไม่ได้อยู่กับคุณหรือร้านค้านี้", output);
                var job = server.State.Jobs.Single(j => j.JobNo == "JB2612-0001");
                Assert.Contains(job.UsedItems, i => i.SerialNo == "A920SN0002");
                Assert.DoesNotContain(job.UsedItems, i => i.SerialNo == "OLDVX0002");
                // The used-equipment step is ready. The take-back step, the id expected by the
                // take-back test, stays unset because nothing was taken back.
                Assert.Contains(Guid.Parse("D5684154-2AB3-468C-B60C-0D9179E71D89"), job.ReadySteps);
                Assert.DoesNotContain(Guid.Parse("73DCDAF8-F349-466E-837E-E0E6B0DC9084"), job.ReadySteps);
                // The item row appears on the last page whose heading starts "=== 2.". The
                // signature page, the final screen, repeats it with P/N and S/N labels.
                Assert.Contains("A920 | 1 | 1 | PN: A920-KIT | SN: A920SN0002", output.Substring(output.LastIndexOf("=== 2.")));
                Assert.Contains("| P/N: A920-KIT | S/N: A920SN0002", Phone.LastScreen(output));
            }
        }

        [Fact]
        public void EquipmentTakenBackIsRecorded()
        {
            using (var server = new Backend())
            using (var phone = new Phone())
            {
                // Adds one taken-back EDC by serial, then saves and confirms.
                var output = phone.Run(OpenCloseJob.Concat(new[] { "tap อุปกรณ์ที่นำกลับ", "tap + เพิ่ม", "tap แตะเพื่อเลือกประเภท", "tap EDC",
                    "type #1 OLDVX0002", "tap image", "tap Confirm", "tap บันทึก", "ตกลง", "tap OK" }).ToArray());
                var job = server.State.Jobs.Single(j => j.JobNo == "JB2612-0002");
                Assert.Equal("OLDVX0002", Assert.Single(job.ReturnItems).SerialNo);
                Assert.Contains(Guid.Parse("73DCDAF8-F349-466E-837E-E0E6B0DC9084"), job.ReadySteps);
            }
        }

        [Fact]
        public void OnceItsStepsAreDoneTheJobIsCheckedOutAndSubmittedForClosing()
        {
            var odometer = Guid.Parse("69123473-7942-41A6-8E18-D736FBCB8653");
            using (var server = new Backend(s =>
            {
                // The job's profile is narrowed to the odometer step alone, and that step is made
                // required. Recording the odometer then satisfies every required step, so
                // check-out and submit can follow.
                s.Jobs.Single(j => j.JobNo == "JB2612-0002").Profile = new System.Collections.Generic.List<Guid> { odometer };
                s.Steps.Single(st => st.CloseJobProcessStepId == odometer).IsRequire = true;
            }))
            using (var phone = new Phone())
            {
                // After the odometer save, check-out asks for the terminal id and is confirmed.
                // Submit follows, then the script goes back and opens the closed-job history.
                var output = phone.Run(OpenCloseJob.Concat(new[] { "tap ส่งข้อมูลเพื่อปิดงาน", "tap บันทึกเลขไมล์", "type txtBefore 1000", "type txtAfter 1050", "tap บันทึก", "tap OK",
                    "tap บันทึกเวลาเสร็จงาน", "type txtTerminalId 11110002", "tap ยืนยัน", "tap OK", "tap ส่งข้อมูลเพื่อปิดงาน", "tap OK", "back", "tap ประวัติการปิดงาน" }).ToArray());
                var job = server.State.Jobs.Single(j => j.JobNo == "JB2612-0002");
                Assert.True(job.IsCheckOut);
                Assert.True(job.Closed);
                // The assigned-list heading counts one job, since this one is now closed.
                Assert.Contains("=== งานที่ได้รับมอบหมาย(1) ===", output);
                // The closed-history page, printed last, lists the job.
                Assert.Contains("#JB2612-0002-ร้านข้าวมันไก่ประตูน้ำ", output.Substring(output.LastIndexOf("=== ")));
            }
        }

        [Fact]
        public void AnOverdueJobsResultNeedsItsOverdueReasonFieldAndKeepsTasksAndCommunication()
        {
            // JB2612-0003 is pushed through call and check-in so its result step is open. "tab 2"
            // in the script reaches it in the assigned list.
            using (var server = new Backend(st => { var j = st.Jobs.Single(x => x.JobNo == "JB2612-0003"); j.IsCall = true; j.IsCallComplete = true; j.IsCheckIn = true; }))
            using (var phone = new Phone())
            {
                // The first save, with an overdue reason chosen, raises that reason's own field
                // (its label is asserted below). The field is filled with "type RequestedBy"
                // before the second save. "pick 1" is the script's only list choice, and one task
                // ends up stored.
                var output = phone.Run("type txtUser tech1", "type txtPass tech1234", "tap Login", "tap งานที่ได้รับมอบหมาย", "tab 2", "pick 1", "3", "tap บันทึกผลการดำเนินงาน",
                    "tap Dial", "type txtTelephoneNo 021234567", "tap แตะเพื่อเลือก Solution", "tap ซ่อมเครื่องเรียบร้อย", "tap Overdue Reason", "ร้านค้าขอเลื่อนนัด",
                    "tap บันทึก", "tap OK", "type RequestedBy คุณสมหญิง", "pick 1", "tap บันทึก", "tap OK");
                var job = server.State.Jobs.Single(j => j.JobNo == "JB2612-0003");
                Assert.Contains("ชื่อผู้ขอเลื่อนนัด", output);
                Assert.Equal("ซ่อมเครื่องเรียบร้อย", job.SolutionName);
                Assert.True(job.IsComplete);
                // The field's value is stored in Values under the field's id.
                Assert.Equal("คุณสมหญิง", job.Values[Guid.Parse("7d2e1c63-1b22-4d7f-8e2b-4f6a8b0cf001")]);
                Assert.Equal(Guid.Parse("9f4a3e85-3d44-4f91-a04d-6b8c0d2e0003"), Assert.Single(job.Tasks));
                // Communication holds JSON, and the dialled number is read from its TelephoneNo
                // property.
                Assert.Equal("021234567", job.Communication.Value.GetProperty("TelephoneNo").GetString());
                Assert.Contains(Guid.Parse("DCCC630D-5666-42F4-98D9-D1E69ABB6DE6"), job.ReadySteps);
            }
        }

        [Fact]
        public void AnIncompleteResultKeepsItsGroupAndOpensAgainWithIt()
        {
            using (var server = new Backend())
            using (var phone = new Phone())
            {
                // An incomplete result is saved with a group, then the result page is opened
                // again.
                var output = phone.Run(OpenCloseJob.Concat(new[] { "tap บันทึกผลการดำเนินงาน", "tap แตะเพื่อเลือก Solution", "tap เปลี่ยนเครื่องใหม่",
                    "tap Complete Status", "Incomplete", "tap Incomplete Group", "ช่าง", "tap บันทึก", "tap OK", "tap บันทึกผลการดำเนินงาน" }).ToArray());
                var job = server.State.Jobs.Single(j => j.JobNo == "JB2612-0002");
                Assert.False(job.IsComplete);
                Assert.Equal(Guid.Parse("8e3f2d74-2c33-4e80-9f3c-5a7b9c1d0002"), job.InCompleteGroupId);
                // On reopening, the group picker shows the saved group.
                Assert.Contains("picker incompleteGroupPicker \"แตะเพื่อเลือก Incomplete Group\": ช่าง", output.Substring(output.LastIndexOf("=== ")));
            }
        }

        [Fact]
        public void TheCustomerSignsOnThePadOrDeclinesWithAReason()
        {
            using (var server = new Backend())
            using (var phone = new Phone())
            {
                // The first pass accepts and saves with no strokes, which raises the alert. It
                // then draws and saves. The second pass declines with a reason, draws, types the
                // name and saves.
                var output = phone.Run(OpenCloseJob.Concat(new[] { "tap ลูกค้าลงลายมือชื่อ", "tap ยอมรับ", "ลงลายมือชื่อ", "type #1 สมศรี ใจดี", "tap บันทึก",
                    "draw 10,10 50,40 90,20", "tap บันทึก", "tap OK", "back", "tap ลูกค้าลงลายมือชื่อ", "tap ไม่ยอมรับ", "type txtChangeInfo ติดตั้งช้า", "tap บันทึก",
                    "draw 5,5 60,30", "type #1 สมศรี ใจดี", "tap บันทึก", "tap OK" }).ToArray());
                var job = server.State.Jobs.Single(j => j.JobNo == "JB2612-0002");
                Assert.Contains("[alert] แจ้งเตือน: กรุณาลงลายมือชื่อ [Ok]", output);
                Assert.Contains("หมายเลขงาน : JB2612-0002", output);
                Assert.Equal("สมศรี ใจดี", job.SignatureName);
                Assert.Equal("ติดตั้งช้า", job.MerchantUnsatify);
                // 0x89 is the first byte of every PNG file, so Signature holds a base64 PNG of the
                // drawn pad.
                Assert.Equal(0x89, Convert.FromBase64String(job.Signature)[0]);
                // Either pass marks the signature step ready.
                Assert.Contains(Guid.Parse("B041FF1B-9879-438E-9597-64C8151874AC"), job.ReadySteps);
            }
        }

        [Fact]
        public void TheCustomerIsRecordedByAPhotoAndTheNameTyped()
        {
            var photo = Photo("daltavo-recipient.png");
            using (var server = new Backend())
            using (var phone = new Phone())
            {
                // The empty line answers the name prompt with nothing, which raises the warning.
                // The second save supplies the name.
                var output = phone.Run(OpenCloseJob.Concat(new[] { "tap ลูกค้าลงลายมือชื่อ", "tap ยอมรับ", "ถ่ายรูป", "tap Browse", photo, "tap บันทึก", "",
                    "tap บันทึก", "นายสมปอง รับเครื่อง", "tap OK" }).ToArray());
                var job = server.State.Jobs.Single(j => j.JobNo == "JB2612-0002");
                Assert.Contains("[alert] Warning: โปรดระบุชื่อ-สกุลบุคคลในภาพ [Ok]", output);
                Assert.Equal("นายสมปอง รับเครื่อง", job.SignatureName);
                // The stored signature is the picked file's exact bytes.
                Assert.Equal(System.IO.File.ReadAllBytes(photo), Convert.FromBase64String(job.Signature));
            }
        }
    }
}

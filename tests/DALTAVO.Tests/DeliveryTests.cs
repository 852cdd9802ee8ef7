/*
 * Drives a scripted phone against a local backend through parcel pickup, job receipt by serial and
 * SIM, per-row counting, job takeover from a holder, and adding unlisted stock items. Each test
 * logs in through Tech, runs script lines, then checks both the printed output (alerts, toasts,
 * screens) and the backend state that the app's calls changed. Phone.LastScreen gives the final
 * rendered page, which the tests use to check where navigation ended. Backend can take a seeding
 * action that runs before the phone connects.
 */
using System;
using System.IO;
using System.Linq;
using DALTAVO.Server;
using Xunit;

namespace DALTAVO.Tests
{
    // Receiving goods, taking a job from the holder, the stock-item selectors.
    public class DeliveryTests
    {
        /// <summary>
        /// Every script starts with the same technician login, so the given lines run from the home
        /// screen.
        /// </summary>
        static string[] Tech(params string[] lines) =>
            new[] { "type txtUser tech1", "type txtPass tech1234", "tap Login" }.Concat(lines).ToArray();

        [Fact]
        public void AWaitingParcelIsPickedUpByScanAndAnUnknownAwbIsRefused()
        {
            using (var server = new Backend())
            using (var phone = new Phone())
            {
                // "tap focus.png" opens the scanner, and the next line is the scanned code: first
                // an AWB that does not exist, then one that does.
                var output = phone.Run(Tech("tap รับสินค้า", "tap focus.png", "TH9999", "tap focus.png", "TH0001"));
                Assert.Contains("ไม่พบ AWBNumber TH9999", output);
                Assert.Contains("รับสินค้าเรียบร้อย", output);
                // The backend parcel itself changes status, not just the screen.
                Assert.Equal("รับแล้ว", server.State.Parcels.Single(p => p.AWBNumber == "TH0001").DeliveryStatus);
                Assert.Contains("1. TH0001 | รับแล้ว", Phone.LastScreen(output));
            }
        }
    
        [Fact]
        public void AJobsItemsAreReceivedBySerialAndSimThenConfirmedAndReopenReadOnly()
        {
            using (var server = new Backend())
            using (var phone = new Phone())
            {
                // This script searches the job by number, tries to confirm before anything is
                // received, scans one known and one unknown serial, fixes the unknown item's model
                // and serial on its edit page, fills two SIM items, confirms, and reopens the job.
                var output = phone.Run(Tech("tap รับสินค้า", "pick 2", "type searchBar JB2612-0101", "enter searchBar",
                    "tap ยืนยันรับสินค้า", "type searchBar A920SN0002", "enter searchBar", "type searchBar A920SN0009", "enter searchBar", "ตกลง",
                    "tap Model Name", "pick 2", "tap Serial Number", "กรอกข้อมูล Serial No", "type serialNo A920SN0009", "tap บันทึก", "tap บันทึก",
                    "pick 2", "type simNo 0899999999", "type simSerial 8966000000999", "tap บันทึก",
                    "pick 2", "type simNo 4567", "enter simNo", "type simSerial 8966000000001", "tap บันทึก",
                    "tap ยืนยันรับสินค้า", "ตกลง", "pick 1"));
                // Confirming before any item is received is stopped with this alert.
                Assert.Contains("[alert] แจ้งเตือน: คุณยังไม่ได้รับสินค้า [ยกเลิก]", output);
                Assert.Contains("[alert] แจ้งเตือน: ไม่พบ Serial No. ที่ระบุ โปรดเพิ่มรายการใหม่ [ตกลง]", output);
                Assert.Contains("[alert] แจ้งเตือน: ยืนยันรับสินค้าสำเร็จ [ตกลง]", output);
                var job = server.State.DeliveryJobs.Single(j => j.JobNo == "JB2612-0101");
                Assert.True(job.IsComplete);
                Assert.All(job.Items, i => Assert.Equal(1, i.QtyReceived));
                // Only "4567" was typed before enter, yet the SIM item's stored phone number is
                // the full one ending in those digits.
                Assert.Equal("0891234567", job.Items.Single(i => i.ModelName == "AIS 3G").PhoneNo);
                var reopened = Phone.LastScreen(output);
                Assert.StartsWith("=== JB2612-0101 ===", reopened);
                // A confirmed job reopens read-only, without the confirm or add-item buttons.
                Assert.DoesNotContain("ยืนยันรับสินค้า", reopened);
                Assert.DoesNotContain("+ เพิ่มรายการ", reopened);
                // The serial shows six stars and then only its last four characters.
                Assert.Contains("3. A920 | 1 | 1 | PN: A920-KIT | SN: ******0009", reopened);
                // The trailing newline checks that the message ends right after the serial.
                Assert.Contains("[alert] แจ้งเตือน: ไม่พบ Serial A920SN0009\n", output.Replace("\r", ""));
            }
        }

        [Fact]
        public void ARowsCountButtonTakesASerialTypedTwiceAndCountsAnItemWithoutSerialPerTap()
        {
            using (var server = new Backend())
            using (var phone = new Phone())
            {
                // "tap 0 @1" presses the count button of row 1; a serial item needs the serial
                // typed twice, while the paper row without a serial counts one more per tap.
                var output = phone.Run(Tech("tap รับสินค้า", "tap focus.png", "TH0001", "pick 1", "pick 1", "tap 0 @1", "2",
                    "type #1 VX520SN0001", "tap ยืนยัน", "tap ยืนยัน", "type #2 VX520SN0001", "tap ยืนยัน", "tap 0 @2", "tap 1 @2",
                    "tap + เพิ่ม", "tap แตะเพื่อเลือกประเภท", "tap SIM", "type #1 8966000000001", "tap image", "tap Confirm", "pick 3"));
                // Pressing confirm a second time with the repeat serial box still empty gives this
                // alert, so the serial is only accepted once both boxes match.
                Assert.Contains("[alert] แจ้งเตือน: กรุณาป้อนข้อมูล Serial [ตกลง]", output);
                Assert.Contains("[toast] รับ VX520 แล้ว", output);
                Assert.Contains("SIM No.\n0891234567\n", output.Replace("\r", ""));
                Assert.StartsWith("=== SIM ===", Phone.LastScreen(output));
                var page = output.Substring(output.LastIndexOf("=== JB2612-0001 ==="));
                Assert.Contains("1. VX520 | 1 | 1 |", page);
                // Row 2 was tapped twice, so received shows 2 of the ordered 5.
                Assert.Contains("2. Paper 57mm | 5 | 2 |", page);
            }
        }

        [Fact]
        public void AConfirmOfAJobAnotherPhoneHasConfirmedIsRefused()
        {
            using (var server = new Backend())
            using (var phone = new Phone())
            {
                // The action marks the job complete on the server at the confirm tap, as if
                // another phone had confirmed it, so the phone's own confirm must be refused.
                var output = phone.Run("tap ยืนยันรับสินค้า", () => server.State.DeliveryJobs.Single(j => j.JobNo == "JB2612-0101").IsComplete = true,
                    Tech("tap รับสินค้า", "pick 2", "pick 1", "type searchBar A920SN0002", "enter searchBar", "tap ยืนยันรับสินค้า", "ตกลง"));
                Assert.Contains("[alert] แจ้งเตือน: งานนี้ยืนยันรับสินค้าแล้ว [ตกลง]", output);
                Assert.DoesNotContain("ยืนยันรับสินค้าสำเร็จ", output);
            }
        }

        [Fact]
        public void GoodsReceivedTodayAreListedAndAJobOpensByItsNumber()
        {
            // The seed dates one job's receipt to today, which is what puts it on the
            // received-today list.
            using (var server = new Backend(s => s.DeliveryJobs.Single(j => j.JobNo == "JB2612-0102").ReceivedDate = DateTime.Today))
            using (var phone = new Phone())
            {
                var output = phone.Run(Tech("tap สินค้าที่รับแล้ว", "type searchBar JB2612-0102", "enter searchBar"));
                Assert.Contains("JB2612-0102", output);
                Assert.StartsWith("=== DeliveryJobDetail ===", Phone.LastScreen(output));
                // The columns read as ordered, then received: 2 ordered and none received.
                Assert.Contains("1. Paper 57mm | 2 | 0 | PN: ROLL-57", Phone.LastScreen(output));
            }
        }

        [Fact]
        public void ATechnicianTakesAJobTheHolderHasAndIsRefusedOneItHasNot()
        {
            using (var server = new Backend())
            using (var phone = new Phone())
            {
                // The first job number is not held for taking and is refused; the second moves to
                // tech1, and the takeable list is then empty.
                var output = phone.Run(Tech("tap ช่างเบิกเครื่อง", "type #1 JB2612-9999", "enter #1", "type #1 JB2612-0102", "enter #1"));
                Assert.Contains("ไม่พบงาน JB2612-9999 ในรายการที่เบิกได้", output);
                Assert.Contains("ยืนยันการเบิกเครื่องสำเร็จ", output);
                Assert.Equal("tech1", server.State.DeliveryJobs.Single(j => j.JobNo == "JB2612-0102").Holder);
                Assert.Contains("(empty list)", Phone.LastScreen(output));
            }
        }

        [Fact]
        public void AnItemNotOnTheListIsChosenByCategoryModelAndPartAndKeptWithItsQuantity()
        {
            // An extra stock item with the same category and model as ROLL-57 but its own part
            // number, so the part picker has a choice to make.
            var roll10 = new StockItem { StockItemId = Guid.NewGuid(), PartNo = "ROLL-57-10" };
            using (var server = new Backend(s => { var roll = s.StockItems.Single(i => i.PartNo == "ROLL-57"); (roll10.StockItemCategoryId, roll10.AssetModelId) = (roll.StockItemCategoryId, roll.AssetModelId); s.StockItems.Add(roll10); }))
            using (var phone = new Phone())
            {
                // The first Confirm with nothing chosen fails validation; the item is then picked
                // by category, model and part with quantity 3, and a scanned EDC item has its
                // model changed on the edit page before the job is confirmed.
                var output = phone.Run(Tech("tap รับสินค้า", "pick 2", "pick 1", "tap + เพิ่ม", "tap Confirm",
                    "tap แตะเพื่อเลือกประเภท", "tap กระดาษ", "tap แตะเพื่อเลือก Model", "tap Paper", "tap แตะเพื่อเลือก Part", "pick 1",
                    "type #2 3", "tap Confirm", "pick 3", "tap แก้ไข", "tap Model Name", "pick 2", "tap บันทึก", "back",
                    "tap + เพิ่ม", "tap แตะเพื่อเลือกประเภท", "tap EDC", "type #1 VX520SN0001", "tap image", "tap Confirm", "pick 4", "tap แก้ไข", "tap Model Name", "pick 2", "tap บันทึก", "back",
                    "type searchBar A920SN0002", "enter searchBar", "tap ยืนยันรับสินค้า", "ตกลง", "ตกลง", "pick 1"));
                Assert.Contains("[alert] ตรวจสอบข้อมูล: กรุณาตรวจสอบข้อมูลให้ครบถ้วนและบันทึกอีกครั้ง [Ok]", output);
                // The job is still confirmed after this under-receipt warning about one item.
                Assert.Contains("[alert] แจ้งเตือน: รับ AIS 3G ไม่ครบ", output);
                var page = Phone.LastScreen(output);
                Assert.StartsWith("=== JB2612-0101 ===", page);
                Assert.Contains("3. Paper 57mm | 3 | 3 | ", page);
                // A model changed on the edit page carries its own stock item.
                var items = server.State.DeliveryJobs.Single(j => j.JobNo == "JB2612-0101").Items;
                Assert.Equal(roll10.StockItemId, items.Single(i => i.PartNo == "ROLL-57-10").StockItemId);
                // The VX520 serial was re-assigned to the model picked second, so it carries the
                // A920-KIT stock item.
                Assert.Equal(server.State.StockItems.Single(i => i.PartNo == "A920-KIT").StockItemId, items.Single(i => i.SerialNo == "VX520SN0001").StockItemId);
            }
        }

        [Fact]
        public void AnUnknownTokenOnTheDeliveryPagesShowsTheAlertAndReturnsToLogin()
        {
            using (new Backend())
            using (var phone = new Phone())
            {
                // A stored login whose token the backend does not know; the first call on a
                // delivery page must show an alert and send the phone back to login.
                phone.StoredLogin("tech1", "สมชาย ช่างดี", "TECHNICIAN");
                var output = phone.Run("tap รับสินค้า");
                Assert.Contains("[alert] แจ้งเตือน:", output);
                Assert.StartsWith("=== Login ===", Phone.LastScreen(output));
            }
        }
    }
}

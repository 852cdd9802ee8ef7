/*
 * Covers the technician's return and packing flows, backpack equipment and announcements, each
 * test logging in as tech1 on fresh seeded state. Assertions read the created draft, package,
 * packing or stock straight from server State, alongside the console pages.
 */
using System;
using System.Linq;
using Xunit;

namespace DALTAVO.Tests
{
    // Technician returns, return package, return packing, backpack apps, announcements.
    public class ReturnsTests
    {
        static readonly string[] Login = { "type txtUser tech1", "type txtPass tech1234", "tap Login" };

        [Fact]
        public void HeldItemsGoIntoADraftWhichIsConfirmedAndFoundAmongTheDocuments()
        {
            using (var server = new Backend())
            using (var phone = new Phone())
            {
                // Adding to the draft with nothing toggled raises a toast. Two items are then
                // toggled and added, and one is deleted from the draft tab. The draft is
                // confirmed, and tab 3 searches for the confirmed serial.
                var output = phone.Run(Login.Concat(new[] { "tap ช่างคืนของ", "tap เพิ่มรายการในแบบร่าง", "toggle 1", "toggle 2", "tap เพิ่มรายการในแบบร่าง", "tap OK",
                    "tab 2", "hold 1", "Delete", "ตกลง", "tab 1", "tab 2", "tap ยืนยันแบบร่าง", "ยืนยัน", "tap OK", "tab 3", "type #1 A920SN0041", "enter #1", "pick 1" }).ToArray());
                // RD2611-0001 is seeded, so the other document is the one this test created.
                var doc = server.State.ReturnDocs.Single(d => d.MaterialReturnDocNo != "RD2611-0001");
                Assert.Contains("[toast] กรุณาเลือกรายการ เพื่อสร้างใบคืนของ", output);
                // After the VX520 delete, the held-items tab counts one item.
                Assert.Contains("tabs: 1.*ของติดมือช่าง(1)*", output.Substring(output.IndexOf("[alert] ยืนยันลบ VX520")));
                Assert.Equal(DALTAVO.Server.Returns.WaitingForNode, doc.ReturnStatusId);
                Assert.Equal("A920SN0041", server.State.HeldItems.Single(i => i.MaterialReturnDocId == doc.MaterialReturnDocId).SerialNo);
                // The deleted item, OLDVX0050, has no return document.
                Assert.Null(server.State.HeldItems.Single(i => i.SerialNo == "OLDVX0050").MaterialReturnDocId);
                Assert.Contains($"1. {doc.MaterialReturnDocNo} |", output);
                Assert.Contains("S/N: A920SN0041 | Job No: JB2611-0041 | 1 / 1", output.Substring(output.LastIndexOf("=== ")));
            }
        }

        [Fact]
        public void AReturnPackageTakesSerialAndNoSerialItems()
        {
            using (var server = new Backend())
            using (var phone = new Phone())
            {
                // The first EDC save comes before a model is chosen and is refused. Model, serial
                // and job number are then set. The accessory is saved with an empty quantity
                // (refused), then with 2. "pick 2" opens it.
                var output = phone.Run(Login.Concat(new[] { "menu", "tap คืนของ", "tap shopping_bag", "tap เพิ่มสินค้าที่คืน", "EDC", "tap บันทึก",
                    "tap modelName", "pick 1", "tap Serial Number", "OLDVX0050", "type jobNo JB2611-0050", "tap บันทึก",
                    "tap เพิ่มสินค้าที่คืน", "ACCESSORY", "tap modelName", "pick 4", "type receivedQty", "tap บันทึก", "type receivedQty 2", "tap บันทึก", "pick 2" }).ToArray());
                Assert.Contains("[alert] แจ้งเตือน: กรุณาเลือก Model ก่อน [ตกลง]", output);
                Assert.Contains("[alert] แจ้งเตือน: กรุณาระบุจำนวน [ตกลง]", output);
                Assert.Contains("1. VX520 | 1 | PN: VX520-KIT | SN: OLDVX0050", output);
                // The detail page prints each label and value on its own line. The serial is empty
                // for this accessory.
                Assert.Contains("Paper 57mm\npartNo\nROLL-57\nSerial Number\nQty\n2", output.Substring(output.LastIndexOf("=== ")).Replace("\r", ""));
            }
        }

        [Fact]
        public void APackingIsMadeFromAReturnedJobAndOtherEquipment()
        {
            using (var server = new Backend())
            using (var phone = new Phone())
            {
                // JB2611-9999 is not found. JB2611-0033 is entered and confirmed, one model-only
                // item is added, and the packing is saved.
                var output = phone.Run(Login.Concat(new[] { "menu", "tap แพ็คของคืน", "tap สร้างรายการคืนของ", "type #1 JB2611-9999", "enter #1", "tap OK",
                    "type #1 JB2611-0033", "enter #1", "enter #1", "tap เพิ่มอุปกรณ์อื่นๆ", "tap Model Name", "pick 4", "tap บันทึก", "ตกลง", "tap บันทึกข้อมูล", "ตกลง" }).ToArray());
                var packing = Assert.Single(server.State.Packings);
                Assert.Contains("ไม่พบรายการของคืน", output);
                // Items keep their order: the job's serial item first, then the added item with no
                // serial.
                Assert.Equal(new[] { "OLDVX0033", null }, packing.Items.Select(i => i.SerialNo));
                // The packed held item is linked to the new packing.
                Assert.Equal(packing.StockPackingId, server.State.HeldItems.Single(i => i.SerialNo == "OLDVX0033").StockPackingId);
                Assert.Contains($"1. {packing.SealNo} |", output.Substring(output.LastIndexOf("=== ")));
            }
        }

        [Fact]
        public void BackpackEquipmentIsInstalledAtAMerchantAndAssignedToATechnician()
        {
            using (var server = new Backend())
            using (var phone = new Phone())
            {
                // Installing with no merchant name is refused. Assigning a quantity of 2.5 is
                // refused and 3 is accepted.
                var output = phone.Run(Login.Concat(new[] { "menu", "tap อุปกรณ์ของฉัน", "pick 1", "ติดตั้ง", "tap บันทึก",
                    "type MerchantName ร้านข้าวมันไก่ประตูน้ำ", "tap บันทึก", "Ok", "tap OK",
                    "tap สำหรับผู้มอบหมาย", "tap EqmPicker", "กล่องเสียงแจ้งยอด", "type Qty 2.5", "tap แตะเพื่อเลือกช่าง", "type #1 สมปอง", "pick 1", "tap บันทึก", "type Qty 3", "tap บันทึก", "tap OK" }).ToArray());
                var products = server.State.Products;
                Assert.Contains("[alert] โปรดป้อนชื่อร้านค้า", output);
                Assert.Contains("[alert] กรุณาระบุจำนวน", output);
                Assert.Equal("ร้านข้าวมันไก่ประตูน้ำ", Assert.Single(products[0].Installations));
                // Stock is keyed by the technician's ContactId. tech1 has 4 after one
                // installation, matching the list row asserted below.
                Assert.Equal(4, products[0].Stock[server.State.FindUser("tech1").ContactId]);
                Assert.Equal(3, products[1].Stock[server.State.FindUser("tech2").ContactId]);
                Assert.Contains("1. ป้าย QR ตั้งโต๊ะ | 4", output.Substring(output.LastIndexOf("=== ")));
            }
        }

        [Fact]
        public void AnnouncementsAreSplitByTypeNewestFirstAndOpenAsAPage()
        {
            using (var server = new Backend())
            using (var phone = new Phone())
            {
                var output = phone.Run(Login.Concat(new[] { "tap สื่อสารองค์กร", "tab 3", "tab 1", "pick 1" }).ToArray());
                Assert.Contains("1. คืนเครื่องเก่าภายใน 7 วัน |", output);
                // Tab 1 lists its announcements in this order. "pick 1" then opens the first one
                // as a page.
                Assert.Contains("1. อบรมเครื่องรุ่นใหม่ | 12/12/2026 09:00:00\n2. งานเลี้ยงปีใหม่ 2027", output.Replace("\r", ""));
                Assert.Contains("อบรมการติดตั้งเครื่อง A920 รุ่นใหม่ ทุกวันศุกร์", output.Substring(output.LastIndexOf("=== ")));
            }
        }
    }
}

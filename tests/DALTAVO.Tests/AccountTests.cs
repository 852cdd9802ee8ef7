/*
 * Each test opens a Backend and a Phone in using blocks and drives the app with Phone.Run. Run
 * takes script steps such as tap, type, enter, pick, back and menu, and returns the printed
 * output: alerts, menus and screen headers. The tests then check that text together with the
 * Backend's State and the files in AndroidHost.PersonalFolder. Between them they cover the version
 * check, log-in and log-out, a stored login after a restart, push-token registration, the static
 * sysadmin flag, the landing tiles and the master menu.
 */
using System.IO;
using System.Linq;
using Android.Host;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace DALTAVO.Tests
{
    // Version check, push token, log in, log out, About, landing tiles, master menu.
    public class AccountTests
    {
        [Fact]
        public void LogInRefusesEmptyFieldsAndAWrongPasswordThenOpensTheLandingPage()
        {
            using (var server = new Backend())
            using (var phone = new Phone())
            {
                // Login is tapped three times: with both fields empty, with a wrong password, then
                // with the right one, and each of the first two must raise its own alert.
                var output = phone.Run("tap Login", "type txtUser tech1", "type txtPass nope", "tap Login", "type txtPass tech1234", "tap Login");

                Assert.Contains("[alert] Login Fail: Please input user name or password. [OK]", output);
                Assert.Contains("[alert] Login Fail: The user name or password is incorrect. [OK]", output);
                var landing = Phone.LastScreen(output);
                Assert.Contains("สมชาย ช่างดี", landing);
                Assert.Contains("เวอร์ชั่น 1.0", landing);
                // Single() also proves that exactly one token exists on the server after the run,
                // and the phone's stored accounts file must hold that token.
                Assert.Contains(server.State.Tokens.Keys.Single(), File.ReadAllText(Path.Combine(AndroidHost.PersonalFolder, "accounts.json")));
                Assert.False(App.IsSysAdmin);
                // The push token saved on the phone in fcm-token must equal the one the server
                // recorded for tech1.
                Assert.Equal(File.ReadAllText(Path.Combine(AndroidHost.PersonalFolder, "fcm-token")), server.State.PushTokens["tech1"].Token);
            }
        }

        [Fact]
        public void AUserOfSoftwareDevelopmentIsSysAdminAndTheNextUserOfThePhoneIsNot()
        {
            using (new Backend())
            using (var phone = new Phone())
            {
                // The same search and pick are run for both users, so the option lists that follow
                // can be compared.
                string[] search = { "tap ค้นหา", "type searchBar JB2612-0002", "enter searchBar", "pick 1" };
                var output = phone.Run(new[] { "type txtUser dev1", "type txtPass dev1234", "tap Login" }.Concat(search)
                    .Concat(new[] { "", "back", "menu", "tap Logout", "type txtUser tech1", "type txtPass tech1234", "tap Login" }).Concat(search).ToArray());
                // The output is split at the last Login screen: dev1's part must offer "ปิดงาน" as
                // option 2, and tech1's part must offer "แสดงรายละเอียด" as option 1 and no
                // "ปิดงาน" at all.
                var tech1 = output.LastIndexOf("=== Login ===");
                Assert.Contains("2. ปิดงาน", output.Substring(0, tech1));
                Assert.Contains("1. แสดงรายละเอียด", output.Substring(tech1));
                Assert.DoesNotContain(". ปิดงาน", output.Substring(tech1));
                // The flag is static, so it must be false again once tech1 has logged in after
                // dev1 logged out.
                Assert.False(App.IsSysAdmin);
            }
        }

        [Fact]
        public void AStoredLoginStaysAfterARestartAndRegistersThePushToken()
        {
            using (var server = new Backend())
            using (var phone = new Phone())
            {
                phone.Run("type txtUser tech1", "type txtPass tech1234", "tap Login");
                // Clearing the server's push tokens first means the ContainsKey check below proves
                // that the restarted app registered its token again by itself.
                server.State.PushTokens.Clear();
                // A new Phone given the same personal folder, with no steps run, stands for a
                // restart that must reach the landing page from the stored login.
                var output = new Phone(AndroidHost.PersonalFolder).Run();
                Assert.Contains("สมชาย ช่างดี", output);
                Assert.True(server.State.PushTokens.ContainsKey("tech1"));
            }
        }

        [Fact]
        public void ANewerVersionOnTheServerSendsTheUserToTheStore()
        {
            // The server reports version code 2 for DALTAVO. The expected update alert shows that
            // this is newer than the app's version, and tapping OK must open the store link before
            // the Login screen appears.
            using (new Backend(s => s.VersionCodes["DALTAVO"] = 2))
            using (var phone = new Phone())
            {
                var output = phone.Run("tap OK");
                Assert.Contains("พบเวอร์ชั่นใหม่ กรุณาอัพเดทก่อนใช้งานต่อ", output);
                // Carriage returns are stripped so that the exact order of the OK, open and Login
                // lines can be matched.
                Assert.Contains("[OK]\n[open] market://details?id=com.daltavo.app\n=== Login ===", output.Replace("\r", ""));
            }
            // With the seeded version codes, no update alert may appear.
            using (new Backend())
            using (var phone = new Phone())
                Assert.DoesNotContain("พบเวอร์ชั่นใหม่", phone.Run());
        }

        [Fact]
        public void StaffSeeOnlyTheLevelOneTilesAndATileOpensItsPageOnce()
        {
            using (new Backend())
            using (var phone = new Phone())
            {
                // The run starts from a login stored on the phone for staff1, with no log-in
                // steps.
                phone.StoredLogin("staff1", "สมศรี ใจดี", "STAFF");
                var landing = phone.Run();
                // Staff must see exactly ten lines marked as tiles, and neither of the two tile
                // names checked below may appear.
                Assert.Equal(10, landing.Split('\n').Count(l => l.Contains("] (tile)")));
                Assert.DoesNotContain("งานของโหนด", landing);
                Assert.DoesNotContain("ดึงงานคืน", landing);

                var root = ((NavigationPage)Screen.Application.MainPage);
                var tile = Tiles(root).Single(v => v.Children.OfType<Label>().Any(l => l.Text == "Worksheet Upload"));
                // The same tile is tapped twice before the main loop runs, yet only one
                // UploadWorksheet page may be pushed above LandingPage.
                foreach (var tap in Enumerable.Repeat(tile.GestureRecognizers.OfType<TapGestureRecognizer>().Single(), 2))
                    tap.SendTapped(tile);
                AndroidHost.MainLoop.RunUntilIdle();
                Assert.Equal(new[] { "LandingPage", "UploadWorksheet" }, root.Navigation.NavigationStack.Select(p => p.GetType().Name));
            }
        }

        /// <summary>
        /// The logical tree is walked depth first, yielding every StackLayout that has a gesture
        /// recognizer, which is how this test tells tiles apart.
        /// </summary>
        static System.Collections.Generic.IEnumerable<StackLayout> Tiles(Element e) =>
            (e is StackLayout s && s.GestureRecognizers.Count > 0 ? new[] { s } : Enumerable.Empty<StackLayout>())
            .Concat(((IElementController)e).LogicalChildren.SelectMany(Tiles));

        [Fact]
        public void TheMasterMenuOpensAboutAndLogsOut()
        {
            using (var server = new Backend())
            using (var phone = new Phone())
            {
                var output = phone.Run("type txtUser tech1", "type txtPass tech1234", "tap Login", "menu", "tap เกื่ยวกับ", "back", "menu", "tap Logout");

                // The master menu must list these five entries in this order.
                Assert.Contains("1. คืนของ\n2. แพ็คของคืน\n3. อุปกรณ์ของฉัน\n4. เกื่ยวกับ\n5. Logout", output.Replace("\r", ""));
                Assert.Contains("Version 1.0 ©", output);
                Assert.Contains("Application Code 1", output);
                Assert.StartsWith("=== Login ===", Phone.LastScreen(output));
                // Logout must remove the token on the server and drop tech1 from the stored
                // accounts file.
                Assert.Empty(server.State.Tokens);
                Assert.DoesNotContain("tech1", File.ReadAllText(Path.Combine(AndroidHost.PersonalFolder, "accounts.json")));
            }
        }

        [Fact]
        public void ATokenTheServerNoLongerKnowsSendsTheUserBackToLogin()
        {
            using (new Backend())
            using (var phone = new Phone())
            {
                // This login exists only on the phone, so the server knows no matching token; the
                // first call refused for it must raise the "การเข้าถึงไม่ได้รับอนุญาต" alert and
                // end on the Login screen.
                phone.StoredLogin("tech1", "สมชาย ช่างดี", "TECHNICIAN");
                var output = phone.Run("tap งานที่ได้รับมอบหมาย", "tap OK");
                Assert.Contains("การเข้าถึงไม่ได้รับอนุญาต", output);
                Assert.StartsWith("=== Login ===", Phone.LastScreen(output));
            }
        }
    }
}

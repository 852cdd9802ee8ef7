/*
 * Drives a simulated phone through app startup: each test creates a Phone, may seed a stored
 * login, calls Run with a script of inputs and checks the returned screen text.
 */
using System.IO;
using System.Linq;
using Android.Host;
using Xunit;

namespace DALTAVO.Tests
{
    // Start the app, restore the session; Back on Login leaves the app.
    public class StartTests
    {
        [Fact]
        public void WithoutAStoredLoginTheLoginPageShows()
        {
            using (var phone = new Phone())
            {
                var screen = phone.Run();
                Assert.StartsWith("=== Login ===", screen.Trim());
                Assert.Contains("entry txtUser \"Username\":", screen);
                Assert.Contains("[Login]", screen);
            }
        }

        [Fact]
        public void AStoredLoginOpensTheLandingPageWithTheUsersNameAndVersion()
        {
            using (var phone = new Phone())
            {
                // The login is seeded before Run, so startup finds it instead of showing Login.
                phone.StoredLogin("tech1", "สมชาย ช่างดี", "TECHNICIAN");
                var screen = phone.Run();
                Assert.Contains("สมชาย ช่างดี", screen);
                Assert.Contains("เวอร์ชั่น 1.0", screen);
                Assert.Contains("[งานของโหนด] (tile)", screen);
                Assert.DoesNotContain("=== Login ===", screen);
            }
        }

        [Fact]
        public void BackOnLoginAsksBeforeClosingTheApp()
        {
            using (var phone = new Phone())
            {
                var screen = phone.Run("back", "ยกเลิก", "back", "ตกลง", "show");
                // Two alert lines show the first answer kept the app open; otherwise the second
                // back could raise no alert.
                Assert.Equal(2, screen.Split('\n').Count(l => l.StartsWith("[alert] ออกจากโปรแกรม")));
                Assert.EndsWith("[app closed]", screen.Trim());
                // The host's Killed flag confirms the process itself ended, not only the screen.
                Assert.True(AndroidHost.Killed);
            }
        }
    }
}

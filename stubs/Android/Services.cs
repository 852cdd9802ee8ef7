// Stand-ins for Plugin.CurrentActivity, Xamarin.Auth, Firebase.Iid and ZXing.Net.Mobile's Android
// BitmapRenderer: the current activity, accounts kept in a file in the app's private folder (so a
// login survives a restart), this install's push token, and barcodes drawn into a Bitmap.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Graphics;
using Android.Host;
using Newtonsoft.Json;

namespace Plugin.CurrentActivity
{
    public interface ICurrentActivity
    {
        Android.App.Activity Activity { get; set; }
        void Init(Android.App.Activity activity, Android.OS.Bundle bundle);
    }

    public static class CrossCurrentActivity
    {
        public static ICurrentActivity Current { get; } = new CurrentActivityImplementation();

        class CurrentActivityImplementation : ICurrentActivity
        {
            public Android.App.Activity Activity { get; set; }

            public void Init(Android.App.Activity activity, Android.OS.Bundle bundle) => Activity = activity;
        }
    }
}

namespace Xamarin.Auth
{
    public class Account
    {
        public string Username { get; set; }
        public Dictionary<string, string> Properties { get; set; } = new Dictionary<string, string>();
    }

    /// <summary>Accounts by service id, kept as JSON in the app's private folder.</summary>
    public class AccountStore
    {
        static string FilePath => Path.Combine(AndroidHost.PersonalFolder, "accounts.json");

        public static AccountStore Create(Android.Content.Context context) => new AccountStore();

        static Dictionary<string, List<Account>> Load() =>
            File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, List<Account>>>(File.ReadAllText(FilePath)) : new Dictionary<string, List<Account>>();

        static void Store(Dictionary<string, List<Account>> all)
        {
            Directory.CreateDirectory(AndroidHost.PersonalFolder);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(all));
        }

        public IEnumerable<Account> FindAccountsForService(string serviceId) =>
            Load().TryGetValue(serviceId, out var accounts) ? accounts : Enumerable.Empty<Account>();

        /// <summary>Saving replaces a stored account of the same user name.</summary>
        public void Save(Account account, string serviceId)
        {
            var all = Load();
            if (!all.TryGetValue(serviceId, out var accounts))
                all[serviceId] = accounts = new List<Account>();
            accounts.RemoveAll(a => a.Username == account.Username);
            accounts.Add(account);
            Store(all);
        }

        public void Delete(Account account, string serviceId)
        {
            var all = Load();
            if (all.TryGetValue(serviceId, out var accounts) && accounts.RemoveAll(a => a.Username == account.Username) > 0)
                Store(all);
        }
    }
}

namespace Firebase.Iid
{
    /// <summary>This install's push token: made once and kept in the app's private folder.</summary>
    public class FirebaseInstanceId
    {
        public static FirebaseInstanceId Instance { get; } = new FirebaseInstanceId();

        public string Token
        {
            get
            {
                var path = Path.Combine(AndroidHost.PersonalFolder, "fcm-token");
                if (!File.Exists(path))
                {
                    Directory.CreateDirectory(AndroidHost.PersonalFolder);
                    File.WriteAllText(path, Guid.NewGuid().ToString("N"));
                }
                return File.ReadAllText(path);
            }
        }
    }
}

namespace ZXing.Mobile
{
    using ZXing.Common;
    using ZXing.Rendering;

    /// <summary>Draws a barcode matrix into a Bitmap, one pixel per module, black on white.</summary>
    public class BitmapRenderer : IBarcodeRenderer<Bitmap>
    {
        public Bitmap Render(BitMatrix matrix, BarcodeFormat format, string content) => Render(matrix, format, content, null);

        public Bitmap Render(BitMatrix matrix, BarcodeFormat format, string content, EncodingOptions options)
        {
            var bitmap = Bitmap.CreateBitmap(matrix.Width, matrix.Height, Bitmap.Config.Argb8888);
            for (int y = 0; y < matrix.Height; y++)
                for (int x = 0; x < matrix.Width; x++)
                    bitmap.SetPixel(x, y, matrix[x, y] ? Color.Argb(255, 0, 0, 0) : Color.Argb(255, 255, 255, 255));
            return bitmap;
        }
    }
}

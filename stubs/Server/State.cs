// The back end's data: seeded from seed.json, then changed by the requests the app sends.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace DALTAVO.Server
{
    public class User
    {
        public string UserName { get; set; }
        public string Password { get; set; }
        public string FullName { get; set; }
        public string OrganizationName { get; set; }
        public string Position { get; set; }
        public Guid ContactId { get; set; }
    }

    public class State
    {
        public Dictionary<string, int> VersionCodes { get; set; } = new Dictionary<string, int>();
        public List<User> Users { get; set; } = new List<User>();
        public List<Job> Jobs { get; set; } = new List<Job>();
        public List<Reason> CallReasons { get; set; } = new List<Reason>();
        public List<Step> Steps { get; set; } = new List<Step>();
        public List<RepeatReason> RepeatReasons { get; set; } = new List<RepeatReason>();
        public List<Parcel> Parcels { get; set; } = new List<Parcel>();
        public List<DeliveryJob> DeliveryJobs { get; set; } = new List<DeliveryJob>();
        public List<Category> Categories { get; set; } = new List<Category>();
        public List<AssetModel> AssetModels { get; set; } = new List<AssetModel>();
        public List<StockItem> StockItems { get; set; } = new List<StockItem>();
        public List<Asset> Assets { get; set; } = new List<Asset>();
        public List<Reason> OnsiteReasons { get; set; } = new List<Reason>();
        public List<Reason> OverSlaReasons { get; set; } = new List<Reason>();
        public List<Reason> IncompleteGroups { get; set; } = new List<Reason>();
        public List<Reason> OperationTasks { get; set; } = new List<Reason>();
        public List<HeldItem> HeldItems { get; set; } = new List<HeldItem>();
        public List<ReturnDoc> ReturnDocs { get; set; } = new List<ReturnDoc>();
        public List<Packing> Packings { get; set; } = new List<Packing>();
        public List<Product> Products { get; set; } = new List<Product>();
        public List<Announcement> Announcements { get; set; } = new List<Announcement>();

        /// <summary>Access tokens issued and not logged out, with their user.</summary>
        public Dictionary<string, User> Tokens { get; } = new Dictionary<string, User>();

        /// <summary>Each user's push-notification token, by token type.</summary>
        public Dictionary<string, (string Type, string Token)> PushTokens { get; } = new Dictionary<string, (string, string)>();

        public static State Load(string path) =>
            JsonSerializer.Deserialize<State>(File.ReadAllText(path), new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

        public User FindUser(string userName) => Users.FirstOrDefault(u => string.Equals(u.UserName, userName, StringComparison.OrdinalIgnoreCase));
    }
}

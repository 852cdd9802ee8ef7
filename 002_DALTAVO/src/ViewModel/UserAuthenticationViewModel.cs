/*
 * Serves as both the password-grant token request and its response. JsonProperty attributes map
 * the response keys fullName, .issued, .expires and position onto these properties.
 */
using Newtonsoft.Json;

namespace DALTAVO.ViewModel
{
    public class UserAuthenticationViewModel
    {
        public string username { get; set; }
        public string password { get; set; }

        /// <summary>
        /// Get-only and fixed to "password", so serialising includes it but deserialising cannot
        /// change it.
        /// </summary>
        public string grant_type
        {
            get { return "password"; }
        }

        [JsonProperty("fullName")]
        public string Fullname { get; set; }
        public string OrganizationName { get; set; }
        public string access_token { get; set; }
        public string token_type { get; set; }
        [JsonProperty(".issued")]
        public string issued { get; set; }

        [JsonProperty(".expires")]
        public string expires { get; set; }
        [JsonProperty("position")]
        public string Position { get; set; }
    }
}

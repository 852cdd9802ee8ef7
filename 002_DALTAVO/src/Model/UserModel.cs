/*
 * Maps the user and token JSON fields to properties: access_token fills TokenId and Id fills
 * UserId, while the rest keep their own names. NullValueHandling.Ignore leaves null properties out
 * when serialising and skips null values when reading, so the property keeps its current value.
 */
using Newtonsoft.Json;

namespace DALTAVO.Model
{
    public class UserModel
    {        
        [JsonProperty(PropertyName = "access_token", NullValueHandling = NullValueHandling.Ignore)]
        public string TokenId { get; set; }
      

        [JsonProperty(PropertyName = "Id", NullValueHandling = NullValueHandling.Ignore)]
        public string UserId { get; set; }

        [JsonProperty(PropertyName = "userName", NullValueHandling = NullValueHandling.Ignore)]
        public string UserName { get; set; }

        [JsonProperty(PropertyName = "Name", NullValueHandling = NullValueHandling.Ignore)]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "Lastname", NullValueHandling = NullValueHandling.Ignore)]
        public string Lastname { get; set; }

        [JsonProperty(PropertyName = "Organization", NullValueHandling = NullValueHandling.Ignore)]
        public string Organization { get; set; }
    }
}

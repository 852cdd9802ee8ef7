/*
 * Error response whose Pascal-case properties map to the JSON keys error and error_description.
 */
using Newtonsoft.Json;
namespace DALTAVO.ViewModel
{
    public class ErrorResponseViewModel
    {
        [JsonProperty("error")]
        public string Error { get; set; }
        [JsonProperty("error_description")]
        public string Error_Description { get; set; }
    }


}

/*
 * Response type with its own settable IsSuccessStatusCode, which hides the base one, and a
 * Message, so a wrapper can report failures that never got a response.
 */
using Newtonsoft.Json;
using System.Net.Http;
using System.Threading.Tasks;

namespace DALTAVO.CommonLibrary.Network {
    public class HttpClientResult : HttpResponseMessage {
        public bool IsSuccessStatusCode { get; set; }
        public string Message { get; set; }
        public async Task<T> Parse<T>() {
            return JsonConvert.DeserializeObject<T>(await this.Content.ReadAsStringAsync());
        }
    }
}

/*
 * Reads the whole body as a string and deserializes it into T with Newtonsoft.Json.
 */
using Newtonsoft.Json;
using System.Net.Http;
using System.Threading.Tasks;

namespace DALTAVO.CommonLibrary.Extensions {
    public static class HttpContentExtension {
        public static async Task<T> Parse<T>(this HttpContent content) {
            return JsonConvert.DeserializeObject<T>(await content.ReadAsStringAsync());
        }
    }
}

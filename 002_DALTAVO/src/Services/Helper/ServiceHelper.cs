/*
 * Static helpers that send one authorised HTTP request and fold the reply into a result object.
 * Each call creates its own HttpClientWraper, adds the token as the Authorization header and
 * awaits the GET or POST. On success it reads the body as a string, deserializes it with Json.NET
 * into T and stores it as Data with Code OK; on failure it copies the status code and message
 * instead. Get and Post return ApiResponse<T>, the others return ResponseServiceViewModel, and
 * deserialization errors are not caught here.
 */
using DALTAVO.CommonLibrary.Network;
using DALTAVO.ViewModel;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace DALTAVO.Services.Helper
{
    public class ServiceHelper
    {
        public static async Task<DALTAVO.ViewModel.ApiResponse<T>> Get<T>(string token, string url)
        {
            ApiResponse<T> result = new ApiResponse<T>();
            // A new wrapper per call keeps the headers of one call separate from calls made with
            // other tokens.
            HttpClientResult response = await (new HttpClientWraper(0)
            {
                DefaultRequestHeaders = { { "Authorization", token } }
            }).GetAsync(url);

            // 401 is tested apart from the success check, so an unauthorized reply never reaches
            // deserialization and always carries the fixed message "Unauthorized" rather than the
            // server's message.
            if (response.IsSuccessStatusCode && response.StatusCode != HttpStatusCode.Unauthorized)
            {
                string stringAsync = await response.Content.ReadAsStringAsync();
                T deserialized = JsonConvert.DeserializeObject<T>(stringAsync);

                // Code is set to OK whatever success status arrived; for example, a 201 reply is
                // reported as 200.
                result.Code = HttpStatusCode.OK;
                result.Message = response.Message;
                result.Data = deserialized;                
            }
            else if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                result.Code = HttpStatusCode.Unauthorized;
                result.Message = "Unauthorized";
            }
            else
            {
                result.Code = response.StatusCode;
                result.Message = response.Message;
            }
            return result;

        }

        /// <summary>
        /// Same flow as Get, but it returns ResponseServiceViewModel instead of
        /// ApiResponse&lt;T&gt;.
        /// </summary>
        public static async Task<DALTAVO.ViewModel.ResponseServiceViewModel> GetAsync<T>(string token, string url)
        {
            ResponseServiceViewModel result = new ResponseServiceViewModel();
            HttpClientResult response = await (new HttpClientWraper(0)
            {
                DefaultRequestHeaders = { { "Authorization", token } }
            }).GetAsync(url);

            if (response.IsSuccessStatusCode && response.StatusCode != HttpStatusCode.Unauthorized)
            {
                string stringAsync = await response.Content.ReadAsStringAsync();
                T deserialized = JsonConvert.DeserializeObject<T>(stringAsync);

                result.Code = HttpStatusCode.OK;
                result.Message = response.Message;
                result.Data = deserialized;
            }
            else if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                result.Code = HttpStatusCode.Unauthorized;
                result.Message = "Unauthorized";
            }
            else if (response.StatusCode != HttpStatusCode.InternalServerError)
            {
                result.Code = response.StatusCode;
                result.Message = response.Message;
            }
            else
            {
                result.Code = response.StatusCode;
                result.Message = response.Message;
            }
            return result;

        }
        /// <summary>
        /// Posts to the url with no body. Unlike Get there is no 401 branch, so an unauthorized
        /// reply comes back with the wrapper's own message.
        /// </summary>
        public static async Task<DALTAVO.ViewModel.ApiResponse<T>> Post<T>(string token, string url)
        {
            ApiResponse<T> result = new ApiResponse<T>();
            HttpClientResult response = (await (new HttpClientWraper(0)
            {
                DefaultRequestHeaders = { { "Authorization", token } }
            }).PostAsync(url));


            if (response.IsSuccessStatusCode)
            {
                string stringAsync = await response.Content.ReadAsStringAsync();
                T deserialized = JsonConvert.DeserializeObject<T>(stringAsync);

                result.Code = HttpStatusCode.OK;
                result.Message = response.Message;
                result.Data = deserialized;
            }
            else
            {
                result.Code = response.StatusCode;
                result.Message = response.Message;
            }
            return result;
        }


        public static async Task<DALTAVO.ViewModel.ResponseServiceViewModel> PostAsync<T>(string token, string url)
        {
            ResponseServiceViewModel result = new ResponseServiceViewModel();
            HttpClientResult response = (await (new HttpClientWraper(0)
            {
                DefaultRequestHeaders = { { "Authorization", token } }
            }).PostAsync(url));


            if (response.IsSuccessStatusCode)
            {
                string stringAsync = await response.Content.ReadAsStringAsync();
                T deserialized = JsonConvert.DeserializeObject<T>(stringAsync);

                result.Code = HttpStatusCode.OK;
                result.Message = response.Message;
                result.Data = deserialized;
            }
            else
            {
                result.Code = response.StatusCode;
                result.Message = response.Message;
            }
            return result;
        }


        /// <summary>
        /// Same as the two-argument PostAsync, but it passes timeout to the wrapper constructor
        /// where the other helpers pass 0.
        /// </summary>
        public static async Task<DALTAVO.ViewModel.ResponseServiceViewModel> PostAsync<T>(string token, string url, int timeout)
        {
            ResponseServiceViewModel result = new ResponseServiceViewModel();
            HttpClientResult response = (await (new HttpClientWraper(timeout)
            {
                DefaultRequestHeaders = { { "Authorization", token } }
            }).PostAsync(url));


            if (response.IsSuccessStatusCode)
            {
                // A success with null Content returns the result as newly created, so Code,
                // Message and Data are left unset and Code is not set to OK.
                if (response.Content != null)
                {
                    string stringAsync = await response.Content.ReadAsStringAsync();
                    T deserialized = JsonConvert.DeserializeObject<T>(stringAsync);

                    result.Code = HttpStatusCode.OK;
                    result.Message = response.Message;
                    result.Data = deserialized;
                }
            }
            else
            {
                result.Code = response.StatusCode;
                result.Message = response.Message;
            }
            return result;
        }


        public static async Task<DALTAVO.ViewModel.ResponseServiceViewModel> PostAsync<T>(string token, string url, Dictionary<string, string> parameters)
        {
            ResponseServiceViewModel result = new ResponseServiceViewModel();
            var client = new HttpClientWraper(0);
            // The header is added on the client object directly rather than in an initializer,
            // giving the same Authorization header.
            client.DefaultRequestHeaders.Add("Authorization", token);
            // FormUrlEncodedContent sends the dictionary as an application/x-www-form-urlencoded
            // body and encodes each key and value; for example, a with value "1 2" becomes a=1+2.
            var content = new System.Net.Http.FormUrlEncodedContent(parameters);
            HttpClientResult response = await client.PostAsync(url, content);

            if (response.IsSuccessStatusCode)
            {
                string stringAsync = await response.Content.ReadAsStringAsync();
                T deserialized = JsonConvert.DeserializeObject<T>(stringAsync);

                result.Code = HttpStatusCode.OK;
                result.Message = response.Message;
                result.Data = deserialized;
            }
            else
            {
                result.Code = response.StatusCode;
                result.Message = response.Message;
            }
            return result;
        }

    }
}

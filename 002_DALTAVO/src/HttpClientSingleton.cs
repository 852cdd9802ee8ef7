/*
 * Sends GET and POST requests through HttpClientAsync, adds App.Token as the Authorization header,
 * and turns each response into a typed value through Parse. All callers share one object from
 * Instance. Each request stores its own CancellationTokenSource in the shared _cts field, so
 * Cancel signals the token of whichever request started last. A 200 status returns the parsed
 * value, a 401 starts GotoLogin and cancels the awaiting task, and any other status throws an
 * Exception carrying the response message. GotoLogin shows the error in an indicator, pops
 * navigation to the root, and makes a new Login page the main page once the indicator hides.
 */
using CoreLibrary.Network;
using System;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DALTAVO
{
    public sealed class HttpClientSingleton
    {
        /// <summary>
        /// Created lazily on the first read of Instance and reused after that.
        /// </summary>
        private static HttpClientSingleton _instance = null;
        private static readonly object padlock = new object();

        /// <summary>
        /// Replaced by every request and disposed when that request's using block ends, which is
        /// why Cancel has to handle ObjectDisposedException.
        /// </summary>
        private CancellationTokenSource _cts;
        public HttpClientSingleton()
        {
        }


        public static HttpClientSingleton Instance {
            get {
                // The lock makes the null check and the creation one step, so callers that read
                // Instance at the same moment still get the same object.
                lock (padlock)
                {
                   if (_instance == null)
                    {
                        _instance = new HttpClientSingleton();
                    }
                    return _instance;
                }
            }
        }

        public async Task<T> GetAsync<T>(string url)
        {
            // Assigns the shared field and also disposes it when the request returns or throws.
            using (_cts = new CancellationTokenSource())
            {
                TaskCompletionSource<T> tcs = new TaskCompletionSource<T>();

                HttpClientAsync http = new HttpClientAsync(_cts);
                // Here the header is added only when a token exists, so requests made before login
                // carry no Authorization header.
                if (!string.IsNullOrEmpty(App.Token))
                    http.DefaultRequestHeaders.Add("Authorization", App.Token);

                HttpClientResult result = await http.GetAsync(url);
                if (result.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var obj = await result.Parse<T>();
                    tcs.SetResult(obj);
                }
                else if (result.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    // On 401 the task is cancelled, so the awaiting caller resumes with a
                    // cancellation instead of a result.
                    GotoLogin(result.Message);
                    tcs.SetCanceled();
                }
                else
                {
                    // Thrown inside the using block, so _cts is disposed before the exception
                    // reaches the caller.
                    throw new Exception(result.Message);
                }

                // Only the OK branch sets a result; other statuses either throw or cancel this
                // await.
                return await tcs.Task;
            }
        }

        public async Task<T> PostAsync<T>(string url)
        {
            using (_cts = new CancellationTokenSource())
            {
                TaskCompletionSource<T> tcs = new TaskCompletionSource<T>();

                HttpClientAsync http = new HttpClientAsync(_cts);
                http.DefaultRequestHeaders.Add("Authorization", App.Token);

                var result = await http.PostAsync(url);
                if (result.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var obj = await result.Parse<T>();
                    tcs.SetResult(obj);
                }
                else if (result.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    GotoLogin(result.Message);
                    tcs.SetCanceled();
                }
                else
                {
                    throw new Exception(result.Message);
                }

                return await tcs.Task;
            }
        }

        /// <summary>
        /// The data argument is passed to HttpClientAsync.PostAsync along with the URL, and the
        /// response is parsed as TResult.
        /// </summary>
        public async Task<TResult> PostAsync<TResult, TParam>(string url, TParam data)
        {
            using (_cts = new CancellationTokenSource())
            {
                TaskCompletionSource<TResult> tcs = new TaskCompletionSource<TResult>();

                HttpClientAsync http = new HttpClientAsync(_cts);
                http.DefaultRequestHeaders.Add("Authorization", App.Token);

                var result = await http.PostAsync(url, data);
                if (result.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var obj = await result.Parse<TResult>();
                    tcs.SetResult(obj);
                }
                else if (result.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    GotoLogin(result.Message);
                    tcs.SetCanceled();
                }
                else
                {
                    throw new Exception(result.Message);
                }

                return await tcs.Task;
            }
        }

        /// <summary>
        /// The null check covers a call made before any request has run. The empty catch covers a
        /// token that its request has already disposed.
        /// </summary>
        public void Cancel()
        {
            try
            {
                _cts?.Cancel();
            }
            catch (ObjectDisposedException)
            {
            }
        }

        /// <summary>
        /// Because this method is async void, the request does not wait for it. It runs up to the
        /// first await, so the Cancel call and the error display happen before the caller's task is
        /// cancelled.
        /// </summary>
        private async void GotoLogin(string message)
        {
            // Skips the redirect if this request's token was already cancelled, whether by Cancel
            // or by an earlier 401. This keeps the login redirect from running twice for one
            // token.
            if (_cts.IsCancellationRequested == false)
            {
                Cancel();

                using (Helper.UI.WorkingIndicator indicator = new Helper.UI.WorkingIndicator())
                {
                    indicator.Show("");
                    indicator.SetError(message, TextAlignment.Center);

                    // The pop and the switch to Login happen only when a navigation or modal stack
                    // has pages. Otherwise the error is shown and nothing else happens.
                    if (Application.Current.MainPage.Navigation.NavigationStack.Count > 0 || Application.Current.MainPage.Navigation.ModalStack.Count > 0)
                    {
                        await Application.Current.MainPage.Navigation.PopToRootAsync(true);

                        // The handler is attached only after the pop finishes, so the Login page
                        // is created when the indicator raises OnHide.
                        indicator.OnHide += (s, e) => {
                            var page = Activator.CreateInstance(typeof(Pages.Account.Login)) as Page;
                            // Replaces the whole main page with a new NavigationPage rooted at
                            // Login, which drops the old navigation history.
                            Application.Current.MainPage = new NavigationPage(page);
                        };
                    }
                }
            }
        }

    }
}

/*
 * Reads a version code for the app named DALTAVO from the server and the local version code from
 * the registered IInteractiveService. It also forwards clipboard and store actions to that same
 * service.
 */
using System;
using DALTAVO.CommonLibrary.Extensions;
using DALTAVO.CommonLibrary.Network;
using DALTAVO.Interface;
using Xamarin.Forms;

namespace DALTAVO.Services
{
    public class MobileManagementService : IDisposable
    {
        public static string HOST = "https://jobs.example";

        public void Dispose()
        {
        }

        /// <summary>
        /// Returns the parsed body on HTTP 200, which may be null, and 0 for any other status, so 0
        /// marks a failed read.
        /// </summary>
        public async System.Threading.Tasks.Task<int?> ReadVersionCode(string token)
        {
            var http = new HttpClientWraper(0);
            var url = MobileManagementService.HOST + "/api/mobile/versioncode?appname=DALTAVO";
            var result = await http.GetAsync(url);
            if ((int)result.StatusCode == 200)
            {
                var str = await result.Parse<int?>();
                return str;
            }
            return 0;
        }

        public int ReadLocalVersionCode()
        {
            var localVersionCode = DependencyService.Get<IInteractiveService>().GetVersionCode();
            return localVersionCode;
        }

        public static void SetClipboard(string text)
        {
            DependencyService.Get<IInteractiveService>().SetClipboard(text);
        }

        public void GotoStore()
        {
            DependencyService.Get<IInteractiveService>().GotoStore();
        }
    }
}

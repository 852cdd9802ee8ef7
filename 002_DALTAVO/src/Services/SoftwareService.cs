/*
 * Reads the installed version name and the store version through the platform's
 * IInteractiveService, resolving that service afresh on each call.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using DALTAVO.Interface;

namespace DALTAVO.Services
{
	public class SoftwareService
	{
		public async Task<string> GetStoreVersion()
		{
			return await DependencyService.Get<IInteractiveService>().GetStoreVersion();
		}
		public string GetCurrentVersion()
		{
			return DependencyService.Get<IInteractiveService>().GetVersionName();
		}
		public void GetNewVersion()
		{

		}
	}
}

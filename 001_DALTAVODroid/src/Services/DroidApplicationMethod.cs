/*
 * Closes the app by killing its own Android process at once, skipping the normal activity
 * lifecycle shutdown.
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Content;
using DALTAVO.Interface;

namespace DALTAVO.Droid.Services
{
	public class DroidApplicationMethod : IApplicationMethod
	{
		public void CloseApp()
		{
			Process.KillProcess(Process.MyPid());
		}
	}
}

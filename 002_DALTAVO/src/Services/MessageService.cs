/*
 * Resolves the platform's IInteractiveService on every call and shows the text with it.
 */
using Xamarin.Forms;
using DALTAVO.Interface;

namespace DALTAVO.Services
{
	public class MessageService
	{
		public static void Show(string message)
		{
			DependencyService.Get<IInteractiveService>().ShowMessage(message);
		}
	}
}

/*
 * Builds the close-job step screen for one request. LoadStepList fetches the steps, sorts them by
 * Ranking and adds a bold header showing the first step's ProfileName to container. It then adds
 * one numbered row per step. Attachment steps get a new CloseJobMenuItemView that calls
 * OnAttachmentClick. Other steps reuse the control from CloseJobControls with the same
 * CloseJobProcessStepId. A null or empty step list shows an alert and leaves the page through
 * DoPopAsync.
 */
using System;
using System.Linq;
using DALTAVO.Service;
using DALTAVO.EventArg;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using System.Net.Http;
using DALTAVO.Model;
using DALTAVO.Model.CloseJob;
using DALTAVO.Helpers;
using DALTAVO.View.MenuViewModel;
using DALTAVO.ViewModel;
using DALTAVO.Model.MainService;
using Plugin.Media;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Media.Abstractions;
using DALTAVO.Styles;
using DALTAVO.View.CloseJob;
using DALTAVO.View.CloseJob.Control;
namespace DALTAVO.View.CloseJob
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CloseJobIndex : ContentPage
	{
		public async Task<Page> DoPopAsync()
		{
			try
			{
				OnAppearing();
				return await Navigation.PopAsync();
			}
			catch
			{
				// Any exception from the pop is swallowed and null is returned, so callers get
				// null rather than an error.
				return null;
			}
		}

		private async void LoadStepList(Guid reqId)
		{
			var steps = await GetStepList(reqId);
			if (steps != null)
			{
				if (steps.Count == 0)
				{
					await DisplayAlert("แจ้งเตือน", "อ่านขั้นตอนปิดงานผิดพลาด กรุณาลองใหม่อีกครั้ง", "Ok");
					await DoPopAsync();
					return;
				}

				// The header takes its profile name from the lowest-ranked step.
				var orderedSteps = steps.OrderBy(x => x.Ranking).ToList();
				string profileName = orderedSteps[0].ProfileName;
				var header = new Label
				{
					Text = profileName,
					FontSize = 14,
					FontAttributes = FontAttributes.Bold,
					HorizontalOptions = LayoutOptions.CenterAndExpand,
					HorizontalTextAlignment = TextAlignment.Center
				};
				container.Children.Add(header);

				// The number goes up only when a row is added. A non-attachment step with no
				// matching control is skipped without using a number: steps A (attachment), B (no
				// control) and C (control) show as 1 and 2.
				int index = 1;
				foreach (var item in orderedSteps)
				{
					var control = CloseJobControls.FirstOrDefault(x => x.CloseJobProcessStepId == item.CloseJobProcessStepId);
					if (item.IsAttachment)
					{
						var upload = new CloseJobMenuItemView
						{
							CloseJobProcessStepId = item.CloseJobProcessStepId,
							Text = string.Format("{0}. {1}", (index++).ToString(), Regex.Replace(item.StepName, "\\t|\\n|\\r", "")),
							Description = item.Description,
							IsRequire = item.IsRequire,
							TaskStatus = item.IsReady
						};
						// Each handler captures its own item and upload, so a click opens the step
						// it belongs to.
						upload.OnClick += (sender, e) => OnAttachmentClick(reqId, item, upload);
						container.Children.Add(upload);
					}
					else if (control != null)
					{
						control.Text = string.Format("{0}. {1}", (index++).ToString(), Regex.Replace(item.StepName, "\\t|\\n|\\r", ""));
						control.Description = item.Description;
						control.IsRequire = item.IsRequire;
						control.TaskStatus = item.IsReady;
						container.Children.Add(control);
					}
				}
				OnAppearing();
			}
			else
			{
				await DisplayAlert("แจ้งเตือน", "อ่านขั้นตอนปิดงานผิดพลาด กรุณาลองใหม่อีกครั้ง", "Ok");
				await DoPopAsync();
			}
		}
	}
}

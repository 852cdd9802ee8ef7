/*
 * Fetches and claims holder jobs over HTTP in the same way as the delivery calls. Each call checks
 * connectivity, posts with the token in Authorization and maps the status into a
 * ResponseServiceViewModel. Here each call builds a plain HttpClient with a new HttpClientHandler
 * and passes the URL through Conf.Route before posting. Both methods return null when offline,
 * after showing the not-connected popup.
 */
using DALTAVO.Interface;
using DALTAVO.ViewModel;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace DALTAVO.Services
{
	public class JobHolderService : IJobHolderService
	{
		/// <summary>
		/// On success Data holds the deserialized list and Message is never assigned. On failure
		/// Data is never assigned, and Code carries the status.
		/// </summary>
		public async Task<ResponseServiceViewModel> GetJob(string token)
		{
			ResponseServiceViewModel result = new ResponseServiceViewModel();
			List<TakeJobHolderViewModel> response = new List<TakeJobHolderViewModel>();
			using (NetworkConnectivity connect = new NetworkConnectivity())
			{
				if (!connect.IsConnected)
				{
					MessageService.Show(Messages.ErrorMessage.NOT_CONNECT);
					return null;
				}
				HttpClient client = new HttpClient(new HttpClientHandler());

				client.DefaultRequestHeaders.Add("Authorization", token);
				var url = "https://delivery-server.example/api/Holder/GetJob";
				// HttpClient.PostAsync has no overload without content, so null is passed
				// explicitly and the request goes out with no body.
				var request = await client.PostAsync(Conf.Route(url), null);

				if (request.IsSuccessStatusCode)
				{
					 response = JsonConvert.DeserializeObject<List<TakeJobHolderViewModel>>(await request.Content.ReadAsStringAsync());
					result.Data = response;
					result.Code = request.StatusCode;
				}
				else if(request.StatusCode == System.Net.HttpStatusCode.Unauthorized)
				{
					result.Code = request.StatusCode;
					result.Message = "Unauthorized";
				}
				else if (request.StatusCode == System.Net.HttpStatusCode.BadRequest)
				{
					result.Code = request.StatusCode;
					result.Message = "User นี้กำลังใช้งานอยู่ในระบบไม่สามารถเข้าใช้หน้านี้ได้";
				}
				else
				{
					result.Code = request.StatusCode;
					result.Message = "เกิดข้อผิดพลาด กรุณาทำรายการใหม่อีกครั้ง!!";
				}
			}
			return result;
		}
		/// <summary>
		/// Returns null when offline. Code is the HTTP status, or Conflict when the server refused
		/// the job; Message carries the outcome.
		/// </summary>
		public async Task<ResponseServiceViewModel> TakeJob(string token, string JobNo)
		{
			ResponseServiceViewModel result = new ResponseServiceViewModel();
			var resultData = new ScanItemResultViewModel();
			using (NetworkConnectivity connect = new NetworkConnectivity())
			{
				if (!connect.IsConnected)
				{
					MessageService.Show(Messages.ErrorMessage.NOT_CONNECT);
					return null;
				}
				HttpClient client = new HttpClient(new HttpClientHandler());

				client.DefaultRequestHeaders.Add("Authorization", token);
				// The job number travels in the query; for job J7 the URL ends in takejob?jobno=J7
				// before Conf.Route is applied.
				var url = "https://delivery-server.example/api/holder/takejob?jobno=" + JobNo;
				var response = await client.PostAsync(Conf.Route(url), null);

				if (response.IsSuccessStatusCode)
				{
					resultData = JsonConvert.DeserializeObject<ScanItemResultViewModel>(await response.Content.ReadAsStringAsync());

					// Result true keeps the server's 2xx Code. Message holds the server text in
					// both branches, so it can be shown either way.
					if (resultData.Result)
					{
						result.Code = response.StatusCode;
						result.Message = resultData.Message;
					}
					else
					{
						// A refusal (Result false) must not read as success to the page.
						result.Code = System.Net.HttpStatusCode.Conflict;
						result.Message = resultData.Message;
						return result;
					}
				}
				else if(response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
				{
					result.Code = response.StatusCode;
					result.Message = "Unauthorized";
				}
				else if (response.StatusCode == System.Net.HttpStatusCode.BadRequest)
				{
					result.Code = response.StatusCode;
					result.Message = "User นี้กำลังใช้งานอยู่ในระบบไม่สามารถเข้าใช้หน้านี้ได้";
				}else 
				{
					result.Code = response.StatusCode;
					result.Message = "เกิดข้อผิดพลาด กรุณาทำรายการใหม่อีกครั้ง!!";
				}
			}
			return result;
		}

	}
}

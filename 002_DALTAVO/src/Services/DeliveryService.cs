/*
 * Sends delivery-job requests to a fixed HTTPS API, one POST per method, each with the caller's
 * token in the Authorization header. Each method first checks connectivity through
 * NetworkConnectivity. It then builds an HttpClientWraper with the Short20S timeout setting, sends
 * the request and turns the reply into a ResponseServiceViewModel whose Code, Message and Data the
 * caller reads. Every result-returning method handles statuses the same way: 401, 400 and any
 * other failure each get their own fixed message, and Code keeps the server's status. Methods that
 * read a ScanItemResultViewModel also turn a refusal into Conflict.
 */
using DALTAVO.Interface;
using DALTAVO.Model;
using DALTAVO.ViewModel;
using Newtonsoft.Json;
using Plugin.Media.Abstractions;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Net.Http.Headers;
using DALTAVO.CommonLibrary.Network;

namespace DALTAVO.Services
{
	/// <summary>
	/// Holds no fields, so calls share no state and can run in any order; each call builds its own
	/// client from its arguments.
	/// </summary>
	public class DeliveryService : IDeliveryService
	{
		/// <summary>
		/// Asks the server to close the given job as incomplete. When offline it shows the
		/// not-connected popup and returns null, so callers must check for null before reading
		/// Code.
		/// </summary>
		public async Task<ResponseServiceViewModel> CloseJobIncomplete(string token, string JobNo)
		{
			ResponseServiceViewModel result = new ResponseServiceViewModel();
			
			using (NetworkConnectivity network = new NetworkConnectivity())
			{
				if (!network.IsConnected)
				{
					MessageService.Show(Messages.ErrorMessage.NOT_CONNECT);
					return null;
				}
				var client = new HttpClientWraper(Network.HttpClientFactoryTimeoutMin.Short20S);
				client.DefaultRequestHeaders.Add("Authorization", token);
				var url = "https://delivery-server.example/api/delivery/CloseJobIncomplete?JobNo=" + JobNo;
				// This is the wrapper's one-argument PostAsync, which takes no body; every input
				// for this call travels in the query string.
				var response = await client.PostAsync(url);

				if (response.IsSuccessStatusCode)
				{
					// The body must be Boolean text such as true or False, in any case. Any other
					// text makes Convert.ToBoolean throw FormatException, and that exception
					// leaves this method instead of a result.
					if (Convert.ToBoolean(await response.Content.ReadAsStringAsync())){
						result.Code = System.Net.HttpStatusCode.OK;
						result.Message = "ปิดงานเรียบร้อย";
					}else{
						// A 2xx reply whose body is false still counts as failure: Code becomes
						// InternalServerError although the server answered with success, so
						// callers checking Code alone see the refusal.
						result.Code = System.Net.HttpStatusCode.InternalServerError;
						result.Message = "เกิดข้อผิดพลาด ปิดงานไม่สำเร็จ กรุณาติดต่อ แอดมิน";
					}
				}
				else if(response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
				{
					// Every non-success status is kept as is in Code, so a caller can tell 401,
					// 400 and the rest apart; only the Message text differs between these three
					// branches.
					result.Code = response.StatusCode;
					result.Message = "Unauthorized";
				}
				else if (response.StatusCode == System.Net.HttpStatusCode.BadRequest)
				{
					result.Code = response.StatusCode;
					result.Message = "User นี้กำลังใช้งานอยู่ในระบบไม่สามารถเข้าใช้หน้านี้ได้";
				}
				else
				{
					// Any other status, for example 404 or 500, lands here with its own code and
					// the generic retry message.
					result.Code = response.StatusCode;
					result.Message = "เกิดข้อผิดพลาด กรุณาทำรายการใหม่อีกครั้ง!!";
				}
			}
			return result;
		}

		/// <summary>
		/// Reports how many units of one item were received, and returns null when offline. On a
		/// success status the body is read as a ScanItemResultViewModel whose Result flag chooses
		/// between the server's status and Conflict; Message carries the server's own text in both
		/// cases.
		/// </summary>
		public async Task<ResponseServiceViewModel> ConfirmQtyReceive(string token, System.Guid FTP3MelvonorId, int QtyReceived)
		{
			ResponseServiceViewModel result = new ResponseServiceViewModel();
			// Replaced by the deserialized body on a success status before it is read; on other
			// statuses it is never read.
			var resultData = new ScanItemResultViewModel();
			using (NetworkConnectivity network = new NetworkConnectivity())
			{
				if (!network.IsConnected)
				{
					MessageService.Show(Messages.ErrorMessage.NOT_CONNECT);
					return null;
				}
				var client = new HttpClientWraper(Network.HttpClientFactoryTimeoutMin.Short20S);
				client.DefaultRequestHeaders.Add("Authorization", token);
				// The Guid is written in its default hyphenated form and the count as plain
				// digits, so a quantity of 1500 becomes qtyreceive=1500 with no group separator.
				var url = "https://delivery-server.example/api/delivery/confirmitem?ftp3melvonorId=" + FTP3MelvonorId.ToString() + "&qtyreceive=" + QtyReceived.ToString();
				var response = await client.PostAsync(url);

				if (response.IsSuccessStatusCode)
				{
					resultData = JsonConvert.DeserializeObject<ScanItemResultViewModel>(await response.Content.ReadAsStringAsync());

					if (resultData.Result)
					{
						// Code is the server's real 2xx status, which may be 200 or another
						// success code.
						result.Code = response.StatusCode;
						result.Message = resultData.Message;
					}
					else
					{
						// A refusal (Result false) must not read as success to the caller.
						result.Code = System.Net.HttpStatusCode.Conflict;
						result.Message = resultData.Message;
						// Returning here leaves the using block early, but the caller gets the
						// same object that falling through would return.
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
				}
				else
				{
					result.Code = response.StatusCode;
					result.Message = "เกิดข้อผิดพลาด กรุณาทำรายการใหม่อีกครั้ง!!";
				}
			}
			return result;
		}

		/// <summary>
		/// Sends the whole DeliveryConfirm object as a JSON body, where the other methods put their
		/// inputs in the query string. It returns null when offline and otherwise applies the same
		/// Result and Conflict handling as ConfirmQtyReceive.
		/// </summary>
		public async Task<ResponseServiceViewModel> ConfirmReceive(string token, DeliveryConfirm ConfirmData)
		{
			ResponseServiceViewModel result = new ResponseServiceViewModel();
			var resultData = new ScanItemResultViewModel();
			using (NetworkConnectivity network = new NetworkConnectivity())
			{
				if (!network.IsConnected)
				{
					MessageService.Show(Messages.ErrorMessage.NOT_CONNECT);
					return null;
				}
				var client = new HttpClientWraper(Network.HttpClientFactoryTimeoutMin.Short20S);
				client.DefaultRequestHeaders.Add("Authorization", token);
				// Newtonsoft serializes with default settings here, so the JSON names follow
				// DeliveryConfirm's properties unless that model overrides them; renaming a
				// property changes what the server receives.
				var httpContent = new StringContent(JsonConvert.SerializeObject(ConfirmData), Encoding.UTF8, "application/json");
				var url = "https://delivery-server.example/api/delivery/confirmreceive";
				var response = await client.PostAsync(url, httpContent);

				if (response.IsSuccessStatusCode)
				{
					resultData = JsonConvert.DeserializeObject<ScanItemResultViewModel>(await response.Content.ReadAsStringAsync());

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
				}
				else
				{
					result.Code = response.StatusCode;
					result.Message = "เกิดข้อผิดพลาด กรุณาทำรายการใหม่อีกครั้ง!!";
				}
			}
			return result;
		}
		/// <summary>
		/// Fetches the jobs finished on one date. The result is first filled with defaults
		/// (NoContent, an empty list and a contact-admin message), so the offline and error paths
		/// still hand back a result object holding an empty list.
		/// </summary>
		public async Task<ResponseServiceViewModel> GetDeliveryComplete(string token, DateTime date)
		{
			ResponseServiceViewModel result = new ResponseServiceViewModel();
			List<JobReceiveComplete> jobs = new List<JobReceiveComplete>();
			result.Code = System.Net.HttpStatusCode.NoContent;
			result.Data = jobs;
			result.Message = "ไม่ดูข้อมูลได้กรุณาติดต่อผู้ดูแลระบบ";
			using (NetworkConnectivity network = new NetworkConnectivity())
			{
				// When offline this method returns NotFound with a Thai message and shows no
				// popup, so any notice to the user is left to the caller.
				if (!network.IsConnected)
				{
					result.Code = System.Net.HttpStatusCode.NotFound;
					result.Message = "ไม่สามารถเชื่อมต่ออินเตอร์เน็ตได้";
					return result;
				}
				var client = new HttpClientWraper(Network.HttpClientFactoryTimeoutMin.Short20S);
				client.DefaultRequestHeaders.Add("Authorization", token);
				// The date goes as a JSON string in month/day/year order, for example 3 March 2024
				// becomes "03/03/2024", and 14 March 2024 becomes "03/14/2024". The format uses
				// the invariant culture, so the separator is always "/" and the year is Gregorian.
				var httpContent = new StringContent(JsonConvert.SerializeObject(date.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture)), Encoding.UTF8, "application/json");
				var url = "https://delivery-server.example/api/delivery/DeliveryComplete";
				var response = await client.PostAsync(url, httpContent);

				if (response.IsSuccessStatusCode)
				{
					// On success Message keeps the preset contact-admin text, so callers must
					// judge the outcome by Code, not by Message.
					jobs = JsonConvert.DeserializeObject<List<JobReceiveComplete>>(await response.Content.ReadAsStringAsync());
					result.Code = response.StatusCode;
					result.Data = jobs;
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
				}
				else
				{
					result.Code = response.StatusCode;
					result.Message = "เกิดข้อผิดพลาด กรุณาทำรายการใหม่อีกครั้ง!!";
				}
			}
			return result;
		}
		/// <summary>
		/// Loads one job and converts the server's FTP3JobDetailModel into the ReceiveJobViewModel
		/// that callers get. When offline it both shows the popup and returns NotFound.
		/// </summary>
		public async Task<ResponseServiceViewModel> GetDeliveryJobDetails(string token, string jobno)
		{
			ResponseServiceViewModel result = new ResponseServiceViewModel();
			ReceiveJobViewModel _data = new ReceiveJobViewModel();
			result.Code = System.Net.HttpStatusCode.NoContent;
			result.Data = _data;
			result.Message = "ไม่ดูข้อมูลได้กรุณาติดต่อผู้ดูแลระบบ";
			using (NetworkConnectivity network = new NetworkConnectivity())
			{
				if (!network.IsConnected)
				{
					MessageService.Show(Messages.ErrorMessage.NOT_CONNECT);
					result.Code = System.Net.HttpStatusCode.NotFound;
					result.Message = "ไม่สามารถเชื่อมต่ออินเตอร์เน็ตได้";
					return result;
				}
				var client = new HttpClientWraper(Network.HttpClientFactoryTimeoutMin.Short20S);
				client.DefaultRequestHeaders.Add("Authorization", token);
				var url = "https://delivery-server.example/api/delivery/JobDetail?JobNo=" + jobno;
				var response = await client.PostAsync(url);

				if (response.IsSuccessStatusCode)
				{
					// The conversion copies by hand: JobNo, IsComplete and Reason at job level,
					// then twelve fields for each item. A field added to ReceiveItemModel reaches
					// the caller only if it is also copied here.
					var data = JsonConvert.DeserializeObject<FTP3JobDetailModel>(await response.Content.ReadAsStringAsync());
					ReceiveJobViewModel resultdata = new ReceiveJobViewModel
					{
						JobNo = data.JobNo,
						IsComplete = data.IsComplete,
						Reason = data.Reason
					};
					List<ReceiveJobItemViewModel> receiveitem = new List<ReceiveJobItemViewModel>();
					// Items keep the server's order, so a job sent with items A, B and C yields
					// ReceiveItems in that same order.
					foreach (ReceiveItemModel item in data.ReceiveItems)
					{
						ReceiveJobItemViewModel _itemdata = new ReceiveJobItemViewModel
						{
							ModelName = item.ModelName,
							PartNo = item.PartNo,
							SerialNo = item.SerialNo,
							Qty = item.Qty,
							QtyReceived = item.QtyReceived,
							IsSerial = item.IsSerial,
							IsScanRequire = item.IsScanRequire,
							StockItemCategoryId = item.StockItemCategoryId,
							FTP3MelvonorId = item.FTP3MelvonorId,
							JobReceiveId = item.JobReceiveId,
							IsNewInsert = item.IsNewInsert,
							PhoneNo = item.PhoneNo
						};
						receiveitem.Add(_itemdata);
					}
					resultdata.ReceiveItems = receiveitem;
					// The empty ReceiveJobViewModel set at the start is returned only on the error
					// and offline paths; on success it is replaced by the converted job.
					_data = resultdata;
					result.Code = response.StatusCode;
					result.Data = _data;
				}
				else if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
				{
					result.Code = response.StatusCode;
					result.Message = "Unauthorized";
				}
				else if (response.StatusCode == System.Net.HttpStatusCode.BadRequest)
				{
					result.Code = response.StatusCode;
					result.Message = "User นี้กำลังใช้งานอยู่ในระบบไม่สามารถเข้าใช้หน้านี้ได้";
				}
				else
				{
					result.Code = response.StatusCode;
					result.Message = "เกิดข้อผิดพลาด กรุณาทำรายการใหม่อีกครั้ง!!";
				}
			}
			return result;
		}
		/// <summary>
		/// Lists the jobs of one delivery, sending its Guid in the query. Defaults and offline
		/// handling match GetDeliveryJobDetails apart from the offline text. On success Data holds
		/// the deserialized list as is, with no conversion.
		/// </summary>
		public async Task<ResponseServiceViewModel> GetDeliveryJobs(string token, Guid PELSARADeliveryId)
		{
			ResponseServiceViewModel result = new ResponseServiceViewModel();
			List<DeliveryJobViewModel> resultdata = new List<DeliveryJobViewModel>();
			result.Code = System.Net.HttpStatusCode.NoContent;
			result.Data = resultdata;
			result.Message = "ไม่ดูข้อมูลได้กรุณาติดต่อผู้ดูแลระบบ";
			using (NetworkConnectivity network = new NetworkConnectivity())
			{
				if (!network.IsConnected)
				{
					MessageService.Show(Messages.ErrorMessage.NOT_CONNECT);
					result.Code = System.Net.HttpStatusCode.NotFound;
					result.Message = "เกิดข้อผิดพลาด กรุณาเชื่อมต่ออินเตอร์เน็ต!!";
					return result;
				}
				var client = new HttpClientWraper(Network.HttpClientFactoryTimeoutMin.Short20S);
				client.DefaultRequestHeaders.Add("Authorization", token);
				var url = "https://delivery-server.example/api/delivery/job?PELSARADeliveryId=" + PELSARADeliveryId.ToString();
				var response = await client.PostAsync(url);

				if (response.IsSuccessStatusCode)
				{
					resultdata = JsonConvert.DeserializeObject<List<DeliveryJobViewModel>>(await response.Content.ReadAsStringAsync());
					result.Code = response.StatusCode;
					result.Data = resultdata;
				}
				else if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
				{
					result.Code = response.StatusCode;
					result.Message = "Unauthorized";
				}
				else if (response.StatusCode == System.Net.HttpStatusCode.BadRequest)
				{
					result.Code = response.StatusCode;
					result.Message = "User นี้กำลังใช้งานอยู่ในระบบไม่สามารถเข้าใช้หน้านี้ได้";
				}
				else
				{
					result.Code = response.StatusCode;
					result.Message = "เกิดข้อผิดพลาด กรุณาทำรายการใหม่อีกครั้ง!!";
				}
			}
			return result;
		}
		/// <summary>
		/// Sends no parameters and no body, so the token header is the only input to this request;
		/// the reply is deserialized into a list of DeliveryViewModel.
		/// </summary>
		public async Task<ResponseServiceViewModel> GetDeliveryStatus(string token)
		{
			ResponseServiceViewModel result = new ResponseServiceViewModel();
			List<DeliveryViewModel> resultdata = new List<DeliveryViewModel>();
			result.Code = System.Net.HttpStatusCode.NoContent;
			result.Data = resultdata;
			result.Message = "ไม่ดูข้อมูลได้กรุณาติดต่อผู้ดูแลระบบ";
			using (NetworkConnectivity network = new NetworkConnectivity())
			{
				if (!network.IsConnected)
				{
					MessageService.Show(Messages.ErrorMessage.NOT_CONNECT);
					result.Code = System.Net.HttpStatusCode.NotFound;
					result.Message = "เกิดข้อผิดพลาด กรุณาเชื่อมต่ออินเตอร์เน็ต!!";
					return result;
				}
				var client = new HttpClientWraper(Network.HttpClientFactoryTimeoutMin.Short20S);

				client.DefaultRequestHeaders.Add("Authorization", token);
				var url = "https://delivery-server.example/api/delivery/receive";
				var response = await client.PostAsync(url);

				if (response.IsSuccessStatusCode)
				{
					resultdata = JsonConvert.DeserializeObject<List<DeliveryViewModel>>(await response.Content.ReadAsStringAsync());
					result.Code = response.StatusCode;
					result.Data = resultdata;
				}
				else if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
				{
					result.Code = response.StatusCode;
					result.Message = "Unauthorized";
				}
				else if (response.StatusCode == System.Net.HttpStatusCode.BadRequest)
				{
					result.Code = response.StatusCode;
					result.Message = "User นี้กำลังใช้งานอยู่ในระบบไม่สามารถเข้าใช้หน้านี้ได้";
				}
				else
				{
					result.Code = response.StatusCode;
					result.Message = "เกิดข้อผิดพลาด กรุณาทำรายการใหม่อีกครั้ง!!";
				}
			}
			return result;
		}

		/// <summary>
		/// Sends scanned text for a job and reports whether the server accepted it. When offline it
		/// shows the popup and returns NotFound rather than null, so its callers need a different
		/// check from callers of ConfirmQtyReceive.
		/// </summary>
		public async Task<ResponseServiceViewModel> ScanAsset(string token, string JobNo, string ScanText)
		{
			ResponseServiceViewModel result = new ResponseServiceViewModel();
			var resultData = new ScanItemResultViewModel();

			using (NetworkConnectivity network = new NetworkConnectivity())
			{
				if (!network.IsConnected)
				{
					MessageService.Show(Messages.ErrorMessage.NOT_CONNECT);
					result.Code = System.Net.HttpStatusCode.NotFound;
					result.Message = "เกิดข้อผิดพลาด กรุณาเชื่อมต่ออินเตอร์เน็ต!!";
					return result;
				}
				var client = new HttpClientWraper(Network.HttpClientFactoryTimeoutMin.Short20S);
				client.DefaultRequestHeaders.Add("Authorization", token);
				// Both values go into the query as given: scanning ABC-1 on job J1 gives
				// ?jobNo=J1&scantext=ABC-1.
				var url = "https://delivery-server.example/api/delivery/scanitem?jobNo=" + JobNo + "&scantext=" + ScanText;
				var response = await client.PostAsync(url);

				if (response.IsSuccessStatusCode)
				{
					resultData = JsonConvert.DeserializeObject<ScanItemResultViewModel>(await response.Content.ReadAsStringAsync());

					if (resultData.Result)
					{
						result.Code = response.StatusCode;
						result.Message = resultData.Message;
					}
					else
					{
						// A refusal (Result false) must not read as success to the caller.
						result.Code = System.Net.HttpStatusCode.Conflict;
						result.Message = resultData.Message;
						return result;
					}
				}
				else if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
				{
					result.Code = response.StatusCode;
					result.Message = "Unauthorized";
				}
				else if (response.StatusCode == System.Net.HttpStatusCode.BadRequest)
				{
					result.Code = response.StatusCode;
					result.Message = "User นี้กำลังใช้งานอยู่ในระบบไม่สามารถเข้าใช้หน้านี้ได้";
				}
				else
				{
					result.Code = response.StatusCode;
					result.Message = "เกิดข้อผิดพลาด กรุณาทำรายการใหม่อีกครั้ง!!";
				}
			}
			return result;
		}

		/// <summary>
		/// Returns only a bool, and false stands for being offline, for any non-success status and
		/// for a body of false alike, so callers cannot tell these apart. A body that is not
		/// Boolean text throws FormatException from Convert.ToBoolean.
		/// </summary>
		public async Task<bool> ScanPackaging(string token, string AWBNumber)
		{
			bool result = false;

			using (NetworkConnectivity network = new NetworkConnectivity())
			{
				if (!network.IsConnected)
				{
					MessageService.Show(Messages.ErrorMessage.NOT_CONNECT);
					return false;
				}
				var client = new HttpClientWraper(Network.HttpClientFactoryTimeoutMin.Short20S);
				client.DefaultRequestHeaders.Add("Authorization", token);
				var url = "https://delivery-server.example/api/delivery/packaging?AWBNumber=" + AWBNumber;
				var response = await client.PostAsync(url);

				if (response.IsSuccessStatusCode)
				{
					result = Convert.ToBoolean(await response.Content.ReadAsStringAsync());
				}
			}

			return result;
		}
	}
}

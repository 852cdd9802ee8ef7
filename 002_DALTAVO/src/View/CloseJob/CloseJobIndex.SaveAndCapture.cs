/*
 * Sends the close-job screen's final actions and per-task saves to CloseJobService, keying each
 * call by App.Token and _jobView.OutboundRequestId. OnAppearing counts the unfinished task tiles
 * in container and adds a check-out button and a submit button to action once their conditions
 * hold. Those buttons report back through the OnCheckout and OnJobClosed events. The Save and
 * Capture methods share one pattern: show a WorkingIndicator, send the data, then show the server
 * message or an error, and most then await DoPopAsync. Most of them return true on HTTP success
 * and null when the user cancels or the request fails, while the capture uploads return false on
 * failure.
 */
using DALTAVO.Helper;
using DALTAVO.Helper.UI;
using DALTAVO.Model;
using DALTAVO.Model.CloseJob;
using DALTAVO.Services;
using DALTAVO.View.CloseJob.Control;
using DALTAVO.ViewModel;
using Newtonsoft.Json;
using Plugin.Media.Abstractions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALTAVO.View.CloseJob
{
	public partial class CloseJobIndex : ContentPage
	{
		/// <summary>
		/// Runs every time the page appears, so each button is looked up by AutomationId before it
		/// is built; without that check every return to the page would add another copy. Buttons
		/// are only added here, never removed, and none is added while container has no children.
		/// </summary>
		protected override void OnAppearing()
		{
			// Counts unfinished tiles whose IsRequire is set at all, true or false, and gates the
			// submit button; tiles with IsRequire null are counted by neither tally.
			int notcompleteRequire = 0;
			// Counts unfinished tiles with IsRequire true only and gates the check-out button, so
			// it can never exceed notcompleteRequire. Example: tiles A (IsRequire true, done), B
			// (IsRequire false, not done) and C (IsRequire null, not done) give notcompletemax 0
			// and notcompleteRequire 1, so only the check-out button is added.
			int notcompletemax = 0;
			foreach (var x in container.Children.ToList())
			{
				// The exact type comparison skips other views and also any subclass of
				// CloseJobMenuItemView.
				if (x.GetType() == typeof(CloseJobMenuItemView))
				{
					var xx = x as CloseJobMenuItemView;
					// TaskStatus is nullable, and both null and false count as not done.
					if (xx.TaskStatus != true)
					{
						if (xx.IsRequire.HasValue)
						{
							notcompleteRequire++;
						}
					}
					if (xx.IsRequire == true)
					{
						if (xx.TaskStatus != true)
						{
							notcompletemax++;
						}
					}
				}
			}
			if (notcompletemax == 0)
			{
				if (action.Children.FirstOrDefault(x => x.AutomationId == "btnSignOff") == null && container.Children.Count > 0)
				{
					var btnSignOff = new Button()
					{
						AutomationId = "btnSignOff",
						Text = "บันทึกเวลาเสร็จงาน",
						BackgroundColor = Color.DodgerBlue,
						TextColor = Xamarin.Forms.Color.White,
						HeightRequest = 50
					};
					// Check-out goes through a confirmation page that carries a warning built
					// around the job's TerminalId; the server call runs only when that page raises
					// OnConfirm.
					btnSignOff.Clicked += async (s, e) =>
					{
						var vm = new CloseJobConfirmationPage(_jobView.TerminalId,false, "TID ที่ระบุ (" + _jobView.TerminalId + ") ไม่ถูกต้อง กรุณาตรวจสอบอีกและใส่อีกครั้งหากคีย์ TID ไม่ตรงตามสลิป ***** ระวังข้อความนี้เตือนอีกนัยหนึ่ง คือคุณทำการ Initial ผิด TID ***** โปรดตรวจสอบให้ละเอียดอีกครั้ง");
						vm.OnConfirm += async (sender, args) =>
						{
							using (var indicator = new WorkingIndicator())
							{
								// Attached before Show, so OnCheckout is raised whenever the
								// indicator hides, whichever branch below set its text.
								indicator.OnHide += (se, ev) =>
								{
									this.OnCheckout?.Invoke(this, new EventArgs());
								};
								indicator.Show("กำลังบันทึกเวลาเสร็จงาน");
								var service = new CloseJobService();
								var res = await service.WriteCheckOut(App.Token, _jobView.OutboundRequestId);
								// Code is cast to int and compared with 200. The body is already
								// deserialised into Data, and its Result flag separates a server
								// rejection, shown left-aligned, from success.
								if ((int)res.Code == 200)
								{
									if ((res.Data as MobileResultModel).Result)
									{
										indicator.SetMessage(res.Message);
									}
									else
									{
										indicator.SetError(res.Message, TextAlignment.Start);
									}
								}
								else
								{
									indicator.SetError(res.Message);
								}
							}
						};
						// The confirm handler above runs later, only when the pushed page raises
						// its event.
						await Navigation.PushAsync(vm);
					};
					this.action.Children.Add(btnSignOff);
				}
			}
			if (notcompleteRequire == 0)
			{
				if (action.Children.FirstOrDefault(x => x.AutomationId == "btnSubmit") == null && container.Children.Count > 0)
				{
					var button = new Button()
					{
						AutomationId = "btnSubmit",
						Text = "ส่งข้อมูลเพื่อปิดงาน",
						HorizontalOptions = LayoutOptions.FillAndExpand,
						BackgroundColor = Color.DodgerBlue,
						TextColor = Xamarin.Forms.Color.White,
						HeightRequest = 50
					};
					// Unlike check-out, WriteCloseJob returns a raw response, so
					// IsSuccessStatusCode is checked first and the body is parsed afterwards to
					// read Result and Message.
					button.Clicked += async (s, e) =>
					{
						using (var loader = new WorkingIndicator())
						{
							loader.Show("กำลังบันทึกปิดงาน");
							using (var service = new CloseJobService())
							{
								var res = await service.WriteCloseJob<MobileResultModel>(App.Token, _jobView.OutboundRequestId);
								if (res.IsSuccessStatusCode)
								{
									var result = await res.Parse<MobileResultModel>();
									if (result.Result)
									{
										// The hide handler is attached only when Result is true,
										// so OnJobClosed and the pop happen only for a closed job;
										// a rejection or HTTP failure just shows the error and
										// leaves the page open.
										loader.OnHide += async (object sender, EventArgs ev) =>
										{
											this.OnJobClosed?.Invoke(this, new EventArgs());
											// Pops through the application's main navigation, and
											// only when its top page is of type CloseJobIndex, so
											// nothing is popped if another page has been pushed on
											// top.
											if (Application.Current.MainPage.Navigation.NavigationStack.Last().GetType() == typeof(CloseJobIndex))
											{
												await Application.Current.MainPage.Navigation.PopAsync();
											}
										};
										loader.SetMessage(result.Message);
									}
									else
									{
										loader.SetError(result.Message);
									}
								}
								else
								{
									loader.SetError(res.Message);
								}
							}
						}
					};
					this.action.Children.Add(button);
				}
			}
			base.OnAppearing();
		}

		/// <summary>
		/// Two-button alert that resolves true when the accept button is pressed and false on
		/// cancel.
		/// </summary>
		private async Task<bool> Confirm(string message)
		{
			return await DisplayAlert("ยืนยัน", message, "ตกลง", "ยกเลิก");
		}

		/// <summary>
		/// Picks the prompt by whether any item has QtyReceived above zero, but both branches send
		/// the whole list, zero-quantity rows included, to WriteUsedAsset. It returns true after
		/// status OK whatever the server's Result flag, and null on cancel or HTTP failure.
		/// Example: two rows with quantity 0 take the second branch and both rows are still
		/// uploaded once confirmed.
		/// </summary>
		public async Task<bool?> SaveItemUsed(List<ReceiveJobItemViewModel> items)
		{
			if (items.Where(x => x.QtyReceived > 0).Count() > 0)
			{
				if (await Confirm("ต้องการบันทึกอุปกรณ์ที่ใช้"))
				{
					using (var indicator = new WorkingIndicator())
					{
						try
						{
							indicator.Show("กำลังบันทึกอุปกรณ์ที่ใช้");
							var service = new CloseJobService();
							var res = await service.WriteUsedAsset(App.Token, _jobView.OutboundRequestId, items);
							if (res.StatusCode == System.Net.HttpStatusCode.OK)
							{
								// The list is stored on _jobView only after the server answers
								// with status OK.
								this._jobView.UsedItem = items;
								var result = await res.Parse<MobileResultModel>();
								indicator.SetMessage(result.Message);
								// Awaited before returning true, so the caller gets the result
								// only after DoPopAsync has finished.
								await DoPopAsync();
								return true;
							}
							else
							{
								indicator.SetError("บันทึกไม่สำเร็จ กรุณาลองใหม่อีกครั้ง");
								return null;
							}
						}
						finally
						{

						}

					}
				}
				else
				{
					return null;
				}
			}
			else
			{
				// Empty case: the user must confirm saving with nothing used; the empty-quantity
				// list is still posted.
				if (await Confirm("บันทึกข้อมูลโดยไม่มีรายการที่ใช้"))
				{
					using (var indicator = new WorkingIndicator())
					{
						try
						{
							indicator.Show("กำลังบันทึกอุปกรณ์ที่ใช้");
							var service = new CloseJobService();
							var res = await service.WriteUsedAsset(App.Token, _jobView.OutboundRequestId, items);
							if (res.StatusCode == System.Net.HttpStatusCode.OK)
							{
								this._jobView.UsedItem = items;
								var result = await res.Parse<MobileResultModel>();
								indicator.SetMessage(result.Message);
								await DoPopAsync();
								return true;
							}
							else
							{
								indicator.SetError("บันทึกไม่สำเร็จ กรุณาลองใหม่อีกครั้ง");
								return null;
							}
						}
						finally
						{

						}

					}
				}
			}
			// Reached when the user cancels the prompt in the no-quantity branch.
			return null;
		}

		/// <summary>
		/// Same confirm, send and pop flow as SaveItemUsed, posting to WriteOldAsset, but it
		/// branches on whether the list has any rows rather than on quantities. An empty list is
		/// still posted once the user confirms.
		/// </summary>
		public async Task<bool?> SaveItemOld(List<ReceiveJobItemViewModel> items)
		{
			if (items.Count > 0)
			{
				if (await Confirm("ต้องการบันทึกอุปกรณ์ที่มีอยู่เดิม"))
				{
					using (var indicator = new WorkingIndicator())
					{
						try
						{
							indicator.Show("กำลังบันทึกอุปกรณ์ที่มีอยู่เดิม");
							var service = new CloseJobService();
							var res = await service.WriteOldAsset(App.Token, _jobView.OutboundRequestId, items);
							if (res.StatusCode == System.Net.HttpStatusCode.OK)
							{
								this._jobView.UsedItem = items;
								var result = await res.Parse<MobileResultModel>();
								indicator.SetMessage(result.Message);
								await DoPopAsync();
								return true;
							}
							else
							{
								indicator.SetError("บันทึกไม่สำเร็จ กรุณาลองใหม่อีกครั้ง");
								return null;
							}
						}
						finally
						{

						}

					}
				}
				else
				{
					return null;
				}
			}
			else
			{
				if (await Confirm("บันทึกข้อมูลโดยไม่มีรายการที่มีอยู่เดิม"))
				{
					using (var indicator = new WorkingIndicator())
					{
						try
						{
							indicator.Show("กำลังบันทึกอุปกรณ์ที่มีอยู่เดิม");
							var service = new CloseJobService();
							var res = await service.WriteOldAsset(App.Token, _jobView.OutboundRequestId, items);
							if (res.StatusCode == System.Net.HttpStatusCode.OK)
							{
								this._jobView.UsedItem = items;
								var result = await res.Parse<MobileResultModel>();
								indicator.SetMessage(result.Message);
								await DoPopAsync();
								return true;
							}
							else
							{
								indicator.SetError("บันทึกไม่สำเร็จ กรุณาลองใหม่อีกครั้ง");
								return null;
							}
						}
						finally
						{

						}

					}
				}
			}
			// Reached only when the user cancels the empty-list prompt.
			return null;
		}

		/// <summary>
		/// Same flow again, posting to WriteReturnAsset; the prompt depends only on items.Count,
		/// and an empty list is sent once confirmed.
		/// </summary>
		public async Task<bool?> SaveItemReturn(List<ReceiveJobItemViewModel> items)
		{
			if (items.Count > 0)
			{
				if (await Confirm("ต้องการบันทึกอุปกรณ์ที่ต้องนำกลับ"))
				{
					using (var indicator = new WorkingIndicator())
					{
						try
						{
							indicator.Show("กำลังบันทึกอุปกรณ์ที่ต้องนำกลับ");
							var service = new CloseJobService();
							var res = await service.WriteReturnAsset(App.Token, _jobView.OutboundRequestId, items);
							if (res.StatusCode == System.Net.HttpStatusCode.OK)
							{
								this._jobView.UsedItem = items;
								var result = await res.Parse<MobileResultModel>();
								indicator.SetMessage(result.Message);
								await DoPopAsync();
								return true;
							}
							else
							{
								indicator.SetError("บันทึกไม่สำเร็จ กรุณาลองใหม่อีกครั้ง");
								return null;
							}
						}
						finally
						{

						}

					}
				}
				else
				{
					return null;
				}
			}
			else
			{
				if (await Confirm("บันทึกข้อมูลโดยไม่มีรายการที่นำกลับหรือไม่"))
				{
					using (var indicator = new WorkingIndicator())
					{
						try
						{
							indicator.Show("กำลังบันทึกอุปกรณ์ที่ต้องนำกลับ");
							var service = new CloseJobService();
							var res = await service.WriteReturnAsset(App.Token, _jobView.OutboundRequestId, items);
							if (res.StatusCode == System.Net.HttpStatusCode.OK)
							{
								this._jobView.UsedItem = items;
								var result = await res.Parse<MobileResultModel>();
								indicator.SetMessage(result.Message);
								await DoPopAsync();
								return true;
							}
							else
							{
								indicator.SetError("บันทึกไม่สำเร็จ กรุณาลองใหม่อีกครั้ง");
								return null;
							}
						}
						finally
						{

						}

					}
				}
			}
			return null;
		}

		/// <summary>
		/// Unlike the other saves, this returns the server's Result flag, so false means the server
		/// rejected the signature. null means HTTP failure.
		/// </summary>
		public async Task<bool?> SaveMerchantSign(string signature, string signatureName = null, string customerEmail = null, string unsatifyReason = null,SaveOperationTaskModel taskArgs = null)
		{
			// No confirmation prompt here; the optional arguments, null included, are passed
			// straight to WriteMerchantSignature.
			using (var indicator = new WorkingIndicator())
			{
				indicator.Show("กำลังบันทึกลายเซ็นต์");
				var service = new CloseJobService();
				var res = await service.WriteMerchantSignature(App.Token, _jobView.OutboundRequestId, signature, signatureName,customerEmail,unsatifyReason, taskArgs);
				if (res.StatusCode == System.Net.HttpStatusCode.OK)
				{
					var result = await res.Parse<MobileResultModel>();
					if (!result.Result)
					{
						indicator.SetError(result.Message);
					}
					else
					{
						indicator.SetMessage(result.Message);
					}
					// Runs on both the accepted and the rejected path, so a caller learns of a
					// rejection only from the false return and the error text.
					await DoPopAsync();
					return result.Result;
				}
				else
				{
					indicator.SetError("บันทึกไม่สำเร็จ กรุณาลองใหม่อีกครั้ง");
					return null;
				}
			}
		}
		/// <summary>
		/// Sends the optional reason id and the change text as given, and returns true on status OK
		/// without looking at the parsed Result flag.
		/// </summary>
		public async Task<bool?> SaveConfirmMerchant(Guid? reasonId, string changeInfo)
		{
			using (var indicator = new WorkingIndicator())
			{
				indicator.Show("กำลังบันทึกยืนยันข้อมูลจากร้านค้า");
				var service = new CloseJobService();
				var res = await service.WriteMerchantConfirm(App.Token, _jobView.OutboundRequestId, reasonId, changeInfo);
				if (res.StatusCode == System.Net.HttpStatusCode.OK)
				{
					var result = await res.Parse<MobileResultModel>();
					indicator.SetMessage(result.Message);
					await DoPopAsync();
					return true;
				}
				else
				{
					indicator.SetError("บันทึกไม่สำเร็จ กรุณาลองใหม่อีกครั้ง");
					return null;
				}
			}
		}
		/// <summary>
		/// Both coordinates must be present. If either is null it returns null at once, with no
		/// request sent and the indicator never shown; for example, a latitude of 13.7 with a null
		/// longitude returns null.
		/// </summary>
		public async Task<bool?> SaveMerchantLocation(double? latitude, double? longitude)
		{
			using (var indicator = new WorkingIndicator())
			{
				if (latitude.HasValue && longitude.HasValue)
				{
					indicator.Show("กำลังบันทึกตำแหน่งร้านค้า");
					var service = new CloseJobService();
					var res = await service.WriteMerchantLocation(App.Token, _jobView.OutboundRequestId, latitude, longitude);
					if (res.StatusCode == System.Net.HttpStatusCode.OK)
					{
						var result = await res.Parse<MobileResultModel>();
						indicator.SetMessage(result.Message);
						await DoPopAsync();
						return true;
					}
					else
					{
						indicator.SetError("บันทึกไม่สำเร็จ กรุณาลองใหม่อีกครั้ง");
						return null;
					}
				}
				else
				{
					return null;
				}
			}
		}
		/// <summary>
		/// Uploads the photo under the file name taken from media.Path, with the stream from
		/// GetStream. The typed service result exposes Code and Data directly, so no Parse step is
		/// needed. Failure returns false rather than null and shows the service's own message.
		/// </summary>
		public async Task<bool?> CaptureIdCard(MediaFile media)
		{
			using (var indicator = new WorkingIndicator())
			{
				indicator.Show("กำลังอัพโหลดรูปภาพ");
				var service = new CloseJobService();
				// GetFileName keeps only the last path segment, so a path ending in photos/a.jpg
				// is sent as a.jpg.
				var res = await service.WriteCaptureIdCard<MobileResultModel>(App.Token, _jobView.OutboundRequestId, new UploadFileModel()
				{
					FileName = Path.GetFileName(media.Path),
					FileStream = media.GetStream()
				});
				if ((int)res.Code == 200)
				{
					var result = res.Data as MobileResultModel;
					indicator.SetMessage(result.Message);
					await DoPopAsync();
					return true;
				}
				else
				{
					indicator.SetError(res.Message);
					return false;
				}
			}
		}

		/// <summary>
		/// Same upload flow as CaptureIdCard, sent through WriteCaptureInstallationSite.
		/// </summary>
		public async Task<bool?> CaptureInstallationSite(MediaFile media)
		{
			using (var indicator = new WorkingIndicator())
			{
				indicator.Show("กำลังอัพโหลดรูปภาพ");
				var service = new CloseJobService();
				var res = await service.WriteCaptureInstallationSite<MobileResultModel>(App.Token, _jobView.OutboundRequestId, new UploadFileModel()
				{
					FileName = Path.GetFileName(media.Path),
					FileStream = media.GetStream()
				});
				if ((int)res.Code == 200)
				{
					var result = res.Data as MobileResultModel;
					indicator.SetMessage(result.Message);
					await DoPopAsync();
					return true;
				}
				else
				{
					indicator.SetError(res.Message);
					return false;
				}
			}
		}

		/// <summary>
		/// Same upload flow, sent through WriteCaptureMerchantLabel.
		/// </summary>
		public async Task<bool?> CaptureMerchantLabel(MediaFile media)
		{
			using (var indicator = new WorkingIndicator())
			{
				indicator.Show("กำลังอัพโหลดรูปภาพ");
				var service = new CloseJobService();
				var res = await service.WriteCaptureMerchantLabel<MobileResultModel>(App.Token, _jobView.OutboundRequestId, new UploadFileModel()
				{
					FileName = Path.GetFileName(media.Path),
					FileStream = media.GetStream()
				});
				if ((int)res.Code == 200)
				{
					var result = res.Data as MobileResultModel;
					indicator.SetMessage(result.Message);
					await DoPopAsync();
					return true;
				}
				else
				{
					indicator.SetError(res.Message);
					return false;
				}
			}
		}

		/// <summary>
		/// Same upload flow, sent through WriteCapturePaperWorksheet.
		/// </summary>
		public async Task<bool?> CaptureWorksheetPaper(MediaFile media)
		{
			using (var indicator = new WorkingIndicator())
			{
				indicator.Show("กำลังอัพโหลดรูปภาพ");
				var service = new CloseJobService();
				var res = await service.WriteCapturePaperWorksheet<MobileResultModel>(App.Token, _jobView.OutboundRequestId, new UploadFileModel()
				{
					FileName = Path.GetFileName(media.Path),
					FileStream = media.GetStream()
				});
				if ((int)res.Code == 200)
				{
					var result = res.Data as MobileResultModel;
					indicator.SetMessage(result.Message);
					await DoPopAsync();
					return true;
				}
				else
				{
					indicator.SetError(res.Message);
					return false;
				}
			}
		}

		/// <summary>
		/// Same upload flow, sent through WriteCaptureAlipay.
		/// </summary>
		public async Task<bool?> CaptureAlipay(MediaFile media)
		{
			using (var indicator = new WorkingIndicator())
			{
				indicator.Show("กำลังอัพโหลดรูปภาพ");
				var service = new CloseJobService();
				var res = await service.WriteCaptureAlipay<MobileResultModel>(App.Token, _jobView.OutboundRequestId, new UploadFileModel()
				{
					FileName = Path.GetFileName(media.Path),
					FileStream = media.GetStream()
				});
				if ((int)res.Code == 200)
				{
					var result = res.Data as MobileResultModel;
					indicator.SetMessage(result.Message);
					await DoPopAsync();
					return true;
				}
				else
				{
					indicator.SetError(res.Message);
					return false;
				}
			}
		}

		/// <summary>
		/// Same upload flow, sent through WriteCaptureWeChat.
		/// </summary>
		public async Task<bool?> CaptureWeChat(MediaFile media)
		{
			using (var indicator = new WorkingIndicator())
			{
				indicator.Show("กำลังอัพโหลดรูปภาพ");
				var service = new CloseJobService();
				var res = await service.WriteCaptureWeChat<MobileResultModel>(App.Token, _jobView.OutboundRequestId, new UploadFileModel()
				{
					FileName = Path.GetFileName(media.Path),
					FileStream = media.GetStream()
				});
				if ((int)res.Code == 200)
				{
					var result = res.Data as MobileResultModel;
					indicator.SetMessage(result.Message);
					await DoPopAsync();
					return true;
				}
				else
				{
					indicator.SetError(res.Message);
					return false;
				}
			}
		}

		/// <summary>
		/// Same upload flow, sent through WriteCapturePOS.
		/// </summary>
		public async Task<bool?> CapturePOS(MediaFile media)
		{
			using (var indicator = new WorkingIndicator())
			{
				indicator.Show("กำลังอัพโหลดรูปภาพ");
				var service = new CloseJobService();
				var res = await service.WriteCapturePOS<MobileResultModel>(App.Token, _jobView.OutboundRequestId, new UploadFileModel()
				{
					FileName = Path.GetFileName(media.Path),
					FileStream = media.GetStream()
				});
				if ((int)res.Code == 200)
				{
					var result = res.Data as MobileResultModel;
					indicator.SetMessage(result.Message);
					await DoPopAsync();
					return true;
				}
				else
				{
					indicator.SetError(res.Message);
					return false;
				}
			}
		}

		/// <summary>
		/// Same upload flow, sent through WriteCaptureEDC.
		/// </summary>
		public async Task<bool?> CaptureEDC(MediaFile media)
		{
			using (var indicator = new WorkingIndicator())
			{
				indicator.Show("กำลังอัพโหลดรูปภาพ");
				var service = new CloseJobService();
				var res = await service.WriteCaptureEDC<MobileResultModel>(App.Token, _jobView.OutboundRequestId, new UploadFileModel()
				{
					FileName = Path.GetFileName(media.Path),
					FileStream = media.GetStream()
				});
				if ((int)res.Code == 200)
				{
					var result = res.Data as MobileResultModel;
					indicator.SetMessage(result.Message);
					await DoPopAsync();
					return true;
				}
				else
				{
					indicator.SetError(res.Message);
					return false;
				}
			}
		}
		/// <summary>
		/// Sends only the job id and returns true on status OK without checking Result. Unlike the
		/// other saves it never calls DoPopAsync, so navigation is left to the caller.
		/// </summary>
		public async Task<bool?> SaveConfirmWorksheetPaper()
		{
			using (var indicator = new WorkingIndicator())
			{
				indicator.Show("กำลังบันทึกการเขียน Worksheet");
				var service = new CloseJobService();
				var res = await service.WriteConfirmWorksheetPaper<MobileResultModel>(App.Token, _jobView.OutboundRequestId);
				if (res.StatusCode == System.Net.HttpStatusCode.OK)
				{
					var result = await res.Parse<MobileResultModel>();
					indicator.SetMessage(result.Message);
					return true;
				}
				else
				{
					// The generic retry text is followed by a line break and the response's own
					// Message.
					indicator.SetError("บันทึกไม่สำเร็จ กรุณาลองใหม่อีกครั้ง\n" + res.Message);
					return null;
				}
			}
		}
	}
}

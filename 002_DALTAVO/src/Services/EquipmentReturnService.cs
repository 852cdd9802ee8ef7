/*
 * Wraps the server's /v2/return endpoints for equipment returns: listing items a technician holds,
 * creating a return document, adding or removing its items, confirming it, and listing, searching
 * or fetching return documents. Each method builds one RestClientAsync request against App.Server,
 * with App.Token as the Authorization header read at call time. It awaits the deserialized result
 * and hands it back through a TaskCompletionSource. The class keeps no state, so calls can be made
 * in any order; item and confirm calls take the document id as a path segment.
 */
using DALTAVO.Models.EquipmentReturn;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DALTAVO.Services
{
    public class EquipmentReturnService
	{
		/// <summary>
		/// Fetches the return items whose holder is the technician, selected by the
		/// holder=technician query.
		/// </summary>
		public async Task<List<EquipmentReturnModel>> GetTechnicianReturn()
		{
			// On success the result is set; any exception from building, sending or deserializing
			// is stored instead. The final await on the task rethrows it, so callers see the same
			// exception a direct await would give.
			var tcs = new TaskCompletionSource<List<EquipmentReturnModel>>();
			try
			{
				// The nonce query is the current tick count, so each call's URL differs from the
				// previous one even when the arguments are identical.
				var models = await new RestClientAsync(App.Server)
					.AddRequestHeader("Authorization", App.Token)
					.RequestPath("/v2/return/items")
					.AddQuery("holder", "technician")
					.AddQuery("nonce", DateTime.Now.Ticks)
					.ExecuteForResult<List<EquipmentReturnModel>>();

				tcs.SetResult(models);
			}
			catch (Exception ex)
			{
				tcs.SetException(ex);
			}
			return await tcs.Task;
		}

		/// <summary>
		/// POSTs with no body to /v2/return/docs and returns the document model the server answers
		/// with.
		/// </summary>
		public async Task<EquipmentReturnDocModel> CreateTechnicianReturnDoc()
		{
			var tcs = new TaskCompletionSource<EquipmentReturnDocModel>();
			try
			{
				var models = await new RestClientAsync(App.Server)
					.AddRequestHeader("Authorization", App.Token)
					.RequestPath("/v2/return/docs", RestClientAsync.Methods.POST)
					.AddQuery("nonce", DateTime.Now.Ticks)
					.ExecuteForResult<EquipmentReturnDocModel>();

				tcs.SetResult(models);
			}
			catch (Exception ex)
			{
				tcs.SetException(ex);
			}
			return await tcs.Task;
		}

		/// <summary>
		/// POSTs the items list as the request body to the document's own path. The bool is
		/// whatever the server returns, and any exception thrown is passed on rather than turned
		/// into false.
		/// </summary>
		public async Task<bool> CreateReturnDocItems(Guid materialReturnDocId, List<EquipmentReturnModel> items)
		{
			var tcs = new TaskCompletionSource<bool>();
			try
			{
				var model = await new RestClientAsync(App.Server)
					.AddRequestHeader("Authorization", App.Token)
					.RequestPath("/v2/return/docs/{materialReturnDocId}", RestClientAsync.Methods.POST)
					.AddSegment("materialReturnDocId", materialReturnDocId)
					.AddObject(items)
					.AddQuery("nonce", DateTime.Now.Ticks)
					.ExecuteForResult<bool>();

				tcs.SetResult(model);
			}
			catch (Exception ex)
			{
				tcs.SetException(ex);
			}
			return await tcs.Task;
		}

		/// <summary>
		/// Removal is a GET to the .../delete path, with the detail id and the raw return id both
		/// as path segments.
		/// </summary>
		public async Task<bool> DeleteReturnDocItems(Guid materialReturnDocDetailId, Guid rawMaterialReturnId)
		{
			var tcs = new TaskCompletionSource<bool>();
			try
			{
				var model = await new RestClientAsync(App.Server)
					.AddRequestHeader("Authorization", App.Token)
					.RequestPath("/v2/return/docs/{materialReturnDocDetailId}/{rawMaterialReturnId}/delete", RestClientAsync.Methods.GET)
					.AddSegment("materialReturnDocDetailId", materialReturnDocDetailId)
					.AddSegment("rawMaterialReturnId", rawMaterialReturnId)
					.AddQuery("nonce", DateTime.Now.Ticks)
					.ExecuteForResult<bool>();

				tcs.SetResult(model);
			}
			catch (Exception ex)
			{
				tcs.SetException(ex);
			}
			return await tcs.Task;
		}

		/// <summary>
		/// Reads the server's latest return document from /v2/return/docs/latest.
		/// </summary>
		public async Task<EquipmentReturnDocModel> GetLatestReturnDoc()
		{
			var tcs = new TaskCompletionSource<EquipmentReturnDocModel>();
			try
			{
				var models = await new RestClientAsync(App.Server)
					.AddRequestHeader("Authorization", App.Token)
					.RequestPath("/v2/return/docs/latest", RestClientAsync.Methods.GET)
					.AddQuery("nonce", DateTime.Now.Ticks)
					.ExecuteForResult<EquipmentReturnDocModel>();

				tcs.SetResult(models);
			}
			catch (Exception ex)
			{
				tcs.SetException(ex);
			}
			return await tcs.Task;
		}

		/// <summary>
		/// Same path as SearchReturnDoc, but without a search filter.
		/// </summary>
		public async Task<List<EquipmentReturnDocModel>> GetTechnicianReturnDocs()
		{
			var tcs = new TaskCompletionSource<List<EquipmentReturnDocModel>>();
			try
			{
				var models = await new RestClientAsync(App.Server)
					.AddRequestHeader("Authorization", App.Token)
					.RequestPath("/v2/return/docs")
					.AddQuery("nonce", DateTime.Now.Ticks)
					.ExecuteForResult<List<EquipmentReturnDocModel>>();

				tcs.SetResult(models);
			}
			catch (Exception ex)
			{
				tcs.SetException(ex);
			}
			return await tcs.Task;
		}

		/// <summary>
		/// A GET on the document path returns its item list; CreateReturnDocItems uses the same
		/// path with POST.
		/// </summary>
		public async Task<List<EquipmentReturnModel>> GetTechnicianReturnDocDetails(Guid materialReturnDocId)
		{
			var tcs = new TaskCompletionSource<List<EquipmentReturnModel>>();
			try
			{
				var models = await new RestClientAsync(App.Server)
					.AddRequestHeader("Authorization", App.Token)
					.RequestPath("/v2/return/docs/{materialReturnDocId}")
					.AddSegment("materialReturnDocId", materialReturnDocId)
					.AddQuery("nonce", DateTime.Now.Ticks)
					.ExecuteForResult<List<EquipmentReturnModel>>();

				tcs.SetResult(models);
			}
			catch (Exception ex)
			{
				tcs.SetException(ex);
			}
			return await tcs.Task;
		}

		/// <summary>
		/// Sends the same body-less POST to /v2/return/docs as CreateTechnicianReturnDoc, so it
		/// receives whatever document the server returns for that request.
		/// </summary>
		public async Task<EquipmentReturnDocModel> GetTechnicianActiveReturnDoc()
		{
			var tcs = new TaskCompletionSource<EquipmentReturnDocModel>();
			try
			{
				var models = await new RestClientAsync(App.Server)
					.AddRequestHeader("Authorization", App.Token)
					.RequestPath("/v2/return/docs", RestClientAsync.Methods.POST)
					.AddQuery("nonce", DateTime.Now.Ticks)
					.ExecuteForResult<EquipmentReturnDocModel>();

				tcs.SetResult(models);
			}
			catch (Exception ex)
			{
				tcs.SetException(ex);
			}
			return await tcs.Task;
		}

		/// <summary>
		/// POSTs to the document's /confirm path; the returned bool comes straight from the server.
		/// </summary>
		public async Task<bool> TechnicianConfirmReturnDoc(Guid materialReturnDocId)
		{
			var tcs = new TaskCompletionSource<bool>();
			try
			{
				var models = await new RestClientAsync(App.Server)
					.AddRequestHeader("Authorization", App.Token)
					.RequestPath("/v2/return/docs/{materialReturnDocId}/confirm", RestClientAsync.Methods.POST)
					.AddSegment("materialReturnDocId", materialReturnDocId)
					.AddQuery("nonce", DateTime.Now.Ticks)
					.ExecuteForResult<bool>();

				tcs.SetResult(models);
			}
			catch (Exception ex)
			{
				tcs.SetException(ex);
			}
			return await tcs.Task;
		}

		/// <summary>
		/// Adds the search text as a query on the document list path.
		/// </summary>
		public async Task<List<EquipmentReturnDocModel>> SearchReturnDoc(string search)
		{
			var tcs = new TaskCompletionSource<List<EquipmentReturnDocModel>>();
			try
			{
				var models = await new RestClientAsync(App.Server)
					.AddRequestHeader("Authorization", App.Token)
					.RequestPath("/v2/return/docs")
					.AddQuery("search", search)
					.AddQuery("nonce", DateTime.Now.Ticks)
					.ExecuteForResult<List<EquipmentReturnDocModel>>();

				tcs.SetResult(models);
			}
			catch (Exception ex)
			{
				tcs.SetException(ex);
			}
			return await tcs.Task;
		}
	}
}

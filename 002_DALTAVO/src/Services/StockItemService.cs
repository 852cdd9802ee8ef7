/*
 * Loads the equipment items of one stock item category with a GET request through Conf.Route;
 * unlike the other services here, it sends no token.
 */
using DALTAVO.Interface;
using DALTAVO.Model.CloseJob;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace DALTAVO.Services
{
	public class StockItemService : IStockItemService
	{
		/// <summary>
		/// Returns the empty starting list when offline (after the popup) or when the status is not
		/// a success, and otherwise the server's items. Callers therefore cannot tell an empty
		/// category from a failed request.
		/// </summary>
		public async Task<List<EquipmentModel>> GetStockItem(string StockItemCategoryName)
		{
			List<EquipmentModel> result = new List<EquipmentModel>();
			using (NetworkConnectivity network = new NetworkConnectivity())
			{
				if (!network.IsConnected)
				{
					MessageService.Show(Messages.ErrorMessage.NOT_CONNECT);
					return result;
				}
				HttpClient client = new HttpClient(new HttpClientHandler());

				var url = "https://delivery-server.example/api/stockitem?stockitemcategoryname=" + StockItemCategoryName;
				var response = await client.GetAsync(Conf.Route(url));
				if (response.IsSuccessStatusCode)
				{
					result = JsonConvert.DeserializeObject<List<EquipmentModel>>(await response.Content.ReadAsStringAsync());
				}
			}
			return result;
		}
	}
}

/*
 * Reports connectivity from the platform service and answers false if resolving or calling that
 * service throws; disposal only records that it happened.
 */
using DALTAVO.Interface;
using System;
using Xamarin.Forms;

namespace DALTAVO.Services
{
	public class NetworkConnectivity : IDisposable
	{
		public bool IsConnected
		{
			get
			{
				try
				{
					return DependencyService.Get<INetworkConnectivityService>().IsConnected();
				}
				catch
				{
					return false;
				}
			}
		}
		private bool disposedValue = false;
		protected virtual void Dispose(bool disposing)
		{
			if (!disposedValue)
			{
				disposedValue = true;
			}
		}
		public void Dispose()
		{
			Dispose(true);
		}
	}
}

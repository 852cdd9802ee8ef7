/*
 * Keeps one shared job-detail view model for the app behind a lazily created singleton guarded by
 * a lock. Callers store the model with SetDetail and read it back through Detail.
 */
using DALTAVO.ViewModel.CloseJob;

namespace DALTAVO.Core
{
	public sealed class JobInstance 
	{
        static JobInstance _instance = null;
		private JobInstance()
		{
		}

        static readonly object padlock = new object();

		public static JobInstance Instance
		{
			get
			{
				lock (padlock)
				{
					if (_instance == null)
					{
                        _instance = new JobInstance();
					}
					return _instance;
				}
			}
        }

        /// <summary>
        /// Static, so every reader sees the same stored detail. It stays null until SetDetail is
        /// called.
        /// </summary>
        static JobDetailViewModel _datail = null;

        public JobDetailViewModel Detail
        {
            get { return _datail; }
        }

        public void SetDetail(JobDetailViewModel detail)
        {
            _datail = detail;
        }
	}
}

/*
 * Carries a job detail item with two flags, one marking a close-job save and one marking
 * completion. The class has no logic of its own.
 */
using DALTAVO.ViewModel.CloseJob;

namespace DALTAVO
{
    public class SaveJobEventArgs
    {
        bool _isCloseJob;
        public bool IsCloseJob
        {
            get { return _isCloseJob; }
            set { _isCloseJob = value; }
        }
        public bool IsComplete { get; set; }
        public JobDetailViewModel Item { get; set; }
    }
}

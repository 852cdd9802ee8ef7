/*
 * Holds a job receive id, the job number and the commit date, with CommitDate kept as text.
 */
using System;

namespace DALTAVO.ViewModel
{
    public class TakeJobHolderViewModel
    {
        public Guid JobReceiveId { get; set; }
        public string JobNo { get; set; }
        public string CommitDate { get; set; }
    }
}

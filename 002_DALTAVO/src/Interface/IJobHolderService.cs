/*
 * Lists jobs and takes one by job number, each call carrying the token.
 */
using DALTAVO.ViewModel;
using System.Threading.Tasks;

namespace DALTAVO.Interface {
    public interface IJobHolderService {
        Task<ResponseServiceViewModel> GetJob(string token);
        Task<ResponseServiceViewModel> TakeJob(string token, string JobNo);
    }
}

/*
 * Platform helpers for store and installed versions, messages, opening the store and the
 * clipboard.
 */
using System.Threading.Tasks;

namespace DALTAVO.Interface {
    public interface IInteractiveService {
        Task<string> GetStoreVersion();
        string GetVersionName();
        int GetVersionCode();
        void ShowMessage(string message);
        void GotoStore();
        void SetClipboard(string text);
    }
}

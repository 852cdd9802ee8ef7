/*
 * Platform-implemented hook for closing the running app.
 */
namespace DALTAVO.Interface {
    public interface IApplicationMethod {
        void CloseApp();
    }
}

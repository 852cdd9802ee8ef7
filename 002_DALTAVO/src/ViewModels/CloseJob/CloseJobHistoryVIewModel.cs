/*
 * Adds nothing to BaseViewModel; the class has only an empty constructor.
 */
using DALTAVO.Model.CloseJob;
using Xamarin.Forms;
using DALTAVO.Services;


namespace DALTAVO.ViewModels.CloseJob
{
    public class CloseJobHistoryVIewModel : BaseViewModel
    {
        public CloseJobHistoryVIewModel()
        {
        }
    }
}

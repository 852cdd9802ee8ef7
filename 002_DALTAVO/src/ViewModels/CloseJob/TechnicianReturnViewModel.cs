/*
 * Empty view model with only a parameterless constructor and no state.
 */
namespace DALTAVO.ViewModels.CloseJob
{
    public class TechnicianReturnViewModel
    {
        public TechnicianReturnViewModel()
        {
        }
    }
}

namespace DALTAVO.ViewModels
{
    /// <summary>
    /// Binding context of CheckInPage, whose controls bind nothing yet.
    /// </summary>
    public class CheckInViewModel : BaseViewModel
    {
    }
}

/*
 * A plain class with no base type, members or constructor logic.
 */
using DALTAVO.Model.CloseJob;
using DALTAVO.Services;
using DALTAVO.Services.Apps;
using Xamarin.Forms;

namespace DALTAVO.ViewModels.CloseJob
{
    public class OrganizationJobViewModel
    {
        public OrganizationJobViewModel()
        {
        }
    }
   
}

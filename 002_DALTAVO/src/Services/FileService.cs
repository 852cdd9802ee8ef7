/*
 * Forwards picture saving to the registered IFileService; when no location is given it defaults to
 * temp.
 */
using DALTAVO.Interface;
using Xamarin.Forms;

namespace DALTAVO.Services
{
    public class FileService : IFileService
    {
        public void SavePicture(string name, System.IO.Stream data, string location = "temp")
        {
            var fileService = DependencyService.Get<IFileService>();
            fileService.SavePicture(name, data, location);
        }
    }
}

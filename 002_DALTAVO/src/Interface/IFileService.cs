/*
 * Saves a picture stream under a name, in the temp location by default.
 */
using System.IO;

namespace DALTAVO.Interface {
    public interface IFileService {
        void SavePicture(string name, Stream data, string location = "temp");
    }
}

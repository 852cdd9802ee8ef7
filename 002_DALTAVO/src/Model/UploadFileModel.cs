/*
 * Pairs a file's stream with its name for an upload.
 */
using System.IO;


namespace DALTAVO.Model
{
    public class UploadFileModel
    {
        public Stream FileStream { get; set; }
        public string FileName { get; set; }
    }
}

/*
 * Outcome of an item scan: a success flag plus a message text.
 */
namespace DALTAVO.ViewModel
{
    public class ScanItemResultViewModel
    {
        public bool Result { get; set; }
        public string Message { get; set; }
    }
}

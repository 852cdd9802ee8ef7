/*
 * Error fields whose names match the JSON keys error and error_description.
 */
namespace DALTAVO.ViewModel
{
    public class ErrorLoginViewModel
    {
        public string error { get; set; }
        public string error_description { get; set; }

    }
}

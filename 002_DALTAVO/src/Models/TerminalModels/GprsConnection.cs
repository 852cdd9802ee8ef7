/*
 * Mobile data settings for a terminal: SIM serial, number and provider, plus login name and
 * password.
 */
namespace DALTAVO.Models.TerminalModels
{
    public class GprsConnection
    {
        public string SIMSerial { get; set; }
        public string SIMNumber { get; set; }
        public string SIMProvider { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
    }
}

/*
 * Flags naming the link types in use, beside one settings object for each; nothing ties a flag to
 * its object being set.
 */
namespace DALTAVO.Models.TerminalModels
{
    public class TerminalConnections
    {
        public bool IsNAC { get; set; }
        public bool IsDial { get; set; }
        public bool IsGprs { get; set; }
        public bool IsLan { get; set; }
        public DialConnection Dial { get; set; }
        public GprsConnection Gprs { get; set; }
        public LanConnection Lan { get; set; }
    }
}

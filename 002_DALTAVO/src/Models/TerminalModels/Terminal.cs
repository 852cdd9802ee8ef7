/*
 * A terminal's id, bank, model, software and system, contact and last contact, install location,
 * and connection settings held in a nested TerminalConnections object that stays null until it is
 * assigned.
 */
namespace DALTAVO.Models.TerminalModels
{
    public class Terminal
    {
        public string TerminalId { get; set; }
        public string Bank { get; set; }
        public string TerminalModel { get; set; }
        public string TerminalSoftware { get; set; }
        public string TerminalSystem { get; set; }
        public TerminalConnections Connections { get; set; }
        public string ContactName { get; set; }
        public string ContactPhone { get; set; }
        public string LastContactName { get; set; }
        public string LastContactPhone { get; set; }
        public string InstallLocation { get; set; }
    }
}

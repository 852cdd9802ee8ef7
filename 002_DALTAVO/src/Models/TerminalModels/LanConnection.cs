/*
 * Network settings for a terminal, all held as strings: IP type, address, mask, gateway and port,
 * the init address and port, and the primary and secondary hosts.
 */
namespace DALTAVO.Models.TerminalModels
{
    public class LanConnection
    {
        public string IpType { get; set; }
        public string IpAddress { get; set; }
        public string SubnetMask { get; set; }
        public string Gateway { get; set; }
        public string Port { get; set; }
        public string IpInit { get; set; }
        public string PortInit { get; set; }
        public string PrimaryHostIp { get; set; }
        public string SecondaryHostIp { get; set; }
    }
}

/*
 * Dial-up settings for a terminal, made up only of the number to dial.
 */
namespace DALTAVO.Models.TerminalModels
{
    public class DialConnection
    {
        public string DialNumber { get; set; }
    }
}

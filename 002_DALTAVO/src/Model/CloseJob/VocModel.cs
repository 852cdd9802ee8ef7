/*
 * Links a voice-of-customer record and a bank contact to a URL.
 */
using System;

namespace DALTAVO.Model.CloseJob
{
    public class VocModel
    {
        public Guid VoiceOfCustomerId { get; set; }
        public Guid BankContactId { get; set; }
        public string URLLink { get; set; }
    }
}

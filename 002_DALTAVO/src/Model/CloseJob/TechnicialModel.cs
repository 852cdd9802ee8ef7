/*
 * Pairs a contact id with a technician's display name.
 */
using System;

namespace DALTAVO.Model.CloseJob
{
    public class TechnicialModel
    {
        public Guid ContactId { get; set; }
        public string TechnicialName { get; set; }
    }
}

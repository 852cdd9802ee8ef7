/*
 * Links an officer to a contact and an organization unit, with display name, unit name and
 * position.
 */
using System;

namespace DALTAVO.Models
{
    public class OfficerModel
    {
        public Guid ContactId { get; set; }
        public Guid OfficerId { get; set; }
        public Guid OrganizationStructureId { get; set; }
        public string Name { get; set; }
        public string OrganizationName { get; set; }
        public string Position { get; set; }
    }
}

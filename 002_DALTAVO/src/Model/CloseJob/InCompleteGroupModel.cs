/*
 * Describes an incomplete-job group with id, ranking, name, description, job type name and code,
 * plus an IsDelete flag.
 */
using System;

namespace DALTAVO.Model.CloseJob
{
    public class InCompleteGroupModel
    {
        public Guid InCompleteGroupId { get; set; }
        public int Ranking { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string JobTypeName { get; set; }
        public string JobTypeCode { get; set; }
        public bool IsDelete { get; set; }        
    }
}

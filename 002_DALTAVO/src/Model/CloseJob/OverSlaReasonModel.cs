/*
 * One selectable reason record with name, description, ordering Ranking and a code field.
 */
using System;

namespace DALTAVO.Model.CloseJob
{
    public class OverSlaReasonModel
    {
        public Guid OverSLAReasonId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public int Ranking { get; set; }
        public string OperMapCode { get; set; }
    }
}

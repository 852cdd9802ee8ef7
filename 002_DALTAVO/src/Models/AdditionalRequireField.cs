/*
 * Describes one extra input field tied to a reason: label, data type, length limits and whether it
 * is required. UserData holds the value that was entered.
 */
using System;

namespace DALTAVO.Models
{
    public class AdditionalRequireField
    {
        public Guid AdditionalRequireFieldConfigId { get; set; }
        public Guid ReasonId { get; set; }
        public string FieldName { get; set; }
        public int? FieldLength { get; set; }
        public string Description { get; set; }
        public string LabelName { get; set; }
        public string DataType { get; set; }
        public int MinLength { get; set; }
        public int MaxLength { get; set; }
        public bool IsRequire { get; set; }
        public string UserData { get; set; }
    }
}

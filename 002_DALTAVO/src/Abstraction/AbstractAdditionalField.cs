/*
 * Base shape for an extra input field: config and reason ids, label, data type, length limits,
 * required flag, QR expression settings and the text the user entered.
 */
using System;

namespace DALTAVO.Abstraction {
    public abstract class AbstractAdditionalField {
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
        public string QrExpression { get; set; }
        public int? QrExpressionPosition { get; set; }
        public string UserData { get; set; }
        /// <summary>
        /// Read-only alias of UserData, so setting UserData is the only way to change it.
        /// </summary>
        public string Value => UserData;
    }
}

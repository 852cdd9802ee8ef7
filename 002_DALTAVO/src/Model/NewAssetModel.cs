/*
 * Describes a new asset by type, serial number and part number; Qty is held as a string.
 */
namespace DALTAVO.Model
{
    public class NewAssetModel
    {
        public string AssetType { get; set; }
        public string SerialNo { get; set; }
        public string PartNo { get; set; }
        public string Qty { get; set; }
    }
}

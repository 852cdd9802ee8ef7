/*
 * Bindable details of one stock item, plus three checks that compare the item with the job. The
 * category, model, part, serial, SIM, serial-flag and quantity properties raise PropertyChanged on
 * every set. The holder, owner, terminal, merchant and organization fields are plain and send no
 * change event. Each check builds a fresh error list, returns true only when that list stays
 * empty, and does not throw on a mismatch, so callers can run all three and merge the lists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace DALTAVO.Models.Inventory
{
    public class StockItemDetails : INotifyPropertyChanged
    {
        private Guid? stockItemCategoryId;
        private string categoryName;
        private Guid? stockItemId;
        private Guid? assetModelId;
        private string modelName;
        private string partNo;
        private string serialNo;
        private string simNo;
        /// <summary>
        /// Starts at 1, so a new item counts as one unit until it is set.
        /// </summary>
        private int quantity = 1;
        /// <summary>
        /// Starts true, so a new item is treated as serial-tracked until it is set.
        /// </summary>
        private bool isSerial = true;

        public Guid? StockItemCategoryId
        {
            get { return stockItemCategoryId; }
            set
            {
                stockItemCategoryId = value;
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("StockItemCategoryId"));
            }
        }
        public string CategoryName
        {
            get { return categoryName; }
            set
            {
                categoryName = value;
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("CategoryName"));
            }
        }
        public Guid? StockItemId
        {
            get { return stockItemId; }
            set
            {
                stockItemId = value;
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("StockItemId"));
            }
        }
        public Guid? AssetModelId
        {
            get { return assetModelId; }
            set
            {
                assetModelId = value;
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("AssetModelId"));
            }
        }
        public string ModelName
        {
            get { return modelName; }
            set
            {
                modelName = value;
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ModelName"));
            }
        }
        public string PartNo
        {
            get { return partNo; }
            set
            {
                partNo = value;
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("PartNo"));
            }
        }
        public string SerialNo
        {
            get { return serialNo; }
            set
            {
                serialNo = value;
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("SerialNo"));
            }
        }
        public string SimNo
        {
            get { return simNo; }
            set
            {
                simNo = value;
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("SimNo"));
            }
        }
        public Guid? HolderTypeId { get; set; }
        public string HolderType { get; set; }
        public string Owner { get; set; }
        public string TerminalId { get; set; }
        public string MerchantId { get; set; }
        public bool IsSerial
        {
            get { return isSerial; }
            set
            {
                isSerial = value;
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsSerial"));
            }
        }
        public Guid? OrganizationStructureId { get; set; }
        public string OrganizationName { get; set; }

        public int Quantity
        {
            get { return quantity; }
            set
            {
                quantity = value;
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Quantity"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// expected holds the acceptable holder types; the item passes when its HolderType equals
        /// any of them.
        /// </summary>
        public bool HolderTypeValidation(List<string> expected, out List<string> error)
        {
            // Assigned first, as out parameters require, so a passing item yields an empty list
            // rather than null.
            error = new List<string>();

            // Equals is ordinal and case-sensitive, and a null HolderType never matches. For
            // example, expected ["Merchant"] with HolderType "merchant" adds one error.
            if (!expected.Any(x => x.Equals(this.HolderType)))
            {
                // The Thai message names the model, the serial and the actual holder type.
                error.Add(ModelName + " S/N " + SerialNo + " ไม่ได้อยู่ที่ร้านค้า (" + this.HolderType + ")");
            }

            return error.Count == 0;
        }

        public bool TerminalValidation(string tid, out List<string> error)
        {
            error = new List<string>();
            // String != is ordinal, so two nulls count as equal and pass, while "T01" against
            // "t01" fails.
            if (this.TerminalId != tid)
            {
                error.Add("Terminal Id " + this.TerminalId + " ของ S/N " + this.SerialNo + " ไม่ตรงกับงานปัจจุบัน " + tid + " โปรดตรวจสอบอีกครั้ง. ");
            }

            return error.Count == 0;
        }

        public bool MerchantIdValidation(string mid, out List<string> error)
        {
            error = new List<string>();
            // Uses the same comparison rules as the terminal check, applied to the merchant id.
            if (this.MerchantId != mid)
            {
                error.Add("Merchant Id " + this.MerchantId + " ของ S/N " + this.SerialNo + " ไม่ตรงกับงานปัจจุบัน " + mid + " โปรดตรวจสอบอีกครั้ง. ");
            }

            return error.Count == 0;
        }
    }
}

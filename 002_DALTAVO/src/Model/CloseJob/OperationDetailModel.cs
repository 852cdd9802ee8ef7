/*
 * Holds the reason ids chosen for an operation, their additional field lists and communication
 * details. Its two methods act only on OffOnsiteReason: one copies it into new objects, and the
 * other writes its values back into another list.
 */
using DALTAVO.ViewModel;
using DALTAVO.ViewModel.CloseJob;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALTAVO.Model.CloseJob
{
    public class OperationDetailModel
    {
        public Guid? OnsiteReasonId { get; set; }
        public Guid? OnCallReasonId { get; set; }
        public Guid? InCompleteGroupId { get; set; }
        public Guid? OverSLAReasonId { get; set; }
        public List<AdditionalFieldModel> OffOnsiteReason { get; set; }
        public List<AdditionalFieldModel> OverSlaReason { get; set; }

        public CommunicationViewModel Communication { get; set; }
        
        /// <summary>
        /// Builds new AdditionalFieldModel objects, copying six fields from each OffOnsiteReason
        /// entry, so editing the result leaves the originals untouched. A null OffOnsiteReason
        /// gives an empty list.
        /// </summary>
        public List<AdditionalFieldModel> ToOnsiteAdditionalField()
        {
            List<AdditionalFieldModel> items = new List<AdditionalFieldModel>();
            if (OffOnsiteReason != null)
            {
                foreach (var it in OffOnsiteReason)
                {
                    items.Add(new AdditionalFieldModel
                    {
                        AdditionalRequireFieldConfigId = it.AdditionalRequireFieldConfigId,
                        DataType = it.DataType,
                        FieldLength = it.FieldLength,
                        FieldName = it.FieldName,
                        LabelName = it.LabelName,
                        UserData = it.UserData
                    });
                }
            }
            return items;
        }
        
        public List<AdditionalFieldModel> UpdateOnsiteAdditionalFieldValue(List<AdditionalFieldModel> src)
        {
            if(OffOnsiteReason != null)
            {
                foreach (var item in OffOnsiteReason)
                {
                    // Matches on both config id and field name and takes only the first hit. If
                    // src holds two entries with the same pair, only the first gets UserData, and
                    // src entries with no match keep their value. src is changed in place and
                    // returned, and it must not be null when OffOnsiteReason has entries.
                    var it = src.Where(x => x.AdditionalRequireFieldConfigId == item.AdditionalRequireFieldConfigId &&
                        x.FieldName == item.FieldName).FirstOrDefault();
                    if(it != null)
                    {
                        it.UserData = item.UserData;
                    }
                }
            }            
            return src;
        }
    }
}

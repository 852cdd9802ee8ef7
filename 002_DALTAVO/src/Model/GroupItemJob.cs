/*
 * A list of ReturnItemModel entries that also carries a JobNo.
 */
using System.Collections.Generic;

namespace DALTAVO.Model
{
    public class GroupItemJob : List<ReturnItemModel>
    {
        public string JobNo { get; set; }
    }
}

/*
 * Carries one stock item line: its id, model name and quantity.
 */
using System;

namespace DALTAVO.ViewModel.CloseJob
{
    public class CloseJobItemViewModel
    {
        public Guid StockItemId { get; set; }
        public string ModelName { get; set; }
        public int Qty { get; set; }
    }
}

/*
 * One packing row for a list. ViewCommand shows an alert with the seal number of the
 * PackingItemViewModel passed as its parameter and ignores any other parameter.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace DALTAVO.Views.Return.ViewModel
{
    public class PackingItemViewModel
    {
        public Guid StockPackingId { get; set; }
        public string PackingStatus { get; set; }
        public string SealNo { get; set; }
        public DateTime? SealDate { get; set; }
        public ICommand ViewCommand
        {
            get => new Command(async e =>
            {
                if (e is PackingItemViewModel item)
                {
                    await Application.Current.MainPage.DisplayAlert("", item.SealNo + " tapped", "OK");
                }
            });
        }
    }
}

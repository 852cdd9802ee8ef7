/*
 * Narrows the job card list as the search text changes, matching the typed prefix against each
 * job's JobNo or TID.
 */
using DALTAVO.Models;
using DALTAVO.ViewModels.CloseJob;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALTAVO.ModernViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PersonalJobPage : ContentPage
    {
        public PersonalJobPage()
        {
            InitializeComponent();
        }

        private void ExtendedSearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            var items = (BindingContext as PersonalJobViewModel).Items;

            if (!string.IsNullOrEmpty(e.NewTextValue))
            {
                // The match is a case-sensitive prefix test, so "12" matches JobNo "1234" but not
                // "0123".
                JobCardList.ItemsSource = items.Where(x => x.JobNo.StartsWith(e.NewTextValue) || x.TID.StartsWith(e.NewTextValue));
            }
            else
            {
                // Clearing the text restores the full item list.
                JobCardList.ItemsSource = items;
            }
        }
    }
}

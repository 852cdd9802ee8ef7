/*
 * Code-behind for a job list page that narrows the shown job cards, taken from the bound view
 * model's items, as the search text changes.
 */
using DALTAVO.Extensions;
using DALTAVO.ViewModels.CloseJob;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALTAVO.ModernViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PersonalSpecialJobPage : ContentPage
    {
        public PersonalSpecialJobPage()
        {
            InitializeComponent();
        }

        private void ExtendedSearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            // BindingContext must be a PersonalSpecialJobViewModel, or reading Items fails.
            var items = (BindingContext as PersonalSpecialJobViewModel).Items;
            // Empty text restores the full list; otherwise "12" keeps items whose JobNo or TID
            // begins "12".
            if (!string.IsNullOrEmpty(e.NewTextValue))
                JobCardList.ItemsSource = items.Where(x => x.JobNo.StartsWith(e.NewTextValue) || x.TID.StartsWith(e.NewTextValue));
            else
                JobCardList.ItemsSource = items;
        }
    }
}

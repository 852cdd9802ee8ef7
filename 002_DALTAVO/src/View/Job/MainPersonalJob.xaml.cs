/*
 * Builds a tabbed page that holds PersonalJobPage followed by PersonalSpecialJobPage. No tab
 * titles are set here, unlike the organization job page.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using DALTAVO.ModernViews;

namespace DALTAVO.View.Job
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPersonalJob : TabbedPage
    {
        public MainPersonalJob()
        {
			InitializeComponent();

            Children.Add(new PersonalJobPage());
            Children.Add(new PersonalSpecialJobPage());
        }
  }
}

/*
 * Builds a tabbed page with two tabs in a fixed order: OrganizationJob first, then AssignHistory,
 * with both titles set in code.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALTAVO.View.Job
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainOrganizationJob : TabbedPage
    {
        public MainOrganizationJob()
        {
			InitializeComponent();

            // These tabs are added after InitializeComponent, so they come after any children
            // declared in the XAML.
            Children.Add(new OrganizationJob() { Title = "งานที่ยังไม่ได้มอบหมาย" });
            Children.Add(new AssignHistory() { Title = "ประวัติการมอบหมาย" });
        }
	}
}

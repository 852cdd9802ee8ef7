/*
 * Code-behind for a Xamarin.Forms list cell whose layout is defined in compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALTAVO.ModernViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class JobCardViewCell : ViewCell
    {
        public JobCardViewCell()
        {
            // Builds the XAML content; named elements are null until this runs.
            InitializeComponent();
        }
    }
}

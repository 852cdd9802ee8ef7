using DALTAVO.ViewModel;
using Xamarin.Forms;

namespace DALTAVO.TemplateSelector
{
    public partial class CloseJobViewTemplateSelector : DataTemplateSelector
    {
        public DataTemplate DefaultViewTemplate { get; set; }
        public DataTemplate GroupViewTemplate { get; set; }
    }
}

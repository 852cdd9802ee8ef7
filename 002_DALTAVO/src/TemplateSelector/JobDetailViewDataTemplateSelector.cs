using DALTAVO.ViewModel;
using Xamarin.Forms;

namespace DALTAVO.TemplateSelector
{
    public partial class JobDetailViewDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate JobDetailViewSerialTemplate { get; set; }
        public DataTemplate JobDetailViewNoSerialTemplate { get; set; }
        public DataTemplate JobDetailViewSimTemplate { get; set; }
    }
}

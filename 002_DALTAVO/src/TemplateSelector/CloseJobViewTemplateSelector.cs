/*
 * Chooses the group template for list-like items and the default template for everything else.
 */
using DALTAVO.ViewModel;
using Xamarin.Forms;

namespace DALTAVO.TemplateSelector
{
    public partial class CloseJobViewTemplateSelector : DataTemplateSelector
    {
        public DataTemplate DefaultViewTemplate { get; set; }
        public DataTemplate GroupViewTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // Strings are enumerable too, so they are excluded. A List gives the group template,
            // while "abc" gives the default.
            return item is System.Collections.IEnumerable && !(item is string) ? GroupViewTemplate : DefaultViewTemplate;
        }
    }
}

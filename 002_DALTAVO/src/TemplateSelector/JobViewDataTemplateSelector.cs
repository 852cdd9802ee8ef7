/*
 * Shows delivery jobs that have a remark with the full template, and jobs without one with the
 * no-status template.
 */
using Xamarin.Forms;

namespace DALTAVO.TemplateSelector
{
    public class JobViewDataTemplateSelector : DataTemplateSelector
	{
		public DataTemplate JobViewNoStatusTemplate { get; set; }
		public DataTemplate JobViewTemplate { get; set; }
		protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
		{
			// A direct cast, so items of another type throw InvalidCastException.
			var data = (ViewModel.DeliveryJobViewModel)item;
			if (!string.IsNullOrEmpty(data.JobRemark))
				return JobViewTemplate;
			else
				return JobViewNoStatusTemplate;
		}
	}
}

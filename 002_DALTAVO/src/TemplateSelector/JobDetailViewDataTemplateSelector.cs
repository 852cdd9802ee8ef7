/*
 * Picks one of three templates for a receive-item row: SIM when a phone number is present,
 * otherwise serial or non-serial based on IsSerial.
 */
using DALTAVO.ViewModel;
using Xamarin.Forms;

namespace DALTAVO.TemplateSelector
{
    public partial class JobDetailViewDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate JobDetailViewSerialTemplate { get; set; }
        public DataTemplate JobDetailViewNoSerialTemplate { get; set; }
        public DataTemplate JobDetailViewSimTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // A direct cast, so any item that is not a ReceiveItemModel throws, and a null item
            // fails on the PhoneNo read.
            var data = (Model.ReceiveItemModel)item;
            // The phone number check comes first, so a serial item with a phone number still gets
            // the SIM template.
            if (!string.IsNullOrEmpty(data.PhoneNo))
                return JobDetailViewSimTemplate;
            return data.IsSerial ? JobDetailViewSerialTemplate : JobDetailViewNoSerialTemplate;
        }
    }
}

/*
 * Shows a job card through ContactMerchantViewModel and builds input views for the view model's
 * additional fields. When the toolbar save button is pressed, the page reads those inputs back and
 * stops if a required one is blank; otherwise it runs the view model's save command. The view
 * model's save results are passed on through OnSaveChange, and the back button raises false.
 * Tapping the contact labels runs copy commands and also writes the copied values into the
 * matching editors.
 */
using DALTAVO.Helper.UI;
using DALTAVO.Models;
using DALTAVO.Model.CloseJob;
using DALTAVO.ViewModels.CloseJob;
using System;
using System.Collections.Generic;
using System.Linq;
using Plugin.Media.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALTAVO.ModernViews
{
    using View = Xamarin.Forms.View;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContactMerchantPage : ContentPage
    {
		ContactMerchantViewModel vm;

		public event EventHandler<bool> OnSaveChange;

		public ContactMerchantPage(JobCard item)
		{
			InitializeComponent();

			vm = new ContactMerchantViewModel(item);

			vm.AdditionalFieldChange += Vm_AdditionalFieldChange;

			// The event is raised again with the page as sender, so listeners never see the view
			// model.
			vm.OnSaveChange += (s, e) =>
			{
                if (OnSaveChange != null)
					OnSaveChange(this, e);
			};

			BindingContext = vm;

			var SaveButton = new ToolbarItem
			{
				Text = "บันทึก"
			};
			SaveButton.Clicked += async (s, e) =>
			{
				//check AdditionalFieldModel

				try
                {
					// Whitespace-only input counts as blank. Fields checked before the first blank
					// required one keep their new UserData even though saving stops.
					foreach (var f in vm.Additionals)
					{
						var helper = new AdditionalFieldHelper();
						var tmp = helper.GetAdditionalFieldValue(additionalContainer.Children, f);

						//check require
						if ((tmp == null) || (string.IsNullOrEmpty(tmp.ToString().Trim())))
						{
                            if (f.IsRequire)
                            {
                                // The alert shows the field's label, and the save command is not
                                // run.
                                await DisplayAlert("แจ้งเตือน", f.LabelName ?? "", "ตกลง");
                                return;
                            }
                            else
                            {
                                f.UserData = tmp;
                                continue;
                            }
                        }

						f.UserData = tmp;
						
					}


					// This is reached only when no required field is blank.
					vm.SaveResutlCommand.Execute(null);
				}
				catch(Exception ex)
                {
					// An exception from reading any field or from saving shows its message in an
					// alert.
					await DisplayAlert("แจ้งเตือน", ex.Message ?? "", "ตกลง");
				}
				
			};

			ToolbarItems.Add(SaveButton);
			
			
		}

		void Vm_AdditionalFieldChange(object sender, EventArgs e)
		{
			// Clearing first stops repeated change events from stacking duplicate views.
			additionalContainer.Children.Clear();

			foreach (var f in vm.Additionals)
			{
				var additionalfield = new AdditionalFieldHelper();
				IList<View> views = additionalfield.GetFieldViews(
						f.FieldName,
						f.DataType,
						f.LabelName,
						null,
						null,
						null,
						null,
						null,
						f.IsRequire);

				foreach (View v in views)
                {
					additionalContainer.Children.Add(v);
                    
                }

				

			}
		}

		void ListHistory_ItemTapped(object sender, ItemTappedEventArgs e)
		{
			ListView listView = (ListView)sender;

			// Clearing the selection leaves no row highlighted after a tap.
			listView.SelectedItem = null;
		}

		protected override bool OnBackButtonPressed()
		{
			// Tells listeners that leaving by the back button means nothing was saved; a listener
			// pops the page itself, so the back press is then taken here.
			if (OnSaveChange != null)
				OnSaveChange(this, false);

			return OnSaveChange != null || base.OnBackButtonPressed();
		}

		void ContactName_Tapped(object sender, EventArgs e)
		{

			vm.CopyContactCommand.Execute(null);


			// Only the first child with this AutomationId is checked; if it is not an Editor,
			// nothing is written.
			var entryItem = additionalContainer.Children.AsEnumerable().Where(x => x.AutomationId == "ContactName").FirstOrDefault() as Editor;

			if (entryItem != null)
			{
				entryItem.Text = vm.Item?.MerchantContact?.Trim();
			}
		}
        void PhoneNo_Tapped(object sender, EventArgs e)
        {

            vm.CopyPhoneNoCommand.Execute(null);


            var entryItem = additionalContainer.Children.AsEnumerable().Where(x => x.AutomationId == "ContactPhone").FirstOrDefault() as Editor;

            if (entryItem != null)
            {
                entryItem.Text = vm.Item?.MerchantContactPhone?.Trim();
            }
        }

        void PhoneNo2_Tapped(object sender, EventArgs e)
        {

            vm.CopyPhoneNo2Command.Execute(null);


            var entryItem = additionalContainer.Children.AsEnumerable().Where(x => x.AutomationId == "ContactPhone").FirstOrDefault() as Editor;

            if (entryItem != null)
            {
                // This writes into the same ContactPhone editor as PhoneNo_Tapped, replacing its
                // text.
                entryItem.Text = vm.Item?.SOLVALIASuccessPhoneNo?.Trim();
            }
        }
    }
}

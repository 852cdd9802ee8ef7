/*
 * Turns menu and shortcut choices into pages pushed on the navigation stack. Side-menu items and
 * shortcut events from the detail page each create a page from a target type and push it.
 * Shortcuts skip types already on the stack, and show an alert when they have no type. Back
 * presses ask whether to exit.
 */
using DALTAVO.Services;

using System;
using System.Collections.Generic;

using Xamarin.Forms;

using Xamarin.Forms.Xaml;

namespace DALTAVO.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LandingPage : MasterDetailPage
    {
        /// <summary>
        /// Refilled on each shortcut with the types of the pages now on the navigation stack.
        /// </summary>
        private List<Type> popType = new List<Type>();
        private bool _canClose = true;
        public LandingPage()
        {
            this.InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);

            MasterPage.ListView.ItemSelected += ListView_ItemSelected;
            LandingPageDetail.OnSelectMenu += LandingPageDetail_SelectMenu;
        }

        private async void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var item = e.SelectedItem as LandingPageMenuItem;
            if (item == null)
                return;
            // The target type must be a Page with a public parameterless constructor, or creation
            // or the cast throws.
            var page = (Page)Activator.CreateInstance(item.TargetType);
            page.Title = item.Title;
            IsPresented = false;
            await Navigation.PushAsync(page);
            // Clearing the selection lets the same item fire again on a later tap.
            MasterPage.ListView.SelectedItem = null;
        }

        private async void LandingPageDetail_SelectMenu(object sender, ShortcutItemArgs e)
        {
            if (e.TargetType != null)
            {
                popType.Clear();
                foreach (var page in Navigation.NavigationStack)
                {
                    popType.Add(page.GetType());
                }
                // If the stack holds LandingPage and a page of type X, a shortcut to X pushes
                // nothing.
                if (popType.Contains(e.TargetType) == false)
                {
                    var page = (Page)Activator.CreateInstance(e.TargetType);
                    page.Title = e.Title;
                    await Navigation.PushAsync(page);
                }
            }
            else
            {
                await DisplayAlert(e.Title, "อยู่ระหว่างปรับปรุง !!", "ok");
            }
        }

        protected override bool OnBackButtonPressed()
        {
            if (_canClose)
            {
                ShowExitDialog();
            }

            // Returning true consumes the back press, so the app closes only through the confirmed
            // dialog.
            return _canClose;
        }

        async void ShowExitDialog()
        {
            var answer = await DisplayAlert("ออกจากโปรแกรม", "ต้องการออกจากโปรแกรมหรือไม่", "ตกลง", "ยกเลิก");
            if (answer)
            {
                ApplicationMethod appMethod = new ApplicationMethod();
                appMethod.CloseApp();
            }
        }
    }
}

/*
 * Builds the side menu in code as a fixed list of five entries. Each entry pairs a caption with
 * the page type to open, and the list is exposed so the host page can react to a pick.
 */
using System;
using DALTAVO.Pages.Account;
using Xamarin.Forms;

namespace DALTAVO.Pages
{
    /// <summary>
    /// The master (side) menu of LandingPage: account pages and the screens no landing tile opens.
    /// LandingPage pushes the TargetType of the item picked.
    /// </summary>
    public class LandingPageMaster : ContentPage
    {
        /// <summary>
        /// Read-only but public, so the owning page can listen to its selection events and act on
        /// the picked item's TargetType.
        /// </summary>
        public ListView ListView { get; }

        public LandingPageMaster()
        {
            Title = "เมนู";
            // ItemsSource is a plain array, so the menu cannot change at run time unless
            // ItemsSource is replaced.
            ListView = new ListView
            {
                ItemsSource = new[]
                {
                    new LandingPageMenuItem { Title = "คืนของ", TargetType = typeof(Return.ReturnList) },
                    new LandingPageMenuItem { Title = "แพ็คของคืน", TargetType = typeof(Views.Return.ReturnPacking) },
                    new LandingPageMenuItem { Title = "อุปกรณ์ของฉัน", TargetType = typeof(Views.Apps.AppPersonalPage) },
                    new LandingPageMenuItem { Title = "เกื่ยวกับ", TargetType = typeof(About) },
                    new LandingPageMenuItem { Title = "Logout", TargetType = typeof(Logout) },
                },
                ItemTemplate = new DataTemplate(() =>
                {
                    var cell = new TextCell();
                    // Each cell's binding context is its LandingPageMenuItem, and nameof keeps the
                    // path in step if Title is renamed. Only the caption is shown.
                    cell.SetBinding(TextCell.TextProperty, nameof(LandingPageMenuItem.Title));
                    return cell;
                })
            };
            Content = ListView;
        }
    }

    /// <summary>
    /// Plain data holder with no change notification, so its values are meant to stay fixed after
    /// the menu is built.
    /// </summary>
    public class LandingPageMenuItem
    {
        public string Title { get; set; }
        public Type TargetType { get; set; }
    }
}

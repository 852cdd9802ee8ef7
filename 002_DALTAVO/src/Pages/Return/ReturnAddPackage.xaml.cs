/*
 * Builds a list of return items grouped by job number. The user picks an item type from an action
 * sheet, and the page subscribes to a MessagingCenter message before pushing the matching add
 * page. When that page sends back a ReturnItemModel, AddGroup files it under its job group.
 * Tapping a list row opens a detail page for it.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DALTAVO.Model;
using System.Collections.ObjectModel;

namespace DALTAVO.Pages.Return
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReturnAddPackage : ContentPage
    {
        /// <summary>
        /// Each element is one job group of items; listView is bound to whichever collection this
        /// property currently holds.
        /// </summary>
        public ObservableCollection<GroupItemJob> Items { get; set; }

        public ReturnAddPackage()
        {
            InitializeComponent();
            this.setData();
        }
        /// <summary>
        /// Runs after InitializeComponent, because listView only exists once the XAML is loaded.
        /// </summary>
        private void setData()
        {
            Items = new ObservableCollection<GroupItemJob>();
            listView.IsPullToRefreshEnabled = true;
            listView.RefreshCommand = this.RefreshList;
            listView.ItemsSource = Items;
        }
        /// <summary>
        /// The getter builds a new Command on each read. The command copies the groups into a new
        /// ObservableCollection and rebinds it. The same GroupItemJob objects are kept; only the
        /// outer collection changes.
        /// </summary>
        public System.Windows.Input.ICommand RefreshList
        {
            get
            {
                return new Command(
                    () =>
                    {
                        listView.IsRefreshing = true;
                        var items = this.Items.ToList();
                        this.Items = null;
                        this.Items = new ObservableCollection<GroupItemJob>(items);
                        listView.ItemsSource = this.Items;
                        listView.IsRefreshing = false;
                    });
            }
        }
        /// <summary>
        /// DisplayActionSheet returns the tapped label, the cancel or destruction label, or null
        /// when dismissed. Each string below is matched against those labels.
        /// </summary>
        private async void btnAddItemReturn_Clicked(object sender, EventArgs e)
        {
            var result = await DisplayActionSheet("กรุณาเลือกประเภทที่ต้องการเพิ่ม", "ยกเลิก", "ตกลง", 
                "ACCESSORY", "BASE", "BSS", "CONTACTLESS", "HUB", "EDC", "SCANNER", "SIGNPAD", "SIM");

            if (result == "SIM")
            {
                // Subscribing before the push lets the message from the add page be caught. The
                // handler then unsubscribes itself, so each subscription adds a single item.
                MessagingCenter.Subscribe<ReturnItemModel>(this, "ReturnSim", (s) =>
                 {
                     AddGroup(s);
                     listView.BeginRefresh();
                     MessagingCenter.Unsubscribe<ReturnItemModel>(this, "ReturnSim");
                     listView.EndRefresh();
                 });
                var page = new ReturnSerialSimAdd();
                page.Title = "เพิ่ม SIM";
                await Navigation.PushAsync(page);
            }
            else if (result == "EDC" || result == "CONTACTLESS" || result == "SIGNPAD")
            {
                // EDC, CONTACTLESS and SIGNPAD share the serial add page. Each type listens on its
                // own message name.
                MessagingCenter.Subscribe<ReturnItemModel>(this, "ReturnSerialItem", (s) =>
                {
                    AddGroup(s);
                    listView.BeginRefresh();
                    MessagingCenter.Unsubscribe<ReturnItemModel>(this, "ReturnSerialItem");
                    listView.EndRefresh();
                });
                var page = new ReturnSerialAdd(result);
                page.Title = "เพิ่ม " + result;
                await Navigation.PushAsync(page);
            }
            else if (result == null || result == "ยกเลิก" || result == "ตกลง")
            {

            }
            else
            {
                // Reached by ACCESSORY, BASE, BSS, HUB and SCANNER. These go to the no-serial add
                // page.
                MessagingCenter.Subscribe<ReturnItemModel>(this, "ReturnNoSerialItem", (s) =>
                {
                    AddGroup(s);
                    listView.BeginRefresh();
                    MessagingCenter.Unsubscribe<ReturnItemModel>(this, "ReturnNoSerialItem");
                    listView.EndRefresh();
                });
                var page = new ReturnNoSerialAdd(result);
                page.Title = "เพิ่ม " + result;
                await Navigation.PushAsync(page);

            }
        }

        /// <summary>
        /// Adds the item to the group whose JobNo matches, creating that group if none exists. A
        /// null or empty JobNo goes under the fixed placeholder group name. For example, items with
        /// JobNo "J1", "" and "J1" give two groups: "J1" holding two items and the placeholder
        /// holding one.
        /// </summary>
        void AddGroup(ReturnItemModel item)
        {
            if (this.Items != null && this.Items.Count > 0)
            {
                if (string.IsNullOrEmpty(item.JobNo))
                {
                    var items = this.Items.Where(x => x.JobNo == "ไม่ระบุ").FirstOrDefault();
                    if (items == null)
                    {
                        var itemGroup = new GroupItemJob();
                        itemGroup.JobNo = "ไม่ระบุ";
                        itemGroup.Add(item);
                        Items.Add(itemGroup);
                    }
                    else
                    {
                        items.Add(item);
                    }
                }
                else
                {
                    var items = this.Items.Where(x => x.JobNo == item.JobNo).FirstOrDefault();
                    if (items == null)
                    {
                        var itemGroup = new GroupItemJob();
                        itemGroup.JobNo = item.JobNo;
                        itemGroup.Add(item);
                        Items.Add(itemGroup);
                    }
                    else
                    {
                        items.Add(item);
                    }
                }
            }
            else
            {
                // With no groups yet there is nothing to look up, so a new group is always
                // created.
                if (string.IsNullOrEmpty(item.JobNo))
                {
                    var itemGroup = new GroupItemJob();
                    itemGroup.JobNo = "ไม่ระบุ";
                    itemGroup.Add(item);
                    Items.Add(itemGroup);
                }
                else
                {
                    var itemGroup = new GroupItemJob();
                    itemGroup.JobNo = item.JobNo;
                    itemGroup.Add(item);
                    Items.Add(itemGroup);
                }

            }
        }

        /// <summary>
        /// The as cast yields null when the tapped object is not a ReturnItemModel, and that value
        /// is passed on unchanged. PushAsync is not awaited, so the handler returns before
        /// navigation finishes.
        /// </summary>
        private void listView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var item = e.Item as ReturnItemModel;
            ActionReturnItemModel action = new ActionReturnItemModel();
            action.Item = item;
            this.Navigation.PushAsync(new ReturnItemPackageDetail(action));
        }


    }
}

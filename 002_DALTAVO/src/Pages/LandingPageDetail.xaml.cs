/*
 * Builds a landing screen entirely in code: a blue header with a logo and the user's name, a
 * scrollable grid of shortcut tiles, and a version footer. The constructor reads the current
 * user's position to pick a permission level, and DrawMenu filters the hard-coded shortcut list by
 * that level before laying it out. Tapping a tile raises the static OnSelectMenu event with that
 * tile's ShortcutItemArgs, whose TargetType tells subscribers which page to open. Each time the
 * page appears, OnAppearing refreshes the header and footer labels, which the constructor must
 * already have created.
 */
using DALTAVO.Interface;
using DALTAVO.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DALTAVO.View.Communication;

namespace DALTAVO.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class LandingPageDetail : ContentPage
	{
		/// <summary>
		/// Created in the constructor and filled in OnAppearing, so they are kept as fields rather
		/// than locals.
		/// </summary>
		private Label nameLabel;
		private Label orgLabel;
		private Label txtVersion;
		public string UserName { get; set; }
		public string OrganizationName { get; set; }
		/// <summary>
		/// Static, so a subscriber receives taps from every instance of this page; the sender is
		/// the page that raised it.
		/// </summary>
		public static event EventHandler<ShortcutItemArgs> OnSelectMenu;
		protected virtual void SelectMenuItem(ShortcutItemArgs e)
		{
			OnSelectMenu?.Invoke(this, e);
		}
		/// <summary>
		/// Returns a new grid and does not keep a reference to it; the page's layout is built
		/// around the returned grid.
		/// </summary>
		public Grid DrawMenu(List<ShortcutItemArgs> menu, int permissionLevel = 99, int column = 3)
		{
			// Drops inactive items and items whose PermissionLevel is above the caller's level, so
			// a level of 1 hides every item that needs 10.
			menu = menu.Where(x => x.IsActive && x.PermissionLevel <= permissionLevel).ToList();
			// Rounds up so a partly filled last row still gets a row; for example, 10 items in 2
			// columns give 5 rows and 11 items give 6.
			int rows = (int)Math.Ceiling((decimal)menu.Count / column);
			var result = new Grid();
			result.RowSpacing = 10;
			result.ColumnSpacing = 10;
			// iOS gets 40 units of top padding instead of 20.
			if (Device.RuntimePlatform == Device.iOS)
			{
				result.Padding = new Thickness(10, 40, 10, 0);
			}
			else
			{
				result.Padding = new Thickness(10, 20, 10, 0);
			}

			result.BackgroundColor = Color.FromHex("#efebe9");
			for (var i = 0; i < column; i++)
				result.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
			// Rows have a fixed height of 100, so the grid grows with the item count and relies on
			// the surrounding ScrollView.
			for (var i = 0; i < rows; i++)
				result.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(100, GridUnitType.Absolute) });
			int idx = 0;
			foreach (var ShortcutItem in menu)
			{
				var section = new StackLayout() { Orientation = StackOrientation.Vertical, BackgroundColor = Color.White, Padding = new Thickness(10, 10) };
				section.Children.Add(new Image() { Source = ImageSource.FromFile(ShortcutItem.Icon), HeightRequest = 60 });
				section.Children.Add(new Label() { Text = ShortcutItem.Title, HorizontalTextAlignment = TextAlignment.Center });
				var TapGestureRecognizer = new TapGestureRecognizer();
				// The lambda captures this iteration's item, so each tile raises the event with
				// its own arguments.
				TapGestureRecognizer.Tapped += (s, e) =>
				{
					SelectMenuItem(ShortcutItem);
				};
				section.GestureRecognizers.Add(TapGestureRecognizer);
				// Fills row by row: with 2 columns, idx 5 lands in row 2, column 1.
				var row = (int)Math.Floor((decimal)idx / column);
				var col = (int)Math.Floor((decimal)idx % column);
				result.Children.Add(section, col, row);
				idx++;
			}
			return result;
		}
		/// <summary>
		/// Reads the user again on every appearance, so the header follows the stored user even
		/// after the page was built.
		/// </summary>
		protected override void OnAppearing()
		{
			var userService = new AuthenticationService();
			var user = userService.GetUser();
			UserName = user.Fullname;
			OrganizationName = user.OrganizationName;
			nameLabel.Text = UserName;
			orgLabel.Text = OrganizationName;
			var softwareService = new SoftwareService();
			var version = softwareService.GetCurrentVersion();
			// The year comes from today's date, not from the version.
			txtVersion.Text = $"เวอร์ชั่น {version} ©{DateTime.Today.Year} Mirivio Company Limited.";
			base.OnAppearing();
		}

		public void LoadMonitoring()
		{
		}
		public LandingPageDetail()
		{
			var columns = 2;
			InitializeComponent();

			DependencyService.Get<IInteractiveService>().GetVersionName();
			NavigationPage.SetHasNavigationBar(this, false);
			var authService = new AuthenticationService();
			// Any position other than STAFF, compared without regard to case, gets level 99, which
			// lets every listed item through.
			var permission = authService.GetUser().Position.ToUpper() == "STAFF" ? 1 : 99;
			// Items with PermissionLevel 10 appear only for users whose level is at least 10; the
			// rest need level 1.
			var ListMenu = new List<ShortcutItemArgs>
			{
				new ShortcutItemArgs() { Icon ="megaphone.png" , Title = "สื่อสารองค์กร" ,   Description = "" , IsActive=true,PermissionLevel=1,TargetType= typeof(DALTAVO.View.Communication.Communicate) },
				new ShortcutItemArgs() { Icon ="dolly.png" , Title = "รับสินค้า" ,   Description = "" , IsActive=true,PermissionLevel=1,TargetType= typeof(DALTAVO.Pages.Delivery.DeliveryList) },
				new ShortcutItemArgs() { Icon ="compose.png" , Title = "ช่างเบิกเครื่อง/โอนสิทธิ์" ,   Description = "" , IsActive=true,PermissionLevel=1,TargetType= typeof(DALTAVO.Pages.Job.TakeJobHolder) },
				new ShortcutItemArgs() { Icon ="document.png" , Title = "สินค้าที่รับแล้ว" ,   Description = "" , IsActive=true,PermissionLevel=1,TargetType= typeof(DALTAVO.Pages.Delivery.DeliveryDone) },
				new ShortcutItemArgs() { Icon ="folder.png" , Title = "งานของโหนด" ,   Description = "" , IsActive=true,PermissionLevel=10,TargetType= typeof(DALTAVO.View.Job.MainOrganizationJob) },
				new ShortcutItemArgs() { Icon ="frames.png" , Title = "งานที่ได้รับมอบหมาย" ,   Description = "" , IsActive=true,PermissionLevel=1,TargetType= typeof(DALTAVO.View.Job.MainPersonalJob) },
				new ShortcutItemArgs() { Icon ="stack.png" , Title = "ประวัติการปิดงาน" ,   Description = "" , IsActive=true,PermissionLevel=1,TargetType= typeof(DALTAVO.View.CloseJob.ClsoedJobHistory) },
				new ShortcutItemArgs() { Icon ="upload.png" , Title = "Worksheet Upload" ,   Description = "" , IsActive=true,PermissionLevel=1,TargetType= typeof(DALTAVO.View.Job.UploadWorksheet) },
				new ShortcutItemArgs() { Icon ="upload_slip.png" , Title = "Slip Upload" ,   Description = "" , IsActive=true,PermissionLevel=1,TargetType= typeof(DALTAVO.View.Job.UploadSlip) },
				new ShortcutItemArgs() { Icon ="magnifyingglass.png" , Title = "ค้นหา/งานอื่นๆ" ,   Description = "" , IsActive=true,PermissionLevel=1,TargetType= typeof(DALTAVO.View.Job.SearchJob) },
				new ShortcutItemArgs() { Icon ="crossroads.png" , Title = "ช่างคืนของ" ,   Description = "" , IsActive=true,PermissionLevel=1,TargetType= typeof(DALTAVO.Views.TechnicianReturnEquipment.TechnicianReturnPages) },
				new ShortcutItemArgs() { Icon ="colorwheel.png" , Title = "ดึงงานคืน" ,   Description = "" , IsActive=true,PermissionLevel=10,TargetType= typeof(DALTAVO.View.Job.TransferJob) },
			};
			var header = new StackLayout();
			var subHeader = new StackLayout() { Padding = new Thickness(20, 10, 10, 10), BackgroundColor = Color.FromHex("#1976D2"), Orientation = StackOrientation.Horizontal };
			var logo = new Image { Source = ImageSource.FromFile("logo_mirivio_white.png"), WidthRequest = 90, HeightRequest = 40, HorizontalOptions = LayoutOptions.End, VerticalOptions = LayoutOptions.CenterAndExpand };
			var userSegment = new StackLayout() { HorizontalOptions = LayoutOptions.EndAndExpand };
			nameLabel = new Label
			{
				FontAttributes = FontAttributes.None,
				FontSize = 16,
				TextColor = Color.White,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				HorizontalTextAlignment = TextAlignment.End,
				VerticalTextAlignment = TextAlignment.Center,
			};
			orgLabel = new Label
			{
				FontSize = 14,
				TextColor = Color.White
			};
			userSegment.Children.Add(nameLabel);
			subHeader.Children.Add(logo);
			subHeader.Children.Add(userSegment);
			// The menu is drawn once here, so the permission level used is the one read at
			// construction time.
			var scrollMenu = new ScrollView() { Content = DrawMenu(ListMenu, permission, columns), VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.CenterAndExpand };
			txtVersion = new Label()
			{
				VerticalTextAlignment = TextAlignment.Center,
				HorizontalTextAlignment = TextAlignment.Center,
				HeightRequest = 35,
				FontSize = 13,
				TextColor = Color.FromHex("#1976D2")
			};
			header.Children.Add(subHeader);
			header.Children.Add(scrollMenu);
			header.Children.Add(txtVersion);
			Content = header;
		}
	}
	/// <summary>
	/// Carried as event arguments when a tile is tapped; the page itself uses only Icon, Title,
	/// IsActive and PermissionLevel.
	/// </summary>
	public class ShortcutItemArgs : EventArgs
	{
		public string Icon { get; set; }
		public string Title { get; set; }
		public string Description { get; set; }
		public Type TargetType { get; set; }
		/// <summary>
		/// The minimum user level needed for the item to be shown.
		/// </summary>
		public int PermissionLevel { get; set; }
		public bool IsActive { get; set; }
	}
}

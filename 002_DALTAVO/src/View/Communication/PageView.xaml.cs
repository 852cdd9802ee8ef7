/*
 * Renders one communication message as HTML in a WebView that becomes the page's content. The
 * message constructor builds the markup once, and each OnAppearing wraps it in a new WebView.
 */
using DALTAVO.ViewModel.Communication;
using System.Net;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALTAVO.View.Communication
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PageView : ContentPage
	{
		private string htmlContent = string.Empty;
		public PageView()
		{
			InitializeComponent();
		}
		public PageView(CommunicationMessageViewModel messageViewModel)
		{
			InitializeComponent();

			// The title is HTML-encoded so it shows as plain text, while the message content is
			// decoded so entity-escaped markup renders as HTML.
			htmlContent += "<h2>" + WebUtility.HtmlEncode(messageViewModel.Title) + "</h2>";
			htmlContent += string.Format("<h4>{0}</h4>", messageViewModel.PublishDate);
			htmlContent += WebUtility.HtmlDecode(messageViewModel.ContentMessage);
		}

		protected override void OnAppearing()
		{
			WebView webview = new WebView();
			HtmlWebViewSource htmlWebViewSource = new HtmlWebViewSource();
			htmlWebViewSource.Html = @htmlContent;
			webview.Source = htmlWebViewSource;
			Content = webview;
			base.OnAppearing();
		}
	}
}

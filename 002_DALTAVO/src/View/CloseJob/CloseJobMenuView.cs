/*
 * A page that shows a view passed to its constructor as its content and blocks the back button.
 * Setting ViewContent raises PropertyChanged.
 */
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALTAVO.View.CloseJob
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CloseJobMenuView : ContentPage, INotifyPropertyChanged
	{
		private Xamarin.Forms.View _content;
		public event PropertyChangedEventHandler PropertyChanged;
		public Xamarin.Forms.View ViewContent
		{
			get { return _content; }
			set
			{
				// This stores the view and notifies listeners but does not replace the page's
				// Content.
				_content = value;
				PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ViewContent"));
			}
		}
		public CloseJobMenuView()
		{
			InitializeComponent();
			if (_content != null)
			{
				Content = _content;
			}
		}

		public CloseJobMenuView(Xamarin.Forms.View view)
		{
			InitializeComponent();
			_content = view;
			Content = _content;
		}

		protected override bool OnBackButtonPressed()
		{
			// Returning true marks the back press as handled, so the hardware back button does not
			// pop this page.
			return true;
		}
	}
}

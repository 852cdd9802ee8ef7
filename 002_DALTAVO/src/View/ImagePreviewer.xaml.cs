/*
 * Shows PreviewSource on a page and reports through a task whether the user accepted it. Call
 * WaitForResult before the user can act: accept completes the task with true, and cancel or the
 * back button complete it with false.
 */
using System;
using System.Threading.Tasks;
using DALTAVO.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Media;

namespace DALTAVO.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImagePreviewer : ContentPage
    {

        bool _isOK = false;
        public bool IsOK { get { return _isOK; } set { _isOK = value; } }

        public ImageSource PreviewSource { get; set; }

        TaskCompletionSource<bool> _tcs;

        public ImagePreviewer()
        {

            InitializeComponent();
            BindingContext = this;
        }

        /// <summary>
        /// Each call replaces _tcs, so only the newest task receives the answer.
        /// </summary>
        public Task<bool> WaitForResult()
        {
            _tcs = new TaskCompletionSource<bool>();
            return _tcs.Task;
        }


        /// <summary>
        /// The image is copied to the control each time the page appears, so PreviewSource must be
        /// set before the page is shown.
        /// </summary>
        protected override void OnAppearing()
        {
            img.Source = this.PreviewSource;
            base.OnAppearing();
        }


        protected override bool OnBackButtonPressed()
        {
            _tcs?.TrySetResult(false);
            return base.OnBackButtonPressed();
        }

        void OnAccept_Handler(object sender, EventArgs e)
        {
            // TrySetResult ignores any tap after the first one, and the null check ignores taps
            // made before WaitForResult is called.
            _tcs?.TrySetResult(true);
        }

        void OnCancel_Handler(object sender, EventArgs e)
        {
            _tcs?.TrySetResult(false);
        }

    }
}

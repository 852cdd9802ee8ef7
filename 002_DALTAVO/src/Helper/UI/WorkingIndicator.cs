/*
 * Shows a LoadingIndicator page modally over the main page and removes it again. Show pushes the
 * page and marks it as shown. SetText changes the loading text, while SetError, SetMessage and
 * SetInfo switch the page to a message in red, green or blue and clear the shown flag. Hide pops
 * the page when it is the top modal page and raises OnHide; pressing OK on the indicator calls
 * Hide, and Dispose calls it only while the page is still marked as shown.
 */
using System;
using DALTAVO.View;
using Xamarin.Forms;
using System.Linq;

namespace DALTAVO.Helper.UI
{
    public class WorkingIndicator : ContentPage, IDisposable
    {
        LoadingIndicator indicator;
        /// <summary>
        /// True from Show until Hide pops the page or a message setter clears it. Because Dispose
        /// checks this flag, a page showing a message stays up until OK is pressed.
        /// </summary>
        bool _isShow;
        public event EventHandler OnHide;

        public WorkingIndicator()
        {
            indicator = new LoadingIndicator();
            indicator.OnClickOK += Indicator_OnClickOK;

        }

        void Indicator_OnClickOK(object sender, EventArgs e)
        {
            Hide();
        }

        public void Dispose()
        {
            if(_isShow)
            {
                Hide();
            }
        }

        public async void Show(string loadingText = "")
        {
            _isShow = true;
            indicator.IsLoad = true;
            indicator.LoadingText = loadingText;
            await App.Current.MainPage.Navigation.PushModalAsync(indicator, true);
        }

        public void SetText(string loadingText)
        {
            indicator.LoadingText = loadingText;
        }

        public void SetError(string errorMessage,TextAlignment alignment = TextAlignment.Center)
        {
            _isShow = false;
            indicator.FontColor = Color.Red;
            indicator.IsError = true;
            indicator.ErrorText = errorMessage;
            indicator.ErrorTextAlignment = alignment;
        }

        public void SetMessage(string message)
        {
            _isShow = false;
            indicator.FontColor = Color.Green;
            indicator.IsError = true;
            indicator.ErrorText = message;
        }

        public void SetInfo(string message)
        {
            _isShow = false;
            indicator.FontColor = Color.DodgerBlue;
            indicator.IsError = true;
            indicator.ErrorText = message;
        }

        public async void Hide()
        {
            try
            {
                // Only a LoadingIndicator on top of the stack is popped, so a modal page pushed
                // above it is left in place. An empty modal stack makes Last throw, and the catch
                // swallows that.
                if (App.Current.MainPage.Navigation.ModalStack.Last().GetType() == typeof(LoadingIndicator))
                {
                    await App.Current.MainPage.Navigation.PopModalAsync(false);
                    _isShow = false;
                    OnHide?.Invoke(this, new EventArgs());
                }
                // This check runs whether or not a page was popped. This exact error text forces a
                // new login, so callers of SetError must pass the same string to reach that path.
                if(indicator.ErrorText == "การเข้าถึงไม่ได้รับอนุญาต กรุณาเข้าสู่ระบบใหม่อีกครั้ง")
                {
                    global::DALTAVO.App.ForceLogin();
                }
            }
            catch
            {

            }
        }

    }
}

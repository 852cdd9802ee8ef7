/*
 * The page is built from four controls in code and switches between a busy state and an error
 * state through properties. Apart from ErrorText these are write-only, so the owner drives the
 * page but cannot read its state back.
 */
using System;
using Xamarin.Forms;

namespace DALTAVO.View
{
    /// <summary>
    /// The modal page WorkingIndicator shows: a spinner with a loading text while busy, or a
    /// message with an OK button once IsError is set. OK raises OnClickOK; the page does not close
    /// itself.
    /// </summary>
    public class LoadingIndicator : ContentPage
    {
        readonly ActivityIndicator spinner = new ActivityIndicator { Color = Color.DodgerBlue, HorizontalOptions = LayoutOptions.Center };
        readonly Label loadingLabel = new Label { HorizontalOptions = LayoutOptions.Center };
        readonly Label errorLabel = new Label { IsVisible = false };
        readonly Button okButton = new Button { Text = "OK", IsVisible = false };

        public event EventHandler OnClickOK;

        public LoadingIndicator()
        {
            // The event's sender is this page, not the button.
            okButton.Clicked += (s, e) => OnClickOK?.Invoke(this, e);
            Content = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                Padding = 20,
                Children = { spinner, loadingLabel, errorLabel, okButton }
            };
        }

        public bool IsLoad
        {
            set
            {
                // One assignment shows or hides the spinner, its animation and the loading text
                // together. Turning loading on also clears the error state, so a retry starts
                // clean.
                spinner.IsRunning = spinner.IsVisible = loadingLabel.IsVisible = value;
                if (value)
                    IsError = false;
            }
        }

        public string LoadingText { set => loadingLabel.Text = value; }

        /// <summary>
        /// Colors only the error message, not the loading text.
        /// </summary>
        public Color FontColor { set => errorLabel.TextColor = value; }

        public bool IsError
        {
            set
            {
                // True shows the message with OK and stops the spinner. False only hides the error
                // parts and does not bring the spinner back; that takes IsLoad = true.
                errorLabel.IsVisible = okButton.IsVisible = value;
                if (value)
                    spinner.IsRunning = spinner.IsVisible = loadingLabel.IsVisible = false;
            }
        }

        public string ErrorText
        {
            get => errorLabel.Text;
            set => errorLabel.Text = value;
        }

        public TextAlignment ErrorTextAlignment { set => errorLabel.HorizontalTextAlignment = value; }
    }
}

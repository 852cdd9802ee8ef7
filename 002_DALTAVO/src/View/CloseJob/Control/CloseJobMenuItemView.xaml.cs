/*
 * A tappable menu item for one close-job step that acts as its own binding context, so its XAML
 * binds straight to the step id, text, description and required flag. Those setters raise
 * PropertyChanged. TaskStatus instead picks the status icon from its own value and the current
 * IsRequire. A tap on the element named item becomes an OnClick event for the host.
 */
using System;
using System.ComponentModel;
using SignaturePad.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALTAVO.View.CloseJob.Control
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CloseJobMenuItemView : ContentView, INotifyPropertyChanged
	{
        /// <summary>
        /// The empty default delegate means raising OnClick with no subscribers does nothing
        /// instead of failing.
        /// </summary>
        public event EventHandler OnClick = delegate { };
        protected virtual void ClickItem(EventArgs e)
        {
            OnClick?.Invoke(this, e);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private string _text, _description;
        private Guid _closeJobProcessStepId;
        /// <summary>
        /// _taskStatus starts false and _isRequire starts null, but these initial values set no
        /// icon, because only the TaskStatus setter assigns taskIndicator.Source.
        /// </summary>
        private bool? _isRequire, _taskStatus = false;
        public Guid CloseJobProcessStepId
        {
            get => _closeJobProcessStepId;
            set
            {
                _closeJobProcessStepId = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("CloseJobProcessStepId"));
            }
        }
        /// <summary>
        /// The icon is chosen in this order: true gives check_true and false gives check_false.
        /// Only when the status is null does IsRequire decide, so a null status with IsRequire true
        /// gives check_null_require, and both null give check_null_gray. Unlike the other
        /// properties, this setter raises no PropertyChanged.
        /// </summary>
        public bool? TaskStatus
        {
            get=> _taskStatus;
            set
            {
                _taskStatus = value;
                if (TaskStatus == true)
                {
                    taskIndicator.Source = ImageSource.FromFile("check_true.png");
                }
                else if (TaskStatus == false)
                {
                    taskIndicator.Source = ImageSource.FromFile("check_false.png");
                }
                else if (IsRequire == true)
                {
                    taskIndicator.Source = ImageSource.FromFile("check_null_require.png");
                }
                else if (IsRequire == false)
                {
                    taskIndicator.Source = ImageSource.FromFile("check_null.png");
                }
                else
                {
                    taskIndicator.Source = ImageSource.FromFile("check_null_gray.png");
                }
            }
        }
        public string Description
        {
            get=> _description;
            set
            {
                _description = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Description"));
            }
        }
        public string Text
        {
            get=> _text;
            set
            {
                _text = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Text"));
            }
        }
        /// <summary>
        /// Changing IsRequire does not refresh the icon, so set it before TaskStatus when both
        /// change.
        /// </summary>
        public bool? IsRequire
        {
            get=> _isRequire;
            set
            {
                _isRequire = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsRequire"));
            }
        }

        public CloseJobMenuItemView ()
		{
			InitializeComponent ();
            // Binding to itself lets the XAML reach Text, Description and the other properties
            // without a separate view model.
            BindingContext = this;
            TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += TapImage_Tapped;
            // Only taps on the element named item raise OnClick, and the tap's EventArgs are
            // passed through unchanged.
            item.GestureRecognizers.Add(tapGestureRecognizer);
        }

        private void TapImage_Tapped(object sender, EventArgs e)
        {
            ClickItem(e);
        }
    }
}

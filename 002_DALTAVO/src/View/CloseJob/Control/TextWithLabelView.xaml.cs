/*
 * A labelled text view that exposes a label, the label's width and the text as bindable
 * properties, all two-way by default.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALTAVO.View.CloseJob.Control
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TextWithLabelView : ContentView
    {
        #region Control Properties

        public static readonly BindableProperty LabelProperty = BindableProperty.Create(nameof(Label), typeof(string), typeof(string), "", BindingMode.TwoWay, null);

        public string Label
        {
            get { return (string)GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }


        public static readonly BindableProperty LabelWidthProperty = BindableProperty.Create(nameof(LabelWidth), typeof(int), typeof(int), 100, BindingMode.TwoWay, null);

        /// <summary>
        /// Stored as an int but exposed as a string. The default 100 reads as "100", and setting
        /// text that is not a number, or null, makes int.Parse throw.
        /// </summary>
        public string LabelWidth
        {
            get { return GetValue(LabelWidthProperty)?.ToString(); }
            set { SetValue(LabelWidthProperty, int.Parse(value)); }
        }


        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(string), "", BindingMode.TwoWay, null);

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
        #endregion

        public TextWithLabelView()
        {
            InitializeComponent();

        }
    }
}

/*
 * Displays one job's details on a page, built once in the constructor from the given view model.
 * The page becomes its own binding context, so the XAML bindings read the JobDetail property. The
 * constructor centres the map on the merchant's coordinates and adds a pin, falling back to a
 * fixed location without a pin when either coordinate is missing. It then appends network and SIM
 * rows to the terminal grid, but only for the sections that have data.
 */
using DALTAVO.Interface;
using DALTAVO.Model.Location;
using DALTAVO.ViewModel.CloseJob;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;

namespace DALTAVO.View.Job
{
    [System.Obsolete("ใช้ใน View/CloseJob แทน", false)]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewJobDetail : ContentPage
    {
        /// <summary>
        /// Registered with a null default, one-way binding and no change callback, so setting it
        /// does not update the map or grid afterwards.
        /// </summary>
        public static readonly BindableProperty JobDetailProperty = BindableProperty.Create("JobDetailViewModel", typeof(JobDetailViewModel), typeof(ViewJobDetail), null, propertyChanged: null, defaultBindingMode: BindingMode.OneWay);
        public JobDetailViewModel JobDetail
        {
            get
            {
                return (JobDetailViewModel)GetValue(JobDetailProperty);
            }
            set
            {
                SetValue(JobDetailProperty, value);
            }
        }

        public string ReferPage { get; set; }

        /// <summary>
        /// This overload does not call InitializeComponent, so MyMap and gridTerminal stay unloaded
        /// and JobDetail stays null.
        /// </summary>
        public ViewJobDetail()
        {
        }

        public ViewJobDetail(JobDetailViewModel jobDetailView)
        {
            // JobDetail is assigned before the XAML loads and before the binding context is set,
            // so bindings resolve against a populated view model on first evaluation.
            JobDetail = jobDetailView;
            InitializeComponent();

            // Removes every toolbar item, including any declared in the XAML.
            ToolbarItems.Clear();

            this.BindingContext = this;

            LocationModel BaseLocation = new LocationModel()
            {
                PinLabel = "Contoso",
                Latitude = 13.750314,
                Longitude = 100.558108
            };

            LocationModel SpanLocation = new LocationModel();

            // Both nullable coordinates must be present; if either is null, no pin is added and
            // the map centres on BaseLocation.
            if (JobDetail.MerchantLatitude != null && JobDetail.MerchantLogitude != null)
            {
                // A null or empty merchant name gets a placeholder label so the pin always has
                // text.
                SpanLocation.PinLabel = string.IsNullOrEmpty(JobDetail.MerchantName) ? "<Unknow>" : JobDetail.MerchantName;
                SpanLocation.Latitude = JobDetail.MerchantLatitude.Value;
                SpanLocation.Longitude = JobDetail.MerchantLogitude.Value;

                var pin = new Pin
                {
                    Label = SpanLocation.PinLabel,
                    Position = new Xamarin.Forms.Maps.Position(SpanLocation.Latitude, SpanLocation.Longitude),
                    Type = PinType.SearchResult,
                };

                this.MyMap.Pins.Add(pin);
            }
            else
            {
                // SpanLocation now refers to the same object as BaseLocation.
                SpanLocation = BaseLocation;
            }

            // Map

            this.MyMap.HasScrollEnabled = true;
            this.MyMap.HasZoomEnabled = true;
            // A 200-metre radius around the chosen point.
            MyMap.MoveToRegion(MapSpan.FromCenterAndRadius(new Xamarin.Forms.Maps.Position(SpanLocation.Latitude, SpanLocation.Longitude), Distance.FromMeters(200)));

            // IP Detail

            int GridTerminalIndex = 3;

            // GridTerminalIndex starts at 3 and is pre-incremented, so the first added pair lands
            // in row 4. With both sections present, IP rows are 4 to 6 and SIM rows 7 to 9;
            // without IP, SIM takes rows 4 to 6.
            if (string.IsNullOrEmpty(JobDetail.TerminalIP) == false)
            {
                gridTerminal.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                gridTerminal.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                gridTerminal.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });

                // Column 0 holds the right-aligned caption and column 1 the value, both sharing
                // the row just incremented into.
                gridTerminal.Children.Add(new Label() { Text = "IP :", HorizontalTextAlignment = TextAlignment.End }, 0, ++GridTerminalIndex);
                gridTerminal.Children.Add(new Label() { Text = JobDetail.TerminalIP }, 1, GridTerminalIndex);

                gridTerminal.Children.Add(new Label() { Text = "Subnet mask :", HorizontalTextAlignment = TextAlignment.End }, 0, ++GridTerminalIndex);
                gridTerminal.Children.Add(new Label() { Text = JobDetail.TerminalSubnet }, 1, GridTerminalIndex);

                gridTerminal.Children.Add(new Label() { Text = "Gateway :", HorizontalTextAlignment = TextAlignment.End }, 0, ++GridTerminalIndex);
                gridTerminal.Children.Add(new Label() { Text = JobDetail.TerminalGateway }, 1, GridTerminalIndex);
            }

            // SIM Detail

            if (string.IsNullOrEmpty(JobDetail.SIMNumber) == false)
            {
                // Only SIMNumber decides this section, so provider and serial rows appear even if
                // those values are empty.
                this.gridTerminal.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                this.gridTerminal.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                this.gridTerminal.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });

                gridTerminal.Children.Add(new Label() { Text = "Provider :", HorizontalTextAlignment = TextAlignment.End }, 0, ++GridTerminalIndex);
                gridTerminal.Children.Add(new Label() { Text = JobDetail.SIMProvider }, 1, GridTerminalIndex);

                gridTerminal.Children.Add(new Label() { Text = "Phone number :", HorizontalTextAlignment = TextAlignment.End }, 0, ++GridTerminalIndex);
                gridTerminal.Children.Add(new Label() { Text = JobDetail.SIMNumber }, 1, GridTerminalIndex);

                gridTerminal.Children.Add(new Label() { Text = "SIM Serial :", HorizontalTextAlignment = TextAlignment.End }, 0, ++GridTerminalIndex);
                gridTerminal.Children.Add(new Label() { Text = JobDetail.SIMSerial }, 1, GridTerminalIndex);
            }
        }

        /// <summary>
        /// Adds nothing beyond the base behaviour; all content is set up in the constructor.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}

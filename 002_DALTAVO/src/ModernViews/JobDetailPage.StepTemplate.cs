/*
 * Builds the row template for a list of close-job steps. Each row is a two-column grid: a fixed
 * 30-unit column holds an image whose source comes from the item's IsReady through a converter,
 * and a star column holds the StepName label. FindConverter finds that converter by key, first in
 * the page's resources and then in the application's.
 */
using DALTAVO.Converters;
using DALTAVO.ViewModels.CloseJob;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;

namespace DALTAVO.ModernViews
{
    public partial class JobDetailPage : ContentPage
    {
        private DataTemplate CreateCloseJobStepTemplate()
        {
            // The factory runs for each created cell, so every row gets its own grid and bindings.
            return new DataTemplate(() =>
            {
                var stepGrid = new Grid();
                stepGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });
                stepGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

                var readyImage = new Image();
                readyImage.SetBinding(Image.SourceProperty, new Binding("IsReady", converter: FindConverter("BoolToCheckbox")));
                stepGrid.Children.Add(readyImage);

                var stepLabel = new Label();
                Grid.SetColumn(stepLabel, 1);
                stepLabel.SetBinding(Label.TextProperty, new Binding("StepName"));
                stepLabel.VerticalTextAlignment = TextAlignment.Center;
                stepGrid.Children.Add(stepLabel);

                return new ViewCell { View = stepGrid };
            });
        }

        private IValueConverter FindConverter(string key)
        {
            object resource;
            if (Resources != null && Resources.TryGetValue(key, out resource))
            {
                // If the key exists here but is not a converter, this returns null and the
                // application resources are never searched.
                return resource as IValueConverter;
            }
            if (Application.Current != null && Application.Current.Resources != null
                && Application.Current.Resources.TryGetValue(key, out resource))
            {
                return resource as IValueConverter;
            }
            return null;
        }
    }
}

/*
 * Turns a bool into a job status icon: true shows the received image, and false shows its light
 * version.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace DALTAVO.Converters {
    public class DeliveryStatusToImageConverter : IValueConverter {
        
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            // The binding source must be a non-null bool; anything else makes this cast throw.
            if ((bool)value) {
                return ImageSource.FromResource("DALTAVO.Assets.JobStatus.job_received.png");
            } else {
                return ImageSource.FromResource("DALTAVO.Assets.JobStatus.job_receive_light.png");
            }            
        }

        /// <summary>
        /// Works one way only: binding back throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotImplementedException();
        }
    }
}

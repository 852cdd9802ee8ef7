/*
 * Chooses a color for a close-job status string. Five known statuses, matched without regard to
 * letter case, each get a fixed hex color; null gets white and any other text gets black.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace DALTAVO.Convertibility
{
    public class CloseJobStatusToColorConverter:IValueConverter
    {
        #region IValueConverter implementation

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
			if (value == null) return Color.White;
            // Matching uses the upper-cased text, so "On Plan" matches ON PLAN, but the single
            // inner space must be exact.
            switch ((value as string).ToUpper())
            {
                case "HOLD":
					return Color.FromHex("#9C27B0");
                case "ON PLAN":
					return Color.FromHex("#4CAF50");
                case "TODAY COMMIT":
					return Color.FromHex("#FFC107");
                case "OVERDUE":
					return Color.FromHex("#F44336");
                case "CLOSED":
					return Color.FromHex("#9E9E9E");

                default: return Color.Black;
            }
        }

		#endregion
		#region IValueConverter implementation
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		#endregion
	}
}

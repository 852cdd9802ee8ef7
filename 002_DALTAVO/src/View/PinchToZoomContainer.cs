using System;
using Xamarin.Forms;

namespace DALTAVO.View
{
    /// <summary>
    /// Holds one view and scales it with a pinch, between its own size and eight times that,
    /// around the point the pinch starts at.
    /// </summary>
    public class PinchToZoomContainer : ContentView
    {
        double startScale = 1;

        public PinchToZoomContainer()
        {
            var pinch = new PinchGestureRecognizer();
            pinch.PinchUpdated += OnPinchUpdated;
            GestureRecognizers.Add(pinch);
        }

        void OnPinchUpdated(object sender, PinchGestureUpdatedEventArgs e)
        {
            if (Content == null)
                return;
            if (e.Status == GestureStatus.Started)
            {
                startScale = Content.Scale;
                Content.AnchorX = e.ScaleOrigin.X;
                Content.AnchorY = e.ScaleOrigin.Y;
            }
            else if (e.Status == GestureStatus.Running)
            {
                Content.Scale = Math.Min(Math.Max(Content.Scale + (e.Scale - 1) * startScale, 1), 8);
            }
        }
    }
}

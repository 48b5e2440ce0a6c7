// Stand-in for Xamarin.Forms' Android platform: ColorExtensions and ContextExtensions.
using System;
using Android.App;
using Android.Content;
using AColor = Android.Graphics.Color;

namespace Xamarin.Forms.Platform.Android
{
    public static class ColorExtensions
    {
        public static AColor ToAndroid(this Color self)
        {
            return new AColor(Component(self.R), Component(self.G), Component(self.B), Component(self.A));
        }

        private static int Component(double value)
        {
            return (int)Math.Round(255 * Math.Max(0, Math.Min(1, value)));
        }
    }

    public static class ContextExtensions
    {
        public static Activity GetActivity(this Context self)
        {
            return self as Activity;
        }

        public static float ToPixels(this Context self, double dp)
        {
            // Fixed density 2 here, unlike Xamarin.Forms, which reads the context's display
            // metrics.
            return (float)Math.Round(dp * AndroidDeviceInfo.Density);
        }

        public static double FromPixels(this Context self, double pixels)
        {
            return pixels / AndroidDeviceInfo.Density;
        }
    }
}

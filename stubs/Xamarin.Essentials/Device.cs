// Stand-in for Xamarin.Essentials (the package's netstandard build throws on every device call).
// What the app reads about the device: an Android phone with a fixed portrait display, online.

using System;

namespace Xamarin.Essentials
{
    public static class AppInfo
    {
        public static string PackageName => Platform.PackageName;

        public static string VersionString => Platform.VersionString;
    }

    public static class DeviceInfo
    {
        public static DevicePlatform Platform => DevicePlatform.Android;

        /// <summary>The Android version reported.</summary>
        public static string VersionString => "13";

        public static string Manufacturer => "unknown";

        public static string Model => "AndroidHost";
    }

    public sealed class DevicePlatform
    {
        public static readonly DevicePlatform Android = new DevicePlatform("Android");

        public static readonly DevicePlatform iOS = new DevicePlatform("iOS");

        private readonly string name;

        private DevicePlatform(string name)
        {
            this.name = name;
        }

        public override string ToString() => name;
    }

    public static class DeviceDisplay
    {
        /// <summary>1080 x 1920 pixels at density 3 (360 x 640 device units), portrait.</summary>
        public static DisplayInfo MainDisplayInfo { get; } = new DisplayInfo(1080, 1920, 3, DisplayOrientation.Portrait);

        /// <summary>The display never changes, so this is never raised.</summary>
        public static event EventHandler<DisplayInfoChangedEventArgs> MainDisplayInfoChanged
        {
            add { }
            remove { }
        }
    }

    public readonly struct DisplayInfo
    {
        public DisplayInfo(double width, double height, double density, DisplayOrientation orientation)
        {
            Width = width;
            Height = height;
            Density = density;
            Orientation = orientation;
        }

        public double Width { get; }

        public double Height { get; }

        public double Density { get; }

        public DisplayOrientation Orientation { get; }
    }

    public class DisplayInfoChangedEventArgs : EventArgs
    {
        public DisplayInfoChangedEventArgs(DisplayInfo displayInfo)
        {
            DisplayInfo = displayInfo;
        }

        public DisplayInfo DisplayInfo { get; }
    }

    public enum DisplayOrientation
    {
        Portrait
    }

    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess => NetworkAccess.Internet;
    }

    public enum NetworkAccess
    {
        Internet
    }
}

// Stand-in for Xamarin.Essentials (the package's netstandard build throws on every device call).
// The device is played by the host program: this class is where the two meet.

using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Platform
    {
        /// <summary>
        /// Raised for each request the app hands to the device, as (kind, detail): ("Launcher", uri),
        /// ("Map", address), ("Share", file path), ("Clipboard", text), ("Screenshot", "").
        /// </summary>
        public static event Action<string, string> Requested;

        /// <summary>
        /// Set by the host: asked what to pick (for example "Foto"), it answers a file path, or null
        /// when the user cancels. For several files, the paths are separated by Path.PathSeparator.
        /// </summary>
        public static Func<string, Task<string>> PickFile { get; set; }

        /// <summary>The app's package name, set by the host; AppInfo answers it.</summary>
        public static string PackageName { get; set; } = "com.sysavo.app";

        /// <summary>The app's version, set by the host; AppInfo answers it.</summary>
        public static string VersionString { get; set; } = "1.0";

        /// <summary>
        /// Called by the activity at start. There is no device to attach to: the host sets
        /// PackageName, VersionString and PickFile itself.
        /// </summary>
        public static void Init(object activity, object bundle)
        {
        }

        /// <summary>Called by the activity with the user's answer to a permission request.
        /// Every permission is already granted here, so there is nothing to record.</summary>
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, object grantResults)
        {
        }

        internal static void Request(string kind, string detail)
        {
            Requested?.Invoke(kind, detail);
        }

        internal static async Task<string[]> AskForFiles(string what)
        {
            var pick = PickFile;
            var answer = pick == null ? null : await pick(what);
            if (string.IsNullOrWhiteSpace(answer))
                return null;
            var paths = answer.Split(new[] { System.IO.Path.PathSeparator }, StringSplitOptions.RemoveEmptyEntries);
            for (var i = 0; i < paths.Length; i++)
                paths[i] = paths[i].Trim();
            return paths;
        }
    }
}

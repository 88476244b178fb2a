// Stand-in for Android.Content (Context, Intent, ContentResolver, ContentValues), Android.Content.PM and
// Android.Content.Res of Mono.Android (the real library can't be had here).
using System;
using System.Collections.Generic;
using System.IO;
using Android.Content.Res;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string InputMethodService = "input_method";
        public const string NotificationService = "notification";

        public virtual Resources Resources => Resources.App;

        public virtual ContentResolver ContentResolver => ContentResolver.App;

        public virtual Context ApplicationContext => Android.App.Application.Context;

        public virtual Android.Content.PM.ApplicationInfo ApplicationInfo => Android.Content.PM.ApplicationInfo.App;

        public virtual string PackageName => ApplicationInfo.PackageName;

        /// <summary>
        /// Only the input method and notification names give a service here, and any other name
        /// gives null. Android instead returns the matching system service for each name it
        /// defines.
        /// </summary>
        public virtual Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case InputMethodService:
                    return Android.Views.InputMethods.InputMethodManager.Instance;
                case NotificationService:
                    return Android.App.NotificationManager.Instance;
                default:
                    return null;
            }
        }

        /// <summary>Asks the system to start the activity the intent names.</summary>
        public virtual void StartActivity(Intent intent) => Android.App.Application.RequestActivity(this, intent, -1);
    }

    public class ContextWrapper : Context
    {
    }

    [Flags]
    public enum ActivityFlags
    {
        ClearTop = 0x04000000,
        NewTask = 0x10000000,
        SingleTop = 0x20000000,
    }

    /// <summary>Names a component by its class.</summary>
    public sealed class ComponentName : Java.Lang.Object
    {
        /// <summary>
        /// The context argument is ignored, so no package name is kept. On Android the component
        /// records the context's package.
        /// </summary>
        public ComponentName(Context context, Type type)
        {
            Type = type;
        }

        /// <summary>The component's class (here the .NET type).</summary>
        public Type Type { get; }

        public string ClassName => Type.FullName;
    }

    public class Intent : Java.Lang.Object
    {
        Android.OS.Bundle extras;

        public Intent()
        {
        }

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(Context packageContext, Type type)
        {
            Component = new ComponentName(packageContext, type);
        }

        public Intent(Intent other)
        {
            Action = other.Action;
            Component = other.Component;
            Flags = other.Flags;
            Data = other.Data;
            if (other.extras != null)
                extras = new Android.OS.Bundle(other.extras);
        }

        public string Action { get; set; }

        public ComponentName Component { get; set; }

        public ActivityFlags Flags { get; set; }

        public Android.Net.Uri Data { get; set; }

        /// <summary>A copy of the extras, or null when there are none.</summary>
        public Android.OS.Bundle Extras => extras == null ? null : new Android.OS.Bundle(extras);

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent PutExtra(string name, string value)
        {
            (extras ??= new Android.OS.Bundle()).PutString(name, value);
            return this;
        }

        public string GetStringExtra(string name) => extras?.GetString(name);

        public bool HasExtra(string name) => extras?.ContainsKey(name) == true;

        public void RemoveExtra(string name) => extras?.Remove(name);

        public override string ToString() =>
            $"Intent {{ act={Action} cmp={Component?.ClassName} flg=0x{(int)Flags:x} dat={Data} extras={(extras == null ? "none" : string.Join(",", extras.KeySet()))} }}";
    }

    public class ContentValues : Java.Lang.Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public void Put(string key, string value) => values[key] = value;

        public void Put(string key, int value) => values[key] = value;

        public string GetAsString(string key) => values.TryGetValue(key, out var value) ? value?.ToString() : null;

        public bool ContainsKey(string key) => values.ContainsKey(key);
    }

    /// <summary>
    /// The app's way into content providers: the media store (files under the external storage) and
    /// the secure settings.
    /// </summary>
    public class ContentResolver : Java.Lang.Object
    {
        internal static readonly ContentResolver App = new ContentResolver();

        readonly Dictionary<string, string> mediaFiles = new Dictionary<string, string>();
        int nextMediaId = 1;

        /// <summary>
        /// Adds a media item: the file is DISPLAY_NAME inside RELATIVE_PATH of the external storage.
        /// Returns the item's content uri.
        /// </summary>
        public Android.Net.Uri Insert(Android.Net.Uri url, ContentValues values)
        {
            if (url == null || !url.ToString().StartsWith("content://media/", StringComparison.Ordinal))
                throw new ArgumentException("Unknown URL " + url);

            string name = values?.GetAsString(Android.Provider.MediaStore.IMediaColumns.DisplayName);
            if (string.IsNullOrEmpty(name))
                throw new ArgumentException("_display_name is required");
            // Every collection falls back to Pictures here. Android's media store picks the
            // default folder by collection, such as Movies for video.
            string relative = values.GetAsString(Android.Provider.MediaStore.IMediaColumns.RelativePath) ?? Android.OS.Environment.DirectoryPictures;
            string folder = Path.Combine(Android.OS.Environment.ExternalStorageDirectory.AbsolutePath, relative);
            Directory.CreateDirectory(folder);

            lock (mediaFiles)
            {
                // Ids come from a counter that starts at 1 in each process, and the uri-to-file
                // map lives only in memory. An item uri from an earlier run therefore gives
                // FileNotFoundException in OpenOutputStream, whereas Android's media store keeps
                // its items.
                var item = Android.Net.Uri.Parse($"{url}/{nextMediaId++}");
                mediaFiles[item.ToString()] = Path.Combine(folder, name);
                return item;
            }
        }

        public Stream OpenOutputStream(Android.Net.Uri uri)
        {
            string path;
            lock (mediaFiles)
                if (uri == null || !mediaFiles.TryGetValue(uri.ToString(), out path))
                    throw new FileNotFoundException("No entry for " + uri);
            return new FileStream(path, FileMode.Create, FileAccess.Write);
        }

        /// <summary>Reads a file under the app data folder of the system (Settings.Secure).</summary>
        internal string GetSecureSetting(string name)
        {
            string folder = Path.Combine(Android.OS.Environment.DataDirectory.AbsolutePath, "system", "settings_secure");
            string file = Path.Combine(folder, name);
            lock (this)
            {
                if (File.Exists(file))
                    return File.ReadAllText(file).Trim();
                if (name != Android.Provider.Settings.Secure.AndroidId)
                    return null;

                // A device makes its ANDROID_ID once: 64 random bits in hex.
                var bytes = new byte[8];
                System.Security.Cryptography.RandomNumberGenerator.Fill(bytes);
                string id = Convert.ToHexString(bytes).ToLowerInvariant();
                Directory.CreateDirectory(folder);
                File.WriteAllText(file, id);
                return id;
            }
        }
    }

    public interface IDialogInterface
    {
        void Dismiss();
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which)
        {
            Which = which;
        }

        public int Which { get; }
    }
}

namespace Android.Content.PM
{
    /// <summary>The application element of the manifest; the host fills in what the app reads.</summary>
    public class ApplicationInfo : Java.Lang.Object
    {
        public static ApplicationInfo App { get; } = new ApplicationInfo();

        public string PackageName { get; set; }

        /// <summary>The resource id of android:icon; 0 when the manifest names none.</summary>
        public int Icon { get; set; }
    }

    public enum ScreenOrientation
    {
        Unspecified = -1,
        Landscape = 0,
        Portrait = 1,
        User = 2,
        Behind = 3,
        Sensor = 4,
        Nosensor = 5,
    }

    public enum Permission
    {
        Denied = -1,
        Granted = 0,
    }
}

namespace Android.Content.Res
{
    /// <summary>
    /// The resources the app reads by name: the framework ids of SearchView's parts, the
    /// framework dimensions and the bottom bar's height. Names that are not there give 0, as on a
    /// device.
    /// </summary>
    public class Resources : Java.Lang.Object
    {
        internal static readonly Resources App = new Resources();

        // "package:type/name" -> id; framework ids start at 0x01.
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>
        {
            ["android:id/search_plate"] = 0x01020301,
            ["android:id/search_mag_icon"] = 0x01020302,
            ["android:id/search_close_btn"] = 0x01020303,
            ["android:id/search_src_text"] = 0x01020304,
            ["android:dimen/status_bar_height"] = 0x01050011,
            ["android:dimen/navigation_bar_height"] = 0x01050012,
            // The Material library's resources are merged into the app's own package.
            ["app:dimen/design_bottom_navigation_height"] = 0x7f060000,
        };

        // id -> size in dp
        static readonly Dictionary<int, float> dimensions = new Dictionary<int, float>
        {
            [0x01050011] = 24,
            [0x01050012] = 48,
            [0x7f060000] = 56,
        };

        /// <summary>
        /// Gives the same object as App, so app names resolve through it too. Android's system
        /// resources hold only framework resources.
        /// </summary>
        public static Resources System => App;

        public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics();

        public int GetIdentifier(string name, string defType, string defPackage)
        {
            if (string.IsNullOrEmpty(name))
                return 0;
            string package = defPackage, type = defType, entry = name;
            int colon = entry.IndexOf(':');
            if (colon >= 0)
            {
                package = entry.Substring(0, colon);
                entry = entry.Substring(colon + 1);
            }
            int slash = entry.IndexOf('/');
            if (slash >= 0)
            {
                type = entry.Substring(0, slash);
                entry = entry.Substring(slash + 1);
            }
            if (package == Android.Content.PM.ApplicationInfo.App.PackageName)
                package = "app";
            return ids.TryGetValue($"{package}:{type}/{entry}", out int id) ? id : 0;
        }

        public int GetDimensionPixelSize(int id)
        {
            if (!dimensions.TryGetValue(id, out float dp))
                throw new NotFoundException($"Resource ID #0x{id:x}");
            // Math.Round rounds halves to even, so 30.5 px gives 30 here, where Android adds 0.5
            // and truncates to give 31. Android also returns 1 rather than 0 for a small positive
            // size.
            return (int)Math.Round(dp * DisplayMetrics.Density);
        }

        public class NotFoundException : Exception
        {
            public NotFoundException(string message) : base(message)
            {
            }
        }
    }
}

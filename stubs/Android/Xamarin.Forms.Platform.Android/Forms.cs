// Stand-in for Xamarin.Forms.Forms of Xamarin.Forms.Platform.Android (the real library can't be had
// here): Init gives the shared code its platform services (main-thread queue on the main looper,
// timers, RuntimePlatform Android), the device info, the system resources Application needs, and
// registers the renderers the app exports.
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static bool IsInitialized { get; private set; }

        public static void Init(global::Android.Content.Context activity, global::Android.OS.Bundle bundle)
        {
            Device.PlatformServices = new AndroidPlatformServices(activity);
            Device.Info = new AndroidDeviceInfo(activity);
            // Always the phone idiom, while the library picks Tablet when the smallest screen
            // width is 600 dp or more.
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, AndroidSystemResourcesProvider>();
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
            IsInitialized = true;
        }

        sealed class AndroidPlatformServices : IPlatformServices
        {
            static readonly HttpClient http = new HttpClient();
            readonly global::Android.Content.Context context;

            public AndroidPlatformServices(global::Android.Content.Context context)
            {
                this.context = context;
            }

            static global::Android.OS.Handler MainHandler =>
                new global::Android.OS.Handler(global::Android.OS.Looper.MainLooper ?? throw new InvalidOperationException("The main looper is not running"));

            public bool IsInvokeRequired => global::Android.OS.Looper.MainLooper?.IsCurrentThread != true;

            /// <summary>
            /// Always Light, whereas the library follows the device's night-mode setting.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            public string RuntimePlatform => Device.Android;

            public void BeginInvokeOnMainThread(Action action) => MainHandler.Post(action);

            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                var handler = MainHandler;
                long delay = (long)interval.TotalMilliseconds;
                void Tick()
                {
                    if (callback())
                        handler.PostDelayed(Tick, delay);
                }
                handler.PostDelayed(Tick, delay);
            }

            public Ticker CreateTicker() => new AndroidTicker();

            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

            public string GetHash(string input) => GetMD5Hash(input);

            public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();

            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
            {
                switch (size)
                {
                    case NamedSize.Micro: return 10;
                    case NamedSize.Small: return 14;
                    case NamedSize.Medium: return 17;
                    case NamedSize.Large: return 22;
                    case NamedSize.Body: return 16;
                    case NamedSize.Caption: return 12;
                    case NamedSize.Header: return 96;
                    case NamedSize.Subtitle: return 16;
                    case NamedSize.Title: return 24;
                    default: return 14;
                }
            }

            public Color GetNamedColor(string name) => Color.Default;

            public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
            {
                var response = await http.GetAsync(uri, cancellationToken).ConfigureAwait(false);
                if (!response.IsSuccessStatusCode)
                    return null;
                return await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
            }

            public IIsolatedStorageFile GetUserStoreForApplication() => new FolderStorage();

            public void OpenUriAction(Uri uri) =>
                context.StartActivity(new global::Android.Content.Intent("android.intent.action.VIEW") { Data = global::Android.Net.Uri.Parse(uri.ToString()) });

            public void QuitApplication() => (context as global::Android.App.Activity)?.Finish();

            // Nothing is measured: views take no room.
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(0, 0));
        }

        /// <summary>Animation frames every 16 ms on the main looper while an animation runs.</summary>
        sealed class AndroidTicker : Ticker
        {
            bool enabled;

            protected override void EnableTimer()
            {
                if (enabled)
                    return;
                enabled = true;
                var handler = new global::Android.OS.Handler(global::Android.OS.Looper.MainLooper);
                void Frame()
                {
                    if (!enabled)
                        return;
                    SendSignals();
                    handler.PostDelayed(Frame, 16);
                }
                handler.PostDelayed(Frame, 16);
            }

            protected override void DisableTimer() => enabled = false;
        }

        sealed class AndroidDeviceInfo : DeviceInfo
        {
            readonly global::Android.Util.DisplayMetrics metrics;

            public AndroidDeviceInfo(global::Android.Content.Context context)
            {
                metrics = context.Resources.DisplayMetrics;
                // Fixed at Portrait and never updated, whereas the library reads it from the
                // current configuration and updates it on rotation.
                CurrentOrientation = DeviceOrientation.Portrait;
            }

            public override Size PixelScreenSize => new Size(metrics.WidthPixels, metrics.HeightPixels);

            public override Size ScaledScreenSize => new Size(metrics.WidthPixels / metrics.Density, metrics.HeightPixels / metrics.Density);

            public override double ScalingFactor => metrics.Density;
        }

        /// <summary>The app's isolated storage: a folder under the data directory.</summary>
        sealed class FolderStorage : IIsolatedStorageFile
        {
            static string Root => Path.Combine(global::Android.OS.Environment.DataDirectory.AbsolutePath, "isolated");

            static string Full(string path) => Path.Combine(Root, path);

            public Task CreateDirectoryAsync(string path)
            {
                Directory.CreateDirectory(Full(path));
                return Task.CompletedTask;
            }

            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Full(path)));
                return Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
            }
        }

        /// <summary>The system styles the shared code may name; none are defined on this device.</summary>
        sealed class AndroidSystemResourcesProvider : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }
    }
}

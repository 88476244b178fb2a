using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Activity = Android.App.Activity;
using Application = Xamarin.Forms.Application;

namespace AndroidHost
{
    /// <summary>
    /// Plays the Android system for the app: runs the main looper, starts the launcher activity and
    /// drives its lifecycle, does the renderer's part for the shared code after every message (pages
    /// platform-enabled, shell content made, Appearing/Disappearing, registered renderers created),
    /// answers alerts, and shows the current page as numbered text. Commands are typed as a person
    /// would use the phone (see <see cref="Commands"/>). One host runs in a process at a time: the
    /// main looper, Application.Current and the Xamarin.Forms registrations are process-wide.
    /// </summary>
    public sealed partial class Host : IDisposable
    {
        const string MessagingEvent = "com.google.firebase.MESSAGING_EVENT";

        readonly string appAssemblyName;
        readonly List<Activity> activities = new List<Activity>();
        readonly List<string> events = new List<string>();
        readonly List<OpenAlert> alerts = new List<OpenAlert>();
        readonly object gate = new object();
        ScreenWalker walker;
        Thread mainThread;
        Handler main;
        FrameHandler frames;
        ActivityListener httpListener;
        int httpInFlight;
        int questionsOpen;
        long lastActivity;
        bool framePending;
        Page shownPage;
        List<Line> lastLines = new List<Line>();

        public Host(string appAssemblyName = "SysaVoDroid")
        {
            this.appAssemblyName = appAssemblyName;
        }

        /// <summary>How long the app must do nothing before a command counts as done.</summary>
        public int QuietMilliseconds { get; set; } = 400;

        /// <summary>The longest a command waits for the app to settle.</summary>
        public TimeSpan CommandTimeout { get; set; } = TimeSpan.FromSeconds(30);

        /// <summary>Answers a file picker (its title given); null cancels. By default reads a path from standard input.</summary>
        public Func<string, string> FilePicker { get; set; } = title =>
        {
            Console.WriteLine($"file picker: {title} (type a file path, empty to cancel)");
            var path = Console.ReadLine();
            return string.IsNullOrWhiteSpace(path) ? null : path.Trim();
        };

        /// <summary>Toasts, requests to the system, notifications and crashes, as they happen.</summary>
        public event Action<string> Output;

        public string PackageName { get; private set; }

        public string VersionName { get; private set; }

        Activity Current
        {
            get
            {
                lock (activities)
                    return activities.LastOrDefault();
            }
        }

        static long Now => Stopwatch.GetTimestamp() * 1000 / Stopwatch.Frequency;

        /// <summary>Starts the main looper and the app's launcher activity, and waits for the first screen.</summary>
        public void Start()
        {
            ReadManifest();
            Xamarin.Essentials.Platform.PackageName = PackageName;
            Android.Content.PM.ApplicationInfo.App.PackageName = PackageName;
            Xamarin.Essentials.Platform.VersionString = VersionName;
            Xamarin.Essentials.Platform.Requested += OnRequested;
            Xamarin.Essentials.Platform.PickFile = title => Task.Run(() =>
            {
                Interlocked.Increment(ref questionsOpen);
                try
                {
                    var path = FilePicker?.Invoke(title);
                    Event($"file picked: {path ?? "(cancelled)"}");
                    return path;
                }
                finally
                {
                    Interlocked.Decrement(ref questionsOpen);
                    Touch();
                }
            });
            Xamarin.CommunityToolkit.Extensions.NavigableElementExtensions.ToastShown += OnToast;
            Android.App.Application.ActivityRequested += OnActivityRequested;
            Android.Runtime.AndroidEnvironment.UnhandledExceptionRaiser += OnCrash;
            httpListener = new ActivityListener
            {
                ShouldListenTo = source => source.Name == "System.Net.Http",
                Sample = (ref ActivityCreationOptions<ActivityContext> options) => ActivitySamplingResult.PropagationData,
                ActivityStarted = a => Interlocked.Increment(ref httpInFlight),
                ActivityStopped = a =>
                {
                    Interlocked.Decrement(ref httpInFlight);
                    Touch();
                },
            };
            ActivitySource.AddActivityListener(httpListener);

            using (var ready = new ManualResetEventSlim())
            {
                mainThread = new Thread(() =>
                {
                    // The main looper runs on a background thread named "main" that the host
                    // creates. On Android, it is the process's first thread.
                    Looper.PrepareMainLooper();
                    Looper.MainLooper.SetMessageLogging(new DispatchPrinter(this));
                    ready.Set();
                    Looper.Loop();
                }) { IsBackground = true, Name = "main" };
                mainThread.Start();
                ready.Wait();
            }
            main = new Handler(Looper.MainLooper);
            frames = new FrameHandler(Looper.MainLooper);
            walker = new ScreenWalker(() => Current ?? Android.App.Application.Context);

            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, args) => AddAlert(new OpenAlert
            {
                Title = args.Title,
                Message = args.Message,
                Buttons = new[] { args.Accept, args.Cancel }.Where(b => b != null).ToArray(),
                Answer = button => args.SetResult(button != null && button == args.Accept),
            }));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (page, args) => AddAlert(new OpenAlert
            {
                Title = args.Title,
                Buttons = (args.Buttons ?? Enumerable.Empty<string>()).Concat(new[] { args.Destruction, args.Cancel }).Where(b => b != null).ToArray(),
                Answer = button => args.SetResult(button),
            }));
            MessagingCenter.Subscribe<Page, PromptArguments>(this, Page.PromptSignalName, (page, args) =>
            {
                var alert = new OpenAlert { Title = args.Title, Message = args.Message, Text = args.InitialValue ?? "", IsPrompt = true };
                alert.Buttons = new[] { args.Accept, args.Cancel }.Where(b => b != null).ToArray();
                alert.Answer = button => args.SetResult(button == args.Accept ? alert.Text : null);
                AddAlert(alert);
            });

            var launcher = LauncherActivity();
            OnMain(() => Launch(new Intent(Android.App.Application.Context, launcher) { Action = "android.intent.action.MAIN" }));
            WaitIdle(CommandTimeout);
        }

        /// <summary>Closes every activity of the app and starts its launcher activity again, as a user reopening it.</summary>
        public void Restart()
        {
            OnMain(() =>
            {
                List<Activity> open;
                lock (activities)
                    open = activities.ToList();
                open.Reverse();
                foreach (var activity in open)
                    Destroy(activity);
                shownPage = null;
                Launch(new Intent(Android.App.Application.Context, LauncherActivity()) { Action = "android.intent.action.MAIN" });
                return "";
            });
            WaitIdle(CommandTimeout);
        }

        /// <summary>The current screen as numbered lines.</summary>
        public string Screen() => OnMain(Render);

        /// <summary>Runs one command (see Commands) and returns its result followed by the screen.</summary>
        public string Do(string command)
        {
            lock (events)
                events.Clear();
            string result;
            try
            {
                result = OnMain(() => Execute(command));
            }
            catch (Exception e)
            {
                result = "error: " + (e is TargetInvocationException t ? t.InnerException : e).Message;
            }
            if (result == null)
                return null;
            WaitIdle(CommandTimeout);
            return result + "\n" + Screen();
        }

        /// <summary>Waits until the screen shows the text; true if it did before the timeout.</summary>
        public bool WaitFor(string text, TimeSpan timeout)
        {
            var end = Now + (long)timeout.TotalMilliseconds;
            while (true)
            {
                if (Screen().Contains(text, StringComparison.OrdinalIgnoreCase))
                    return true;
                if (Now > end)
                    return false;
                Thread.Sleep(50);
            }
        }

        /// <summary>
        /// Waits until the app is quiet: no message due on the main looper, no HTTP request running,
        /// no question open and nothing done for QuietMilliseconds.
        /// </summary>
        public bool WaitIdle(TimeSpan timeout)
        {
            var end = Now + (long)timeout.TotalMilliseconds;
            while (Now < end)
            {
                bool quiet = Volatile.Read(ref httpInFlight) <= 0
                    && Volatile.Read(ref questionsOpen) == 0
                    && Looper.MainLooper.Queue.IsIdleFor(1000)
                    && !Volatile.Read(ref framePending)
                    && Now - Volatile.Read(ref lastActivity) >= QuietMilliseconds;
                if (quiet)
                    return true;
                Thread.Sleep(20);
            }
            return false;
        }

        public void Dispose()
        {
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName);
            MessagingCenter.Unsubscribe<Page, PromptArguments>(this, Page.PromptSignalName);
            Android.App.Application.ActivityRequested -= OnActivityRequested;
            Xamarin.Essentials.Platform.Requested -= OnRequested;
            Xamarin.CommunityToolkit.Extensions.NavigableElementExtensions.ToastShown -= OnToast;
            Android.Runtime.AndroidEnvironment.UnhandledExceptionRaiser -= OnCrash;
            httpListener?.Dispose();
            Looper.MainLooper?.Quit();
        }

        void Touch() => Volatile.Write(ref lastActivity, Now);

        void OnRequested(string kind, string detail) => Event($"{kind}: {detail}");

        void OnToast(string message) => Event($"toast: {message}");

        void OnCrash(object sender, Android.Runtime.RaiseThrowableEventArgs e)
        {
            Event("crash: " + e.Exception.GetType().Name + ": " + e.Exception.Message);
            e.Handled = true;
        }

        void Event(string text)
        {
            lock (events)
                events.Add(text);
            Touch();
            Output?.Invoke(text);
        }

        void AddAlert(OpenAlert alert)
        {
            lock (alerts)
                alerts.Add(alert);
            Touch();
        }

        /// <summary>Runs the function on the main thread and returns its result.</summary>
        T OnMain<T>(Func<T> function)
        {
            if (Looper.MainLooper.IsCurrentThread)
                return function();
            T result = default;
            Exception error = null;
            using var done = new ManualResetEventSlim();
            main.Post(() =>
            {
                try { result = function(); }
                catch (Exception e) { error = e; }
                finally { done.Set(); }
            });
            if (!done.Wait(CommandTimeout))
                throw new TimeoutException("The main thread is busy");
            if (error != null)
                throw new TargetInvocationException(error);
            return result;
        }

        void OnMain(Action action) => OnMain(() => { action(); return 0; });

        void ReadManifest()
        {
            var dir = AppContext.BaseDirectory;
            var path = new[] { Path.Combine(dir, "Properties", "AndroidManifest.xml"), Path.Combine(dir, "AndroidManifest.xml") }.FirstOrDefault(File.Exists)
                ?? throw new FileNotFoundException("AndroidManifest.xml is not beside the host");
            XNamespace android = "http://schemas.android.com/apk/res/android";
            var manifest = XDocument.Load(path).Root;
            PackageName = (string)manifest.Attribute("package");
            VersionName = (string)manifest.Attribute(android + "versionName");
        }

        Assembly AppAssembly => Assembly.Load(appAssemblyName);

        /// <summary>The activity marked MainLauncher, as the build puts it in the manifest's launcher filter.</summary>
        Type LauncherActivity() =>
            AppAssembly.GetTypes().FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t) && t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true)
            ?? throw new InvalidOperationException($"{appAssemblyName} has no launcher activity (an [Activity(MainLauncher = true)])");

        /// <summary>The app's Firebase messaging service (the service whose intent filter takes MESSAGING_EVENT).</summary>
        Type MessagingService() =>
            AppAssembly.GetTypes().FirstOrDefault(t => typeof(Firebase.Messaging.FirebaseMessagingService).IsAssignableFrom(t)
                && t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains(MessagingEvent)))
            ?? throw new InvalidOperationException($"{appAssemblyName} has no Firebase messaging service");

        void OnActivityRequested(Context from, Intent intent, int requestCode)
        {
            var type = intent.Component?.Type;
            if (type != null && typeof(Activity).IsAssignableFrom(type) && type.Assembly == AppAssembly)
            {
                main.Post(() => Launch(intent));
                return;
            }
            // An activity outside the app is only recorded as an event and never opened. When a
            // result was requested, the caller gets Canceled with no data on its next main-looper
            // message. On Android, the other activity opens and its result arrives only when it
            // finishes.
            Event($"activity: {intent.Action} {intent.Data}".TrimEnd());
            if (requestCode >= 0 && from is Activity caller)
                main.Post(() => caller.PerformActivityResult(requestCode, Result.Canceled, null));
        }

        /// <summary>Starts an activity of the app: a standard activity is made anew (CLEAR_TOP finishes the old one).</summary>
        void Launch(Intent intent)
        {
            var type = intent.Component.Type;
            // Only SingleTop (or the SingleTop flag) is treated specially. SingleTask and
            // SingleInstance are launched like a standard activity, so a new instance is made. On
            // Android, those modes reuse an existing instance, clear the activities above it and
            // deliver the intent through OnNewIntent.
            var mode = type.GetCustomAttribute<ActivityAttribute>()?.LaunchMode ?? LaunchMode.Multiple;
            bool singleTop = mode == LaunchMode.SingleTop || intent.Flags.HasFlag(ActivityFlags.SingleTop);
            var finishing = new List<Activity>();
            lock (activities)
            {
                int existing = activities.FindLastIndex(a => a.GetType() == type);
                if (existing >= 0 && intent.Flags.HasFlag(ActivityFlags.ClearTop))
                {
                    finishing.AddRange(activities.Skip(existing + 1));
                    if (!singleTop)
                        finishing.Add(activities[existing]);
                }
            }
            var top = Current;
            foreach (var a in finishing.Where(a => a != top))
                Destroy(a);
            if (top != null && singleTop && top.GetType() == type && !finishing.Contains(top))
            {
                top.PerformPause();
                top.PerformNewIntent(intent);
                top.PerformResume();
                ScheduleFrame();
                return;
            }
            top?.PerformPause();
            var activity = (Activity)Activator.CreateInstance(type);
            activity.Intent = intent;
            lock (activities)
                activities.Add(activity);
            activity.PerformCreate(null);
            AndroidNumberFormat();
            activity.PerformStart();
            activity.PerformResume();
            if (top != null)
            {
                if (finishing.Contains(top))
                    Destroy(top);
                else
                    top.PerformStop();
            }
            Frame();
        }

        /// <summary>
        /// Android's culture data formats "N" with two decimals (pt-BR: 3.200,00); the ICU data
        /// .NET reads here says three. The culture the app set is given Android's count.
        /// </summary>
        static void AndroidNumberFormat()
        {
            var culture = System.Globalization.CultureInfo.DefaultThreadCurrentCulture;
            if (culture == null || culture.NumberFormat.NumberDecimalDigits == 2)
                return;
            culture = (System.Globalization.CultureInfo)culture.Clone();
            culture.NumberFormat.NumberDecimalDigits = 2;
            System.Globalization.CultureInfo.DefaultThreadCurrentCulture = culture;
        }

        void Destroy(Activity activity)
        {
            activity.Finish();
            activity.PerformPause();
            activity.PerformStop();
            activity.PerformDestroy();
            lock (activities)
                activities.Remove(activity);
        }

        void ScheduleFrame()
        {
            if (framePending)
                return;
            Volatile.Write(ref framePending, true);
            frames.Post(Frame);
        }

        /// <summary>
        /// What the platform does on a frame: shows the current page (platform-enabled, shell content
        /// made, Appearing sent to it and Disappearing to the page it replaces) and creates the
        /// renderers of what it shows.
        /// </summary>
        void Frame()
        {
            Volatile.Write(ref framePending, false);
            if (Current is Activity finished && finished.IsFinishing)
                Destroy(finished);
            var page = Application.Current?.MainPage;
            if (Current == null || page == null)
                return;
            var chain = ShownPages(page);
            var leaf = chain.Last();
            if (leaf != shownPage)
            {
                var previous = shownPage;
                shownPage = leaf;
                if (previous != null && !chain.Contains(previous))
                    previous.SendDisappearing();
                Touch();
            }
            try
            {
                foreach (var p in chain)
                    p.SendAppearing();
                int made = walker.RenderersMade;
                foreach (var p in chain)
                    walker.EnsureRenderer(p);
                lastLines = walker.Walk(leaf);
                if (walker.RenderersMade != made)
                    Touch();
            }
            catch (Exception e)
            {
                // An exception while showing the page is recorded as a crash event, and the main
                // looper keeps running. On Android, an uncaught exception on the main thread ends
                // the process.
                Event("crash: " + e.GetType().Name + ": " + e.Message);
            }
        }

        /// <summary>The pages shown, from the main page to the one on top, each platform-enabled.</summary>
        static List<Page> ShownPages(Page root)
        {
            var chain = new List<Page>();
            var page = root;
            while (page != null && !chain.Contains(page))
            {
                ((IVisualElementController)page).IsPlatformEnabled = true;
                chain.Add(page);
                var modal = page.Navigation.ModalStack.LastOrDefault();
                if (modal != null && !chain.Contains(modal))
                {
                    page = modal;
                    continue;
                }
                switch (page)
                {
                    case Shell shell:
                        var content = shell.CurrentItem?.CurrentItem?.CurrentItem;
                        if (content != null)
                            ((IShellContentController)content).GetOrCreateContent();
                        foreach (var stacked in shell.CurrentItem?.CurrentItem?.Stack ?? Array.Empty<Page>())
                            if (stacked != null)
                                ((IVisualElementController)stacked).IsPlatformEnabled = true;
                        page = shell.CurrentPage;
                        break;
                    case NavigationPage navigation:
                        page = navigation.CurrentPage;
                        break;
                    case FlyoutPage flyout:
                        page = flyout.Detail;
                        break;
                    case TabbedPage tabbed:
                        page = tabbed.CurrentPage;
                        break;
                    case CarouselPage carousel:
                        page = carousel.CurrentPage;
                        break;
                    default:
                        page = null;
                        break;
                }
            }
            return chain;
        }

        /// <summary>Marks the main looper's dispatches: app work keeps the host busy and is followed by a frame.</summary>
        sealed class DispatchPrinter : Android.Util.IPrinter
        {
            readonly Host host;

            public DispatchPrinter(Host host)
            {
                this.host = host;
            }

            public void Println(string x)
            {
                bool frame = x.Contains(nameof(FrameHandler), StringComparison.Ordinal);
                bool tick = x.Contains("AndroidTicker", StringComparison.Ordinal);
                if (frame || tick)
                    return;
                if (x.StartsWith(">>>>>", StringComparison.Ordinal))
                    host.Touch();
                else if (host.frames != null)
                {
                    host.Touch();
                    host.ScheduleFrame();
                }
            }
        }

        sealed class FrameHandler : Handler
        {
            public FrameHandler(Looper looper) : base(looper)
            {
            }
        }

        sealed class OpenAlert
        {
            public string Title;
            public string Message;
            public string[] Buttons = Array.Empty<string>();
            public Action<string> Answer;
            public bool IsPrompt;
            public string Text;
        }
    }
}

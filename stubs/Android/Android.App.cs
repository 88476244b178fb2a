// Stand-in for Android.App of Mono.Android (the real library can't be had here): activities, the
// application, services, dialogs and notifications. The system's side (starting activities, showing
// dialogs and notifications) is left to whoever plays the system: it listens to ActivityRequested and
// reads Dialog.Showing and NotificationManager.GetActiveNotifications().
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.Content;
using Android.OS;

namespace Android.App
{
    public enum Result
    {
        Canceled = 0,
        Ok = -1,
    }

    public enum LaunchMode
    {
        Multiple = 0,
        SingleTop = 1,
        SingleTask = 2,
        SingleInstance = 3,
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public LaunchMode LaunchMode { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
        public bool Exported { get; set; }
        public string Name { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions)
        {
            Actions = actions;
        }

        public string[] Actions { get; }
    }

    /// <summary>The app's process-wide context and main-thread synchronization context.</summary>
    public class Application : ContextWrapper
    {
        static Application current;

        public static Context Context => LazyInitializer.EnsureInitialized(ref current, () => new Application());

        public static SynchronizationContext SynchronizationContext { get; } = new MainThreadSynchronizationContext();

        /// <summary>
        /// What the system receives when the app asks for an activity (its own, the camera, a
        /// browser): the asking context, the intent and the request code (-1 without a result).
        /// </summary>
        public static event Action<Context, Intent, int> ActivityRequested;

        internal static void RequestActivity(Context from, Intent intent, int requestCode)
        {
            var handler = ActivityRequested;
            if (handler == null)
                throw new ActivityNotFoundException("No Activity found to handle " + intent);
            handler(from, intent, requestCode);
        }

        sealed class MainThreadSynchronizationContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state)
            {
                var looper = Looper.MainLooper ?? throw new InvalidOperationException("The main looper is not running");
                new Handler(looper).Post(() => d(state));
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                var looper = Looper.MainLooper ?? throw new InvalidOperationException("The main looper is not running");
                if (looper.IsCurrentThread)
                {
                    d(state);
                    return;
                }
                using var done = new ManualResetEventSlim();
                Exception error = null;
                new Handler(looper).Post(() =>
                {
                    try { d(state); }
                    catch (Exception e) { error = e; }
                    finally { done.Set(); }
                });
                done.Wait();
                if (error != null)
                    throw new System.Reflection.TargetInvocationException(error);
            }

            public override SynchronizationContext CreateCopy() => this;
        }
    }

    public class ActivityNotFoundException : Exception
    {
        public ActivityNotFoundException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// A screen of the app. The system drives it through the Perform* calls (as the platform's
    /// activity thread does), which run the On* callbacks.
    /// </summary>
    public class Activity : ContextWrapper
    {
        public Intent Intent { get; set; }

        public Android.Views.Window Window { get; } = new Android.Views.Window();

        public Android.Views.View CurrentFocus => Window.DecorView.FindFocus();

        public Android.Content.PM.ScreenOrientation RequestedOrientation { get; set; } = Android.Content.PM.ScreenOrientation.Unspecified;

        public bool IsFinishing { get; private set; }

        public bool IsDestroyed { get; private set; }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnRestart()
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        protected virtual void OnStop()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        protected virtual void OnNewIntent(Intent intent)
        {
        }

        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults)
        {
        }

        /// <summary>The back key: by default the activity finishes.</summary>
        public virtual void OnBackPressed() => Finish();

        /// <summary>
        /// This stub only marks the activity as finishing. On Android, Finish also takes the
        /// activity through pause, stop and destroy.
        /// </summary>
        public virtual void Finish() => IsFinishing = true;

        public void StartActivityForResult(Intent intent, int requestCode) => Application.RequestActivity(this, intent, requestCode);

        public void PerformCreate(Bundle savedInstanceState) => OnCreate(savedInstanceState);

        public void PerformStart() => OnStart();

        public void PerformRestart() => OnRestart();

        public void PerformResume() => OnResume();

        public void PerformPause() => OnPause();

        public void PerformStop() => OnStop();

        public void PerformDestroy()
        {
            OnDestroy();
            IsDestroyed = true;
        }

        /// <summary>
        /// This stub replaces Intent before calling OnNewIntent. On Android, the activity's Intent
        /// keeps the original intent unless the activity sets a new one itself.
        /// </summary>
        public void PerformNewIntent(Intent intent)
        {
            Intent = intent;
            OnNewIntent(intent);
        }

        public void PerformActivityResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);
    }

    public abstract class Service : ContextWrapper
    {
        public virtual void OnCreate()
        {
        }

        public virtual void OnDestroy()
        {
        }
    }

    /// <summary>A dialog window. Shown dialogs are listed in Showing, as the window manager holds them.</summary>
    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        static readonly List<Dialog> showing = new List<Dialog>();

        public Dialog(Context context)
        {
            Context = context;
        }

        public static IReadOnlyList<Dialog> Showing
        {
            get
            {
                lock (showing)
                    return showing.ToList();
            }
        }

        public Context Context { get; }

        public bool IsShowing { get; private set; }

        public event EventHandler DismissEvent;

        public event EventHandler CancelEvent;

        public virtual void Show()
        {
            if (IsShowing)
                return;
            IsShowing = true;
            lock (showing)
                showing.Add(this);
        }

        public virtual void Dismiss()
        {
            if (!IsShowing)
                return;
            IsShowing = false;
            lock (showing)
                showing.Remove(this);
            DismissEvent?.Invoke(this, EventArgs.Empty);
        }

        public virtual void Cancel()
        {
            CancelEvent?.Invoke(this, EventArgs.Empty);
            Dismiss();
        }
    }

    /// <summary>A dialog with up to three buttons (-1 positive, -2 negative, -3 neutral).</summary>
    public class AlertDialog : Dialog
    {
        readonly SortedDictionary<int, Android.Widget.Button> buttons = new SortedDictionary<int, Android.Widget.Button>();

        public AlertDialog(Context context) : base(context)
        {
        }

        /// <summary>Sets a button; a click runs the handler and then dismisses the dialog.</summary>
        public void SetButton(int whichButton, string text, EventHandler<DialogClickEventArgs> handler)
        {
            var button = new Android.Widget.Button(Context) { Text = text };
            button.Click += (s, e) =>
            {
                handler?.Invoke(this, new DialogClickEventArgs(whichButton));
                Dismiss();
            };
            buttons[whichButton] = button;
        }

        /// <summary>
        /// In this stub a button exists as soon as SetButton runs. On Android, GetButton returns
        /// null until the dialog has been created or shown.
        /// </summary>
        public Android.Widget.Button GetButton(int whichButton) => buttons.TryGetValue(whichButton, out var button) ? button : null;

        /// <summary>The buttons by their number (-1 positive, -2 negative, -3 neutral).</summary>
        public IReadOnlyDictionary<int, Android.Widget.Button> Buttons => buttons;
    }

    public class DatePickerDialog : AlertDialog
    {
        public DatePickerDialog(Context context, EventHandler<DateSetEventArgs> callBack, int year, int monthOfYear, int dayOfMonth)
            : base(context)
        {
            DatePicker = new Android.Widget.DatePicker(context);
            DatePicker.UpdateDate(year, monthOfYear, dayOfMonth);
            if (callBack != null)
                DateSet += callBack;
            SetButton(-1, "OK", (s, e) =>
            {
                var d = DatePicker.DateTime;
                DateSet?.Invoke(this, new DateSetEventArgs(d.Year, d.Month - 1, d.Day));
            });
            SetButton(-2, "Cancelar", (s, e) => Cancel());
        }

        public Android.Widget.DatePicker DatePicker { get; }

        public event EventHandler<DateSetEventArgs> DateSet;

        public void UpdateDate(int year, int month, int day) => DatePicker.UpdateDate(year, month, day);

        public class DateSetEventArgs : EventArgs
        {
            public DateSetEventArgs(int year, int monthOfYear, int dayOfMonth)
            {
                Year = year;
                MonthOfYear = monthOfYear;
                DayOfMonth = dayOfMonth;
            }

            public int Year { get; }

            public int MonthOfYear { get; }

            public int DayOfMonth { get; }

            public DateTime Date => new DateTime(Year, MonthOfYear + 1, DayOfMonth);
        }
    }

    public enum NotificationImportance
    {
        None = 0,
        Min = 1,
        Low = 2,
        Default = 3,
        High = 4,
    }

    [Flags]
    public enum NotificationFlags
    {
        AutoCancel = 0x10,
    }

    public class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
            Id = id;
            Name = name;
            Importance = importance;
        }

        public string Id { get; }

        public string Name { get; }

        public NotificationImportance Importance { get; }

        public string Description { get; set; }
    }

    public class Notification : Java.Lang.Object
    {
        public const string ExtraTitle = "android.title";
        public const string ExtraText = "android.text";

        public string ChannelId { get; internal set; }

        public int Icon { get; internal set; }

        public Bundle Extras { get; } = new Bundle();

        public PendingIntent ContentIntent { get; set; }

        public NotificationFlags Flags { get; set; }

        public int Number { get; set; }
    }

    [Flags]
    public enum PendingIntentFlags
    {
        OneShot = 0x40000000,
        UpdateCurrent = 0x08000000,
        Immutable = 0x04000000,
    }

    /// <summary>An intent kept for later: Send starts the activity as its creator would have.</summary>
    public sealed class PendingIntent : Java.Lang.Object
    {
        readonly Context context;
        readonly Intent intent;

        PendingIntent(Context context, Intent intent)
        {
            this.context = context;
            this.intent = intent;
        }

        /// <summary>
        /// This stub ignores requestCode and flags and always wraps a copy of the intent. On
        /// Android, the request code tells pending intents apart and UpdateCurrent replaces the
        /// extras of a matching one.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) =>
            new PendingIntent(context, new Intent(intent));

        public void Send() => Application.RequestActivity(context, new Intent(intent), -1);
    }

    /// <summary>Posts notifications on the channels the app created; a notification on a channel that doesn't exist is dropped.</summary>
    public class NotificationManager : Java.Lang.Object
    {
        internal static readonly NotificationManager Instance = new NotificationManager();

        readonly Dictionary<string, NotificationChannel> channels = new Dictionary<string, NotificationChannel>();
        readonly List<Android.Service.Notification.StatusBarNotification> active = new List<Android.Service.Notification.StatusBarNotification>();

        public static NotificationManager FromContext(Context context) => (NotificationManager)context.GetSystemService(Context.NotificationService);

        /// <summary>
        /// This stub replaces any channel with the same id outright. On Android, a channel that
        /// already exists keeps its importance and only takes the new name and description.
        /// </summary>
        public void CreateNotificationChannel(NotificationChannel channel)
        {
            lock (channels)
                channels[channel.Id] = channel;
        }

        public NotificationChannel GetNotificationChannel(string channelId)
        {
            lock (channels)
                return channels.TryGetValue(channelId, out var channel) ? channel : null;
        }

        public void Notify(int id, Notification notification)
        {
            // This stub drops a notification whose channel is missing at every SDK level. Android
            // before 8.0 has no channels and posts it anyway.
            if (GetNotificationChannel(notification.ChannelId) == null)
            {
                Android.Util.Log.Error("NotificationService", $"No Channel found for channelId={notification.ChannelId}, id={id}");
                return;
            }
            lock (active)
            {
                active.RemoveAll(n => n.Id == id);
                active.Add(new Android.Service.Notification.StatusBarNotification(id, notification));
            }
        }

        public void Cancel(int id)
        {
            lock (active)
                active.RemoveAll(n => n.Id == id);
        }

        public Android.Service.Notification.StatusBarNotification[] GetActiveNotifications()
        {
            lock (active)
                return active.ToArray();
        }
    }
}

namespace Android.Service.Notification
{
    public class StatusBarNotification : Java.Lang.Object
    {
        public StatusBarNotification(int id, Android.App.Notification notification)
        {
            Id = id;
            Notification = notification;
            PostTime = DateTimeOffset.Now.ToUnixTimeMilliseconds();
        }

        public int Id { get; }

        public Android.App.Notification Notification { get; }

        public long PostTime { get; }
    }
}

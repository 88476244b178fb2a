// Stand-in for Android.OS of Mono.Android (the real library can't be had here): bundles, the build
// version, the storage folders and the main thread's looper.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Android.OS
{
    public enum BuildVersionCodes
    {
        Lollipop = 21,
        M = 23,
        N = 24,
        O = 26,
        P = 28,
        Q = 29,
        R = 30,
        S = 31,
        Tiramisu = 33,
    }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>
            /// Always Tiramisu here, and Release is always 13, whatever the host is, where a device
            /// reports its own values.
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Tiramisu;

            public static string Release => "13";
        }

        public static string Manufacturer => "Google";

        public static string Model => "Android SDK built for arm64";
    }

    /// <summary>String values by key, as intents and saved states carry them.</summary>
    public class Bundle : Java.Lang.Object
    {
        /// <summary>
        /// Holds strings only, while an Android bundle takes values of many types.
        /// </summary>
        readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public Bundle()
        {
        }

        public Bundle(Bundle other)
        {
            if (other != null)
                foreach (var pair in other.values)
                    values[pair.Key] = pair.Value;
        }

        /// <summary>
        /// Returns a copy, so removing keys from it leaves the bundle as it was. On Android the key
        /// set is a live view of the bundle.
        /// </summary>
        public ICollection<string> KeySet() => values.Keys.ToList();

        public bool ContainsKey(string key) => values.ContainsKey(key);

        public string GetString(string key) => values.TryGetValue(key, out var value) ? value : null;

        public void PutString(string key, string value) => values[key] = value;

        public void Remove(string key) => values.Remove(key);

        public bool IsEmpty => values.Count == 0;
    }

    public interface IBinder
    {
    }

    public class Binder : Java.Lang.Object, IBinder
    {
    }

    /// <summary>
    /// The storage folders. They live where the environment variables EXTERNAL_STORAGE and
    /// ANDROID_DATA say (as on a device), by default under the temporary folder.
    /// </summary>
    public static class Environment
    {
        public const string DirectoryPictures = "Pictures";
        public const string DirectoryDownloads = "Download";

        public static Java.IO.File ExternalStorageDirectory =>
            new Java.IO.File(System.Environment.GetEnvironmentVariable("EXTERNAL_STORAGE")
                ?? System.IO.Path.Combine(System.IO.Path.GetTempPath(), "android", "sdcard"));

        public static Java.IO.File DataDirectory =>
            new Java.IO.File(System.Environment.GetEnvironmentVariable("ANDROID_DATA")
                ?? System.IO.Path.Combine(System.IO.Path.GetTempPath(), "android", "data"));

        public static Java.IO.File GetExternalStoragePublicDirectory(string type) =>
            new Java.IO.File(System.IO.Path.Combine(ExternalStorageDirectory.AbsolutePath, type));
    }

    /// <summary>
    /// A thread's message loop. The main looper runs on the thread that called PrepareMainLooper
    /// and then Loop; it installs the synchronization context that sends awaits back to it.
    /// </summary>
    public sealed class Looper
    {
        [ThreadStatic]
        static Looper current;

        static Looper main;

        Android.Util.IPrinter printer;

        Looper()
        {
            Thread = Thread.CurrentThread;
            Queue = new MessageQueue();
        }

        public static Looper MainLooper => main;

        public Thread Thread { get; }

        public MessageQueue Queue { get; }

        public bool IsCurrentThread => Thread == Thread.CurrentThread;

        public static Looper MyLooper() => current;

        public static MessageQueue MyQueue() => current?.Queue;

        public static void Prepare()
        {
            if (current != null)
                throw new InvalidOperationException("Only one Looper may be created per thread");
            current = new Looper();
        }

        /// <summary>
        /// A second call from another thread replaces the main looper here, where Android throws
        /// because the main looper was already prepared.
        /// </summary>
        public static void PrepareMainLooper()
        {
            Prepare();
            main = current;
            SynchronizationContext.SetSynchronizationContext(Android.App.Application.SynchronizationContext);
        }

        /// <summary>
        /// Runs the queued messages in time order until Quit. An exception thrown by a message goes
        /// to AndroidEnvironment.UnhandledExceptionRaiser; unhandled there, it ends the loop.
        /// </summary>
        public static void Loop()
        {
            var me = current ?? throw new InvalidOperationException("No Looper; Looper.Prepare() wasn't called on this thread.");
            while (me.Queue.Next(out var message))
            {
                me.printer?.Println($">>>>> Dispatching to {message.Target} {message.Callback.Method.DeclaringType?.FullName}.{message.Callback.Method.Name}");
                try
                {
                    message.Callback();
                }
                catch (Exception e)
                {
                    if (!Android.Runtime.AndroidEnvironment.Raise(e))
                        throw;
                }
                me.printer?.Println($"<<<<< Finished to {message.Target}");
            }
        }

        /// <summary>
        /// Quits the main looper too, where Android throws because the main thread may not quit.
        /// </summary>
        public void Quit() => Queue.Quit();

        public void SetMessageLogging(Android.Util.IPrinter printer) => this.printer = printer;
    }

    public sealed class MessageQueue
    {
        internal sealed class Message
        {
            public long When;
            public long Sequence;
            public Action Callback;
            public Handler Target;
        }

        readonly object gate = new object();
        readonly List<Message> messages = new List<Message>();
        long sequence;
        bool quitting;

        static long Now => System.Diagnostics.Stopwatch.GetTimestamp() * 1000 / System.Diagnostics.Stopwatch.Frequency;

        /// <summary>True when no message is due now.</summary>
        public bool IsIdle
        {
            get
            {
                lock (gate)
                    return messages.Count == 0 || messages[0].When > Now;
            }
        }

        /// <summary>True when no message is due within the next <paramref name="millis"/> ms
        /// (a one-shot timer about to open a page counts as work still to come).</summary>
        public bool IsIdleFor(long millis)
        {
            lock (gate)
                return messages.Count == 0 || messages[0].When > Now + millis;
        }

        internal bool Enqueue(Handler target, Action callback, long delayMillis)
        {
            lock (gate)
            {
                if (quitting)
                    return false;
                var message = new Message { When = Now + Math.Max(0, delayMillis), Sequence = sequence++, Callback = callback, Target = target };
                int index = messages.FindIndex(m => m.When > message.When);
                messages.Insert(index < 0 ? messages.Count : index, message);
                Monitor.PulseAll(gate);
                return true;
            }
        }

        internal void RemoveCallbacks(Handler target, Action callback)
        {
            lock (gate)
                messages.RemoveAll(m => m.Target == target && m.Callback == callback);
        }

        internal bool Next(out Message message)
        {
            lock (gate)
            {
                while (true)
                {
                    if (quitting)
                    {
                        message = null;
                        return false;
                    }
                    long now = Now;
                    if (messages.Count > 0 && messages[0].When <= now)
                    {
                        message = messages[0];
                        messages.RemoveAt(0);
                        return true;
                    }
                    int wait = messages.Count > 0 ? (int)Math.Min(int.MaxValue, messages[0].When - now) : Timeout.Infinite;
                    Monitor.Wait(gate, wait);
                }
            }
        }

        internal void Quit()
        {
            lock (gate)
            {
                quitting = true;
                Monitor.PulseAll(gate);
            }
        }
    }

    /// <summary>Posts work to a looper's queue.</summary>
    public class Handler : Java.Lang.Object
    {
        public Handler(Looper looper)
        {
            Looper = looper ?? throw new ArgumentNullException(nameof(looper));
        }

        public Looper Looper { get; }

        public bool Post(Action action) => Looper.Queue.Enqueue(this, action, 0);

        public bool PostDelayed(Action action, long delayMillis) => Looper.Queue.Enqueue(this, action, delayMillis);

        public void RemoveCallbacks(Action action) => Looper.Queue.RemoveCallbacks(this, action);

        public override string ToString() => $"Handler ({GetType().FullName})";
    }
}

// Stand-in for Xamarin.Firebase.Messaging and Xamarin.GooglePlayServices.Tasks (the real libraries
// can't be had here): the messaging service the app derives from, incoming messages, and the device's
// registration token.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.OS;

namespace Firebase.Messaging
{
    /// <summary>Receives the messages and new tokens that Firebase delivers to the app.</summary>
    public class FirebaseMessagingService : Android.App.Service
    {
        public const string MessagingEvent = "com.google.firebase.MESSAGING_EVENT";

        public virtual void OnNewToken(string token)
        {
        }

        public virtual void OnMessageReceived(RemoteMessage message)
        {
        }
    }

    /// <summary>
    /// A message as Firebase hands it over: a bundle where "from", "google.*" and "gcm.*" keys are
    /// Firebase's own (the notification part is "gcm.notification.title"/"gcm.notification.body") and
    /// every other key is the sender's data.
    /// </summary>
    public sealed class RemoteMessage : Java.Lang.Object
    {
        readonly Bundle bundle;

        public RemoteMessage(Bundle bundle)
        {
            this.bundle = new Bundle(bundle);
        }

        public string From => bundle.GetString("from");

        public string MessageId => bundle.GetString("google.message_id");

        public IDictionary<string, string> Data => bundle.KeySet()
            .Where(k => k != "from" && k != "collapse_key" && !k.StartsWith("google.", StringComparison.Ordinal) && !k.StartsWith("gcm.", StringComparison.Ordinal))
            .ToDictionary(k => k, k => bundle.GetString(k));

        public Notification GetNotification() =>
            bundle.KeySet().Any(k => k.StartsWith("gcm.notification.", StringComparison.Ordinal)) ? new Notification(bundle) : null;

        public sealed class Notification : Java.Lang.Object
        {
            readonly Bundle bundle;

            internal Notification(Bundle bundle)
            {
                this.bundle = bundle;
            }

            public string Title => bundle.GetString("gcm.notification.title");

            public string Body => bundle.GetString("gcm.notification.body");
        }
    }

    /// <summary>The device's registration token: made once, then kept in the data folder until deleted.</summary>
    public sealed class FirebaseMessaging : Java.Lang.Object
    {
        public static FirebaseMessaging Instance { get; } = new FirebaseMessaging();

        static string TokenFile => Path.Combine(Android.OS.Environment.DataDirectory.AbsolutePath, "firebase", "token");

        public Android.Gms.Tasks.Task GetToken() => new Android.Gms.Tasks.Task(System.Threading.Tasks.Task.Run<Java.Lang.Object>(() =>
        {
            lock (Instance)
            {
                if (File.Exists(TokenFile))
                    return new Java.Lang.String(File.ReadAllText(TokenFile).Trim());
                var random = new byte[100];
                System.Security.Cryptography.RandomNumberGenerator.Fill(random);
                string token = Convert.ToBase64String(random).TrimEnd('=').Replace('+', '-').Replace('/', '_');
                token = token.Substring(0, 22) + ":APA91b" + token.Substring(22);
                Directory.CreateDirectory(Path.GetDirectoryName(TokenFile));
                File.WriteAllText(TokenFile, token);
                return new Java.Lang.String(token);
            }
        }));

        public Android.Gms.Tasks.Task DeleteToken() => new Android.Gms.Tasks.Task(System.Threading.Tasks.Task.Run<Java.Lang.Object>(() =>
        {
            lock (Instance)
                File.Delete(TokenFile);
            return (Java.Lang.Object)null;
        }));
    }
}

namespace Android.Gms.Tasks
{
    /// <summary>A Google Play services task: the result of work done in the background.</summary>
    public class Task : Java.Lang.Object
    {
        internal Task(System.Threading.Tasks.Task<Java.Lang.Object> inner)
        {
            Inner = inner;
        }

        internal System.Threading.Tasks.Task<Java.Lang.Object> Inner { get; }

        public bool IsComplete => Inner.IsCompleted;
    }
}

namespace Android.Gms.Extensions
{
    public static class TasksExtensions
    {
        public static async System.Threading.Tasks.Task<TResult> AsAsync<TResult>(this Android.Gms.Tasks.Task task) where TResult : Java.Lang.Object =>
            (TResult)await task.Inner.ConfigureAwait(false);
    }
}

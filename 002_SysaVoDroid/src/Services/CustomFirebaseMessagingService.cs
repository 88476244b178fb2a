/*
 * Firebase messaging service that sends each refreshed token to the backend with device details
 * and handles incoming pushes in two ways. A push with a notification payload is shown at once as
 * a system notification, and tapping it opens MainActivity with the data entries as extras. A
 * data-only push becomes a PushNotification that is saved and then announced through
 * WeakReferenceMessenger.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Util;

using Firebase.Messaging;

using Newtonsoft.Json.Linq;

using Xamarin.Essentials;
using Xamarin.Forms;

using SysaVo.Services;
using SysaVo.Models;
using CommunityToolkit.Mvvm.Messaging;
using SysaVo.Messages;
using Log = Android.Util.Log;

namespace SysaVo.Droid.Services
{
    /// <summary>
    /// The MESSAGING_EVENT filter lets Firebase deliver messages and new tokens to this service;
    /// Exported = false keeps it unavailable to other apps.
    /// </summary>
    [Service(Exported = false), IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    [IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT" })]
    public class CustomFirebaseMessagingService : FirebaseMessagingService
    {
        public const string TAG = "CustomFirebaseMessagingService";
        // Channel passed to the notification builder in SendNotification.
        public const string CHANNEL_ID = "k6xHKVI0jNgS0Yk9hk5mU594";

        public override void OnNewToken(string p0)
        {
            base.OnNewToken(p0);

            Log.Debug(TAG, "Refreshed token: " + p0);

            SendRegistrationToServer(p0);
        }

        // Envio do token para o backend
        private async void SendRegistrationToServer(string token)
        {
            if (string.IsNullOrEmpty(token))
                return;

            // Without a stored user session nothing is sent; otherwise the session object is
            // filled with device fields and sent along with the token.
            JObject userSession = SessionService.GetUserSession();

            if (userSession != null)
            {
                userSession["uuid"] = DependencyService.Get<IUUIDService>().GetUUID();
                userSession["plataforma"] = DeviceInfo.Platform.ToString();
                userSession["versao"] = DeviceInfo.VersionString;
                userSession["fabricante"] = DeviceInfo.Manufacturer;
                userSession["modelo"] = DeviceInfo.Model;
                // Joins the five fields with " - ", for example "<uuid> - Android - 13 - <maker> -
                // <model>".
                userSession["device_info"] = $"{userSession["uuid"]?.ToString()} - {userSession["plataforma"]?.ToString()} - {userSession["versao"]?.ToString()} - {userSession["fabricante"]?.ToString()} - {userSession["modelo"]?.ToString()}";

                await ApiRequest.UpdateToken(userSession, token);
            }
        }

        public override async void OnMessageReceived(RemoteMessage message)
        {
            Log.Debug(TAG, "From: " + message.From);

            try
            {
                // These stay empty in the data-only branch, so a missing body or title key there
                // yields an empty string.
                string body = "", title = "";
                if (message.GetNotification() != null)
                {
                    body = message.GetNotification().Body;
                    title = message.GetNotification().Title;

                    // Tratamento de push sem dados
                    SendNotification(title, body, message.Data);
                }
                else
                {
                    string body_data, title_data, execInfo, tap;
                    // TryGetValue leaves the variable null when the key is absent.
                    message.Data.TryGetValue("body", out body_data);
                    message.Data.TryGetValue("title", out title_data);
                    message.Data.TryGetValue("execInfo", out execInfo);
                    message.Data.TryGetValue("tap", out tap);

                    PushNotification pushNotification = new PushNotification()
                    {
                        Body = body_data ?? body,
                        Title = title_data ?? title
                    };

                    // A missing tap key counts as true.
                    if (tap == null)
                        tap = "true";

                    // execInfo is split on "||": the first part is the notification type and each
                    // later part is appended to IdsString with a trailing comma, e.g.
                    // "news||12||34" gives type "news" and adds "12,34,". Convert.ToBoolean
                    // accepts only true/false text, so any other tap value throws and the catch
                    // below drops the push.
                    if (!string.IsNullOrEmpty(execInfo?.Trim())) // Se for diferente de nulo
                    {
                        var execs = execInfo.Split(new[] { "||" }, StringSplitOptions.None);
                        pushNotification.Tap = Convert.ToBoolean(tap);
                        pushNotification.ExecInfo = execInfo;
                        pushNotification.NotificationType = execs[0];

                        if (execs.Length >= 1)
                        {
                            for (var i = 1; i < execs.Length; i++)
                            {
                                pushNotification.IdsString += $"{execs[i]},";
                            }
                        }
                    }

                    // Reparte qualquer msg que chegar, independente do PushType > Controle de tap
                    await PushNotification.SaveItemAsync(pushNotification);
                    // Sent after the save so receivers reading the stored list see the new item.
                    WeakReferenceMessenger.Default.Send(new UpdatePushNotificationMessage(true));
                    WeakReferenceMessenger.Default.Send(new UpdateUnreadPushNotificationMessage(true));
                }
            }
            catch (Exception e)
            {
                // Any failure, including parsing or saving, is only logged.
                Console.WriteLine(e.ToString());
            }
        }

        void SendNotification(string messageTitle, string messageBody, IDictionary<string, string> data)
        {
            var intent = new Intent(this, typeof(MainActivity));
            // ClearTop closes any activities above an existing MainActivity so the tap returns to
            // it.
            intent.AddFlags(ActivityFlags.ClearTop);
            foreach (string key in data.Keys)
            {
                intent.PutExtra(key, data[key]);
                System.Console.WriteLine($"{key}: {data[key]}");
            }

            // The random number serves as both the PendingIntent request code and the notification
            // id, so separate pushes normally get their own notification and intent instead of
            // replacing one another.
            var requestCode = new System.Random().Next();
            var pendingIntent = PendingIntent.GetActivity(this, requestCode, intent, PendingIntentFlags.Immutable);

            var notificationBuilder = new AndroidX.Core.App.NotificationCompat.Builder(this, CHANNEL_ID)
                .SetSmallIcon(ApplicationInfo.Icon)
                .SetContentTitle(messageTitle)
                .SetContentText(messageBody)
                .SetAutoCancel(true)
                .SetNumber(0) // Remove a bolinha com contador que aparece no icone de notificação
                .SetContentIntent(pendingIntent);

            var notificationManager = NotificationManager.FromContext(this);

            notificationManager.Notify(requestCode, notificationBuilder.Build());
        }
    }
}

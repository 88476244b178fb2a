using System;
using Android.App;
using Android.Content;
using Android.OS;
using CommunityToolkit.Mvvm.Messaging;
using SysaVo.Droid.Services;
using SysaVo.Messages;
using SysaVo.Models;
using Xamarin.Forms.Platform.Android;

namespace SysaVo.Droid
{
    [Activity(Label = "SysaVo", MainLauncher = true, LaunchMode = LaunchMode.SingleTop)]
    public class MainActivity : FormsAppCompatActivity
    {
        public static MainActivity Instance { get; private set; }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Instance = this;

            Xamarin.Essentials.Platform.Init(this, savedInstanceState);
            Xamarin.Forms.Forms.Init(this, savedInstanceState);

            KeyboardHelper.Activity = this;
            StatusBarService.Activity = this;
            TabBarService.Activity = this;
            OpenCameraService.Activity = this;
            FirebaseTokenService.Activity = this;

            // Android 8 and later show a notification only on a channel the app has created.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                var channel = new NotificationChannel(CustomFirebaseMessagingService.CHANNEL_ID, "Notificações", NotificationImportance.Default);
                NotificationManager.FromContext(this).CreateNotificationChannel(channel);
            }

            LoadApplication(new App());

            // Sent once the first page is up, so the shell has its user when it opens the push.
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() => OpenPushNotification(Intent));
        }

        // A notification tapped while the app runs comes back to this activity (single top).
        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            OpenPushNotification(intent);
        }

        /// <summary>
        /// A tapped notification starts this activity with the push data as extras (body, title,
        /// execInfo "type||id1||id2", tap); the shell opens the page it points to.
        /// </summary>
        void OpenPushNotification(Intent intent)
        {
            string execInfo = intent?.GetStringExtra("execInfo");
            if (string.IsNullOrWhiteSpace(execInfo))
                return;

            var execs = execInfo.Split(new[] { "||" }, StringSplitOptions.None);
            var pushNotification = new PushNotification()
            {
                Title = intent.GetStringExtra("title"),
                Body = intent.GetStringExtra("body"),
                ExecInfo = execInfo,
                NotificationType = execs[0],
                Tap = intent.GetStringExtra("tap") != "false",
                IdsString = ""
            };
            for (var i = 1; i < execs.Length; i++)
            {
                pushNotification.IdsString += $"{execs[i]},";
            }

            WeakReferenceMessenger.Default.Send(new PushNotificationMessage(pushNotification));
        }
    }
}

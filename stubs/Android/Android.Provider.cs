// Stand-in for Android.Net.Uri and Android.Provider (Settings, MediaStore) of Mono.Android (the real
// library can't be had here).
using Android.Content;

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly string text;

        Uri(string text)
        {
            this.text = text;
        }

        public static Uri Parse(string uriString) => new Uri(uriString);

        public string Scheme => text.Contains(':') ? text.Substring(0, text.IndexOf(':')) : null;

        public override string ToString() => text;
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public static class Secure
        {
            public const string AndroidId = "android_id";

            public static string GetString(ContentResolver resolver, string name) => resolver.GetSecureSetting(name);
        }
    }

    public static class MediaStore
    {
        public const string IntentActionStillImageCamera = "android.media.action.STILL_IMAGE_CAMERA";
        public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";

        public interface IMediaColumns
        {
            const string DisplayName = "_display_name";
            const string MimeType = "mime_type";
            const string RelativePath = "relative_path";
            const string IsPending = "is_pending";
        }

        public static class Images
        {
            public static class Media
            {
                public static Android.Net.Uri ExternalContentUri => Android.Net.Uri.Parse("content://media/external/images/media");
            }
        }
    }
}

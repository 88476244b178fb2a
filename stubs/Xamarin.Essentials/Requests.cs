// Stand-in for Xamarin.Essentials (the package's netstandard build throws on every device call).
// What the app asks other apps to do: each request goes to the host through Platform.Requested.

using System;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Launcher
    {
        public static Task OpenAsync(string uri)
        {
            Platform.Request("Launcher", uri);
            return Task.CompletedTask;
        }

        public static Task OpenAsync(Uri uri)
        {
            return OpenAsync(uri.ToString());
        }
    }

    public static class Map
    {
        /// <summary>The detail is the address: locality, postal code and country.</summary>
        public static Task OpenAsync(Placemark placemark)
        {
            var parts = new[] { placemark.Locality, placemark.PostalCode, placemark.CountryName };
            Platform.Request("Map", string.Join(", ", parts.Where(p => !string.IsNullOrEmpty(p))));
            return Task.CompletedTask;
        }
    }

    public class Placemark
    {
        public string CountryName { get; set; }

        public string PostalCode { get; set; }

        public string Locality { get; set; }
    }

    public static class Share
    {
        /// <summary>The detail is the shared file's path.</summary>
        public static Task RequestAsync(ShareFileRequest request)
        {
            Platform.Request("Share", request.File?.FullPath);
            return Task.CompletedTask;
        }

        /// <summary>The detail is the shared text, then the link when there is one.</summary>
        public static Task RequestAsync(ShareTextRequest request)
        {
            Platform.Request("Share", string.IsNullOrEmpty(request.Uri) ? request.Text : $"{request.Text} {request.Uri}");
            return Task.CompletedTask;
        }
    }

    public class ShareTextRequest
    {
        public string Title { get; set; }

        public string Text { get; set; }

        public string Uri { get; set; }
    }

    public class ShareFileRequest
    {
        public string Title { get; set; }

        public ShareFile File { get; set; }
    }

    public class ShareFile : FileBase
    {
        public ShareFile(string fullPath) : base(fullPath)
        {
        }
    }

    /// <summary>Keeps the last text copied and tells the host about it.</summary>
    public static class Clipboard
    {
        private static string text;

        public static Task SetTextAsync(string text)
        {
            Clipboard.text = text;
            Platform.Request("Clipboard", text);
            return Task.CompletedTask;
        }

        public static Task<string> GetTextAsync()
        {
            return Task.FromResult(text);
        }
    }
}

// Stand-in for Xamarin.CommunityToolkit (the real library can't be had here).
// The toast the app shows on Shell.Current.

using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.Extensions
{
    public static class NavigableElementExtensions
    {
        /// <summary>Raised with the message of every toast shown; the host shows it.</summary>
        public static event Action<string> ToastShown;

        /// <summary>
        /// Shows a short message. The host shows it at once, so the task is already complete.
        /// </summary>
        public static Task DisplayToastAsync(this VisualElement visualElement, string message, int durationMilliseconds = 3000)
        {
            ToastShown?.Invoke(message);
            return Task.CompletedTask;
        }
    }
}

/*
 * Reads the system status bar height through the Activity held in the static property and returns
 * it in density-independent units.
 */
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using SysaVo.Droid.Services;
using SysaVo.Services;

[assembly: Xamarin.Forms.Dependency(typeof(SysaVo.Droid.Services.StatusBarService))]
namespace SysaVo.Droid.Services
{
    class StatusBarService : IStatusBarService
    {
        public static Android.App.Activity Activity { get; set; }

        public int GetHeight()
        {
            int result = -1;
            int resourceId = Activity.Resources.GetIdentifier("status_bar_height", "dimen", "android");

            if (resourceId > 0)
            {
                result = Activity.Resources.GetDimensionPixelSize(resourceId);
                AppShell.StatusBarHeight = 0;
            }

            // Pixels are divided by density, e.g. 63 px at density 2.625 gives 24; when the
            // dimension is missing, -1 divided by density truncates to 0.
            return (int)(result / Activity.Resources.DisplayMetrics.Density);
        }
    }
}

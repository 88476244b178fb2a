using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using SysaVo.Services;

[assembly: Xamarin.Forms.Dependency(typeof(SysaVo.Droid.Services.TabBarService))]
namespace SysaVo.Droid.Services
{
    class TabBarService : ITabBarService
    {
        /// <summary>
        /// Must be assigned before GetHeight is called, because it is dereferenced without a check.
        /// </summary>
        public static Android.App.Activity Activity { get; set; }

        public int GetHeight()
        {
            int result = -1;
            // Looks the dimension up by name in the application's package; if it is not found, the id
            // is 0 and -1 is returned.
            int resourceId = Activity.Resources.GetIdentifier("design_bottom_navigation_height", "dimen", Activity.PackageName);

            if (resourceId > 0)
            {
                // The value is in pixels, not density-independent units, and it is stored in
                // AppShell as pixels.
                result = Activity.Resources.GetDimensionPixelSize(resourceId);

                // Como a tabbar sempre fixa ao usar o AppShell, não precisamos ficar trackeando isso...
                // Setamos a altura da TabBar ao iniciar a aplicação
                AppShell.TabBarHeight = result;
            }

            return result;
        }
    }
}

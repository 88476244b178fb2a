/*
 * Reports no safe area on Android: both AppShell insets are set to 0, and 0 is returned whatever
 * bottom is.
 */
using SysaVo.Services;

[assembly: Xamarin.Forms.Dependency(typeof(SysaVo.Droid.Services.SafeAreaService))]
namespace SysaVo.Droid.Services
{
    class SafeAreaService : ISafeAreaService
    {
        public int GetHeight(bool bottom)
        {
            AppShell.BottomSafeArea = 0;
            AppShell.TopSafeArea = 0;
            return 0;
        }
    }
}

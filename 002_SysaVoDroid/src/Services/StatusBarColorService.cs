/*
 * Does nothing on Android: ChangeStatusBarColor returns at once and dark is not read.
 */
using SysaVo.Services;

[assembly: Xamarin.Forms.Dependency(typeof(SysaVo.Droid.Services.StatusBarColorService))]
namespace SysaVo.Droid.Services
{
    class StatusBarColorService : IStatusBarColorService
    {
        public void ChangeStatusBarColor(bool dark)
        {
            return;
        }
    }
}

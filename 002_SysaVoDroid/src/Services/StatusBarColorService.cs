using Android.AccessibilityServices;
using SysaVo.Services;

namespace SysaVo.Droid.Services
{
    class StatusBarColorService : IStatusBarColorService
    {
        /// <summary>
        /// Intentionally has no effect on this platform.
        /// </summary>
        public void ChangeStatusBarColor(bool dark)
        {
            return;
        }
    }
}

/*
 * EnableRotation lets the device sensor choose the orientation, and DisableRotation locks
 * MainActivity to portrait; both need MainActivity.Instance to be set.
 */
using Android.Content.PM;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using SysaVo.Services;

[assembly: Xamarin.Forms.Dependency(typeof(SysaVo.Droid.Services.ScreenOrientationService))]
namespace SysaVo.Droid.Services
{
    public class ScreenOrientationService : IScreenOrientationService
    {
        public void EnableRotation()
        {
            MainActivity.Instance.RequestedOrientation = ScreenOrientation.Sensor;
        }

        public void DisableRotation()
        {
            MainActivity.Instance.RequestedOrientation = ScreenOrientation.Portrait;
        }
    }
}

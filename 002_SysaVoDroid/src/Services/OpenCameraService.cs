/*
 * Opens the device's camera app in still-image mode from the Activity held in the static property;
 * nothing happens when Activity is null.
 */
using Android.App;
using Android.Content;
using SysaVo.Services;

[assembly: Xamarin.Forms.Dependency(typeof(SysaVo.Droid.Services.OpenCameraService))]
namespace SysaVo.Droid.Services
{
    // Abrir Câmera nativa do aparelho
    public class OpenCameraService : IOpenCameraService
    {
        public static Activity Activity { get; set; }

        public void OpenCamera()
        {
            Intent intent = new Intent(Android.Provider.MediaStore.IntentActionStillImageCamera);
            Activity?.StartActivityForResult(intent, 0x1);
        }
    }
}

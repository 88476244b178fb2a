/*
 * Hides the soft keyboard for the Activity held in the static property and clears focus from its
 * window, so Activity must be assigned before HideKeyboard is called.
 */
using Android.App;
using Android.Content;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using SysaVo.Services;

[assembly: Xamarin.Forms.Dependency(typeof(SysaVo.Droid.Services.KeyboardHelper))]
namespace SysaVo.Droid.Services
{
    public class KeyboardHelper : IKeyboardHelper
    {
        public static Activity Activity { get; set; }

        public void HideKeyboard()
        {
            var inputMethodManager = Activity.ApplicationContext.GetSystemService(Context.InputMethodService) as Android.Views.InputMethods.InputMethodManager;

            if (inputMethodManager != null && Activity != null)
            {
                // The focused view's window token tells the input manager which window's keyboard
                // to hide; with no focused view it is null.
                var token = Activity.CurrentFocus?.WindowToken;
                inputMethodManager.HideSoftInputFromWindow(token, Android.Views.InputMethods.HideSoftInputFlags.None);

                Activity.Window.DecorView.ClearFocus();
            }
        }
    }
}

/*
 * Shell item renderer that pops a section's navigation stack back to its root page when the user
 * taps the tab already selected, scheduling the pop on the main thread.
 */
using System;
using Android.OS;
using Android.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(SysaVo.Controls.CustomShellItem), typeof(SysaVo.Droid.Controls.CustomShellItemRenderer))]
namespace SysaVo.Droid.Controls
{
    public class CustomShellItemRenderer: ShellItemRenderer
    {
        public CustomShellItemRenderer(IShellContext shellContext) : base(shellContext)
        {
            
        }

        protected override void OnTabReselected(ShellSection shellSection)
        {
            Device.BeginInvokeOnMainThread(async () => await shellSection?.Navigation.PopToRootAsync());
        }
    }
}

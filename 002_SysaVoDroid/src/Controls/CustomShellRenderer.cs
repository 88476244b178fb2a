/*
 * Shell renderer that gives every shell item the custom item renderer, so reselecting a tab
 * returns to that tab's root page.
 */
using Android.Content;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

// Custom shellRenderer

[assembly: ExportRenderer(typeof(SysaVo.Controls.CustomShell), typeof(SysaVo.Droid.Controls.CustomShellRenderer))]
namespace SysaVo.Droid.Controls
{
    class CustomShellRenderer: ShellRenderer
    {
        public CustomShellRenderer(Context context) : base(context)
        {

        }

        protected override IShellItemRenderer CreateShellItemRenderer(ShellItem shellItem)
        {
            // shellItem is not passed on; the item renderer receives only this shell context.
            return new CustomShellItemRenderer(this);
        }
    }    
}

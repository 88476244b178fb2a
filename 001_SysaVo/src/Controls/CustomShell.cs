using Xamarin.Forms;

namespace SysaVo.Controls
{
    /// <summary>
    /// A plain Shell; the Android head gives it a renderer whose tab items pop to root when
    /// reselected.
    /// </summary>
    public class CustomShell : Shell
    {
    }
}

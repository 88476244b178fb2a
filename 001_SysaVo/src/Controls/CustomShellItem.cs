using Xamarin.Forms;

namespace SysaVo.Controls
{
    /// <summary>
    /// A plain ShellItem, named by the Android head's renderer export.
    /// </summary>
    public class CustomShellItem : ShellItem
    {
    }
}

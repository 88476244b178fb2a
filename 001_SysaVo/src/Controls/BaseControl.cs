using Xamarin.Forms;

namespace SysaVo.Controls
{
    /// <summary>
    /// Common base of the expandable labels, whose XAML holds a single child.
    /// </summary>
    public class BaseControl : ContentView
    {
    }
}

using Xamarin.Forms;

namespace SysaVo.Controls
{
    /// <summary>
    /// A plain Entry; the Android head styles every Entry through its renderer, so this type only
    /// names the control in XAML and code.
    /// </summary>
    public class CustomEntry : Entry
    {
    }
}

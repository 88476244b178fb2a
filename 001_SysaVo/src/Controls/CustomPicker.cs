using Xamarin.Forms;

namespace SysaVo.Controls
{
    /// <summary>
    /// A plain Picker; the Android head removes the underline of every Picker through its renderer.
    /// </summary>
    public class CustomPicker : Picker
    {
    }
}

using Xamarin.Forms;

namespace SysaVo.Controls
{
    /// <summary>
    /// A plain DatePicker; the Android head removes the underline of every DatePicker through its
    /// renderer.
    /// </summary>
    public class CustomDatePicker : DatePicker
    {
    }
}

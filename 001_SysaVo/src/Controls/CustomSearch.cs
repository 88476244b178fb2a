using Xamarin.Forms;

namespace SysaVo.Controls
{
    /// <summary>
    /// A plain SearchBar; the Android head restyles every SearchBar through its renderer.
    /// </summary>
    public class CustomSearch : SearchBar
    {
    }
}

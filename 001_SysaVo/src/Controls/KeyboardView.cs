/*
 * KeyboardView is a Grid that adds no layout or behavior of its own.
 */
using Xamarin.Forms;

namespace SysaVo.Controls
{
    public class KeyboardView : Grid
    {
        public KeyboardView()
        {
        }
    }
}

/*
 * Code-behind whose constructor loads the entries defined in its XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Resources.Colors
{
    public partial class RallaRio : ResourceDictionary
    {
        public RallaRio() { InitializeComponent(); }
    }
}

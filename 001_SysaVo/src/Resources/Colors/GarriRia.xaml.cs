/*
 * Code-behind whose constructor loads this ResourceDictionary's XAML-defined entries.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Resources.Colors
{
    public partial class GarriRia : ResourceDictionary
    {
        public GarriRia() { InitializeComponent(); }
    }
}

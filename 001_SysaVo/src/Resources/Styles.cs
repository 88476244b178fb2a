/*
 * Resource dictionary whose entries are loaded from its paired XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Resources
{
    public partial class Styles : ResourceDictionary
    {
        public Styles()
        {
            // Without this call, none of the XAML-defined entries are loaded.
            this.InitializeComponent();
        }
    }
}

/*
 * Code-behind for a XAML resource dictionary whose constructor loads the entries its markup
 * declares.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Resources.Colors
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BriroBex : ResourceDictionary
    {
        public BriroBex()
        {
            InitializeComponent();
        }
    }
}

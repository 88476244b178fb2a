/*
 * Compiled-XAML page built on BasePage whose constructor only loads its markup-defined layout.
 */
using SysaVo.ViewModels.Base;
using SysaVo.ViewModels.Home;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.Home
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FavoritePage : BasePage
    {
        public FavoritePage()
        {
            // Runs before anything else so elements declared in the XAML exist before any use.
            InitializeComponent();
        }
    }
}

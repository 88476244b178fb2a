/*
 * Loads the page's XAML layout, then makes a FavoriteViewModel, built with this page's Navigation,
 * its binding context.
 */
using SysaVo.ViewModels.Home;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;

namespace SysaVo.Views.Home
{
    public partial class FavoritePage : BasePage
    {
        public FavoritePage()
        {
            InitializeComponent();

            BindingContext = new FavoriteViewModel(Navigation);
        }
    }
}

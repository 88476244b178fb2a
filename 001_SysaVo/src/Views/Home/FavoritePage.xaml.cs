/*
 * Builds the page from its XAML, then gives it a new FavoriteViewModel as its view model.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SysaVo.Views.Home;
using SysaVo.ViewModels.Home;

namespace SysaVo.Views.Home
{
    public partial class FavoritePage : BasePage
    {
        public FavoritePage()
        {
            InitializeComponent();
            // Each page instance gets its own new view model.
            ViewModel = new FavoriteViewModel();
        }
    }
}

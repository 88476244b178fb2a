/*
 * Code-behind that loads the page's compiled XAML layout, then attaches a new
 * FavoritePageViewModel as the source for its bindings.
 */
using SysaVo.Service;
using SysaVo.ViewModels.Home;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.Home
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FavoritePage : BasePage
    {
        public FavoritePage()
        {
            InitializeComponent();
            // Each page instance gets its own view model; set after InitializeComponent, it flows
            // down to the controls the XAML just created.
            BindingContext=new FavoritePageViewModel();
            
        }
    }
}

/*
 * Splash page code-behind that loads its compiled XAML layout, then gives each new page its own
 * splash view model.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SysaVo.Views;
using SysaVo.ViewModels.Splash;

namespace SysaVo.Views.Splash
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SplashScreen : BasePage
    {
        public SplashScreen()
        {
            InitializeComponent();
            ViewModel = new SplashScreenViewModel();
        }
    }
}

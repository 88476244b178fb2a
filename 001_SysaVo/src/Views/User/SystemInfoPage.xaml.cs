/*
 * Code-behind that builds the compiled XAML page's visual tree, then binds it to a new
 * SystemInfoViewModel.
 */
using SysaVo.ViewModels.User;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.User
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SystemInfoPage : BasePage
    {
        public SystemInfoPage()
        {
            InitializeComponent();
            // Each page instance creates its own view model, so no state is shared between pages.
            BindingContext = new SystemInfoViewModel();
        }
    }
}

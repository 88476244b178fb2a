/*
 * Xamarin.Forms page that loads its compiled XAML layout and binds it to a new
 * CreateUserViewModel.
 */
using SysaVo.ViewModels.User;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.User
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreateUserPage : BasePage
    {
        public CreateUserPage()
        {
            InitializeComponent();
            // Each page instance gets its own view model.
            BindingContext = new CreateUserViewModel();
        }
    }
}

/*
 * Shows the terms page, binding its XAML to a view model built from the login flag and optional
 * user.
 */
using SysaVo.ViewModels.Login;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;

namespace SysaVo.Views.Login
{
    public partial class TermsView : BasePage
    {
        public TermsView(bool isLoggedIn, JObject user = null)
        {
            InitializeComponent();

            // user is null when callers pass only the login flag.
            BindingContext = new TermsViewModel(isLoggedIn, user);
        }
    }
}

/*
 * User settings page: it loads its layout, then gets a new SettingsUserViewModel.
 */
using SysaVo.ViewModels.User;

namespace SysaVo.Views.User
{
    public partial class SettingsUserPage : BasePage
    {
        public SettingsUserPage()
        {
            InitializeComponent();
            ViewModel = new SettingsUserViewModel();
        }
    }
}

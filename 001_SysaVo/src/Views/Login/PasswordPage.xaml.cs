/*
 * Builds the password page's view model from the passed JSON object and grows a bottom spacer box
 * while the check entry has focus, shrinking it back when focus leaves.
 */
using SysaVo.ViewModels.Login;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PasswordPage : BasePage
    {
        public PasswordPage(JObject jObject)
        {
            InitializeComponent();
            ViewModel = new PasswordViewModel(jObject);
            // Both handlers must stay paired, since only the unfocus handler restores the spacer
            // height.
            this.entryCheck.Focused += OnEntryFocused;
            this.entryCheck.Unfocused += OnEntryUnfocused;
        }

        private void OnEntryFocused(object sender, FocusEventArgs e)
        {
            // While focused, the spacer also covers the tab bar height on top of the safe area.
            this.BoxBottom.HeightRequest = AppShell.BottomSafeArea + AppShell.TabBarHeight;
        }
        private void OnEntryUnfocused(object sender, FocusEventArgs e)
        {
            this.BoxBottom.HeightRequest = AppShell.BottomSafeArea;
        }
    }
}

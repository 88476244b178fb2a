/*
 * Binds the password change screen to a view model built from the given user object, and makes a
 * bottom spacer taller while either password entry has focus.
 */
using SysaVo.Services;
using SysaVo.ViewModels.Login;
using Xamarin.Forms;

namespace SysaVo.Views.Login;
public partial class ChangePasswordPage : BasePage
{
    public ChangePasswordPage(Newtonsoft.Json.Linq.JObject user)
    {
        InitializeComponent();

        BindingContext = new ChangePasswordViewModel(user);

        EntryPassword.Focused += OnEntryFocused;
        EntryPassword.Unfocused += OnEntryUnfocused;

        EntryRepeatPassword.Focused += OnEntryFocused;
        EntryRepeatPassword.Unfocused += OnEntryUnfocused;
    }

    private void OnEntryFocused(object sender, FocusEventArgs e)
    {
        // Adds the tab bar height on top of the safe area.
        BoxBottom.HeightRequest = AppShell.BottomSafeArea + AppShell.TabBarHeight;
    }

    private void OnEntryUnfocused(object sender, FocusEventArgs e)
    {
        // Shrinks the spacer back to the safe area alone.
        BoxBottom.HeightRequest = AppShell.BottomSafeArea;
    }
}

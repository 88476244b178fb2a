/*
 * Decides where the app starts: the constructor queries the status bar, tab bar and safe area
 * heights through platform services and then runs Load. Load clears the session log, refreshes the
 * user and sends a user whose "id" entry passes GetVisibility to the menu route. Any other user
 * first has the "Menu" tab swapped for a fresh MenuPage and is then sent to the intro route.
 * Loaded is set only once a Load run has finished navigating, and ViewAppeared uses it to skip
 * reloading until then.
 */
using System.Diagnostics.CodeAnalysis;
using SysaVo.Services;
using SysaVo.Views.Home;
using Xamarin.Forms;

namespace SysaVo.ViewModels.Guest
{
    public class FirstViewModel : BaseViewModel
    {
        public FirstViewModel()
        {
            // The returned heights are discarded here; the three calls are made only for their
            // effect inside each service.
            DependencyService.Get<IStatusBarService>().GetHeight();
            DependencyService.Get<ITabBarService>().GetHeight();
            DependencyService.Get<ISafeAreaService>().GetHeight(true);
            Load();
        }

        public override void ViewAppeared()
        {
            // Loaded is false until the constructor's Load reaches its end, so an appearance
            // during that first run does not start a second one.
            if (Loaded)
            {
                Load();
            }
        }

        public async void Load()
        {
            SessionService.ClearLog();

            UpdateUser();

            // Both conditions must hold: a missing user or an "id" entry that fails GetVisibility
            // takes the guest path below.
            if (User != null && User["id"].GetVisibility())
            {
                await Shell.Current.GoToAsync("//MenuPage");
            }
            else
            {
                ShellSection menuItem = null;

                // Only the first tab whose Title is exactly "Menu" is matched; if none is found,
                // the tab bar is left unchanged.
                foreach (var item in AppShell.TabBar.Items)
                {
                    if (item.Title == "Menu")
                    {
                        menuItem = item;
                        break;
                    }
                }
                if (menuItem != null)
                {
                    AppShell.TabBar.Items.Remove(menuItem);
                    // The new tab goes at index 3 after the removal, so the tab bar must still
                    // hold at least three items or Insert throws. It reuses the old title and icon
                    // but gets a new page and view model under the "MenuPage" route.
                    AppShell.TabBar.Items.Insert(3,
                        new ShellContent()
                        {
                            Title = menuItem.Title,
                            Icon = menuItem.Icon,
                            Route = "MenuPage",
                            Content = new MenuPage()
                            {
                                BindingContext = new ViewModels.Home.MenuViewModel()
                            }
                        });
                }

                await Shell.Current.GoToAsync("//IntroPage");
            }

            // This runs only after the awaited navigation completes, so a navigation that throws
            // leaves Loaded unchanged.
            Loaded = true;
        }
    }
}

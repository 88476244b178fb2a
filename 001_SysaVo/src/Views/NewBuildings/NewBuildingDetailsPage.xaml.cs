/*
 * Shows a new building's details from a JSON object and the selecting flag via its view model,
 * switching the status bar color while visible and back on leaving.
 */
using SysaVo.Services;
using SysaVo.ViewModels.NewBuildings;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;

namespace SysaVo.Views.NewBuildings;

public partial class NewBuildingDetailsPage : BasePage
{
    public NewBuildingDetailsPage(JObject jObject, bool isSelecting = false)
    {
        InitializeComponent();
        BindingContext = new NewBuildingDetailsViewModel(jObject, isSelecting);
        // Negative top padding of the safe-area height pulls content up under the status bar.
        Padding = new Thickness(0, -AppShell.TopSafeArea, 0, 0);
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        // The null-conditional call skips the color change when no service is registered.
        DependencyService.Get<IStatusBarColorService>()?.ChangeStatusBarColor(true);
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        DependencyService.Get<IStatusBarColorService>()?.ChangeStatusBarColor(false);
    }
}

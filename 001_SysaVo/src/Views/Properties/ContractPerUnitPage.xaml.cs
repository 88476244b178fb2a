/*
 * Shows one contract by passing its JSON and the profile to the view model, pulls content up by
 * the top safe area, and switches the status bar color while visible.
 */
using SysaVo.Services;
using SysaVo.ViewModels.Properties;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.Properties
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContractPerUnitPage : BasePage
    {
        public ContractPerUnitPage(JObject contract, int profile)
        {
            InitializeComponent();

            BindingContext = new ContractPerUnitViewModel(contract, profile);
            // Negative top padding shifts content upward by AppShell.TopSafeArea.
            Padding = new Thickness(0, -AppShell.TopSafeArea, 0, 0);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            DependencyService.Get<IStatusBarColorService>().ChangeStatusBarColor(true);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Passing false undoes the true set in OnAppearing.
            DependencyService.Get<IStatusBarColorService>().ChangeStatusBarColor(false);
        }
    }
}

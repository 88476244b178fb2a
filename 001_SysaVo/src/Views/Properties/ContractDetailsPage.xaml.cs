/*
 * Shows a contract's details by handing the passed JSON object to a new view model that becomes
 * the page's binding context. The status bar color service gets true while the page is shown and
 * false once it leaves.
 */
using SysaVo.Services;
using SysaVo.ViewModels.Properties;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.Properties
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContractDetailsPage : BasePage
    {
        #region Constructor
        public ContractDetailsPage(JObject jObject)
        {
            InitializeComponent();

            BindingContext = new ContractDetailsViewModel(jObject);

            // Negative top padding pulls the content up by AppShell.TopSafeArea, so it starts
            // under the top safe area.
            Padding = new Thickness(0, -AppShell.TopSafeArea, 0, 0);
        }
        #endregion /Constructor
        #region Methods
        protected override void OnAppearing()
        {
            base.OnAppearing();
            DependencyService.Get<IStatusBarColorService>().ChangeStatusBarColor(true);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Passing false here undoes the true set in OnAppearing.
            DependencyService.Get<IStatusBarColorService>().ChangeStatusBarColor(false);
        }
        #endregion //Methods
    }
}

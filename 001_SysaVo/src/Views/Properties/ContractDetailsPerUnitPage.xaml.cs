/*
 * Builds a Xamarin.Forms page for one unit's contract details, with the profile value picking the
 * installment list's item template and both values passed to the view model.
 */
using SysaVo.ViewModels.Properties;
using Newtonsoft.Json.Linq;
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.Properties
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContractDetailsPerUnitPage : BasePage
    {

        public ContractDetailsPerUnitPage(JObject jObject, int profile)
        {
            InitializeComponent();
            // This must follow InitializeComponent, because InstallmentsList is only set once the
            // XAML has loaded.
            InstallmentsList.ItemTemplate = InstallmentTemplate(profile);

            this.BindingContext = new ContractDetailsPerUnitViewModel(jObject, profile);
        }
    }
}

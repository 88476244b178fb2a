/*
 * Page whose bindings draw on a view model built from the given JSON object and profile.
 */
using SysaVo.ViewModels.Properties;
using Newtonsoft.Json.Linq;

namespace SysaVo.Views.Properties
{
    public partial class InstallmentsPerContractPage : BasePage
    {
        public InstallmentsPerContractPage(JObject jObject, int profile)
        {
            InitializeComponent();

            // Both arguments go straight to the view model; the page keeps neither.
            BindingContext = new InstallmentsPerContractViewModel(jObject, profile);
        }
    }
}

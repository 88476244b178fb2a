/*
 * Compiled XAML page that hands the building and funnel JSON objects to a new leads view model.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json.Linq;
using CommunityToolkit.Mvvm.Messaging;

namespace SysaVo.Views.ConstructionDeveloper
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LeadsPage : BasePage
    {
        public LeadsPage(JObject building, JObject funnel)
        {
            InitializeComponent();
            // The page keeps no reference of its own to either JSON argument.
            ViewModel = new ViewModels.ConstructionDeveloper.LeadsViewModel(building, funnel);
        }
    }
}

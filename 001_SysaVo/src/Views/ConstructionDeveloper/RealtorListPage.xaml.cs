/*
 * Builds the page from its XAML, then gives it a view model made from the passed service JSON
 * object.
 */
using SysaVo.ViewModels.ConstructionDeveloper;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;

namespace SysaVo.Views.ConstructionDeveloper
{
    public partial class RealtorListPage : BasePage
    {
        public RealtorListPage(JObject service)
        {
            InitializeComponent();
            ViewModel = new RealtorListViewModel(service);
        }
    }
}

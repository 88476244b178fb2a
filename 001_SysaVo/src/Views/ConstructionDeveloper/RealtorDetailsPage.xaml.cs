/*
 * Page that loads its XAML layout, then wraps the given realtor JSON in a view model.
 */
using SysaVo.ViewModels.ConstructionDeveloper;
using Newtonsoft.Json.Linq;

namespace SysaVo.Views.ConstructionDeveloper
{
    public partial class RealtorDetailsPage : BasePage
    {
        public RealtorDetailsPage(JObject realtor)
        {
            InitializeComponent();
            this.ViewModel = new RealtorDetailsViewModel(realtor);
        }
    }
}

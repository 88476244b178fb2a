/*
 * Shows a page whose bindings come from a NewBuildingContactViewModel built from the JSON object
 * passed to the constructor.
 */
using SysaVo.ViewModels.NewBuildings;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;

namespace SysaVo.Views.NewBuildings
{
    public partial class NewBuildingContactPage : BasePage
    {
        public NewBuildingContactPage(JObject jObject)
        {
            InitializeComponent();

			// The incoming JObject goes unchanged to the view model.
			BindingContext = new NewBuildingContactViewModel(jObject);
        }
    }
}

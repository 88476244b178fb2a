/*
 * Builds the page from its XAML, then binds it to a view model created from the two JSON
 * arguments.
 */
using SysaVo.ViewModels.Realtor;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;

namespace SysaVo.Views.Realtor
{
    public partial class RealtorLandlordPage : BasePage
    {
        public RealtorLandlordPage(JObject jObject, JArray jArray)
        {
            InitializeComponent();

            BindingContext = new RealtorLandlordViewModel(jObject, jArray);
        }
    }
}

/*
 * Shows the compiled realtor keys page, whose bindings resolve against a view model built from the
 * given JSON object and array.
 */
using SysaVo.ViewModels.Realtor;
using Newtonsoft.Json.Linq;
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.Realtor
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RealtorKeysPage : BasePage
    {
        public RealtorKeysPage(JObject jObject, JArray jArray)
        {
            InitializeComponent();
            BindingContext = new RealtorKeysViewModel(jObject, jArray);
        }
    }
}

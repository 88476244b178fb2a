/*
 * Shows a realtor pickups page built from compiled XAML, with its data coming from a JSON object
 * and array supplied by the caller.
 */
using SysaVo.ViewModels.Realtor;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.Realtor
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RealtorPickupsPage : BasePage
    {
        public RealtorPickupsPage(JObject jObject, JArray jArray)
        {
            InitializeComponent();

            // Both payloads go straight to the view model, which the page's XAML bindings then
            // resolve against.
            BindingContext = new RealtorPickupsViewModel(jObject, jArray);
        }
    }
}

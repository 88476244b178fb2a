/*
 * Shows a realtor's details page: it loads the compiled XAML layout, then binds it to a view model
 * built from the given JSON object.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SysaVo.ViewModels.Realtor;
using Newtonsoft.Json.Linq;

namespace SysaVo.Views.Realtor
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RealtorDetailsPage : BasePage
    {
        public RealtorDetailsPage(JObject jObject)
        {
            InitializeComponent();
            BindingContext = new RealtorDetailsViewModel(jObject);
        }
    }
}

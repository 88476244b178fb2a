/*
 * Shows a JSON object given at construction by loading the XAML layout, then binding it through a
 * view model wrapping that object.
 */
using SysaVo.ViewModels.Realtor;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.Realtor
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RealtorFollowUpPage : BasePage
    {
        public RealtorFollowUpPage(JObject jObject)
        {
            InitializeComponent();
            BindingContext = new RealtorFollowUpViewModel(jObject);

        }
    }
}

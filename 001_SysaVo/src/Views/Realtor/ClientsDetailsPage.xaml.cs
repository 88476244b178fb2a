/*
 * Wraps the given JObject in a ClientsDetailsViewModel and makes it the page's binding context.
 */
using SysaVo.ViewModels;
using SysaVo.ViewModels.Realtor;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.Realtor
{
    public partial class ClientsDetailsPage : BasePage
    {
        public ClientsDetailsPage(JObject jObject)
        {
            // Builds the XAML-declared controls before the binding context is assigned below.
            InitializeComponent();

            BindingContext = new ClientsDetailsViewModel(jObject);
        }
    }
}

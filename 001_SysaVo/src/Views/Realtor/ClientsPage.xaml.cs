using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.Realtor
{
    public partial class ClientsPage : BasePage
    {
        public ClientsPage()
        {
            // The service-order badges of each card are built in code; the XAML names the template.
            Resources = new ResourceDictionary { { "ServiceOrderTemplate", new DataTemplate(LoadDataTemplate) } };
            // Must run before setting BindingContext so XAML-declared bindings exist to receive
            // it.
            InitializeComponent();
            BindingContext = new ViewModels.Realtor.ClientsViewModel();
        }
    }
}

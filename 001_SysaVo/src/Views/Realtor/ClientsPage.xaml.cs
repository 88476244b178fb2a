using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.Realtor
{
    public partial class ClientsPage : BasePage
    {
        public ClientsPage()
        {
            // Must run before setting BindingContext so XAML-declared bindings exist to receive
            // it.
            InitializeComponent();
            BindingContext = new ViewModels.Realtor.ClientsViewModel();
        }
    }
}

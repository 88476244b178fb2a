/*
 * Code-behind for a compiled XAML page that builds its controls and binds them to a new clients
 * filter view model.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SysaVo.Controls;
using SysaVo.ViewModels.Realtor;

namespace SysaVo.Views.Realtor
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClientsFilterPage : BasePage
    {
        public ClientsFilterPage()
        {
            InitializeComponent();

            // Each page instance creates its own view model, so filter state is not shared between
            // pages.
            BindingContext = new ClientsFilterViewModel();
        }
    }
}

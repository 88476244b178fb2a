/*
 * Builds the page from its compiled XAML, then gives it a new service list view model as its
 * binding context.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.Realtor
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ServiceListPage : BasePage
    {
        public ServiceListPage()
        {
            InitializeComponent();
            // Each page instance gets its own view model, so no list state is shared between
            // pages.
            BindingContext = new ViewModels.Realtor.ServiceListViewModel();
        }
    }
}

/*
 * Page that loads its compiled XAML layout and binds it to a new request list view model.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.Home
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RequestListPage : BasePage
    {
        public RequestListPage()
        {
            InitializeComponent();

            // Each page instance creates its own view model.
            BindingContext = new ViewModels.Home.RequestListViewModel();
        }
    }
}

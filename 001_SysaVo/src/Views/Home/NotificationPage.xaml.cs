/*
 * Loads the page's compiled XAML layout, then binds it to a new notification view model.
 */
using SysaVo.ViewModels.Home;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.Home
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationPage : BasePage
    {
        public NotificationPage()
        {
            InitializeComponent();

            // Each page instance creates its own view model.
            BindingContext = new NotificationViewModel();
        }
    }
}

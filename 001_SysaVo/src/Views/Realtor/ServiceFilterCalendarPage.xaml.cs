/*
 * Realtor page that receives a calendar filter and wraps it in a new view model, which serves as
 * the binding source for its compiled XAML.
 */
using SysaVo.Models;
using SysaVo.ViewModels.Realtor;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.Realtor
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ServiceFilterCalendarPage : BasePage
    {
        public ServiceFilterCalendarPage(ServiceCalendarFilter serviceCalendarFilter)
        {
            InitializeComponent();

            // Assigned after InitializeComponent, so the XAML-declared bindings resolve against
            // this view model built from the passed filter.
            BindingContext = new ServiceFilterCalendarViewModel(serviceCalendarFilter);
        }
    }
}

/*
 * Builds the realtor service calendar page from its XAML and binds it to the view model the caller
 * supplies.
 */
using SysaVo.Infrastructure.Extensions;
using SysaVo.Infrastructure.Utils;
using SysaVo.ViewModels.Base;
using Syncfusion.SfCalendar.XForms;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using CheckBox = Xamarin.Forms.CheckBox;

namespace SysaVo.Views.Realtor
{
    public partial class ServiceCalendarPage : BasePage
    {
		public ServiceCalendarPage(BaseViewModel viewModel)
        {
            InitializeComponent();

            // Set after InitializeComponent so bindings declared in XAML resolve against this view
            // model.
            BindingContext = viewModel;
        }
    }
}

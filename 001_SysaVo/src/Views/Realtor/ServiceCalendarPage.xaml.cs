/*
 * Xamarin.Forms page code-behind that loads its XAML layout, then gives the page a new
 * ServiceCalendarViewModel.
 */
using SysaVo.ViewModels.Realtor;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.Realtor
{
    public partial class ServiceCalendarPage : BasePage
    {
        public ServiceCalendarPage()
        {
            InitializeComponent();
            ViewModel = new ServiceCalendarViewModel();
        }
    }
}

/*
 * Builds the page's XAML, then binds it to a view model made from the given JSON schedule.
 */
using Newtonsoft.Json.Linq;
using SysaVo.ViewModels.Realtor;
using Xamarin.Forms;

namespace SysaVo.Views.Realtor
{
    public partial class NewScheduleNotificationPage : BasePage
    {
        public NewScheduleNotificationPage(JObject schedule)
        {
            InitializeComponent();
            // Controls created by InitializeComponent inherit this binding context.
            BindingContext = new NewScheduleNotificationViewModel(schedule);
        }
    }
}

/*
 * Builds a Xamarin.Forms page whose bindings come from a NewScheduleViewModel made from an
 * optional JSON schedule.
 */
using SysaVo.Controls;
using SysaVo.ViewModels.Realtor;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;

namespace SysaVo.Views.Realtor
{
    public partial class NewSchedulePage : BasePage
    {
        public NewSchedulePage(JObject schedule = null)
        {
            InitializeComponent();
            // The schedule argument, null when omitted, goes straight to the view model.
            this.BindingContext = new NewScheduleViewModel(schedule);
        }
    }
}

/*
 * Shows one realtor schedule by wrapping the given JSON object in a view model that becomes the
 * page's binding context.
 */
using SysaVo.ViewModels.Realtor;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.Realtor
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ScheduleDetailsPage : BasePage
    {
        public ScheduleDetailsPage (JObject schedule)
        {
            InitializeComponent ();
            // The schedule is passed straight to the view model, which reads its fields for the
            // bindings.
            BindingContext = new ScheduleDetailsViewModel(schedule);
        }
    }
}

/*
 * Shows a Xamarin.Forms page whose compiled XAML layout is bound to a view model built from the
 * JSON object passed in.
 */
using SysaVo.Controls;
using SysaVo.ViewModels.Realtor;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.Realtor
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RealtorInAttendancePage : BasePage
    {
        public RealtorInAttendancePage(JObject jObject)
        {
            InitializeComponent();
            // The page reads none of the JSON itself and passes it unchanged to the view model.
            BindingContext = new RealtorInAttendanceViewModel(jObject);
        }
    }
}

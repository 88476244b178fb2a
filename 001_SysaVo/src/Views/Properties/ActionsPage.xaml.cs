/*
 * Shows a compiled XAML page whose view model is built from the JSON object passed to the
 * constructor.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json.Linq;


namespace SysaVo.Views.Properties
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ActionsPage : BasePage
    {
        public ActionsPage(JObject jObject)
        {
            InitializeComponent();

            // Runs after InitializeComponent, so the layout already exists when the view model is
            // set.
            ViewModel = new ViewModels.Properties.ActionsViewModel(jObject);
        }
    }
}

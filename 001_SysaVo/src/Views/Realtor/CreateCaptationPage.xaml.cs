/*
 * Builds the page's XAML-defined controls at construction, then binds them to a newly created view
 * model.
 */
using SysaVo.ViewModels.Realtor;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.Realtor
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreateCaptationPage : BasePage
    {
        public CreateCaptationPage()
        {
            InitializeComponent();
            // Each constructed page gets its own separate view model instance.
            BindingContext = new CreateCaptationViewModel();
        }
    }
}

/*
 * Builds the realtor captation page from its compiled XAML and binds it to a fresh view model.
 */
using SysaVo.ViewModels.Realtor;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.Realtor
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CaptationPage : BasePage
    {
        public CaptationPage()
        {
            InitializeComponent();
            // Each page instance creates its own view model, so no view model state is shared
            // between instances.
            BindingContext = new CaptationViewModel();
        }
    }
}

/*
 * Code-behind for a compiled XAML page: builds the page's controls, then gives it a new
 * SelectConstructionViewModel.
 */
using SysaVo.ViewModels.ConstructionDeveloper;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.ConstructionDeveloper
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectConstructionPage : BasePage
    {
        public SelectConstructionPage()
        {
            InitializeComponent();
            // Runs after InitializeComponent, once the XAML-defined controls exist.
            ViewModel = new SelectConstructionViewModel();
        }
    }
}

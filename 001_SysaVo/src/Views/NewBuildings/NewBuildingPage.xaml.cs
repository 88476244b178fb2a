/*
 * Code-behind for a compiled-XAML page: the constructor builds the visual tree, then binds it to a
 * new view model.
 */
using SysaVo.ViewModels.NewBuildings;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.NewBuildings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewBuildingPage : BasePage
    {
        public NewBuildingPage()
        {
            InitializeComponent();
            // Each page instance creates its own view model, so pages do not share binding state.
            BindingContext = new NewBuildingViewModel();
        }
    }
}

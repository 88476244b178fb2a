/*
 * Builds the page from its XAML layout, then binds it to a new CreateVisitViewModel.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SysaVo.ViewModels.Realtor;

namespace SysaVo.Views.Realtor
{
    public partial class CreateVisitPage : BasePage
    {
        public CreateVisitPage()
        {
            InitializeComponent();
            // Each page instance gets its own view model, so no state is shared between pages.
            BindingContext = new CreateVisitViewModel(); 
        }
    }
}
